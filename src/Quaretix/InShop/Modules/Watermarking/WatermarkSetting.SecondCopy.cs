/*
 * Holds the watermark options as plain values, with the font given by family name, point size and
 * three style flags rather than a Font object. Watermark.SetOptions copies these values onto a
 * Watermark, building a FontStyle through getFontStyle and choosing between Text and a domain name
 * by UseDomainNameAsText. The constructor supplies the defaults that apply when a value is not
 * changed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.Modules.Watermarking
{
    public class WatermarkSetting
    {
        private int marginRight = 10;
        private int marginBottom = 10;
        private int marginTop = 10;
        private int marginLeft = 10;
        /// <summary>
        /// When true, SetOptions draws the domain name it is given and ignores Text.
        /// </summary>
        private bool useDomainNameAsText = false;

        public bool UseDomainNameAsText
        {
            get { return useDomainNameAsText; }
            set { useDomainNameAsText = value; }
        }

        private string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Point size for the Font that SetOptions builds; when TextAutoSize is true, drawing
        /// replaces it with a size fitted to TextWidthRel.
        /// </summary>
        private int textSize;

        public int TextSize
        {
            get { return textSize; }
            set { textSize = value; }
        }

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
        /// Percent of the canvas width the text may span under auto-size; for example, 30 on a
        /// 1600-pixel canvas allows 480 pixels.
        /// </summary>
        private int textWidthRel;

        public int TextWidthRel
        {
            get { return textWidthRel; }
            set { textWidthRel = value; }
        }

        /// <summary>
        /// Percent of the input width the logo spans under LogoAutoSize; for example, 20 on an
        /// 800-pixel input gives 160.
        /// </summary>
        private int logoWidthRel;

        public int LogoWidthRel
        {
            get { return logoWidthRel; }
            set { logoWidthRel = value; }
        }

        /// <summary>
        /// Fixed logo width in input pixels when LogoAutoSize is false; zero or less keeps the
        /// logo's own width, and the height follows the aspect ratio.
        /// </summary>
        private int logoWidth;

        public int LogoWidth
        {
            get { return logoWidth; }
            set { logoWidth = value; }
        }
        /// <summary>
        /// Percent, from 0 opaque to 100 invisible; in Watermark it also sets the emboss alphas of
        /// the logo.
        /// </summary>
        private int textTransparency;

        public int TextTransparency
        {
            get { return textTransparency; }
            set { textTransparency = value; }
        }

        /// <summary>
        /// Percent that Watermark turns into an opacity of (100 − value)/100; for example, 25 gives
        /// 0.75.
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
        /// Degrees, tilting counter-clockwise when positive; for the diagonal position it is added
        /// to the canvas's diagonal angle.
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
        /// Becomes Watermark.EmbossDeep, which is used for text and logo emboss only when the
        /// matching strength is custom, and is multiplied by the drawing zoom.
        /// </summary>
        private float embossWidth;

        public float EmbossWidth
        {
            get { return embossWidth; }
            set { embossWidth = value; }
        }
        private bool adjustColorToBackground;

        public bool AdjustColorToBackground
        {
            get { return adjustColorToBackground; }
            set { adjustColorToBackground = value; }
        }
        private bool adjustLogoColorToBackground;

        public bool AdjustLogoColorToBackground
        {
            get { return adjustLogoColorToBackground; }
            set { adjustLogoColorToBackground = value; }
        }
        private bool textOutlineEnabled;

        public bool TextOutlineEnabled
        {
            get { return textOutlineEnabled; }
            set { textOutlineEnabled = value; }
        }
        private OutlineStrength textOutlineStrength;

        public OutlineStrength TextOutlineStrength
        {
            get { return textOutlineStrength; }
            set { textOutlineStrength = value; }
        }
        /// <summary>
        /// custom draws the outline fully opaque; bytext copies the text transparency.
        /// </summary>
        private OutlineTransparency textOutlineTransparency;

        public OutlineTransparency TextOutlineTransparency
        {
            get { return textOutlineTransparency; }
            set { textOutlineTransparency = value; }
        }
        /// <summary>
        /// Used only when TextOutlineStrength is custom; otherwise the width follows the font's
        /// pixel height.
        /// </summary>
        private float textOutlineWidth;

        public float TextOutlineWidth
        {
            get { return textOutlineWidth; }
            set { textOutlineWidth = value; }
        }
        private Color textOutlineColor;

        public Color TextOutlineColor
        {
            get { return textOutlineColor; }
            set { textOutlineColor = value; }
        }
        /// <summary>
        /// custom takes its offset from Watermark.ShadowDeep, which SetOptions does not set,
        /// together with a 50 percent transparency.
        /// </summary>
        private ShadowStrength dropShadowStrength;

        public ShadowStrength DropShadowStrength
        {
            get { return dropShadowStrength; }
            set { dropShadowStrength = value; }
        }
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
        /// Null or empty keeps the Watermark's current font family.
        /// </summary>
        private string fontFamily;

        public string FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; }
        }
        private bool textBold;

        public bool TextBold
        {
            get { return textBold; }
            set { textBold = value; }
        }
        private bool textItalic;

        public bool TextItalic
        {
            get { return textItalic; }
            set { textItalic = value; }
        }
        private bool textUnderlined;

        public bool TextUnderlined
        {
            get { return textUnderlined; }
            set { textUnderlined = value; }
        }

        /// <summary>
        /// SetOptions copies every value set here, so after it these defaults apply rather than
        /// Watermark's own; for example, the emboss depth becomes 3 instead of 1.8.
        /// </summary>
        public WatermarkSetting()
        {
            marginRight = 10;
            marginBottom = 10;
            marginTop = 10;
            marginLeft = 10;

            TextTransparency = 50;
            Text = "mysite.example";
            TextSize = 24;
            TextColor = Color.White;
            ShadowColor = Color.Black;
            TextEffect = Effect.transparency;
            LogoEffect = Effect.transparency;
            TextPosition = PositionEnum.rightbottom;
            TextRotation = 0;
            LogoRotation = 0;
            TextBold = true;
            LogoWidth = 50;
            LogoPosition = PositionEnum.leftbottom;
            TextAutoSize = true;
            LogoAutoSize = true;
            LogoWidthRel = 20;
            TextWidthRel = 30;
            EmbossWidth = 3;
            TextOutlineEnabled = false;
            DropShadowStrength = ShadowStrength.custom;
            TextOutlineTransparency = OutlineTransparency.opaque;
            TextOutlineStrength = OutlineStrength.normal;
            TextOutlineWidth = 1;
            TextOutlineColor = Color.Gray;
            AdjustColorToBackground = true;
            AdjustLogoColorToBackground = true;
        }
        /// <summary>
        /// Starts from Regular and passes each enabled style to Flags; with the constructor
        /// defaults only TextBold is on.
        /// </summary>
        public FontStyle getFontStyle()
        {
            FontStyle fs = FontStyle.Regular;
            if (this.textBold) fs = fs.Flags(FontStyle.Bold);
            if (this.textItalic) fs = fs.Flags(FontStyle.Italic);
            if (this.textUnderlined) fs = fs.Flags(FontStyle.Underline);
            return fs;
        }
    }
}
