/*
 * Holds, as plain get/set properties with no checks, the data for one image: URL, thumbnail
 * stream, original bytes, decoded Image, width, height and size, scale factor, optional maximum
 * size, a resize-prompt flag and a short result code.
 */
using System;
using Quaretix.InShop.Designer.Modules;
using System.IO;
using System.Drawing;

namespace Quaretix.InShop.Designer.ImageSelector
{
    public class BackgroundWorkerArgument
    {
        private string url;
        private Stream thumbnail;
        private DesignerInfrastructure infrastructure;
        private int imageWidth;
        private int imageHeight;
        private int imageSize;
        private short result;
        private byte[] originalImage;
        private Image _Image;
        private float scaleFactor;
        private Size? maxSize;
        private bool askForResize;

        /// <summary>
        /// The setter replaces the reference without disposing the previous Image, so disposal
        /// stays with the caller.
        /// </summary>
        public Image Image {
            get { return _Image; }
            set { _Image = value; }
        }

        public String Url {
            get { return url; }
            set { url = value; }
        }

        /// <summary>
        /// The stream is stored as given; this class neither copies, rewinds nor closes it.
        /// </summary>
        public Stream Thumbnail {
            get { return thumbnail; }
            set { thumbnail = value; }
        }

        public DesignerInfrastructure Infrastructure {
            get { return infrastructure; }
            set { infrastructure = value; }
        }

        /// <summary>
        /// Unset, this is 0f, like every other numeric field here.
        /// </summary>
        public float ScaleFactor { get => scaleFactor; set => scaleFactor = value; }
        /// <summary>
        /// Nullable, so it can stay null when no maximum is given.
        /// </summary>
        public Size? MaxSize { get => maxSize; set => maxSize = value; }
        public bool AskForResize { get => askForResize; set => askForResize = value; }

        public int ImageSize {
            get { return imageSize; }
            set { imageSize = value; }
        }

        public int ImageWidth {
            get { return imageWidth; }
            set { imageWidth = value; }
        }

        public int ImageHeight {
            get { return imageHeight; }
            set { imageHeight = value; }
        }

        /// <summary>
        /// Any short is accepted; no codes are defined here.
        /// </summary>
        public short Result {
            get { return result; }
            set { result = value; }

        }

        /// <summary>
        /// The array reference is stored and returned directly, so edits through either reference
        /// show in both.
        /// </summary>
        public byte[] OriginalImage {
            get { return originalImage; }
            set { originalImage = value; }
        }
    }
}
