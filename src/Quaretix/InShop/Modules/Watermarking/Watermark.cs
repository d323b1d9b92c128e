/*
 * Stamps a text mark and an optional logo onto a copy of a bitmap. GetImage draws both onto a
 * transparent canvas enlarged by zoom, then scales that canvas down over a copy of the input. The
 * text and the logo go through the same steps. Each gets a size and an anchor from its position
 * preset, may be rotated about a pivot, and, when enabled, samples the input's brightness around
 * its placement to shift colours. It is then drawn with the transparent or the emboss routine.
 * Options are set through the properties or copied from a WatermarkSetting by SetOptions before
 * GetImage, and during a call Logo, Font, zoom and the brightness fields may be rewritten and read
 * by later steps.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Drawing;

namespace Quaretix.InShop.Modules.Watermarking
{
    /// <summary>
    /// Holds every option plus scratch state. A GetImage call may rewrite Logo, Font and zoom and
    /// changes the colours while it runs, so two calls running at once on one instance would
    /// overwrite each other's state.
    /// </summary>
    public class Watermark
    {
        #region members

        /// <summary>
        /// Set to TextTransparency at the start of each GetImage; getEmbossedLogo turns them into
        /// the alphas of the light and dark copies of an embossed logo.
        /// </summary>
        private int lightTransparency;
        private int darkTransparency;
        
        /// <summary>
        /// Margins are in canvas pixels, because getPosition and getRotationCenter work on the
        /// enlarged canvas; at zoom 2 a margin of 10 ends up as 5 pixels in the result.
        /// </summary>
        private int marginRight = 10;
        private int marginBottom = 10;
        private int marginTop = 10;
        private int marginLeft = 10;
        /// <summary>
        /// Scale of the drawing canvas relative to the input. Shadow offsets, emboss depths and
        /// outline widths are multiplied by it, and sample points taken on the canvas are divided
        /// by it before the input is read.
        /// </summary>
        private float zoom = 2;
        /// <summary>
        /// Band edges for getBrightnessLevel, on the scale of the sampled brightness. The darkness
        /// edge also decides when DrawLogoTransparent inverts the logo, and the brightness edge
        /// decides when adjustColors darkens the colours.
        /// </summary>
        private float _darknessThreshold = 0.1f;
        private float _shadowThreshold = 0.3f;
        private float _lightnessThreshold = 0.7f;
        private float _brightnessThreshold = 0.9f;
        /// <summary>
        /// Passed to EmbossColors.AdjustForBrightness in DrawTextEmboss; adjustColors skips the
        /// colour shift only when this is dark.
        /// </summary>
        private BrightnessLevel _brightnessLevel = BrightnessLevel.normal;
        /// <summary>
        /// Last average recorded by adjustColors; DrawLogoTransparent reads it to decide on
        /// inversion. The starting value of 0.5 lies in the normal band, so on its own it never
        /// triggers inversion.
        /// </summary>
        private float _backgroundBrightness = 0.5f;

        #endregion

        #region properties

        /// <summary>
        /// May hold any Image, but makeLogoTransparent and the inversion apply only to a Bitmap,
        /// and getEmbossedLogo returns null for any other Image.
        /// </summary>
        private System.Drawing.Image logo;

        public System.Drawing.Image Logo
        {
            get { return logo; }
            set { logo = value; }
        }

        private string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        private Font font;

        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>
        /// When true, DrawText replaces Font with one sized so the text is at most about
        /// TextWidthRel percent of the canvas width.
        /// </summary>
        private bool textAutoSize;

        public bool TextAutoSize
        {
            get { return textAutoSize; }
            set { textAutoSize = value; }
        }
        private bool logoAutoSize;

        public bool LogoAutoSize
        {
            get { return logoAutoSize; }
            set { logoAutoSize = value; }
        }
        /// <summary>
        /// Logo size in input pixels, set by setLogoSize for each picture that has a logo; DrawLogo
        /// multiplies it by zoom for the canvas.
        /// </summary>
        private Size LogoSize
        {
            get;
            set;
        }

        /// <summary>
        /// Percentage used by getAutoTextWidth; for the diagonal preset it applies to the longer
        /// canvas side.
        /// </summary>
        private int textWidthRel;

        public int TextWidthRel
        {
            get { return textWidthRel; }
            set { textWidthRel = value; }
        }

        /// <summary>
        /// Percentage of the input width that setLogoSize gives the logo when LogoAutoSize is true.
        /// </summary>
        private int logoWidthRel;

        public int LogoWidthRel
        {
            get { return logoWidthRel; }
            set { logoWidthRel = value; }
        }

        /// <summary>
        /// Width in input pixels used when LogoAutoSize is false; zero or less keeps the logo's own
        /// size.
        /// </summary>
        private int logoWidth;

        public int LogoWidth
        {
            get { return logoWidth; }
            set { logoWidth = value; }
        }
        /// <summary>
        /// Percent from 0, opaque, to 100, invisible; getAlpha turns it into a byte alpha and
        /// clamps values outside that range.
        /// </summary>
        private int textTransparency;

        public int TextTransparency
        {
            get { return textTransparency; }
            set { textTransparency = value; }
        }

        /// <summary>
        /// Percent that getOpacity turns into a colour-matrix alpha factor; that conversion does
        /// not clamp it.
        /// </summary>
        private int logoTransparency;

        public int LogoTransparency
        {
            get { return logoTransparency; }
            set { logoTransparency = value; }
        }

        private PositionEnum logoPosition;

        public PositionEnum LogoPosition
        {
            get { return logoPosition; }
            set { logoPosition = value; }
        }
        private PositionEnum textPosition;

        public PositionEnum TextPosition
        {
            get { return textPosition; }
            set { textPosition = value; }
        }
        /// <summary>
        /// Degrees. Drawing rotates by the negative angle, and the y axis points down, so a
        /// positive value tilts the text counter-clockwise on the picture.
        /// </summary>
        private int textRotation;

        public int TextRotation
        {
            get { return textRotation; }
            set { textRotation = value; }
        }
        private int logoRotation;

        public int LogoRotation
        {
            get { return logoRotation; }
            set { logoRotation = value; }
        }


        private System.Drawing.Color textColor;

        public System.Drawing.Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        private System.Drawing.Color shadowColor;

        public System.Drawing.Color ShadowColor
        {
            get { return shadowColor; }
            set { shadowColor = value; }
        }
        /// <summary>
        /// Effect.transparency selects the filled-text routine; every other value selects the
        /// emboss routine.
        /// </summary>
        private Effect textEffect;

        public Effect TextEffect
        {
            get { return textEffect; }
            set { textEffect = value; }
        }
        private Effect logoEffect;

        public Effect LogoEffect
        {
            get { return logoEffect; }
            set { logoEffect = value; }
        }
        private bool dropShadow;

        public bool DropShadow
        {
            get { return dropShadow; }
            set { dropShadow = value; }
        }
        /// <summary>
        /// Emboss offset in input pixels, used for text and logo when the matching strength is
        /// custom; the draw routines multiply it by zoom.
        /// </summary>
        private float embossDeep;

        public float EmbossDeep
        {
            get { return embossDeep; }
            set { embossDeep = value; }
        }
        /// <summary>
        /// Drop-shadow offset in input pixels, used when DropShadowStrength is custom and later
        /// multiplied by zoom.
        /// </summary>
        private float shadowDeep;

        public float ShadowDeep
        {
            get { return shadowDeep; }
            set { shadowDeep = value; }
        }

        /// <summary>
        /// When true, DrawText samples the input under the text and shifts the text, outline and
        /// shadow colours for that picture.
        /// </summary>
        private bool adjustColorByBackground;

        public bool AdjustColorByBackground
        {
            get { return adjustColorByBackground; }
            set { adjustColorByBackground = value; }
        }
        /// <summary>
        /// Controls background sampling at the logo placement; see DrawLogo for what the resulting
        /// shift can still reach.
        /// </summary>
        private bool adjustLogoColorByBackground;

        public bool AdjustLogoColorByBackground
        {
            get { return adjustLogoColorByBackground; }
            set { adjustLogoColorByBackground = value; }
        }
        private bool textOutlineEnabled;

        public bool TextOutlineEnabled
        {
            get { return textOutlineEnabled; }
            set { textOutlineEnabled = value; }
        }
        /// <summary>
        /// Presets scale the outline width with the text's pixel height in getOutlineWidth; custom
        /// uses TextOutline directly.
        /// </summary>
        private OutlineStrength textOutlineStrength;

        public OutlineStrength TextOutlineStrength
        {
            get { return textOutlineStrength; }
            set { textOutlineStrength = value; }
        }
        /// <summary>
        /// Presets derive the outline transparency from TextTransparency; custom leaves it at 0, so
        /// the outline is drawn fully opaque.
        /// </summary>
        private OutlineTransparency textOutlineTransparency;

        public OutlineTransparency TextOutlineTransparency
        {
            get { return textOutlineTransparency; }
            set { textOutlineTransparency = value; }
        }
        /// <summary>
        /// Outline width in input pixels for the custom strength; drawing multiplies it by zoom and
        /// skips the outline when the result is zero or less.
        /// </summary>
        private float textOutline;

        public float TextOutline
        {
            get { return textOutline; }
            set { textOutline = value; }
        }
        private Color textOutlineColor;

        public Color TextOutlineColor
        {
            get { return textOutlineColor; }
            set { textOutlineColor = value; }
        }
        /// <summary>
        /// Presets set both the offset and the transparency of the drop shadow; custom uses
        /// ShadowDeep and 50 percent transparency.
        /// </summary>
        private ShadowStrength dropShadowStrength;

        public ShadowStrength DropShadowStrength
        {
            get { return dropShadowStrength; }
            set { dropShadowStrength = value; }
        }
        /// <summary>
        /// Presets fix the text emboss offset through getEmbossDeep; custom uses EmbossDeep.
        /// </summary>
        private ShadowStrength textEmbossStrength;

        public ShadowStrength TextEmbossStrength
        {
            get { return textEmbossStrength; }
            set { textEmbossStrength = value; }
        }
        private ShadowStrength logoEmbossStrength;

        public ShadowStrength LogoEmbossStrength
        {
            get { return logoEmbossStrength; }
            set { logoEmbossStrength = value; }
        }

        /// <summary>
        /// When true, a Bitmap logo is drawn with its brightness inverted if the last recorded
        /// background average is below the darkness threshold.
        /// </summary>
        public bool InvertLogoOnDark
        {
            get;
            set;
        }

        #endregion

        #region constructors

        /// <summary>
        /// The defaults give half-transparent white bold Arial at the bottom right, fitted to 30
        /// percent of the width, and a logo at the bottom left fitted to 20 percent.
        /// LogoTransparency stays 0, so the logo is opaque, and DropShadow stays false.
        /// </summary>
        public Watermark()
        {            
                        
            TextTransparency = 50;
            Text = "mysite.example";
            Font = new Font("Arial", 24.0F, FontStyle.Bold);            
            TextColor = Color.White;
            ShadowColor = Color.Black;
            TextEffect = Effect.transparency;
            LogoEffect = Effect.transparency;
            TextPosition = PositionEnum.rightbottom;
            TextRotation = 0;
            LogoRotation = 0;            
            LogoSize = new Size(50, 25);
            LogoPosition = PositionEnum.leftbottom;
            TextAutoSize = true;
            LogoAutoSize = true;
            LogoWidthRel = 20;
            TextWidthRel = 30;
            EmbossDeep = 1.8f;
            ShadowDeep = 2.0f;
            TextOutlineEnabled = false;
            DropShadowStrength = ShadowStrength.custom;            
            TextOutlineTransparency = OutlineTransparency.opaque;
            TextOutlineStrength = OutlineStrength.normal;
            TextOutline = 1;
            TextOutlineColor = Color.Gray;
            AdjustColorByBackground = true;
            AdjustLogoColorByBackground = true;
            InvertLogoOnDark = true;
        }

        #endregion

        #region Main Attributes Drawing Functions

        /// <summary>
        /// Returns a new bitmap and leaves the input untouched; the caller owns the result. Text is
        /// drawn first and the logo second, so where they overlap the logo covers the text. The
        /// logo path replaces Logo with a copy that has white pixels made transparent. The colours
        /// that adjustColors changes for this picture are set back afterwards.
        /// </summary>
        public Bitmap GetImage(Bitmap image)
        {
            // Saved so the finally block can undo adjustColors, which may run once for the text
            // and once for the logo; without the restore, each picture would shift the colours by
            // another 50 and they would drift across calls.
            Color oldTextColor = TextColor, oldTextOutlineColor = TextOutlineColor, oldShadowColor = ShadowColor;
            try
            {
                // Both follow TextTransparency, so an embossed logo uses the text's transparency,
                // not LogoTransparency.
                lightTransparency = TextTransparency;
                darkTransparency = TextTransparency;
                // Wide inputs are drawn at 1:1 instead of enlarged; at zoom 2 a 2000-pixel-wide
                // input would need a 4000-pixel canvas.
                if (image.Width > 1500)
                    zoom = 1;
                // The canvas starts fully transparent, so only what the draw routines paint
                // reaches the result; its size is the input size times zoom, truncated to whole
                // pixels.
                using (var zoomImage = new Bitmap((int)(zoom * image.Width), (int)(zoom * image.Height)))
                using (var zoomGraphics = Graphics.FromImage(zoomImage))
                {
                    // A null or empty Text skips text drawing; DrawText resets the transform when
                    // it is done.
                    if (!string.IsNullOrEmpty(Text)) DrawText(image, zoomGraphics, zoomImage.Size);
                    // The transform is reset again so the logo never inherits the text rotation.
                    // setLogoSize has to run before DrawLogo, which reads LogoSize.
                    if (Logo != null) { zoomGraphics.ResetTransform(); setLogoSize(image.Size); makeLogoTransparent(); DrawLogo(image, zoomGraphics, zoomImage.Size); }
                    
                    // The canvas is composited over a copy of the input and scaled down by 1/zoom
                    // into the input's bounds.
                    var watermarked = new Bitmap(image);
                    using (var watermarkedGraphics = Graphics.FromImage(watermarked))
                    {
                        watermarkedGraphics.CompositingQuality = CompositingQuality.HighQuality;
                        watermarkedGraphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                        watermarkedGraphics.DrawImage(zoomImage, 0, 0, image.Width, image.Height);
                    }
                    return watermarked;
                }
            }
            catch (ArgumentException ex)
            {
                // The Bitmap constructor reports a size it cannot create with ArgumentException.
                // The rethrow adds the zoom and width that produced the canvas size and keeps the
                // first exception as the inner one.
                throw new ArgumentException(ex.Message + ", zoom: " + zoom.ToString() + ", image.Width: " + image.Width.ToString(), ex);
            }
            finally
            {
                TextColor = oldTextColor; TextOutlineColor = oldTextOutlineColor; ShadowColor = oldShadowColor;
            }
        }

        /// <summary>
        /// Sets LogoSize and keeps the logo's aspect ratio. Auto mode: an 800-pixel-wide input at
        /// LogoWidthRel 20 gives width 160, and a 400×200 logo then has ratio 2.5 and height 80, so
        /// 160×80. Fixed mode: LogoWidth 100 on the same logo gives 100×50. When the width comes
        /// out as zero or less, the logo's own size stays.
        /// </summary>
        private void setLogoSize(Size imageSize)
        {
            LogoSize = Logo.Size;
            if (LogoAutoSize)
            {
                int newWidth = (int)Math.Round(imageSize.Width * (LogoWidthRel / 100.0f));
                if (newWidth > 0)
                {
                    float ratio = (float)Logo.Width / (float)newWidth;
                    int newHeight = (int)Math.Round((double)Logo.Height / ratio);
                    LogoSize = new Size(newWidth, newHeight);
                }
            }
            else
            {
                int newWidth = LogoWidth;
                if (LogoWidth > 0 && Logo.Width > 0)
                {
                    float ratio = (float)Logo.Width / (float)LogoWidth;                    
                    int newHeight = (int)Math.Round((double)Logo.Height / ratio);
                    LogoSize = new Size(LogoWidth, newHeight);
                }
            }
        }                
        /// <summary>
        /// White pixels, and near-white ones with saturation under 0.05 and brightness above 0.95,
        /// are cleared in a copy at the logo's own size. A logo that is not a Bitmap is left
        /// untouched.
        /// </summary>
        private void makeLogoTransparent()
        {
            if (Logo is Bitmap)
            {
                Bitmap bitmap = new Bitmap(Logo, Logo.Width, Logo.Height);
                FastBitmap bmap = new FastBitmap(bitmap);
                for (int x = 0; x < bmap.Width; x++)
                    for (int y = 0; y < bmap.Height; y++)
                    {
                        Color c = bmap.GetPixel(x, y);
                        if (c != Color.Transparent)
                        {
                            if (c.Equals(Color.White) || (c.GetSaturation() < 0.05f && c.GetBrightness() > 0.95)) bmap.SetPixel(x, y, Color.Transparent);
                        }
                    }
                bmap.UnlockBits();
                Logo = bitmap;
            }
        }

        /// <summary>
        /// Converts a transparency percent to a byte alpha. 0 or less gives 255 and 100 or more
        /// gives 0. 50 gives 127.5, which Math.Round rounds to even, so 128.
        /// </summary>
        private static int getAlpha(int transparency)
        {
            if (transparency <= 0) return 255;
            else if (transparency >= 100) return 0;
            float alpha = 255f - (transparency / 100f) * 255f;
            return (int)Math.Round(alpha);
        }
        /// <summary>
        /// Anchor for drawing. For centred presets the x is the canvas midpoint, because the text
        /// is then drawn with centre alignment around it.
        /// </summary>
        private Point getTextPosition(Graphics graphics, Size imageSize)
        {
            return getTextPosition(graphics, imageSize, true);
        }

        /// <summary>
        /// Measures Text in the current Font. With center false, getPosition returns the box's
        /// top-left even for centred presets, and DrawText uses that corner to place the sample
        /// points.
        /// </summary>
        private Point getTextPosition(Graphics graphics, Size imageSize, bool center)
        {
            SizeF textSizeF = graphics.MeasureString(Text, Font);
            int textWidth = (int)Math.Round(textSizeF.Width);
            int textHeight = (int)Math.Round(textSizeF.Height);
            PositionEnum textPosition = TextPosition;
            Size textSize = new Size(textWidth, textHeight);
            return getPosition(imageSize, textSize, textPosition, !center);
        }

        /// <summary>
        /// Returns a point on the canvas for a box of rectSize; for example, a 1600×1200 canvas, a
        /// 300×60 box and rightbottom give (1290, 1130). For the centre and diagonal presets,
        /// adjustCenterByWidth chooses whether x is the centred box's left edge or the canvas
        /// midpoint, and y is always centred. Unknown presets give (0, 0).
        /// </summary>
        private Point getPosition(Size imageSize, Size rectSize, PositionEnum position, bool adjustCenterByWidth)
        {
            int textWidth = rectSize.Width;
            int textHeight = rectSize.Height;

            switch (position)
            {
                case PositionEnum.center:
                    if (adjustCenterByWidth) return new Point((imageSize.Width / 2) - (textWidth / 2), (imageSize.Height / 2) - (textHeight / 2));                    
                    return new Point((imageSize.Width / 2), (imageSize.Height / 2) - (textHeight / 2));
                case PositionEnum.rightbottom:                    
                    return new Point(imageSize.Width - textWidth - marginRight, imageSize.Height - textHeight - marginBottom);
                case PositionEnum.lefttop:                    
                    return new Point(marginLeft, marginTop);
                case PositionEnum.leftbottom:                    
                    return new Point(marginLeft, imageSize.Height - textHeight - marginBottom);
                case PositionEnum.righttop:                    
                    return new Point(imageSize.Width - textWidth - marginRight, marginTop);
                // The diagonal preset is placed exactly like center; only its rotation differs.
                case PositionEnum.leftbottomrighttop:
                    if (adjustCenterByWidth) return new Point((imageSize.Width / 2) - (textWidth / 2), (imageSize.Height / 2) - (textHeight / 2));
                    return new Point((imageSize.Width / 2), (imageSize.Height / 2) - (textHeight / 2));
            }
            return new Point(0, 0);
        }

        /// <summary>
        /// Matches getPosition: only presets whose x can be the midpoint get centre alignment, and
        /// every other preset draws from the left edge.
        /// </summary>
        private static StringAlignment getTextAlignment(PositionEnum textPosition)
        {
            if (textPosition == PositionEnum.center || textPosition == PositionEnum.leftbottomrighttop) return StringAlignment.Center;
            return StringAlignment.Near;
        }

        /// <summary>
        /// Estimates the size by proportion, then steps down until the measured width fits: by 1
        /// above 8 and by 0.5 from 8 down. For example, width 480 with text measuring 240 at size
        /// 24 gives 48 first; if 48 measures 490, 47 is tried. An estimate below 4 is returned as
        /// it is, and if nothing from 4 up fits, 3.5 is returned without being measured.
        /// </summary>
        private static float getFontSizeByWidth(Graphics graphics, string text, Font font, int width)
        {
            SizeF size = graphics.MeasureString(text, font);
            float diff = width - size.Width; //kolik zbyva
            float ratio = width / (float)size.Width;
            float fontSize = font.Size * ratio;
            float fontSizeRounded = (float)Math.Round(fontSize);
            float minSize = 4;
            while (fontSizeRounded >= minSize)
            {
                Font testFont = new Font(font.FontFamily, fontSizeRounded, font.Style);
                if (graphics.MeasureString(text, testFont).Width <= width) return fontSizeRounded;
                if (fontSizeRounded > 8) fontSizeRounded--; else fontSizeRounded-=0.5f;
            }
            return fontSizeRounded;
        }

        private void DrawText(Bitmap origImage, Graphics graphics, Size imageSize)
        {            
            // imgSize is the input size, used for sampling; imageSize is the canvas size, used for
            // layout.
            Size imgSize = origImage.Size;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            StringAlignment textAlignment = getTextAlignment(TextPosition);
            if (TextAutoSize)
            {
                int maxTextWidth;
                // For example, a 1600×1200 canvas at TextWidthRel 30 allows 480 pixels; the
                // diagonal preset measures against the longer side instead.
                if (TextPosition != PositionEnum.leftbottomrighttop) maxTextWidth = getAutoTextWidth(imageSize.Width);
                else maxTextWidth = getAutoTextWidth(Math.Max(imageSize.Width, imageSize.Height));
                float fs = getFontSizeByWidth(graphics, Text, Font, maxTextWidth);
                // Font keeps the fitted size after this call, so the next auto-size run starts its
                // estimate from it.
                Font = new Font(Font.FontFamily, fs, Font.Style);
            }
            Point position = getTextPosition(graphics, imageSize);
            float rot = TextRotation;
            if (TextPosition == PositionEnum.leftbottomrighttop)
            {
                // The diagonal preset tilts by the canvas's own diagonal angle plus TextRotation;
                // atan(1200/1600) is about 36.87 degrees.
                rot = (float)( (Math.Atan((double)imageSize.Height / (double)imageSize.Width) * 360 / (2 * Math.PI))) + rot;
            }
            // Top-left corner of the text box, which GetMarkingPoints combines with the text size.
            Point p = getTextPosition(graphics, imageSize, false);
            PointF[] markingPoints = null;
            SizeF textSizeF = graphics.MeasureString(Text, Font);
            if (rot != 0)
            {
                int tw = (int)Math.Round(textSizeF.Width);
                // Rotating about rotc rather than the canvas origin keeps the pivot fixed:
                // translate to it, rotate, translate back. Only the width feeds the pivot choice.
                Point rotc = getRotationCenter(TextPosition, imageSize, tw, rot);
                graphics.TranslateTransform(rotc.X, rotc.Y);
                graphics.RotateTransform(-rot);
                graphics.TranslateTransform(-rotc.X, -rotc.Y);
                // p, rotc and the text size are canvas values; getAverageBrightness divides each
                // returned point by zoom before sampling the input.
                markingPoints = DrawingFunctions.GetMarkingPoints(imgSize, asSize(textSizeF), p, rotc, -rot);
            }
            else markingPoints = DrawingFunctions.GetMarkingPoints(imgSize, asSize(textSizeF), p);
            if (this.AdjustColorByBackground && markingPoints != null)
            {
                bool isBigDifference;
                float averageBrightness = this.getAverageBrightness(origImage, markingPoints, out isBigDifference);
                // -1 means no sample point fell inside the input, so the colours are left alone.
                if (averageBrightness != -1)
                {
                    this.adjustColors(averageBrightness);
                }
            }
            // Drawn while the rotation is still set, so the glyphs come out rotated; the reset
            // afterwards keeps later drawing unrotated.
            DrawText(graphics, position, textAlignment);
            
            graphics.ResetTransform();
        }
        private void drawMarkingPoints(Graphics graphics, PointF[] points)
        {
            foreach (PointF p in points)
            {
                graphics.FillEllipse(Brushes.Red, new RectangleF(p, new SizeF(6, 6)));
            }
        }
        private int getTextWidth(Graphics graphics)
        {
            return (int)Math.Round(graphics.MeasureString(Text, Font).Width);
        }

        /// <summary>
        /// Pivot on the canvas. For positive angles it is the text's bottom-left corner at the
        /// bottom presets and its top-right corner at the top presets. For other angles it is the
        /// bottom-right and top-left corners. Centre and diagonal pivot on the canvas centre, and
        /// unknown presets on (0, 0).
        /// </summary>
        private Point getRotationCenter(PositionEnum position, Size fullSize, int objectWidth, float angle)
        {
            if (angle > 0)
            {
                switch (position)
                {
                    case PositionEnum.center:
                        return new Point(fullSize.Width / 2, fullSize.Height / 2);
                    case PositionEnum.leftbottom:
                        return new Point(marginLeft, fullSize.Height - marginBottom);
                    case PositionEnum.rightbottom:
                        return new Point(fullSize.Width - marginRight - objectWidth, fullSize.Height - marginBottom);
                    case PositionEnum.lefttop:
                        return new Point(marginLeft + objectWidth, marginTop);
                    case PositionEnum.righttop:
                        return new Point(fullSize.Width - marginRight, marginTop);
                    case PositionEnum.leftbottomrighttop:
                        return new Point(fullSize.Width / 2, fullSize.Height / 2);                    
                    default:
                        return new Point(0, 0);
                }
            }
            else
            {
                switch (position)
                {
                    case PositionEnum.center:
                        return new Point(fullSize.Width / 2, fullSize.Height / 2);
                    case PositionEnum.leftbottom:
                        return new Point(marginLeft + objectWidth, fullSize.Height - marginBottom);
                    case PositionEnum.rightbottom:
                        return new Point(fullSize.Width - marginRight, fullSize.Height - marginBottom);
                    case PositionEnum.lefttop:
                        return new Point(marginLeft, marginTop);
                    case PositionEnum.righttop:
                        return new Point(fullSize.Width - marginRight - objectWidth, marginTop);
                    case PositionEnum.leftbottomrighttop:
                        return new Point(fullSize.Width / 2, fullSize.Height / 2); 
                    default:
                        return new Point(0, 0);
                }
            }
        }

        #endregion

        #region text drawing functions

        private void DrawText(Graphics graphics, Point position, StringAlignment alignment)
        {
            if (TextEffect == Effect.transparency) DrawTextTransparent(graphics, position, alignment);
            else DrawTextEmboss(graphics, position, alignment);
        }

        private int getAutoTextWidth(int imgWidth)
        {
            // Rounds the percentage of the given width; for example, 30 percent of 1601 is 480.3,
            // giving 480.
            return (int)Math.Round((TextWidthRel / 100.0f) * (float)imgWidth);
        }

        /// <summary>
        /// Draws, in order, the optional drop shadow, the optional outline and the text fill. The
        /// glyph area is cleared between layers so that only the fill occupies it.
        /// </summary>
        private void DrawTextTransparent(Graphics graphics, Point position, StringAlignment alignment)
        {
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;            

            float shadowOffset = ShadowDeep;
            using (Font actFont = new Font(Font, Font.Style))
            {
                int textAlpha = getAlpha(TextTransparency);
                int lightAlpha = getAlpha(lightTransparency);
                int darkAlpha = getAlpha(darkTransparency);
                
                // Fill colour of the text: TextColor with the alpha from TextTransparency, for
                // example 128 at 50 percent.
                Color outlineColor = Color.FromArgb(textAlpha, TextColor);
                using (Brush mainBrush = new SolidBrush(outlineColor))
                {

                    // Converts points to canvas pixels for GraphicsPath.AddString; 24 pt at 96 dpi
                    // is 32 pixels.
                    float fontSize = graphics.DpiY * actFont.Size / 72;
                    using (StringFormat format = new StringFormat())
                    {
                        format.Alignment = alignment;
                        if (DropShadow)
                        {
                            // Default shadow transparency in percent, kept for the custom
                            // strength.
                            var sd = 50;                            
                            if (this.DropShadowStrength != ShadowStrength.custom)
                            {
                                // Presets replace both the offset and the transparency; custom
                                // keeps ShadowDeep and 50.
                                shadowOffset = this.getShadowDeep(this.DropShadowStrength, fontSize, shadowOffset);
                                sd = this.getShadowTransparency(this.DropShadowStrength, sd);
                            }
                            // The offset is in input pixels until here; ShadowDeep 2 at zoom 2
                            // moves the shadow 4 canvas pixels right and down.
                            shadowOffset = shadowOffset * zoom;
                            int shadowAlpha = getAlpha(sd);
                            using (GraphicsPath gs = new GraphicsPath())
                            {
                                var os = new PointF(position.X + shadowOffset, position.Y + shadowOffset);
                                gs.AddString(Text, actFont.FontFamily, (int)actFont.Style, fontSize, os, format);
                                Color shadeColor = Color.FromArgb(shadowAlpha, ShadowColor);
                                using (Brush sb = new SolidBrush(shadeColor)) { graphics.FillPath(sb, gs); }
                                using (GraphicsPath ts = new GraphicsPath())
                                {
                                    ts.AddString(Text, actFont.FontFamily, (int)actFont.Style, fontSize, position, format);
                                    // Clearing the glyph area with SourceCopy removes the shadow
                                    // under the text, so a translucent fill will not show the
                                    // shadow through it; SourceOver is restored for the next
                                    // fills.
                                    graphics.CompositingMode = CompositingMode.SourceCopy;
                                    graphics.FillPath(Brushes.Transparent, ts);
                                    graphics.CompositingMode = CompositingMode.SourceOver;
                                }
                            }                            
                        }
                        using (GraphicsPath gp = new GraphicsPath())
                        {
                            gp.AddString(Text, actFont.FontFamily, (int)actFont.Style, fontSize, position, format);
                            if (TextOutlineEnabled)
                            {
                                float lineWidth = TextOutline;
                                int olt = 0;
                                if (TextOutlineStrength != OutlineStrength.custom)
                                {
                                    // fontSize / zoom is the text height as it will appear in the
                                    // result; the width computed from it is scaled back up to the
                                    // canvas on the next line.
                                    lineWidth = this.getOutlineWidth(this.TextOutlineStrength, fontSize / zoom, lineWidth);
                                }
                                lineWidth = lineWidth * zoom;
                                if (this.TextOutlineTransparency != OutlineTransparency.custom)
                                {
                                    // custom skips this, leaving olt at 0, which getAlpha maps to
                                    // 255.
                                    olt = this.getOutlineTransparency(this.TextOutlineTransparency, this.TextTransparency);
                                }
                                int olAlpha = getAlpha(olt);
                                Color outlinePenColor = Color.FromArgb(olAlpha, this.TextOutlineColor);
                                if (lineWidth > 0)
                                {
                                    using (Pen p = new Pen(new SolidBrush(outlinePenColor), lineWidth))
                                    {
                                        p.EndCap = LineCap.Round;
                                        
                                        p.LineJoin = LineJoin.Round;
                                        p.StartCap = LineCap.Round;

                                        // The clear that follows erases any part of the stroke
                                        // inside the glyphs, so the fill sits there alone.
                                        p.Alignment = PenAlignment.Outset;
                                        graphics.DrawPath(p, gp);
                                        graphics.CompositingMode = CompositingMode.SourceCopy;
                                        graphics.FillPath(Brushes.Transparent, gp);
                                        graphics.CompositingMode = CompositingMode.SourceOver;
                                    }
                                }
                            }
                            // The fill comes last, onto an area that the earlier clears left
                            // transparent.
                            graphics.FillPath(mainBrush, gp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// bytext copies the text transparency and opaque gives 0. The other two presets shift the
        /// text transparency by +50 and -50 through HSBColor, and any other value falls back to the
        /// text transparency.
        /// </summary>
        private int getOutlineTransparency(OutlineTransparency value, int textTransparency)
        {
            switch (value)
            {
                case OutlineTransparency.bytext: return textTransparency;
                case OutlineTransparency.verytransparent: return HSBColor.adjustTransparency(textTransparency, 50);
                case OutlineTransparency.weaktransparent: return HSBColor.adjustTransparency(textTransparency, -50);
                case OutlineTransparency.opaque: return 0;
            }
            return textTransparency;
        }

        /// <summary>
        /// The width is the pixel height over 30 times the preset factor, with a floor of 0.8. For
        /// example, 32 pixels at normal (factor 3) gives 3.2, and 6 pixels at thin gives 0.16,
        /// raised to 0.8. Values not listed use factor 1.
        /// </summary>
        private float getOutlineWidth(OutlineStrength strength, float fontHeight, float textOutlineWidth)
        {
            float strengthDeep = 1;
            switch (strength)
            {
                case OutlineStrength.thin: strengthDeep = 0.8f; break;
                case OutlineStrength.thinner: strengthDeep = 2; break;
                case OutlineStrength.normal: strengthDeep = 3; break;
                case OutlineStrength.bold: strengthDeep = 5; break;
                case OutlineStrength.bolder: strengthDeep = 7; break;
            }
            var result = ((float)fontHeight / 30f) * strengthDeep;
            if (result < 0.8f) return 0.8f;
            return result;
        }

        /// <summary>
        /// Percent transparency: strong, at 30, is the most visible and weak, at 70, the least;
        /// custom and unknown values keep defValue.
        /// </summary>
        private int getShadowTransparency(ShadowStrength strength, int defValue)
        {
            switch (strength)
            {
                case ShadowStrength.middle: return 50;
                case ShadowStrength.strong: return 30;
                case ShadowStrength.weak: return 70;
                default: return defValue;
            }
        }

        /// <summary>
        /// weak and middle are fixed offsets, while strong grows with the logarithm of the pixel
        /// height. For example, 32 pixels gives log10(16) × 2, about 2.41, and 200 pixels gives 4.
        /// Other values return defValue.
        /// </summary>
        private float getShadowDeep(ShadowStrength strength, float fontHeight, float defValue)
        {
            float strengthDeep = 2;
            switch (strength)
            {
                case ShadowStrength.weak:
                    return 1.2f;
                case ShadowStrength.middle:
                    return 2.0f;
                case ShadowStrength.strong:
                    strengthDeep = 2;
                    break;
                default:
                    return defValue;
            }
            return ((float)Math.Log10((double)fontHeight / 2f)) * strengthDeep;
        }

        /// <summary>
        /// Paints a light copy shifted up-left by the depth and a dark copy shifted down-right,
        /// clearing the glyph area after each, so only the light and dark rims remain and the
        /// glyphs themselves stay see-through. TextColor and TextTransparency are not read; the
        /// colours come from EmbossColors for _brightnessLevel.
        /// </summary>
        private void DrawTextEmboss(Graphics graphics, Point position, StringAlignment alignment)
        {
            // Font size in canvas pixels, which getEmbossDeep receives as the font height.
            float fontSize = graphics.DpiY * Font.Size / 72;
            float deep = EmbossDeep;
            if (TextEmbossStrength != ShadowStrength.custom) deep = this.getEmbossDeep(this.TextEmbossStrength, fontSize, EmbossDeep);
            // For example, EmbossDeep 1.8 at zoom 2 gives a 3.6-pixel offset on the canvas.
            deep = deep * zoom;
            EmbossColors colors = new EmbossColors();
            colors.AdjustForBrightness(this._brightnessLevel);
            int litAlpha = getAlpha(colors.LightTransparency);
            int drkAlpha = getAlpha(colors.ShadowTransparency);
            Color lightColor = Color.FromArgb(litAlpha, colors.LightColor);
            Color darkColor = Color.FromArgb(drkAlpha, colors.ShadowColor);
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = alignment;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                using (GraphicsPath gpdrkt = new GraphicsPath())
                {
                    gpdrkt.AddString(Text, Font.FontFamily, (int)Font.Style, fontSize, new PointF((float)position.X, (float)position.Y), format);
                    using (GraphicsPath gplgt = new GraphicsPath())
                    {
                        gplgt.AddString(Text, Font.FontFamily, (int)Font.Style, fontSize, new PointF(position.X - deep, position.Y - deep), format);
                        using (Brush bl = new SolidBrush(lightColor))
                        {
                            graphics.FillPath(bl, gplgt);
                        }
                    }
                    graphics.CompositingMode = CompositingMode.SourceCopy;
                    graphics.FillPath(Brushes.Transparent, gpdrkt);
                    graphics.CompositingMode = CompositingMode.SourceOver;
                    using (GraphicsPath gpdrk = new GraphicsPath())
                    {
                        gpdrk.AddString(Text, Font.FontFamily, (int)Font.Style, fontSize, new PointF(position.X + deep, position.Y + deep), format);
                        using (Brush bd = new SolidBrush(darkColor))
                        {
                            graphics.FillPath(bd, gpdrk);
                        }
                    }
                    // This second clear removes the dark copy from the glyph area too, leaving the
                    // interior transparent.
                    graphics.CompositingMode = CompositingMode.SourceCopy;
                    graphics.FillPath(Brushes.Transparent, gpdrkt);
                    graphics.CompositingMode = CompositingMode.SourceOver;
                }
            }
        }
        /// <summary>
        /// Two thirds of the shadow depth: weak gives 0.8, middle about 1.33, and strong at 32
        /// pixels about 1.6.
        /// </summary>
        private float getEmbossDeep(ShadowStrength strength, float fontHeight, float defValue)
        {
            var result = this.getShadowDeep(strength, fontHeight, defValue);
            return result / 1.5f;
        }
        #endregion

        #region logo drawing functions
        
        private void DrawLogo(Bitmap origImage, Graphics graphics, Size imageSize)
        {
            PointF[] markingPoints = null;
            Size imgSize = origImage.Size;

            // Logo size on the canvas; for example, 160×80 at zoom 2 becomes 320×160.
            Size logoSzA = new Size((int)Math.Round(LogoSize.Width * zoom), (int)Math.Round(LogoSize.Height * zoom));

            // true yields the top-left corner for every preset, centred ones included, which is
            // the corner DrawImage places the logo by.
            Point position = getPosition(imageSize, logoSzA, LogoPosition, true);
            float rot = LogoRotation;
            if (LogoPosition == PositionEnum.leftbottomrighttop)
            {
                rot = (float)((Math.Atan((double)imageSize.Height / (double)imageSize.Width) * 360 / (2 * Math.PI))) + rot;
            }
            if (rot != 0)
            {                
                // The pivot uses the canvas logo width, so it matches the canvas position.
                Point rotc = getRotationCenter(LogoPosition, imageSize, logoSzA.Width, rot);
                graphics.TranslateTransform(rotc.X, rotc.Y);
                graphics.RotateTransform(-rot);
                graphics.TranslateTransform(-rotc.X, -rotc.Y);
                markingPoints = DrawingFunctions.GetMarkingPoints(imgSize, LogoSize, position, rotc, -rot);
            }
            else markingPoints = DrawingFunctions.GetMarkingPoints(imgSize, LogoSize, position);
            
            // The text is already drawn by now, so this colour shift reaches the logo only through
            // _backgroundBrightness, which drives the inversion in DrawLogoTransparent.
            if (this.AdjustLogoColorByBackground && markingPoints != null)
            {
                bool isBigDifference;
                float averageBrightness = this.getAverageBrightness(origImage, markingPoints, out isBigDifference);
                if (averageBrightness != -1)
                {
                    this.adjustColors(averageBrightness);
                }
            }
            // Drawn under the rotation that is still set on graphics.
            DrawLogo(graphics, position, logoSzA);
        }
        /// <summary>
        /// Dark backgrounds brighten the colours by 50 and backgrounds above the bright threshold
        /// darken them by 50; GetImage sets them back after each picture.
        /// </summary>
        private void adjustColors(float backgroundBrightness)
        {
            // Recorded whether or not a colour shift follows.
            this._backgroundBrightness = backgroundBrightness;
            BrightnessLevel bgbrLev = this.getBrightnessLevel(backgroundBrightness);
            int level = 0;
            // An average between the two thresholds, such as 0.5, leaves level at 0, which still
            // passes through adjustColorsBrightness. Exactly 0.9 also gives 0, since the bright
            // test is strictly greater.
            if (bgbrLev == BrightnessLevel.dark) level = 50;
            else if (backgroundBrightness > this._brightnessThreshold) level = -50;
            if (this._brightnessLevel != BrightnessLevel.dark) this.adjustColorsBrightness(level);
        }
        /// <summary>
        /// All three colours move by the same level through HSBColor.
        /// </summary>
        private void adjustColorsBrightness(int level)
        {
            TextColor = HSBColor.adjustBrightness(TextColor, level);
            TextOutlineColor = HSBColor.adjustBrightness(TextOutlineColor, level);
            ShadowColor = HSBColor.adjustBrightness(ShadowColor, level);
        }

        /// <summary>
        /// Averages the input's brightness at the sample points and counts them per band.
        /// isBigDifference is true when at least two points are dark and two are normal or
        /// brighter, or two are bright and two are normal or darker; for example, 0.05, 0.05, 0.5
        /// and 0.8 set it. Returns -1 when no point was usable.
        /// </summary>
        private float getAverageBrightness(Bitmap image, PointF[] markingPoints, out bool isBigDifference)
        {
            int darkCount = 0;
            int shadCount = 0;
            int nrmCount = 0;
            int brgCount = 0;
            int brightCount = 0;
            isBigDifference = false;
            FastBitmap fim = new FastBitmap(image);
            try
            {
                RectangleF imageRect = new RectangleF(0, 0, (float)image.Width, (float)image.Height);
                int cnt = 0;
                float col = 0;
                for (int i = 0; i < markingPoints.Length; i++)
                {
                    PointF p = markingPoints[i];
                    // Points arrive in canvas coordinates; dividing by zoom maps them onto the
                    // input.
                    if (zoom != 0) { p.X = p.X / zoom; p.Y = p.Y / zoom; }
                    if (imageRect.Contains(p))
                    {
                        Point pp = asPoint(p);
                        float bt = fim.getBrightnessAtPoint(pp, 5);
                        // Negative results are skipped, so such points count toward neither the
                        // average nor the bands.
                        if (bt >= 0)
                        {
                            cnt++;
                            col += bt;
                            switch (this.getBrightnessLevel(bt))
                            {
                                case BrightnessLevel.shadow: shadCount++; break;
                                case BrightnessLevel.dark: darkCount++; break;
                                case BrightnessLevel.normal: nrmCount++; break;
                                case BrightnessLevel.light: brgCount++; break;
                                case BrightnessLevel.bright: brightCount++; break;
                            }
                        }
                    }
                }
                int otherCount = nrmCount + brgCount + brightCount;
                if (darkCount >= 2 && otherCount >= 2) isBigDifference = true;
                otherCount = nrmCount + darkCount + shadCount;
                if (brightCount >= 2 && otherCount >= 2) isBigDifference = true;
                if (cnt > 0) return col / cnt;
                else return -1;
            }
            finally
            {
                fim.UnlockBits();
            }
        }

        /// <summary>
        /// Each band includes its lower edge and excludes its upper one, so exactly 0.1 is shadow
        /// and exactly 0.9 is bright. NaN fails every test and lands in bright.
        /// </summary>
        private BrightnessLevel getBrightnessLevel(float brightness)
        {
            var darknessThreshold = this._darknessThreshold; //0.1f;
            var shadowThreshold = this._shadowThreshold; //0.3f;
            var lightnessThreshold = this._lightnessThreshold; //0.7f;
            var brightnessThreshold = this._brightnessThreshold; //0.9f;
            if (brightness < darknessThreshold) return BrightnessLevel.dark;
            else if (brightness >= darknessThreshold && brightness < shadowThreshold) return BrightnessLevel.shadow;
            else if (brightness >= shadowThreshold && brightness < lightnessThreshold) return BrightnessLevel.normal;
            else if (brightness >= lightnessThreshold && brightness < brightnessThreshold) return BrightnessLevel.light;
            else return BrightnessLevel.bright;
        }

        private static PointF getPointOnLine(PointF startingPoint, float angle, float shift)
        {
            Line l = new Line(startingPoint, angle);
            PointF[] pts = l.getPointsOnLine(startingPoint, shift);
            if (shift > 0) return pts[0];
            else return pts[1];
        }
        /// <summary>
        /// Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4; asSize rounds the
        /// same way.
        /// </summary>
        private static Point asPoint(PointF pointF) { Point p = new Point((int)Math.Round(pointF.X), (int)Math.Round(pointF.Y)); return p; }
        private static Size asSize(SizeF sizeF) { return new Size((int)Math.Round(sizeF.Width), (int)Math.Round(sizeF.Height)); }
        #endregion

        #region logo drawing

        private void DrawLogo(Graphics graphics, Point position, Size logoSize)
        {
            if (LogoEffect == Effect.transparency)
            {
                DrawLogoTransparent(graphics, position, logoSize);
            }
            else DrawLogoEmboss(graphics, position, logoSize);
        }

        /// <summary>
        /// For example, 30 gives 0.7. Unlike getAlpha, the percent is not clamped, so values above
        /// 100 give a negative factor.
        /// </summary>
        private static float getOpacity(int transparency)
        {            
            return (100 - transparency) / 100.0f;
        }

        private void DrawLogoTransparent(Graphics graphics, Point position, Size logoSize)
        {
            ColorMatrix matrix = new ColorMatrix();
            float opacity = getOpacity(LogoTransparency);
            // Matrix33 scales the alpha channel; the rest of the matrix stays identity, so the
            // colours pass through unchanged.
            matrix.Matrix33 = opacity;
            using (ImageAttributes attrs = new ImageAttributes())
            {
                attrs.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                // The source width and height are the logo's pixel size scaled by 96 over its
                // resolution; a 96-dpi logo uses its full size, for example 400×200.
                float wm_res_w = 1;
                if (Logo.HorizontalResolution > 0)
                    wm_res_w = 96.0F / (Logo as Bitmap).HorizontalResolution;

                float wm_res_h = 1;
                if (Logo.VerticalResolution > 0)
                    wm_res_h = 96.0F / Logo.VerticalResolution;

                Image logoImg = Logo;
                // _backgroundBrightness is the most recent average recorded by adjustColors on
                // this instance.
                if (this.InvertLogoOnDark && this._backgroundBrightness < this._darknessThreshold && Logo is Bitmap)
                {
                    logoImg = this.invertBitmapBrightness(Logo as Bitmap); 
                }

                // The source part is stretched into the logo's canvas rectangle with the alpha
                // matrix applied.
                graphics.DrawImage(logoImg, new Rectangle(position.X, position.Y, logoSize.Width, logoSize.Height), 0.0f, 0.0f,
                                   Logo.Width * wm_res_w, Logo.Height * wm_res_h, GraphicsUnit.Pixel, attrs);
            }
        }

        /// <summary>
        /// Returns a new bitmap that the caller owns. Every pixel with any alpha keeps that alpha
        /// while only its HSB brightness is mirrored on a 0 to 100 scale, so 20 becomes 80. Fully
        /// transparent pixels are left as they are.
        /// </summary>
        private Bitmap invertBitmapBrightness(Bitmap src)
        {
            Bitmap bitmap = new Bitmap(src);
            FastBitmap bmap = new FastBitmap(bitmap);
            try
            {
                for (int x = 0; x < bmap.Width; x++)
                    for (int y = 0; y < bmap.Height; y++)
                    {
                        Color c = bmap.GetPixel(x, y);
                        if (c.A > 0)
                        {
                            HSBColor hsb = new HSBColor(c);
                            var bness = 100 - hsb.Brightness;
                            hsb.Brightness = bness;
                            Color contrastColor = Color.FromArgb((int)c.A, hsb.RGB);
                            bmap.SetPixel(x, y, contrastColor);
                        }
                    }
            }
            finally
            {
                bmap.UnlockBits();
            }
            return bitmap;
        }

        /// <summary>
        /// The embossed image holds the light copy at its origin, the cleared logo at deep and the
        /// dark copy at twice deep. Drawing it at position minus deep puts the cleared area about
        /// on the logo's spot, with the light rim up-left and the dark rim down-right.
        /// </summary>
        private void DrawLogoEmboss(Graphics graphics, Point position, Size logoSize)
        {
            using (Bitmap ebmp = this.getEmbossedLogo(graphics.DpiY, logoSize))
            {
                float ddeep = this.getLogoEmbossDeep(graphics.DpiY);
                PointF da = new PointF(position.X - ddeep, position.Y - ddeep);
                graphics.DrawImage(ebmp, da);
            }
        }

        private Bitmap getEmbossedLogo(float targetResolution, Size logoSize)
        {
            float deep = this.getLogoEmbossDeep(targetResolution);            
            Bitmap LogoBmp = Logo as Bitmap;
            if (LogoBmp != null)
            {
                using (Bitmap szl = new Bitmap(LogoBmp, logoSize))
                {
                    FastBitmap logoFast = new FastBitmap(szl);

                    // Leaves room for twice the depth on each axis. For example, deep 3.6 adds
                    // (int)7.2 = 7 pixels, and the offsets below truncate to 7 for the dark copy
                    // and 3 for the clear.
                    Bitmap resultLogo = new Bitmap(logoSize.Width + (int)(2 * deep), logoSize.Height + (int)(2 * deep));
                    FastBitmap resultFast = new FastBitmap(resultLogo);
                    int litAlpha = getAlpha(lightTransparency);
                    int drkAlpha = getAlpha(darkTransparency);
                    for (int y = 0; y < logoFast.Height; y++)
                        for (int x = 0; x < logoFast.Width; x++)
                        {
                            Color pc = logoFast.GetPixel(x, y);
                            // Fully transparent and pure white pixels count as background and
                            // produce no emboss.
                            bool transparent = pc.A == 0 || pc == Color.White;
                            if (!transparent)
                            {
                                int trnLit = litAlpha;
                                int trnDrk = drkAlpha;
                                // Partly transparent pixels scale both alphas by their own alpha;
                                // for example, alpha 128 with litAlpha 128 gives 64.
                                if (pc.A < 255)
                                {
                                    trnLit = (int)(((float)pc.A / 255f) * (float)litAlpha);
                                    trnDrk = (int)(((float)pc.A / 255f) * (float)drkAlpha);
                                }
                                resultFast.SetPixel(x, y, Color.FromArgb(trnLit, Color.White));
                                int finalX = (int)(x + 2 * deep);
                                int finalY = (int)(y + 2 * deep);
                                if (finalX < resultFast.Width && finalY < resultFast.Height)
                                    resultFast.SetPixel(finalX, finalY, Color.FromArgb(trnDrk, Color.Black));
                            }
                        }

                    // A separate pass is needed, because a clear made inside the first loop could
                    // be overwritten by light or dark pixels written for later logo pixels.
                    for (int y = 0; y < logoFast.Height; y++)
                        for (int x = 0; x < logoFast.Width; x++)
                        {
                            Color pc = logoFast.GetPixel(x, y);
                            bool transparent = pc.A == 0 || pc == Color.White;
                            if (!transparent)
                            {
                                resultFast.SetPixel((int)(x + deep), (int)(y + deep), Color.Transparent);
                            }
                        }
                    resultFast.UnlockBits();
                    return resultLogo;
                }
            }
            else return null;
        }

        /// <summary>
        /// The preset depth comes from the text Font's pixel size, not from the logo, so changing
        /// the font changes the logo emboss. For example, 24 pt at 96 dpi gives 32 pixels, and
        /// strong then gives about 1.6 before zoom.
        /// </summary>
        private float getLogoEmbossDeep(float targetResolution)
        {
            float fontSize = targetResolution * Font.Size / 72;
            float deep = EmbossDeep;
            if (LogoEmbossStrength != ShadowStrength.custom) deep = this.getEmbossDeep(this.LogoEmbossStrength, fontSize, EmbossDeep);
            deep = zoom * deep;
            return deep;
        }
        private Bitmap getOneColorImage(Bitmap source, Size size, Color color)
        {            
            Bitmap opaqueImage = new Bitmap(source, size.Width, size.Height);
            FastBitmap fstb = new FastBitmap(opaqueImage);
            for (int y = 0; y < fstb.Height; y++)
                for (int x = 0; x < fstb.Width; x++)
                {
                    Color pc = fstb.GetPixel(x, y);
                    if (pc.A != 255 && pc != Color.White)
                    {
                        fstb.SetPixel(x, y, color);
                    }
                    else 
                    {
                        fstb.SetPixel(x, y, Color.Transparent);
                    }
                }
            fstb.UnlockBits();
            return opaqueImage;
        }

        /// <summary>
        /// Reads one pixel from a raw byte buffer whose rows are packed without padding, Width ×
        /// Depth/8 bytes each. For example, at 24 bpp, x 3 and y 2 with Width 10 start at byte (2 ×
        /// 10 + 3) × 3 = 69. Depths other than 32, 24 and 8 return Color.Empty.
        /// </summary>
        public Color GetPixel(int x, int y, byte[] Pixels, int Depth, int Width, int Height)
        {
            Color clr = Color.Empty;

            // Get color components count
            int cCount = Depth / 8;

            // Get start index of the specified pixel
            int i = ((y * Width) + x) * cCount;

            // Throws when the pixel's bytes would run past the end of the buffer.
            if (i > Pixels.Length - cCount)
                throw new IndexOutOfRangeException();

            if (Depth == 32) // For 32 bpp get Red, Green, Blue and Alpha
            {
                byte b = Pixels[i];
                byte g = Pixels[i + 1];
                byte r = Pixels[i + 2];
                byte a = Pixels[i + 3]; // a
                clr = Color.FromArgb(a, r, g, b);
            }
            if (Depth == 24) // For 24 bpp get Red, Green and Blue
            {
                byte b = Pixels[i];
                byte g = Pixels[i + 1];
                byte r = Pixels[i + 2];
                clr = Color.FromArgb(r, g, b);
            }
            if (Depth == 8)
            // For 8 bpp get color value (Red, Green and Blue values are the same)
            {
                byte c = Pixels[i];
                clr = Color.FromArgb(c, c, c);
            }
            return clr;
        }
        #endregion

        #region settings

        /// <summary>
        /// Copies a WatermarkSetting onto this instance and belongs before GetImage. Logo,
        /// ShadowDeep, InvertLogoOnDark and the margins are not taken from the setting and keep
        /// their current values.
        /// </summary>
        public void SetOptions(WatermarkSetting setting, string domainName)
        {
            // With UseDomainNameAsText the setting's Text is ignored; an empty domain name then
            // makes GetImage skip text drawing.
            if (setting.UseDomainNameAsText) Text = domainName;
            else Text = setting.Text;
            TextColor = setting.TextColor;
            TextOutlineEnabled = setting.TextOutlineEnabled;
            TextOutlineStrength = setting.TextOutlineStrength;
            TextOutlineTransparency = setting.TextOutlineTransparency;
            TextOutline = setting.TextOutlineWidth;
            TextOutlineColor = setting.TextOutlineColor;
            TextAutoSize = setting.TextAutoSize;
            EmbossDeep = setting.EmbossWidth;
            TextWidthRel = setting.TextWidthRel;
            TextRotation = setting.TextRotation;
            TextEffect = setting.TextEffect;
            TextPosition = setting.TextPosition;
            // Read before Font is replaced, so the fallback is the family that was in use before
            // this call.
            string fontFamily = Font.FontFamily.Name;
            if (!string.IsNullOrEmpty(setting.FontFamily)) fontFamily = setting.FontFamily;
            FontStyle fontStyle = setting.getFontStyle();
            // When TextAutoSize is on, this size is replaced at draw time by the fitted one.
            Font = new Font(fontFamily, setting.TextSize, fontStyle);
            DropShadow = setting.DropShadow;
            DropShadowStrength = setting.DropShadowStrength;
            TextEmbossStrength = setting.TextEmbossStrength;
            LogoEmbossStrength = setting.LogoEmbossStrength;
            ShadowColor = setting.ShadowColor;
            TextTransparency = setting.TextTransparency;
            LogoEffect = setting.LogoEffect;
            LogoTransparency = setting.LogoTransparency;
            LogoPosition = setting.LogoPosition;
            LogoRotation = setting.LogoRotation;
            LogoAutoSize = setting.LogoAutoSize;
            LogoWidth = setting.LogoWidth;
            LogoWidthRel = setting.LogoWidthRel;
            AdjustColorByBackground = setting.AdjustColorToBackground;
            AdjustLogoColorByBackground = setting.AdjustLogoColorToBackground;
        }

        #endregion
    }
}
