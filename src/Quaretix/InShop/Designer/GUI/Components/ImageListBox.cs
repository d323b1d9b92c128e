/*
 * Owner-drawn list box that paints each row as two side-by-side panels: the left for an item's
 * ThumbnailFile, the right for its PictureFile. Each panel has a rounded frame, a scaled image or
 * an icon, and text lines taken from the file. The layout depends on the shared
 * _thumbnailWidth/_thumbnailHeight pair, which setThumbnailSize and stretchSize update together
 * with ItemHeight, and which OnDrawItem, DrawImage and GetItemUnderMouseCursor all read, so
 * hit-testing matches what is painted. While drawing, createBiggerThumbnailIfNeeded may start a
 * background task that rebuilds a stored thumbnail from the full data and then marshals a repaint
 * and OnThumbnailGenerated back to the UI thread. Mouse moves set the cursor, and left clicks
 * raise MouseImageClick or MouseImageEmptyClick.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Quaretix.InShop.Designer.SQLFS;
using System.IO;
using Quaretix.InShop.Designer.Images;
using Quaretix.InShop.Designer.ImageSelector;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Threading.Tasks;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Items must be ImageListBoxItem instances: drawing and hit-testing cast each entry without a
    /// type check, so any other item type throws InvalidCastException there.
    /// </summary>
    public class ImageListBox : ListBox
    {

        /// <summary>
        /// Current thumbnail area in pixels; the drawn frame is 16 pixels larger on each axis, and
        /// rows are 35 pixels taller than this height.
        /// </summary>
        private int _thumbnailWidth = 150;
        private int _thumbnailHeight = 100;
        /// <summary>
        /// Room kept for the text column when STRETCH shrinks thumbnails to fit the control width.
        /// </summary>
        private int _minTextWidth = 150;
        /// <summary>
        /// When true, DrawImage scales every image down to the thumbnail area, not only those in
        /// the left panel.
        /// </summary>
        private bool _FitToView = true;

        /// <summary>
        /// Matches the initial 150x100 field values, so setThumbnailSize is not needed for the
        /// default.
        /// </summary>
        private EnumThumbnailSize _thumbnailSize = EnumThumbnailSize.BIG_150x100;

        private String strThumbnailNoItem = "Obrazek neni k dispozici.";
        private String strImageNoItem = "Obrazek neni k dispozici.";
        /// <summary>
        /// Placeholders: {0} is the width, {1} the height and {2} the text from GetFileSizeString.
        /// </summary>
        private String strSizeFormat = "{0}x{1} pixelu, {2}";

        /// <summary>
        /// Upper limits for the target size that createBiggerThumbnailIfNeeded compares against,
        /// whatever the thumbnail area is.
        /// </summary>
        private int MAX_THUMB_WIDTH = 200;
        private int MAX_THUMB_HEIGHT = 200;

        /// <summary>
        /// imgType is 1 for a click in the left (ThumbnailFile) panel and 2 for the right
        /// (PictureFile) panel.
        /// </summary>
        public delegate void OnMouseImageClick(object sender, SQLFile sqlFile, short imgType);
        public event OnMouseImageClick MouseImageClick;

        /// <summary>
        /// index is the row found by IndexFromPoint; raised only when the clicked file exists but
        /// has no data.
        /// </summary>
        public delegate void OnMouseImageEmptyClick(object sender, int index, short imgType);
        public event OnMouseImageEmptyClick MouseImageEmptyClick;

        /// <summary>
        /// Raised on the UI thread after a background-generated thumbnail has been stored into its
        /// SQLFile.
        /// </summary>
        public event EventHandler OnThumbnailGenerated;

        public ImageListBox()
        {
            // With fixed owner drawing, OnDrawItem paints every row itself; the extra 35 pixels
            // leave room for the frame margins, so 150x100 gives rows 135 high.
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = _thumbnailHeight + 35;
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Assigning the current value does nothing, so setting STRETCH again does not recompute;
        /// OnResize does that instead.
        /// </summary>
        public EnumThumbnailSize ThumbnailSize
        {
            get { return _thumbnailSize; }
            set
            {
                if (value != _thumbnailSize)
                {
                    setThumbnailSize(value);
                }
            }
        }

        /// <summary>
        /// Only stores the flag; rows keep their look until the control next repaints.
        /// </summary>
        public Boolean FiltToView
        {
            get { return _FitToView; }
            set
            {
                _FitToView = value;
            }
        }

        /// <summary>
        /// The fixed sizes set width, height and ItemHeight together, while STRETCH derives all
        /// three from the current control size; the repaint applies the new layout.
        /// </summary>
        private void setThumbnailSize(EnumThumbnailSize value)
        {
            _thumbnailSize = value;
            switch (value)
            {
                case EnumThumbnailSize.SMALL_80x60: _thumbnailWidth = 80; _thumbnailHeight = 60; ItemHeight = _thumbnailHeight + 35; break;
                case EnumThumbnailSize.MIDDLE_120x80: _thumbnailWidth = 120; _thumbnailHeight = 80; ItemHeight = _thumbnailHeight + 35; break;
                case EnumThumbnailSize.BIG_150x100: _thumbnailWidth = 150; _thumbnailHeight = 100; ItemHeight = _thumbnailHeight + 35; break;
                case EnumThumbnailSize.STRETCH: stretchSize(); break;
            }
            this.Invalidate();
        }

        /// <summary>
        /// The row height is the control height clamped to 40..255, the thumbnail height is 35
        /// less, and the width is 1.5 times that. If two thumbnails plus two text columns do not
        /// fit, the width becomes half the control width minus _minTextWidth, and the height
        /// follows at 3:2. Example: a 600x300 control gives 255, then 220 high and 330 wide;
        /// 2*(330+150)=960 &gt; 600, so the width is 150 and the height 100, while ItemHeight stays
        /// 255.
        /// </summary>
        private void stretchSize()
        {
            int height = this.Height;
            if (height > 255) height = 255;
            if (height < 40) height = 40;

            ItemHeight = height;

            _thumbnailHeight = height - 35;
            _thumbnailWidth = (int)System.Math.Round(_thumbnailHeight * 1.5f);
            if (2 * (_thumbnailWidth + _minTextWidth) > this.Width)
            {
                // Max(1, ...) keeps the width positive when the control is narrower than twice
                // _minTextWidth.
                _thumbnailWidth = System.Math.Max(1, this.Width / 2 - _minTextWidth);
                _thumbnailHeight = (int)System.Math.Round(_thumbnailWidth / 1.5f);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Only STRETCH depends on the control size; fixed sizes just repaint.
            if (_thumbnailSize == EnumThumbnailSize.STRETCH) stretchSize();
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Resets any hand cursor left by OnMouseMove once the pointer leaves the control.
            this.Cursor = Cursors.Default;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            short imgType = 0;
            SQLFile sqlFile = GetItemUnderMouseCursor(e, out imgType);
            // The hand cursor appears only over a panel frame whose file already has a thumbnail;
            // the rest of the row shows the default cursor.
            if ((sqlFile != null) && sqlFile.IsThumbnailAssigned())
            {
                this.Cursor = Cursors.Hand;
            }
            else this.Cursor = Cursors.Default;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            short imgType = 0;
            // Hit-testing is skipped entirely when neither click event has a subscriber.
            if ((e.Button == MouseButtons.Left) && ((MouseImageClick != null) || (MouseImageEmptyClick != null)))
            {
                SQLFile sqlFile = GetItemUnderMouseCursor(e, out imgType);
                // A file is clickable when it has a thumbnail or its ImageType is 1, and one
                // without data goes to the empty-click event. A file with data that meets neither
                // condition raises nothing.
                if ((sqlFile != null) && ((sqlFile.IsThumbnailAssigned() || (sqlFile.ImageType == 1))))
                {
                    if (MouseImageClick != null) MouseImageClick(this, sqlFile, imgType);
                }
                else if ((sqlFile != null) && (!sqlFile.DataAssigned) && (MouseImageEmptyClick != null)) MouseImageEmptyClick(this, IndexFromPoint(e.X, e.Y), imgType);
            }
        }

        /// <summary>
        /// Maps a mouse point to a panel using the same frame geometry as DrawImage: each row is
        /// split into halves, and the frame sits 5,7 pixels into a half and is 16 pixels larger
        /// than the thumbnail area. The comparisons are strict, so frame edges do not count. It
        /// returns null with imgtype 0 when no frame is hit; a hit on a frame whose item file is
        /// null returns null with imgtype set.
        /// </summary>
        private SQLFile GetItemUnderMouseCursor(MouseEventArgs e, out short imgtype)
        {
            SQLFile ret = null;
            imgtype = 0;
            int index = this.IndexFromPoint(e.X, e.Y);
            if (index >= 0)
            {
                Rectangle rectangle = this.GetItemRectangle(index);
                // The halved rectangle is the left panel; the right panel is the same rectangle
                // shifted by that half width.
                rectangle.Width = rectangle.Width / 2;
                Rectangle imgRect = new Rectangle(rectangle.X + 5, rectangle.Y + 7, 16 + _thumbnailWidth, 16 + _thumbnailHeight);
                if ((e.X > imgRect.Left) && (e.Y > imgRect.Top)
                    && (e.X < imgRect.Right) && (e.Y < imgRect.Bottom))
                {
                    ret = ((ImageListBoxItem)this.Items[index]).ThumbnailFile;
                    imgtype = 1;
                }
                else
                {
                    rectangle.X += rectangle.Width;
                    imgRect = new Rectangle(rectangle.X + 5, rectangle.Y + 7, 16 + _thumbnailWidth, 16 + _thumbnailHeight);
                    if ((e.X > imgRect.Left) && (e.Y > imgRect.Top)
                        && (e.X < imgRect.Right) && (e.Y < imgRect.Bottom))
                    {
                        ret = ((ImageListBoxItem)this.Items[index]).PictureFile;
                        imgtype = 2;
                    }
                }
            }
            return ret;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            // Skips the calls made with index -1, for example when the list is empty.
            if (e.Index >= 0 && Items.Count > 0)
            {
                /*
                 * Panel na pozadi
                 */
                Rectangle headerBounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height / 3);
                // Only the top third of an unselected row gets the gradient; selected rows keep
                // the selection colour painted by DrawBackground.
                e.DrawBackground();
                if ((e.State & DrawItemState.Selected) != DrawItemState.Selected)
                {
                    using (LinearGradientBrush lgb = new LinearGradientBrush(headerBounds,
                                                                         SystemColors.ControlLight,
                                                                         SystemColors.ControlLightLight, 90.0f))
                    {
                        e.Graphics.FillRectangle(lgb, headerBounds);
                    }
                }
                Pen blackPen = new Pen(Color.Black);
                // Separator along the last pixel row of each item.
                e.Graphics.DrawLine(blackPen, new Point(e.Bounds.X, e.Bounds.Bottom - 1), new Point(e.Bounds.Right, e.Bounds.Bottom - 1));
                /*
                 * teteda kreslime
                 */
                ImageListBoxItem item = (ImageListBoxItem)Items[e.Index];
                Size thumbnailSize, picSize;
                Rectangle imgBounds;
                Rectangle tmpBounds;
                // With a stored thumbnail, the decoded image is drawn, and its size is then
                // compared with the target area to decide whether a sharper thumbnail should be
                // generated.
                if ((item.ThumbnailFile != null) && (item.ThumbnailFile.IsThumbnailAssigned()))
                {
                    using (Image image = item.ThumbnailFile.GetThumbnailAsImage())
                    {
                        thumbnailSize = image.Size;
                        imgBounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width / 2, e.Bounds.Height);
                        DrawImage(e, item.ThumbnailFile, imgBounds, image, true);
                        tmpBounds = getNewThumbnailBounds(imgBounds);
                        // picSize is the full image size, letting createBiggerThumbnailIfNeeded
                        // tell whether regenerating could add detail.
                        picSize = new Size(item.ThumbnailFile.DataWidth, item.ThumbnailFile.DataHeight);
                        createBiggerThumbnailIfNeeded(item.ThumbnailFile, picSize, thumbnailSize, tmpBounds);
                    }
                }
                else DrawImage(e, item.ThumbnailFile, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width / 2, e.Bounds.Height), null, true);
                // Right panel, the same as the left but with thumbnail false, which affects
                // scaling and the no-item text in DrawImage.
                if ((item.PictureFile != null) && (item.PictureFile.IsThumbnailAssigned()))
                {
                    using (Image image = item.PictureFile.GetThumbnailAsImage())
                    {
                        thumbnailSize = image.Size;
                        imgBounds = new Rectangle(e.Bounds.X + e.Bounds.Width / 2, e.Bounds.Y, e.Bounds.Width / 2, e.Bounds.Height);
                        DrawImage(e, item.PictureFile, imgBounds, image, false);
                        picSize = new Size(item.PictureFile.DataWidth, item.PictureFile.DataHeight);
                        tmpBounds = getNewThumbnailBounds(imgBounds);
                        createBiggerThumbnailIfNeeded(item.PictureFile, picSize, thumbnailSize, tmpBounds);
                    }
                }
                else
                {
                    // Without a thumbnail, DrawImage loads the full image itself when it fits, or
                    // shows an icon.
                    DrawImage(e, item.PictureFile, new Rectangle(e.Bounds.X + e.Bounds.Width / 2, e.Bounds.Y, e.Bounds.Width / 2, e.Bounds.Height), null, false);
                }
            }
        }

        /// <summary>
        /// Target size for regeneration: the thumbnail area, capped by the panel height and by
        /// MAX_THUMB_WIDTH/MAX_THUMB_HEIGHT. Example: a 330x220 STRETCH area in a 255-high row
        /// gives 200x200.
        /// </summary>
        private Rectangle getNewThumbnailBounds(Rectangle bounds)
        {
            Rectangle ret = new Rectangle(bounds.Location, bounds.Size);

            ret.Width = _thumbnailWidth;
            ret.Height = _thumbnailHeight;

            if (bounds.Height < ret.Height) ret.Height = bounds.Height;

            if (ret.Width > MAX_THUMB_WIDTH) ret.Width = MAX_THUMB_WIDTH;
            if (ret.Height > MAX_THUMB_HEIGHT) ret.Height = MAX_THUMB_HEIGHT;

            return ret;
        }

        /// <summary>
        /// Carries createThumbnail's outcome and the sizes reported by
        /// ImageProcessor.CreateThumbnailFromStream.
        /// </summary>
        private class ThumbResult {
            public bool Result;
            public int ImgWidth;
            public int ImgHeight;
            public int ImgSize;
        }

        /// <summary>
        /// Regeneration is wanted only when the stored thumbnail is under 90% of the target on both
        /// axes. If the full image is smaller than the target on both axes, the thumbnail is
        /// cleared instead. Example: a 100x66 thumbnail against a 200x133 target (90% is 180x119.7)
        /// qualifies, but with a 160x120 original it is cleared, and DrawImage may then draw the
        /// full image.
        /// </summary>
        private void createBiggerThumbnailIfNeeded(SQLFile sQLFile, Size fullSize, Size thumbSize, Rectangle rectangle)
        {
            Task task;
            bool generate = false;
            //generate thumbnail
            if ((thumbSize.Width < 0.9f * rectangle.Width) && (thumbSize.Height < 0.9f * rectangle.Height)) generate = true;
            if (generate &&
                (fullSize.Width < rectangle.Width) && (fullSize.Height < rectangle.Height))
            {
                generate = false;
                sQLFile.ClearThumbnail();
            }
            if (generate)
            {
                // TryEnter does not wait: if another thread holds the file's ThumbnailLock, this
                // paint starts no task. The lock is held only while the task is queued, not while
                // it runs.
                if (Monitor.TryEnter(sQLFile.ThumbnailLock))
                {
                    try
                    {
                        // createThumbnail runs on a thread-pool thread; the returned task is not
                        // awaited.
                        task = Task.Factory.StartNew<ThumbResult>(() => this.createThumbnail(sQLFile));
                    }
                    finally
                    {
                        Monitor.Exit(sQLFile.ThumbnailLock);
                    }
                }
            }
        }

        /// <summary>
        /// Runs off the UI thread. It copies the file's full data into a stream, asks
        /// ImageProcessor for a thumbnail, and on success stores it back into the file, then
        /// repaints and raises OnThumbnailGenerated through Invoke. Any exception, including one
        /// from Invoke, is swallowed and the result returned as it stood, so Result stays false if
        /// the failure came before it was set.
        /// </summary>
        private ThumbResult createThumbnail(SQLFile sqlFile)
        {
            ThumbResult result = new ThumbResult();
            try
            {
                using (MemoryStream output = new MemoryStream())
                {
                    using (MemoryStream full = new MemoryStream())
                    {
                        sqlFile.WriteDataToStream(full);
                        result.Result = ImageProcessor.CreateThumbnailFromStream(full, output, out result.ImgWidth, out result.ImgHeight, out result.ImgSize);
                    }
                    // The output is assigned only on success, so a failed conversion leaves the
                    // file untouched by this method.
                    if (result.Result)
                    {
                        sqlFile.AssignThumbnailFromStream(output);
                        // Invoke runs the delegate on the UI thread that owns the control and
                        // blocks this worker until it finishes.
                        this.Invoke(new Action(this.Invalidate));
                        this.Invoke(new Action(RaiseEventThumbnailGenerated));
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        private void RaiseEventThumbnailGenerated()
        {
            // Null check so raising with no subscribers does nothing.
            if (OnThumbnailGenerated != null) OnThumbnailGenerated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Paints one panel: a gray rounded gradient frame, then the image and text beside it. With
        /// no image passed and data present, a full image that fits the thumbnail area is loaded
        /// directly, and larger ones get the globe48 icon. Then there are three cases: an image
        /// with data gives the scaled image with name, description, size and path lines; data
        /// without an obtainable image gives the same text without the path; no file or no data
        /// gives the none48 icon and the no-item text.
        /// </summary>
        private void DrawImage(DrawItemEventArgs e, SQLFile file, Rectangle bounds, Image image, Boolean thumbnail)
        {
            Rectangle borderRectangle = new Rectangle(bounds.X + 5, bounds.Y + 7, 16 + _thumbnailWidth, 16 + _thumbnailHeight);
            if ((image == null) && (file != null) && (file.DataAssigned))
            {
                if ((file.DataWidth <= _thumbnailWidth) && (file.DataHeight <= _thumbnailHeight)) image = file.GetImageAsImage();
                else image = GetResourceImage("Resources.globe48.png");
            }
            using (Pen pen = new Pen(Color.Gray))
            {
                using (LinearGradientBrush lgb = new LinearGradientBrush(borderRectangle,
                                                                             SystemColors.ControlLightLight,
                                                                             SystemColors.ControlLight, 90.0f))
                {
                    GraphicUtils.DrawRoundRectangle(e.Graphics, pen, lgb, borderRectangle.X, borderRectangle.Y, borderRectangle.Width, borderRectangle.Height, 8);
                    if ((file != null) && (file.DataAssigned))
                    {
                        if (image != null)
                        {
                            int width = image.Width;
                            int height = image.Height;
                            /*
                             * vypocet nove vysky a sirky obrazku
                             */
                            Boolean altThumb = thumbnail;
                            // _FitToView forces scaling for right-panel pictures too; otherwise
                            // they are drawn unscaled, centred on the thumbnail area.
                            if (_FitToView) altThumb = true;
                            if (altThumb)
                            {
                                //thumbnail - vyplneni standardniho prostoru
                                float ratio = 1.0f;
                                float ratiox = 1.0f, ratioy = 1.0f;
                                // Only an axis that exceeds the area contributes, and the larger
                                // ratio wins, so images shrink keeping their aspect ratio and are
                                // never enlarged. Example: 300x100 in 150x100 gives ratios 2 and
                                // 1, so it is drawn 150x50.
                                if (width > _thumbnailWidth) ratiox = (float)width / (float)_thumbnailWidth;
                                if (height > _thumbnailHeight) ratioy = (float)height / (float)_thumbnailHeight;
                                ratio = System.Math.Max(ratiox, ratioy);
                                width = (int)System.Math.Round(width / ratio);
                                height = (int)System.Math.Round(height / ratio);
                            }
                            // Centring inside the frame: 13 is the 5-pixel frame offset plus half
                            // of its 16-pixel padding, and 15 is 7 plus 8 vertically.
                            int left = bounds.X + 13 + (_thumbnailWidth - width) / 2;
                            int top = bounds.Y + 15 + (_thumbnailHeight - height) / 2;
                            e.Graphics.DrawImage(image, left, top, width, height);
                            StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
                            sf.Trimming = StringTrimming.EllipsisCharacter;
                            // The text column starts _thumbnailWidth + 30 from the panel's left,
                            // past the frame, and each next line moves down 20 pixels. NoWrap with
                            // EllipsisCharacter cuts long text to one line.
                            borderRectangle = new Rectangle(bounds.X + _thumbnailWidth + 30, bounds.Y + 7, bounds.Width - _thumbnailWidth -40, 30);
                            Font font = new Font(this.Font, FontStyle.Bold);
                            SolidBrush brush = new SolidBrush((e.State & DrawItemState.Selected) == DrawItemState.Selected ? SystemColors.HighlightText : SystemColors.ControlText);
                            e.Graphics.DrawString(file.OriginalFileName, font, brush, (RectangleF)borderRectangle, sf);
                            borderRectangle = new Rectangle(borderRectangle.X, borderRectangle.Y + 20, borderRectangle.Width, borderRectangle.Height);
                            e.Graphics.DrawString(file.FileDescription, this.Font, brush, (RectangleF)borderRectangle, sf);
                            borderRectangle = new Rectangle(borderRectangle.X, borderRectangle.Y + 20, borderRectangle.Width, borderRectangle.Height);
                            // The size line appears only when both dimensions are positive; when
                            // it is skipped, the path moves up one slot.
                            if ((file.DataWidth > 0) && (file.DataHeight > 0))
                            {
                                e.Graphics.DrawString(String.Format(strSizeFormat, file.DataWidth, file.DataHeight, file.GetFileSizeString()), this.Font, brush, (RectangleF)borderRectangle, sf);
                                borderRectangle = new Rectangle(borderRectangle.X, borderRectangle.Y + 20, borderRectangle.Width, borderRectangle.Height);
                            }
                            e.Graphics.DrawString(file.OriginalPath, this.Font, brush, (RectangleF)borderRectangle, sf);
                            font.Dispose();
                            brush.Dispose();
                            image.Dispose();
                        }
                        else
                        {
                            // Data is present but no image was obtained, for example when the
                            // resource lookup returned null, so only the text lines are drawn.
                            StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
                            sf.Trimming = StringTrimming.EllipsisCharacter;
                            borderRectangle = new Rectangle(bounds.X + _thumbnailWidth + 30, bounds.Y + 7, bounds.Width - _thumbnailWidth - 40, 30);
                            Font font = new Font(this.Font, FontStyle.Bold);
                            SolidBrush brush = new SolidBrush((e.State & DrawItemState.Selected) == DrawItemState.Selected ? SystemColors.HighlightText : SystemColors.ControlText);
                            e.Graphics.DrawString(file.OriginalFileName, font, brush, (RectangleF)borderRectangle, sf);
                            borderRectangle = new Rectangle(borderRectangle.X, borderRectangle.Y + 20, borderRectangle.Width, borderRectangle.Height);
                            e.Graphics.DrawString(file.FileDescription, this.Font, brush, (RectangleF)borderRectangle, sf);
                            borderRectangle = new Rectangle(borderRectangle.X, borderRectangle.Y + 20, borderRectangle.Width, borderRectangle.Height);
                            if ((file.DataWidth > 0) && (file.DataHeight > 0))
                            {
                                e.Graphics.DrawString(String.Format(strSizeFormat, file.DataWidth, file.DataHeight, file.GetFileSizeString()), this.Font, brush, (RectangleF)borderRectangle, sf);
                                borderRectangle = new Rectangle(borderRectangle.X, borderRectangle.Y + 20, borderRectangle.Width, borderRectangle.Height);
                            }
                            font.Dispose();
                            brush.Dispose();
                        }
                    }
                    else
                    {
                        // No file or no data: the none48 icon is centred at its own size, beside
                        // the panel's no-item text.
                        image = GetResourceImage("Resources.none48.png");
                        int left = bounds.X + 13 + (_thumbnailWidth - image.Width) / 2;
                        int top = bounds.Y + 15 + (_thumbnailHeight - image.Height) / 2;
                        e.Graphics.DrawImage(image, left, top, image.Width, image.Height);
                        StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
                        sf.Trimming = StringTrimming.EllipsisCharacter;
                        borderRectangle = new Rectangle(bounds.X + _thumbnailWidth + 30, bounds.Y + 7, bounds.Width - _thumbnailWidth - 40, 30);
                        Font font = new Font(this.Font, FontStyle.Bold);
                        SolidBrush brush = new SolidBrush((e.State & DrawItemState.Selected) == DrawItemState.Selected ? SystemColors.HighlightText : SystemColors.ControlText);
                        // The thumbnail flag selects the left-panel or the right-panel text.
                        e.Graphics.DrawString(thumbnail ? strThumbnailNoItem : strImageNoItem, font, brush, (RectangleF)borderRectangle, sf);
                        font.Dispose();
                        brush.Dispose();
                        image.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Loads an embedded resource from this control's assembly under the
        /// Quaretix.InShop.Designer.SQLFS prefix. A missing resource or unreadable data yields null
        /// rather than an exception.
        /// </summary>
        private Image GetResourceImage(string name)
        {
            Image image = null;
            System.Reflection.Assembly thisAssembly = GetType().Assembly;
            String resourceName = "Quaretix.InShop.Designer.SQLFS."+name;
            System.IO.Stream imageStream = thisAssembly.GetManifestResourceStream(resourceName);
            try
            {
                image = new Bitmap(imageStream);
            }
            catch
            {
                image = null;
            }
            return image;
        }
        /// <summary>
        /// Left-panel no-item text; a change shows on the next repaint.
        /// </summary>
        public string StrThumbnailNoItem
        {
            get
            {
                return strThumbnailNoItem;
            }
            set
            {
                strThumbnailNoItem = value;
            }
        }

        /// <summary>
        /// Right-panel no-item text; a change shows on the next repaint.
        /// </summary>
        public string StrImageNoItem
        {
            get
            {
                return strImageNoItem;
            }
            set
            {
                strImageNoItem = value;
            }
        }

        /// <summary>
        /// Formatted with three arguments while drawing, so a placeholder above {2} throws
        /// FormatException at paint time.
        /// </summary>
        public string StrSizeFormat
        {
            get
            {
                return strSizeFormat;
            }
            set
            {
                strSizeFormat = value;
            }
        }
    }
}
