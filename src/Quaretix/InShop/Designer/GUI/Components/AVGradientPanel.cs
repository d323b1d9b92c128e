using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Panel with a gradient background, a frame of four separately drawn lines, an optional image
    /// and a caption text.
    /// </summary>
    public class AVGradientPanel : Panel
    {
        private Color colorGradientStart = SystemColors.ControlLightLight;
        private Color colorGradientEnd = SystemColors.ControlLight;
        private float gradientAngle = 90F;
        private bool drawGradient = true;
        private bool drawTopLine, drawBottomLine, drawLeftLine, drawRightLine;
        private Color frameTopColor = Color.Gray, frameBottomColor = Color.Gray, frameLeftColor = Color.Gray, frameRightColor = Color.Gray;
        private Image image;
        private int imageXPos = 4, imageYPos = 3;
        private ImageAlign backgroundImageAlign = ImageAlign.TopLeft;
        private bool backgroundImageEnabled;
        private StringAlignment horizontalStringAlignment = StringAlignment.Near;
        private StringAlignment verticalStringAlignment = StringAlignment.Center;
        private Padding innerMargin = new Padding(0);
        private Padding textMargin = new Padding(0);
        private bool themesEnabled;
        private bool resizable;

        public AVGradientPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public Color ColorGradientStart { get { return colorGradientStart; } set { colorGradientStart = value; Invalidate(); } }
        public Color ColorGradientEnd { get { return colorGradientEnd; } set { colorGradientEnd = value; Invalidate(); } }
        public float GradientAngle { get { return gradientAngle; } set { gradientAngle = value; Invalidate(); } }
        public bool DrawGradient { get { return drawGradient; } set { drawGradient = value; Invalidate(); } }
        public bool DrawTopLine { get { return drawTopLine; } set { drawTopLine = value; Invalidate(); } }
        public bool DrawBottomLine { get { return drawBottomLine; } set { drawBottomLine = value; Invalidate(); } }
        public bool DrawLeftLine { get { return drawLeftLine; } set { drawLeftLine = value; Invalidate(); } }
        public bool DrawRightLine { get { return drawRightLine; } set { drawRightLine = value; Invalidate(); } }
        public Color FrameTopColor { get { return frameTopColor; } set { frameTopColor = value; Invalidate(); } }
        public Color FrameBottomColor { get { return frameBottomColor; } set { frameBottomColor = value; Invalidate(); } }
        public Color FrameLeftColor { get { return frameLeftColor; } set { frameLeftColor = value; Invalidate(); } }
        public Color FrameRightColor { get { return frameRightColor; } set { frameRightColor = value; Invalidate(); } }
        public Image Image { get { return image; } set { image = value; Invalidate(); } }
        public int ImageXPos { get { return imageXPos; } set { imageXPos = value; Invalidate(); } }
        public int ImageYPos { get { return imageYPos; } set { imageYPos = value; Invalidate(); } }
        public ImageAlign BackgroundImageAlign { get { return backgroundImageAlign; } set { backgroundImageAlign = value; Invalidate(); } }
        public bool BackgroundImageEnabled { get { return backgroundImageEnabled; } set { backgroundImageEnabled = value; Invalidate(); } }
        public StringAlignment HorizontalStringAlignment { get { return horizontalStringAlignment; } set { horizontalStringAlignment = value; Invalidate(); } }
        public StringAlignment VerticalStringAlignment { get { return verticalStringAlignment; } set { verticalStringAlignment = value; Invalidate(); } }
        public Padding InnerMargin { get { return innerMargin; } set { innerMargin = value; Invalidate(); } }
        public Padding TextMargin { get { return textMargin; } set { textMargin = value; Invalidate(); } }
        /// <summary>
        /// When set, ThemeColorManager.ThemeForm gives the panel the gradient of the active theme.
        /// </summary>
        public bool ThemesEnabled { get { return themesEnabled; } set { themesEnabled = value; } }
        public bool DoubleBufferedEnabled { get { return DoubleBuffered; } set { DoubleBuffered = value; } }
        /// <summary>
        /// A resizable panel can be dragged larger at its bottom-right corner.
        /// </summary>
        public bool Resizable { get { return resizable; } set { resizable = value; } }

        /// <summary>
        /// Width of the caption as it is drawn.
        /// </summary>
        public int TextWidth
        {
            get { return string.IsNullOrEmpty(Text) ? 0 : TextRenderer.MeasureText(Text, Font).Width; }
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text { get { return base.Text; } set { base.Text = value; Invalidate(); } }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Rectangle rc = ClientRectangle;
            if (drawGradient && rc.Width > 0 && rc.Height > 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(rc, colorGradientStart, colorGradientEnd, gradientAngle))
                    e.Graphics.FillRectangle(brush, rc);
            }
            else
                base.OnPaintBackground(e);
            if (backgroundImageEnabled && BackgroundImage != null)
                e.Graphics.DrawImage(BackgroundImage, alignedImageRect(BackgroundImage.Size));
        }

        private Rectangle alignedImageRect(Size size)
        {
            Rectangle rc = ClientRectangle;
            switch (backgroundImageAlign)
            {
                case ImageAlign.Center: return new Rectangle(rc.X + (rc.Width - size.Width) / 2, rc.Y + (rc.Height - size.Height) / 2, size.Width, size.Height);
                case ImageAlign.Left: return new Rectangle(rc.X, rc.Y + (rc.Height - size.Height) / 2, size.Width, size.Height);
                case ImageAlign.Northeast: return new Rectangle(rc.Right - size.Width, rc.Y, size.Width, size.Height);
                default: return new Rectangle(rc.Location, size);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle rc = ClientRectangle;
            rc = new Rectangle(rc.X + innerMargin.Left, rc.Y + innerMargin.Top, rc.Width - innerMargin.Horizontal, rc.Height - innerMargin.Vertical);
            int textLeft = rc.X + textMargin.Left;
            if (image != null)
            {
                e.Graphics.DrawImage(image, rc.X + imageXPos, rc.Y + imageYPos, image.Width, image.Height);
                textLeft += imageXPos + image.Width;
            }
            if (!string.IsNullOrEmpty(Text))
            {
                RectangleF textRect = new RectangleF(textLeft, rc.Y + textMargin.Top, rc.Right - textMargin.Right - textLeft, rc.Height - textMargin.Vertical);
                using (StringFormat sf = new StringFormat())
                using (Brush brush = new SolidBrush(ForeColor))
                {
                    sf.Alignment = horizontalStringAlignment;
                    sf.LineAlignment = verticalStringAlignment;
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    e.Graphics.DrawString(Text, Font, brush, textRect, sf);
                }
            }
            Rectangle cr = ClientRectangle;
            if (drawTopLine) using (Pen p = new Pen(frameTopColor)) e.Graphics.DrawLine(p, cr.Left, cr.Top, cr.Right - 1, cr.Top);
            if (drawBottomLine) using (Pen p = new Pen(frameBottomColor)) e.Graphics.DrawLine(p, cr.Left, cr.Bottom - 1, cr.Right - 1, cr.Bottom - 1);
            if (drawLeftLine) using (Pen p = new Pen(frameLeftColor)) e.Graphics.DrawLine(p, cr.Left, cr.Top, cr.Left, cr.Bottom - 1);
            if (drawRightLine) using (Pen p = new Pen(frameRightColor)) e.Graphics.DrawLine(p, cr.Right - 1, cr.Top, cr.Right - 1, cr.Bottom - 1);
            if (resizable)
                ControlPaint.DrawSizeGrip(e.Graphics, BackColor, cr.Right - 12, cr.Bottom - 12, 12, 12);
        }

        private Point dragStart;
        private Size dragSize;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (resizable && e.X > Width - 12 && e.Y > Height - 12)
            {
                dragStart = Control.MousePosition;
                dragSize = Size;
                Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (resizable && Capture && e.Button == MouseButtons.Left)
            {
                Point p = Control.MousePosition;
                Size = new Size(Math.Max(MinimumSize.Width, dragSize.Width + p.X - dragStart.X), Math.Max(MinimumSize.Height, dragSize.Height + p.Y - dragStart.Y));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Capture = false;
        }
    }

    /// <summary>
    /// Slim header bar: a gradient panel with top and bottom lines.
    /// </summary>
    public class AVThinPanel : AVGradientPanel
    {
        public AVThinPanel()
        {
            DrawTopLine = true;
            DrawBottomLine = true;
            Size = new Size(200, 19);
        }
    }

    /// <summary>
    /// Tall header bar with a larger bold caption.
    /// </summary>
    public class AVThickPanel : AVGradientPanel
    {
        public AVThickPanel()
        {
            DrawBottomLine = true;
            Font = new Font("Arial", 12F, FontStyle.Bold);
            Size = new Size(200, 24);
        }
    }
}
