using System.Collections.Generic;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule.Properties
{
    /// <summary>
    /// Images of the XML feeds module. The original art is not available: each image is a blank
    /// transparent bitmap of the size the controls use, made once on first use.
    /// </summary>
    internal static class Resources
    {
        private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        private static Bitmap blank(string name, int width, int height)
        {
            lock (images)
            {
                Bitmap image;
                if (!images.TryGetValue(name, out image))
                {
                    image = new Bitmap(width, height);
                    images.Add(name, image);
                }
                return image;
            }
        }

        internal static Bitmap bmpHelp16 { get { return blank("bmpHelp16", 16, 16); } }
        internal static Bitmap Help_grey_16x16 { get { return blank("Help_grey_16x16", 16, 16); } }
        internal static Bitmap save { get { return blank("save", 16, 16); } }
        internal static Bitmap xml_feeds { get { return blank("xml_feeds", 16, 16); } }
    }
}
