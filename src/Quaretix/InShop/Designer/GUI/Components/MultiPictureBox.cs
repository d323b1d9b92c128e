/*
 * A PictureBox that shows several images layered at chosen points by painting them into one bitmap
 * stored in the base Image. Two parallel lists hold each layer's image and location, and
 * EnsureCapacity pads both together with null images and (0,0) points. The Image to Image4 and
 * ImageLocation to ImageLocation4 properties address layers 0 to 4 and rebuild the composite
 * whenever they are set. AddImage and InsertImage only store values, so the composite updates on
 * the next property set. The new Image property hides the base one: reading it returns layer 0,
 * not the composite.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Picturebox with support for composing multiple images
    /// </summary>
    public class MultiPictureBox : PictureBox
    {
        /// <summary>
        /// Layer images in drawing order; null entries are empty slots.
        /// </summary>
        List<Image> _images;
        /// <summary>
        /// Layer positions, using the same index as _images.
        /// </summary>
        List<Point> _locations;

        /// <summary>
        /// Image property access method.
        /// </summary>
        new public Image Image
        {
            // base.Image holds the composite bitmap; this property reads and writes only layer 0.
            get { return getImage(0); }
            set { setImage(0, value); }
        }
        /// <summary>
        /// Image1 property.
        /// </summary>
        public Image Image1
        {
            get
            {
                return getImage(1);
            }
            set
            {
                setImage(1, value);
            }
        }
        /// <summary>
        /// Image2 property.
        /// </summary>
        public Image Image2
        {
            get
            {
                return getImage(2);
            }
            set
            {
                setImage(2, value);
            }
        }
        /// <summary>
        /// Image3 property.
        /// </summary>
        public Image Image3
        {
            get
            {
                return getImage(3);
            }
            set
            {
                setImage(3, value);
            }
        }
        /// <summary>
        /// Image4 property.
        /// </summary>
        public Image Image4
        {
            get
            {
                return getImage(4);
            }
            set
            {
                setImage(4, value);
            }
        }

        /// <summary>
        /// ImageLocation property, specifies where Image will be drawn.
        /// </summary>
        public new Point ImageLocation
        {
            get
            {
                return getLocation(0);
            }
            set
            {
                setLocation(0, value);
            }
        }
        /// <summary>
        /// ImageLocation1 property. Specifies where Image1 will be drawn.
        /// </summary>
        public Point ImageLocation1
        {
            get
            {
                return getLocation(1);
            }
            set
            {
                setLocation(1, value);
            }
        }
        /// <summary>
        /// ImageLocation2 property. Specifies where Image2 will be drawn.
        /// </summary>
        public Point ImageLocation2
        {
            get
            {
                return getLocation(2);
            }
            set
            {
                setLocation(2, value);
            }
        }
        /// <summary>
        /// ImageLocation3 property. Specifies where Image3 will be drawn.
        /// </summary>
        public Point ImageLocation3
        {
            get
            {
                return getLocation(3);
            }
            set
            {
                setLocation(3, value);
            }
        }
        /// <summary>
        /// ImageLocation4 property. Specifies where Image4 will be drawn.
        /// </summary>
        public Point ImageLocation4
        {
            get
            {
                return getLocation(4);
            }
            set
            {
                setLocation(4, value);
            }
        }
        /// <summary>
        /// Number of images (including Image itself) that are combined together into one bitmap
        /// </summary>
        public int Count
        {
            get
            {
                // Counts null slots as well, so setting only Image4 gives a Count of 5.
                return getImagesCount();
            }
        }
        /// <summary>
        /// Adds image to the end of image list
        /// </summary>
        /// <param name="img"></param>
        /// <param name="location"></param>
        public void AddImage(Image img, Point location)
        {
            // Removes null slots before appending, which shifts later layers down. For example,
            // [A, null, C] becomes [A, C] and the new image lands at index 2, so C, which was
            // Image2, is now Image1.
            EnsureImages();
            RemoveEmpty();
            int index = _images.Count;
            _images.Add(img);
            // Reuses an existing location slot or appends one, so both lists stay aligned by
            // index.
            if (_locations.Count <= index)
                _locations.Add(location);
            else
                _locations[index] = location;
        }
        /// <summary>
        /// Sets image and location at given index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="img"></param>
        /// <param name="location"></param>
        public void InsertImage(int index, Image img, Point location)
        {
            // Overwrites the layer at index instead of shifting the others, and fills any gap
            // below it with nulls. A negative index throws from EnsureCapacity.
            EnsureImages();
            EnsureCapacity(index + 1);
            _images[index] = img;
            if (_locations.Count <= index)
                _locations.Add(location);
            else
                _locations[index] = location;
        }
        private int getImagesCount()
        {
            if (_images == null)
                return 0;
            else
                return _images.Count;
        }
        /// <summary>
        /// Walks backwards so that a removal does not shift indices still to be visited, and
        /// removes the matching location to keep the lists aligned.
        /// </summary>
        private void RemoveEmpty()
        {
            if (_images == null)
                return;
            for (int i = _images.Count - 1;i>=0;i--)
            {
                if (_images[i]==null)
                {
                    _images.RemoveAt(i);
                    if (_locations.Count > i)
                        _locations.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Out-of-range reads return null here and (0,0) in getLocation, without growing the lists.
        /// </summary>
        private Image getImage(int index)
        {
            if (_images == null)
                return null;
            if (_images.Count > index)
                return _images[index];
            else
                return null;
        }
        private Point getLocation(int index)
        {
            if (_locations == null || _locations.Count <= index)
                return new Point(0, 0);
            else
                return _locations[index];
        }
        private void setLocation(int index, Point loc)
        {
            // The old location is read before the lists grow, so setting (0,0) on a new slot grows
            // the lists but skips the redraw.
            Point actLoc = getLocation(index);
            EnsureImages();
            EnsureCapacity(index + 1);
            _locations[index] = loc;
            if (!actLoc.Equals(loc))
                base.Image = getCombinedImage();
        }
        private void EnsureImages()
        {
            if (_images == null)
                _images = new List<Image>();
            if (_locations == null)
                _locations = new List<Point>();
        }

        private void setImage(int index, Image image)
        {
            EnsureImages();
            EnsureCapacity(index + 1);
            _images[index] = image;
            // Recomposes on every call, even when the same image is set again.
            base.Image = getCombinedImage();
        }

        /// <summary>
        /// A capacity of 0 or less throws IndexOutOfRangeException; for the index-based callers
        /// this means a negative index.
        /// </summary>
        private void EnsureCapacity(int capacity)
        {
            if (capacity <= 0)
                throw new IndexOutOfRangeException("Capacity must be greater then zero");
            while (_images.Count < capacity)
                _images.Add(null);
            while (_locations.Count < capacity)
                _locations.Add(new Point(0, 0));
        }

        private Bitmap getCombinedImage()
        {
            // The bitmap takes the control's current Width and Height, so both must be positive
            // for the Bitmap constructor, and anything beyond those bounds is cut off. Resizing
            // the control later does not redraw it.
            Bitmap result = new Bitmap(Width, Height);
            if (_images != null)
                using (Graphics gr = Graphics.FromImage(result))
                {
                    gr.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                    gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    // Drawn in list order, so a higher index paints over a lower one.
                    for (int i = 0; i < _images.Count; i++ )
                    {
                        Image imgToDraw = _images[i];
                        if (imgToDraw != null)
                        {
                            Point currLoc;
                            if (_locations != null && _locations.Count > i)
                                currLoc = _locations[i];
                            else
                                currLoc = new Point(0, 0);
                            // Drawing at a Point keeps the image at its own size rather than
                            // stretching it to the control.
                            gr.DrawImage(imgToDraw, currLoc);
                        }
                    }

                }
            return result;
        }
    }
}
