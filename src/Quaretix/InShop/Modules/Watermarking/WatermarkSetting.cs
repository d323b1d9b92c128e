/*
 * Holds the settings for drawing a text and/or logo watermark onto images, and converts them to
 * and from loosely typed values. A new instance gets its starting values from getDefaults through
 * setDefaults and CopyTo. The internal constructor called with false skips this, which is how
 * getDefaults builds its own instance without recursing. SetAttribute maps a case-insensitive name
 * onto a property and coerces the value through the as* helpers, keeping the current value when
 * coercion fails; colors go through parseColor, which reads hex, rgb(), rgba() and known color
 * names. GetAttribute, Attributes and getChangedAttributes use reflection over the public
 * properties, while CopyTo and SetAttribute list each property by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Globalization;

namespace Quaretix.InShop.Modules.Watermarking
{
    /// <summary>
    /// Class to stores watermaring setting
    /// </summary>
    public class WatermarkSetting
    {
        /// <summary>
        /// Is watermarking enabled
        /// </summary>
        public Boolean Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
        /// <summary>
        /// Use logo
        /// </summary>
        public Boolean UseLogo
        {
            get { return useLogo; }
            set { useLogo = value; }
        }
        /// <summary>
        /// Logo (as image) filename
        /// </summary>
        public String LogoFileName
        {
            get { return logoFileName; }
            set { logoFileName = value; }
        }

        public String LogoID
        {
            get { return logoID; }
            set { logoID = value; }            
        }
        /// <summary>
        /// Use Text (or Domain as Text)
        /// </summary>
        public Boolean UseText
        {
            get { return useText; }
            set { useText = value; }
        }
        /// <summary>
        /// Efect of Text
        /// </summary>
        public Effect TextEffect
        {
            get { return textEffect; }
            set { textEffect = value; }
        }
        /// <summary>
        /// Effect of Logo
        /// </summary>
        public Effect LogoEffect
        {
            get { return logoEffect; }
            set { logoEffect = value; }
        }
        /// <summary>
        /// Position of Text
        /// </summary>
        public InShop.Modules.Watermarking.PositionEnum TextPosition
        {
            get { return textPosition; }
            set { textPosition = value; }
        }
        /// <summary>
        /// Position of Logo
        /// </summary>
        public InShop.Modules.Watermarking.PositionEnum LogoPosition
        {
            get { return logoPosition; }
            set { logoPosition = value; }
        }
        /// <summary>
        /// Adjust text color to image content
        /// </summary>
        public Boolean AdjustColorToBackground
        {
            get { return adjustColorToBackground; }
            set { adjustColorToBackground = value; }
        }
        /// <summary>
        /// Adjust Logo color to image content
        /// </summary>
        public Boolean AdjustLogoColorToBackground
        {
            get { return adjustLogoColorToBackground; }
            set { adjustLogoColorToBackground = value; }
        }
        /// <summary>
        /// Use domain name instead of text
        /// </summary>
        public Boolean UseDomainNameAsText
        {
            get { return useDomainNameAsText; }
            set { useDomainNameAsText = value; }
        }
        /// <summary>
        /// Text (to use as watermark)
        /// </summary>
        public String Text
        {
            get { return text; }
            set { text = value; }
        }
        /// <summary>
        /// Text autosize
        /// </summary>
        public Boolean TextAutoSize
        {
            get { return textAutoSize; }
            set { textAutoSize = value; }
        }
        /// <summary>
        /// Text relative width to image (in %)
        /// </summary>
        public int TextWidthRel
        {
            get { return textWidthRel; }
            set { textWidthRel = value; }
        }
        /// <summary>
        /// Logo relative width to image (in %)
        /// </summary>
        public int LogoWidthRel
        {
            get { return logoWidthRel; }
            set { logoWidthRel = value; }
        }
        /// <summary>
        /// Size of text
        /// </summary>
        public float TextSize
        {
            get { return textSize; }
            set { textSize = value; }
        }
        /// <summary>
        /// Text is using bold style
        /// </summary>
        public Boolean Bold
        {
            get { return bold; }
            set { bold = value; }
        }
        /// <summary>
        /// Text is in italic
        /// </summary>
        public Boolean Italic
        {
            get { return italic; }
            set { italic = value; }
        }
        /// <summary>
        /// Font family
        /// </summary>
        public String FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; }
        }
        /// <summary>
        /// Text rotation
        /// </summary>
        public int TextRotation
        {
            get { return textRotation; }
            set { textRotation = value; }
        }
        /// <summary>
        /// Logo autosize
        /// </summary>
        public Boolean LogoAutoSize
        {
            get { return logoAutoSize; }
            set { logoAutoSize = value; }
        }
        /// <summary>
        /// Logo rotation
        /// </summary>
        public int LogoRotation
        {
            get { return logoRotation; }
            set { logoRotation = value; }
        }
        /// <summary>
        /// Logo width
        /// using relative size
        /// </summary>
        public int LogoWidth
        {
            get { return logoWidth; }
            set { logoWidth = value; }
        }
        /// <summary>
        /// Logo/Text margin in pixels
        /// </summary>
        public int Margin
        {
            get { return margin; }
            set { margin = value; }
        }
        /// <summary>
        /// Text color
        /// </summary>
        public System.Drawing.Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }
        /// <summary>
        /// Text transparency (100 = transparent, 0 = opaque)
        /// </summary>
        public int TextTransparency
        {
            get { return textTransparency; }
            set { textTransparency = value; }
        }
        /// <summary>
        /// Logo transparency (100 = transparent, 0 = opaque)
        /// </summary>
        public int LogoTransparency
        {
            get { return logoTransparency; }
            set { logoTransparency = value; }
        }
        /// <summary>
        /// Text outline width strength
        /// </summary>
        public OutlineStrength TextOutlineStrength
        {
            get { return textOutlineStrength; }

            set { textOutlineStrength = value; }
        }
        /// <summary>
        /// Text outline width
        /// </summary>
        public float TextOutlineWidth
        {
            get { return textOutlineWidth; }
            set { textOutlineWidth = value; }
        }
        /// <summary>
        /// Text outline enabled
        /// </summary>
        public Boolean TextOutlineEnabled
        {
            get { return textOutlineEnabled; }
            set { textOutlineEnabled = value; }
        }
        /// <summary>
        /// Text outline color
        /// </summary>
        public System.Drawing.Color TextOutlineColor
        {
            get { return textOutlineColor; }
            set { textOutlineColor = value; }
        }
        /// <summary>
        /// Text outline transparency
        /// </summary>
        public OutlineTransparency TextOutlineTransparency
        {
            get { return textOutlineTransparency; }
            set { textOutlineTransparency = value; }
        }
        /// <summary>
        /// Text/Logo drop shadow enabled
        /// </summary>
        public Boolean DropShadow
        {
            get { return dropShadow; }
            set { dropShadow = value; }
        }
        /// <summary>
        /// Text/Logo drop shadow strength
        /// </summary>
        public ShadowStrength DropShadowStrength
        {
            get { return dropShadowStrength; }
            set { dropShadowStrength = value; }
        }
        /// <summary>
        /// Text emboss strength
        /// </summary>
        public ShadowStrength TextEmbossStrength
        {
            get { return textEmbossStrength; }
            set { textEmbossStrength = value; }
        }
        /// <summary>
        /// Logo emboss strength
        /// </summary>
        public ShadowStrength LogoEmbossStrength
        {
            get { return logoEmbossStrength; }
            set { logoEmbossStrength = value; }
        }
        /// <summary>
        /// Text/Logo drop shadow width
        /// </summary>
        public float DropShadowWidth
        {
            get { return dropShadowWidth; }
            set { dropShadowWidth = value; }
        }
        /// <summary>
        /// Text/Logo drop shadow color
        /// </summary>
        public System.Drawing.Color ShadowColor
        {
            get { return shadowColor; }
            set { shadowColor = value; }
        }
        /// <summary>
        /// Text/Logo drop shadow transparency
        /// </summary>
        public int ShadowTransparency
        {
            get { return shadowTransparency; }
            set { shadowTransparency = value; }
        }
        /// <summary>
        /// Text/Logo emboss width
        /// </summary>
        public float EmbossWidth
        {
            get { return embossWidth; }
            set { embossWidth = value; }
        }

        /// <summary>
        /// Backing fields have no initializers. An instance made with the internal constructor and
        /// false keeps the CLR defaults (false, 0, null strings, Color.Empty and the zero member of
        /// each enum) until something assigns them.
        /// </summary>
        private Boolean enabled;
        private Boolean useLogo;
        private String logoFileName;
        private String logoID;
        private Boolean useText;
        private Effect textEffect;
        private Effect logoEffect;
        private PositionEnum textPosition;
        private PositionEnum logoPosition;
        private Boolean adjustColorToBackground;
        private Boolean adjustLogoColorToBackground;
        private Boolean useDomainNameAsText;
        private string text;
        private Boolean textAutoSize;
        private int textWidthRel;
        private int logoWidthRel;
        private float textSize;
        private Boolean bold;
        private Boolean italic;
        private String fontFamily;
        private int textRotation;
        private Boolean logoAutoSize;
        private int logoRotation;
        private int logoWidth;
        private int margin;
        private System.Drawing.Color textColor;
        private int textTransparency;
        private int logoTransparency;
        private OutlineStrength textOutlineStrength;
        private float textOutlineWidth;
        private Boolean textOutlineEnabled;
        private System.Drawing.Color textOutlineColor;
        private OutlineTransparency textOutlineTransparency;
        private Boolean dropShadow;
        private ShadowStrength dropShadowStrength;
        private ShadowStrength textEmbossStrength;
        private ShadowStrength logoEmbossStrength;
        private float dropShadowWidth;
        private System.Drawing.Color shadowColor;
        private int shadowTransparency;
        private float embossWidth;

        /// <summary>
        /// Create and set standard values
        /// </summary>
        public WatermarkSetting() : this(true) {
        }

        /// <summary>
        /// Internal constructor allow to avoid setting standard paramters
        /// </summary>
        /// <param name="setDefault"></param>
        internal WatermarkSetting(Boolean setDefault) {
            // Passing false leaves every field at its CLR default. getDefaults relies on this:
            // building its instance through the public constructor would call setDefaults, which
            // calls getDefaults again, without end.
            if (setDefault) {
                // nastaveni standardnich hodnot (viz. set standardnich hodnot) 
                this.setDefaults();
            }
        }

        /// <summary>
        /// Vrati hodnotu FontStyle podle hodnot promennych bold a italic
        /// </summary>
        /// <returns>FontStyle</returns>
        public FontStyle getFontStyle() {
            // Both flags must be tested first, otherwise the single-flag checks below would return
            // Bold alone. FontStyle is a flags enum, so the pair is combined with a bitwise OR.
            if (bold && italic) return FontStyle.Bold | FontStyle.Italic;

            if (bold) return FontStyle.Bold;

            if (italic) return FontStyle.Italic;

            // Neither flag set yields Regular, the zero value of FontStyle.
            return FontStyle.Regular;
        }

        /// <summary>
        /// Copy attributes into target watermarking setting
        /// </summary>
        /// <param name="target"></param>
        public void CopyTo(WatermarkSetting target) {
            // copying
            target.Enabled = this.Enabled;
            // The assignments copy each public settable property onto target one by one, so a
            // property added to the class has to be added here too, or setDefaults will leave it
            // unset. Strings are shared by reference, which is harmless since strings are
            // immutable; Color and the enums are value types. A null target throws
            // NullReferenceException on the first assignment.
            target.AdjustColorToBackground = this.AdjustColorToBackground;
            target.AdjustLogoColorToBackground = this.AdjustLogoColorToBackground;
            target.Bold = this.Bold;
            target.Margin = this.Margin;
            target.DropShadow = this.DropShadow;
            target.DropShadowWidth = this.DropShadowWidth;
            target.EmbossWidth = this.EmbossWidth;
            target.TextEmbossStrength = this.TextEmbossStrength;
            target.LogoEmbossStrength = this.LogoEmbossStrength;
            target.FontFamily = this.FontFamily;
            target.Italic = this.Italic;
            target.LogoAutoSize = this.LogoAutoSize;
            target.LogoEffect = this.LogoEffect;
            target.LogoPosition = this.LogoPosition;
            target.LogoRotation = this.LogoRotation;
            target.LogoTransparency = this.LogoTransparency;
            target.LogoWidth = this.LogoWidth;
            target.LogoWidthRel = this.LogoWidthRel;
            target.ShadowColor = this.ShadowColor;
            target.ShadowTransparency = this.ShadowTransparency;
            target.DropShadowStrength = this.DropShadowStrength;
            target.Text = this.Text;
            target.TextAutoSize = this.TextAutoSize;
            target.TextColor = this.TextColor;
            target.TextEffect = this.TextEffect;
            target.TextOutlineEnabled = this.TextOutlineEnabled;
            target.TextOutlineColor = this.TextOutlineColor;
            target.TextOutlineStrength = this.TextOutlineStrength;
            target.TextOutlineTransparency = this.TextOutlineTransparency;
            target.TextOutlineWidth = this.TextOutlineWidth;
            target.TextPosition = this.TextPosition;
            target.TextRotation = this.TextRotation;
            target.TextSize = this.TextSize;
            target.TextWidthRel = this.TextWidthRel;
            target.TextTransparency = this.TextTransparency;
            target.UseDomainNameAsText = this.UseDomainNameAsText;
            target.UseLogo = this.UseLogo;
            target.LogoFileName = this.LogoFileName;
            target.LogoID = this.LogoID;
            target.UseText = this.UseText;
        }

        /// <summary>
        /// Coerces a loosely typed value to a Boolean. A boxed bool is returned as is, "1" and "0"
        /// map to true and false, and anything else goes through Boolean.TryParse, which accepts
        /// "True" or "false" in any letter case. Null or unreadable input such as "yes" returns
        /// defValue; SetAttribute passes the current value there, so a bad value leaves the setting
        /// unchanged.
        /// </summary>
        private Boolean asBool(object value, Boolean defValue) {
            if (value == null)
                return defValue;
            if (value is Boolean)
                return (Boolean)value;
            // Non-bool values are judged by their string form, so a boxed int 1 behaves like "1"
            // and gives true, while 2 falls through to TryParse, fails and gives defValue.
            String valueStr = value.ToString();
            if (valueStr == "1")
                return true;
            if (valueStr == "0")
                return false;
            Boolean result;
            if (Boolean.TryParse(valueStr.ToString(), out result))
                return result;
            return defValue;
        }

        /// <summary>
        /// A boxed int is unboxed directly. Other values are turned into strings and parsed with
        /// int.TryParse under the current culture: a boxed long 5 becomes 5, while "5.0", "abc" or
        /// a number beyond the Int32 range gives defValue.
        /// </summary>
        private int asInteger(object value, int defValue) {
            if (value == null)
                return defValue;
            if (value is int)
                return (int)value;
            int intValue;
            if (int.TryParse(value.ToString(), out intValue))
                return intValue;
            return defValue;
        }

        /// <summary>
        /// A Color instance passes straight through. Null, or a value whose string form is empty,
        /// keeps defValue. Any other text goes to parseColor, which also returns defValue when it
        /// cannot read the text.
        /// </summary>
        private System.Drawing.Color asColor(object value, System.Drawing.Color defValue) {
            if (value == null)
                return defValue;
            if (value is System.Drawing.Color)
                return (System.Drawing.Color)value;
            string valueStr =  value.ToString();
            if (valueStr == String.Empty)
                return defValue;
            return parseColor(valueStr, defValue);
        }

        /// <summary>
        /// Parse text value as color
        /// </summary>
        /// <param name="value"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        private static Color parseColor1(String value, Color defValue) {
            String valueStr = value;
            if (valueStr == "transparent")
                return Color.Transparent;
            try {
                if (valueStr.StartsWith("#")) {
                    // color
                    String redStr = valueStr.Substring(0, 2);
                    String greenStr = valueStr.Substring(2, 2);
                    String blueStr = valueStr.Substring(4, 2);
                    int red = HexToInt(redStr);
                    int green = HexToInt(greenStr);
                    int blue = HexToInt(blueStr);
                    return Color.FromArgb(255, red, green, blue);
                }
                return defValue;
            }
            catch {
                return defValue;
            }
        }

        /// <summary>
        /// Parse text value as integer value in range 0 to 255
        /// if value contains '%' sign, the '%' sign will be removed and
        /// parsing to int continue
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static int parseInt(String value) {
            // A trailing percent sign marks a percentage: "50%" is stripped to "50", must lie in
            // 0..100 and is returned as the number 50. A plain number must lie in 0..255. Any
            // failure throws FormatException, which parseColor catches for the whole rgb() or
            // rgba() group.
            if (value.EndsWith("%")) {
                // value is %
                String percentValue = value.Substring(0, value.Length - 1);
                int percent;
                if (int.TryParse(percentValue, out percent)) {
                    if (percent < 0 || percent > 100)
                        throw new FormatException("Hodnoty RGB zadávané v procentech musí být celá čísla od 0 do 100");
                    return percent;
                }
                else {
                    throw new FormatException("Hodnota " + value + " není platné celé číslo");
                }
            }
            else {
                // standard number
                int number;
                // int.TryParse with its default styles tolerates surrounding white space, so the "
                // 20" that splitting "rgb(10, 20, 30)" produces parses as 20.
                if (int.TryParse(value, out number)) {
                    if (number < 0 || number > 255)
                        throw new FormatException("Hodnoty RGB zadávané decimálně musí být v rozsahu 0 až 255");
                    return number;
                }
                else {
                    throw new FormatException("Hodnota " + value + " není platné celé číslo");
                }
            }
        }

        /// <summary>
        /// Parse text value as opacity value in range 0 to 1
        /// if value contains '%" sign, the '%' sign will be removed and value
        /// will be divided by 100        
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static double parseOpacity(String value) {
            // first, check if value is integer with % sign            
            if (value.EndsWith("%")) {
                // value is %
                String percentValue = value.Substring(0, value.Length - 1);
                int percent;
                if (int.TryParse(percentValue, out percent)) {
                    if (percent < 0 || percent > 100)
                        throw new FormatException("Hodnoty opacity zadávané v procentech musí být celá čísla od 0 do 100");
                    // A percentage becomes a fraction: "50%" gives 0.5 and "100%" gives 1.0.
                    return ((double)percent) / 100;
                }
                else {
                    throw new FormatException("Hodnota " + value + " není platné celé číslo");
                }
            }
            else {
                // standard number
                double dValue;
                // Parsing uses the invariant culture with a decimal point and surrounding white
                // space allowed, so "0.5" works whatever the server culture is. "0,5", a sign or
                // an exponent fails to parse.
                if (double.TryParse(value, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out dValue)) {
                    // Bounds are inclusive, so "0" and "1" both pass, while "1.5" throws.
                    if (dValue < 0f || dValue > 1f)
                        throw new FormatException("Hodnoty opacity zadávané číselně musí být v rozsahu 0 až 1");
                    return dValue;
                }
                else {
                    throw new FormatException("Hodnota " + value + " není platné číslo v rozsahu 0 až 1");
                }
            }
        }


        /// <summary>
        /// Parses color from a string rawValue
        /// (supports hexa values, rgb(,,,) format and similar (rgba(), rgba(%,%,%,%)) and common value names
        /// </summary>
        /// <param name="rawValue"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        private static Color parseColor(String rawValue, Color defValue) {
            // Tries three syntaxes in turn. First comes a leading '#' with 3, 6 or 8 hex digits.
            // Then comes rgb(r,g,b) or rgba(r,g,b,a). Last, the text is tried as a known color
            // name through Color.FromName. Empty input returns defValue, as does a recognised form
            // with the wrong number of parts.
            String lastErrorMessage = String.Empty;
            Color foundColor = defValue;
            if (String.IsNullOrEmpty(rawValue)) {
                return defValue;
            }

            Boolean colorFound = false;
            Boolean isARGB = true;

            String selectedTransparency = String.Empty;
            String selectedRed = String.Empty;
            String selectedGreen = String.Empty;
            String selectedBlue = String.Empty;
            Boolean useOpacity = false;

            // variant 1 : hexa value
            if (rawValue.StartsWith("#")) {
                selectedTransparency = "1";
                // Alpha starts opaque at 255, and only the 8-digit form overrides it.
                int selectedTransparencyInt = 255;
                String hexValues = rawValue.Substring(1);
                // The 8-digit form puts alpha first, the same order getHexaARgb writes:
                // "#80ff0000" gives alpha 0x80 = 128 and red 255.
                if (hexValues.Length == 8) {
                    // #XXXXRRGGBB format, first 2 characters are transparency as hexa
                    selectedTransparency = hexValues.Substring(0, 2);                    
                    selectedRed = hexValues.Substring(2, 2);
                    selectedGreen = hexValues.Substring(4, 2);
                    selectedBlue = hexValues.Substring(6, 2);
                    selectedTransparencyInt = HexToInt(selectedTransparency);
                }
                else if (hexValues.Length == 6) {
                    // standard hexchar we have #RRGGBB format
                    selectedRed = hexValues.Substring(0, 2);
                    selectedGreen = hexValues.Substring(2, 2);
                    selectedBlue = hexValues.Substring(4, 2);
                }
                else if (hexValues.Length == 3) {
                    // The short form doubles each digit: "#f0a" becomes "ff", "00" and "aa", that
                    // is 255, 0 and 170.
                    selectedRed = new String(hexValues[0], 2);
                    selectedGreen = new String(hexValues[1], 2);
                    selectedBlue = new String(hexValues[2], 2);
                }
                else {
                    // Any other length, such as "#ff00", returns defValue without parsing.
                    lastErrorMessage = "invalid rgb format";
                    return defValue;
                }
                // Example: "#ff8000" yields red 255, green 128 and blue 0, combined below with
                // alpha 255.
                int red = HexToInt(selectedRed);
                int green = HexToInt(selectedGreen);
                int blue = HexToInt(selectedBlue);
                if ((red == -1) || (green == -1) || (blue == -1)) {
                    lastErrorMessage = "invalid rgb hexadecimal numbers";
                    return defValue;
                }
                else {
                    foundColor = Color.FromArgb(selectedTransparencyInt,red, green, blue);
                    return foundColor;
                }
            }
            else {
                // variant 2 and 3 (2nd with opacity)
                if (rawValue.StartsWith("rgb(") && rawValue.EndsWith(")")) {
                    // rgb() carries no alpha, so opacity "1" is supplied; parseOpacity turns it
                    // into 1.0, which becomes 255 below.
                    selectedTransparency = "1";
                    // Substring drops the four-character "rgb(" prefix and the closing
                    // parenthesis: "rgb(10,20,30)" leaves "10,20,30".
                    String formatValue = rawValue.Substring(4, rawValue.Length - 5);
                    String[] colorValues = formatValue.Split(new char[] { ',' });
                    // Exactly three comma-separated parts are needed, so "rgb(10,20)" or
                    // "rgb(1,2,3,4)" returns defValue.
                    if (colorValues.Length == 3) {
                        selectedRed = colorValues[0];
                        selectedGreen = colorValues[1];
                        selectedBlue = colorValues[2];
                        colorFound = true;
                    }
                    else {
                        lastErrorMessage = "invalid rgb() format";
                        return defValue;
                    }
                }
                else if (rawValue.StartsWith("rgba(") && rawValue.EndsWith(")")) {
                    // Same as rgb() but with the five-character "rgba(" prefix. The fourth part is
                    // the opacity, written as a fraction 0..1 or as a percentage.
                    String formatValue = rawValue.Substring(5, rawValue.Length - 6);
                    String[] colorValues = formatValue.Split(new char[] { ',' });
                    if (colorValues.Length == 4) {
                        selectedRed = colorValues[0];
                        selectedGreen = colorValues[1];
                        selectedBlue = colorValues[2];
                        selectedTransparency = colorValues[3];
                        colorFound = true;
                    }
                    else {
                        lastErrorMessage = "invalid rgba() format";
                        return defValue;
                    }
                }

                // colorFound is true only when one of the rgb forms split correctly; any other
                // text is tried as a color name.
                if (colorFound) {
                    // A FormatException from parseInt or parseOpacity lands in the catch and
                    // yields defValue, so "rgb(300,0,0)" gives defValue.
                    try {
                        int red = parseInt(selectedRed);
                        int green = parseInt(selectedGreen);
                        int blue = parseInt(selectedBlue);
                        double dOpacity = parseOpacity(selectedTransparency);
                        // The fraction is scaled to a byte. For "rgba(10,20,30,0.5)", 0.5 × 255 =
                        // 127.5, and Math.Round's default round-half-to-even gives 128.
                        int opacity = (int)Math.Round(dOpacity * 255.0);
                        foundColor = Color.FromArgb(opacity,red, green, blue);
                    }
                    catch (System.Exception) {
                        lastErrorMessage = "invalid rgb values";
                        return defValue;
                    }
                }
                else {
                    // last possibility, try to parse color name (brown, violetred, DarkMagenta, etc..)
                    // all this conversions are supported by Color.FromName method
                    foundColor = Color.FromName(rawValue);
                    // FromName returns a color for any text, so IsKnownColor is what tells a real
                    // name like "DarkMagenta" apart from text such as "foo", which falls back to
                    // defValue.
                    if (!foundColor.IsKnownColor) {
                        lastErrorMessage = "unknown color name or color format";
                        return defValue;
                    }

                    return foundColor;
                }

                // Reached only after a successful rgb() or rgba() parse.
                return foundColor;
            }
        }

        /// <summary>
        /// Convert byte value to hexa string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static String IntToHex(byte value) {
            // Splits a byte into its high and low nibble and looks each up in hexNumbers, giving
            // two lowercase digits. 250 gives 15 and 10, that is "fa"; 5 gives "05", keeping its
            // leading zero.
            String result = String.Empty;
            byte a = (byte)(value / 16);
            byte b = (byte)(value % 16);
            result += hexNumbers[a];
            result += hexNumbers[b];
            return result;
        }

        /// <summary>
        /// Each index equals the digit's value, so the table must keep its 16 entries in this
        /// order. A byte divided by or taken modulo 16 always stays within 0..15.
        /// </summary>
        private static readonly char[] hexNumbers = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f' };

        /// <summary>
        /// Vrati color jako hexa hodnotu, napr v tvaru #12FA4B
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        private static String getHexaRgb(Color color) {
            // Writes "#rrggbb" and drops alpha: Color.FromArgb(255, 18, 250, 75) gives "#12fa4b".
            string result = "#";
            result += IntToHex(color.R);
            result += IntToHex(color.G);
            result += IntToHex(color.B);
            return result;
        }

        /// <summary>
        /// Vrati color jako hexa hodnotu, napr v tvaru #12FA4B36
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static String getHexaARgb(Color color) {
            // Writes alpha first, the order parseColor reads for 8 digits: Color.FromArgb(128,
            // 255, 0, 0) gives "#80ff0000".
            string result = "#";
            result += IntToHex(color.A);
            result += IntToHex(color.R);
            result += IntToHex(color.G);
            result += IntToHex(color.B);
            return result;
        }

        /// <summary>
        /// Color.Empty gives an empty string and Color.Transparent the word "transparent". Any
        /// other color with alpha below 255 gets the 8-digit form, and an opaque one the shorter
        /// 6-digit form.
        /// </summary>
        private static String colorToString(Color value) {
            if (value.Equals(Color.Empty))
                return String.Empty;
            if (value.Equals(Color.Transparent))
                return "transparent";
            if (value.A != 255) {
                return getHexaARgb(value);
            }
            return getHexaRgb(value);
        }

        /// <summary>
        /// Parse hexa string to decimal
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static int HexToInt(String value) {
            // AllowHexSpecifier accepts bare hex digits only, with no "#" or "0x" prefix: "ff"
            // gives 255. int.Parse throws FormatException on any other character.
            return int.Parse(value, System.Globalization.NumberStyles.AllowHexSpecifier);
        }

        private float asFloat(object value) {
            // Shorthand that falls back to 0.0f.
            return asFloat(value, 0.0f);
        }

        /// <summary>
        /// Boxed float and double are converted directly. Anything else is parsed with
        /// float.TryParse under the current culture, so whether "0.5" or "0,5" is accepted depends
        /// on the server culture, unlike parseOpacity. A failed parse returns defValue.
        /// </summary>
        private float asFloat(object value, float defValue) {
            if (value == null)
                return defValue;
            if (value is float) {
                return (float)value;
            }
            else if (value is double)
                return (float)((double)value);
            else {
                string strValue = value.ToString();
                float retValue = defValue;
                if (float.TryParse(strValue, out retValue))
                    return retValue;
                return defValue;
            }
        }

        private string asString(object value) {
            // Shorthand that falls back to null.
            return asString(value, null);
        }

        /// <summary>
        /// Null, or a value whose string form is empty, yields defValue. So SetAttribute("Text",
        /// "") keeps the existing text instead of clearing it.
        /// </summary>
        private string asString(object value, string defValue) {
            if (value == null) {
                return defValue;
            }
            if (String.IsNullOrEmpty(value.ToString())) {
                return defValue;
            }
            return value.ToString();
        }

        /// <summary>
        /// Enum.TryParse here matches member names case-sensitively and also accepts numeric
        /// strings. "emboss" parses, "Emboss" falls back to defValue, and a string such as "7" is
        /// accepted even when no member has that value.
        /// </summary>
        private Effect asEffect(object value, Effect defValue) {
            string strValue = asString(value);
            if (String.IsNullOrEmpty(strValue))
                return defValue;
            Effect result = defValue;
            if (Enum.TryParse<Effect>(strValue, out result))
                return result;
            return defValue;
        }

        /// <summary>
        /// Same parsing rules as asEffect, applied to OutlineTransparency.
        /// </summary>
        private OutlineTransparency asOutlineTransparency(object value, OutlineTransparency defValue) {
            string strValue = asString(value);
            if (String.IsNullOrEmpty(strValue))
                return defValue;
            OutlineTransparency result = defValue;
            if (Enum.TryParse<OutlineTransparency>(strValue, out result))
                return result;
            return defValue;
        }

        /// <summary>
        /// Same parsing rules as asEffect, applied to OutlineStrength.
        /// </summary>
        private OutlineStrength asOutlineStrength(object value, OutlineStrength defValue) {
            string strValue = asString(value);
            if (String.IsNullOrEmpty(strValue))
                return defValue;
            OutlineStrength result = defValue;
            if (Enum.TryParse<OutlineStrength>(strValue, out result))
                return result;
            return defValue;
        }

        /// <summary>
        /// Same parsing rules as asEffect, applied to ShadowStrength, which serves the drop shadow
        /// and both emboss strengths.
        /// </summary>
        private ShadowStrength asShadowStrength(object value, ShadowStrength defValue) {
            string strValue = asString(value);
            if (String.IsNullOrEmpty(strValue))
                return defValue;
            ShadowStrength result = defValue;
            if (Enum.TryParse<ShadowStrength>(strValue, out result))
                return result;
            return defValue;
        }

        /// <summary>
        /// Same parsing rules as asEffect; a null or blank value keeps defValue.
        /// </summary>
        private InShop.Modules.Watermarking.PositionEnum asPosition(object value, InShop.Modules.Watermarking.PositionEnum defValue) {
            string strValue = asString(value);
            if (String.IsNullOrEmpty(strValue))
                return defValue;
            InShop.Modules.Watermarking.PositionEnum result;
            if (Enum.TryParse<PositionEnum>(strValue, out result))
                return result;
            return defValue;
        }

        /// <summary>
        /// Create WatermarkSetting with default values
        /// </summary>
        /// <returns></returns>
        public static WatermarkSetting getDefaults() {
            // Built with the internal constructor so that no defaults are applied recursively.
            // Each property is then assigned below except DropShadowStrength, TextEmbossStrength,
            // LogoEmbossStrength, LogoFileName and LogoID. Those keep their CLR defaults: the zero
            // enum member and null.
            WatermarkSetting result = new WatermarkSetting(false);
            // standard defaults values
            result.AdjustColorToBackground = true;
            result.AdjustLogoColorToBackground = true;
            result.Bold = true;
            result.DropShadow = false;
            result.DropShadowWidth = 2.0f;
            result.EmbossWidth = 1.5f;
            result.Enabled = true;
            result.FontFamily = "Arial";
            result.Italic = false;
            result.LogoAutoSize = false;
            result.LogoEffect = Effect.transparency;
            result.LogoPosition = PositionEnum.rightbottom;
            result.LogoRotation = 0;
            result.LogoTransparency = 0;
            result.LogoWidthRel = 20;
            result.LogoWidth = -1;
            result.Margin = 10; // relative size to image (how much unwatermarked area separates image and watermarking text/logo)
            result.ShadowColor = Color.Black;
            result.ShadowTransparency = 50;
            result.Text = String.Empty;
            result.TextAutoSize = true;
            result.TextColor = Color.White;
            result.TextEffect = Effect.emboss;
            result.TextOutlineColor = Color.WhiteSmoke;
            result.TextOutlineTransparency = OutlineTransparency.opaque;
            result.TextOutlineStrength = OutlineStrength.normal;
            result.TextOutlineEnabled = false;
            result.TextOutlineWidth = 0.5f;
            result.TextPosition = PositionEnum.leftbottomrighttop;
            result.TextRotation = 0;
            result.TextSize = 24f;
            result.TextTransparency = 50;
            result.TextWidthRel = 80;
            result.UseDomainNameAsText = true;
            result.UseLogo = false;
            result.UseText = true;


            result.TextTransparency = 50;
            result.LogoTransparency = 0;
            result.LogoWidthRel = 20;
            result.UseDomainNameAsText = true;
            result.UseLogo = false;
            result.ShadowColor = Color.Black; 
            result.TextOutlineWidth = 0.5f;
            result.TextAutoSize = true;
            result.EmbossWidth = 1.5f;
            result.TextWidthRel = 80;
            result.TextRotation = 0;
            result.TextEffect = Effect.emboss;
            result.TextPosition = PositionEnum.leftbottomrighttop;
            result.TextSize = 24f;

            return result;
        }

        /// <summary>
        /// Set standard watermark settings
        /// </summary>
        public void setDefaults() {
            // nastaveni
            WatermarkSetting defVal = getDefaults();
            // CopyTo overwrites each property, so any earlier state of this instance is lost,
            // including LogoFileName and LogoID, which become null.
            defVal.CopyTo(this);
        }

        /// <summary>
        /// Nastaveni hodnot v pripade male velikosti obrazku
        /// </summary>
        public void setDefaultsSmall() {
            // pro male obrazky (ktere lze pouzit ve smallview) se pouzije jemnny vodoznak
            this.Enabled = false;
            // Changes only the listed properties, on top of whatever the instance holds. After
            // setDefaults this gives the default set with watermarking disabled, a transparency
            // text effect at rightbottom, TextRotation 15 and silver text.
            this.TextEffect = Effect.transparency;
            this.DropShadow = false;
            this.TextPosition = PositionEnum.rightbottom;
            this.TextRotation = 15;
            this.TextColor = Color.Silver;
        }

        public void setDefaultsThumb() {
            // Unlike setDefaultsSmall, it leaves Enabled and TextColor alone, and it turns the
            // logo off while still setting its autosize flag and relative width.
            this.LogoAutoSize = true;
            this.LogoWidthRel = 20;
            this.UseLogo = false;
            this.TextEffect = Effect.transparency;
            this.DropShadow = false;
            this.TextPosition = PositionEnum.rightbottom;
            this.TextRotation = 15;
        }

        /// <summary>
        /// Allow to set and get value of attribute with given name
        /// notice: getAttribute is a better solution but is not faster, so
        /// performance of GetAttribute is poor now, this method is provided
        /// for compatibility with existing code
        /// 
        /// see also getChageAttributes
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void SetAttribute(string name, object value) {
            // The name is upper-cased before matching, so "TextColor", "textcolor" and "TEXTCOLOR"
            // reach the same case. An unknown name matches nothing and is ignored, and a null name
            // throws NullReferenceException. Each case passes the current value as fallback, so a
            // value that cannot be coerced leaves the property unchanged: SetAttribute("Margin",
            // "abc") keeps Margin as it was.
            switch (name.ToUpper()) {
                case "ENABLED":
                    this.Enabled = asBool(value, this.Enabled);
                    break;
                case "ADJUSTCOLORTOBACKGROUND":
                    this.AdjustColorToBackground = asBool(value, this.AdjustColorToBackground);
                    break;
                case "ADJUSTLOGOCOLORTOBACKGROUND":
                    this.AdjustLogoColorToBackground = asBool(value, this.AdjustLogoColorToBackground);
                    break;
                case "BOLD":
                    this.Bold = asBool(value, this.Bold);
                    break;
                case "MARGIN":
                    this.Margin = asInteger(value, this.Margin);
                    break;
                case "DROPSHADOW":
                    this.DropShadow = asBool(value, this.DropShadow);
                    break;
                case "DROPSHADOWWIDTH":
                    this.DropShadowWidth = asFloat(value, this.DropShadowWidth);
                    break;
                case "EMBOSSWIDTH":
                    this.EmbossWidth = asFloat(value, this.EmbossWidth);
                    break;
                case "FONTFAMILY":
                    this.FontFamily = asString(value, this.FontFamily);
                    break;
                case "ITALIC":
                    this.Italic = asBool(value, this.Italic);
                    break;
                case "LOGOAUTOSIZE":
                    this.LogoAutoSize = asBool(value, this.LogoAutoSize);
                    break;
                case "LOGOEFFECT":
                    this.LogoEffect = asEffect(value, this.LogoEffect);
                    break;
                case "LOGOPOSITION":
                    this.LogoPosition = asPosition(value, this.LogoPosition);
                    break;
                case "LOGOROTATION":
                    this.LogoRotation = asInteger(value, this.LogoRotation);
                    break;
                case "LOGOTRANSPARENCY":
                    this.LogoTransparency = asInteger(value, this.LogoTransparency);
                    break;
                case "LOGOWIDTH":
                    this.LogoWidth = asInteger(value, this.LogoWidth);
                    break;
                case "LOGOWIDTHREL":
                    this.LogoWidthRel = asInteger(value, this.LogoWidthRel);
                    break;
                case "SHADOWCOLOR":
                    // Color attributes accept anything parseColor reads, for example "#000000",
                    // "rgb(0,0,0)", "#80000000" or "Black", as well as a Color instance.
                    this.ShadowColor = asColor(value, this.ShadowColor);
                    break;
                case "SHADOWTRANSPARENCY":
                    this.ShadowTransparency = asInteger(value, this.ShadowTransparency);
                    break;
                case "DROPSHADOWSTRENGTH":
                    // The three strength attributes share the ShadowStrength enum and its parser.
                    this.DropShadowStrength = asShadowStrength(value, this.DropShadowStrength);
                    break;
                case "TEXTEMBOSSSTRENGTH":
                    this.TextEmbossStrength = asShadowStrength(value, this.TextEmbossStrength);
                    break;
                case "LOGOEMBOSSSTRENGTH":
                    this.LogoEmbossStrength = asShadowStrength(value, this.LogoEmbossStrength);
                    break;
                case "TEXT":
                    this.Text = asString(value, this.Text);
                    break;
                case "TEXTAUTOSIZE":
                    this.TextAutoSize = asBool(value, this.TextAutoSize);
                    break;
                case "TEXTCOLOR":
                    this.TextColor = asColor(value, this.TextColor);
                    break;
                case "TEXTEFFECT":
                    this.TextEffect = asEffect(value, this.TextEffect);
                    break;
                case "TEXTOUTLINEENABLED":
                    this.TextOutlineEnabled = asBool(value, this.TextOutlineEnabled);
                    break;
                case "TEXTOUTLINECOLOR":
                    this.TextOutlineColor = asColor(value, this.TextOutlineColor);
                    break;
                case "TEXTOUTLINETRANSPARENCY":
                    this.TextOutlineTransparency = asOutlineTransparency(value, this.TextOutlineTransparency);
                    break;
                case "TEXTOUTLINESTRENGTH":
                    this.TextOutlineStrength = asOutlineStrength(value, this.TextOutlineStrength);
                    break;
                case "TEXTOUTLINEWIDTH":
                    this.TextOutlineWidth = asFloat(value, this.TextOutlineWidth);
                    break;
                case "TEXTPOSITION":
                    this.TextPosition = asPosition(value, this.TextPosition);
                    break;
                case "TEXTROTATION":
                    this.TextRotation = asInteger(value, this.TextRotation);
                    break;
                case "TEXTSIZE":
                    this.TextSize = asFloat(value, this.TextSize);
                    break;
                case "TEXTWIDTHREL":
                    this.TextWidthRel = asInteger(value, this.TextWidthRel);
                    break;
                case "TEXTTRANSPARENCY":
                    this.TextTransparency = asInteger(value, this.TextTransparency);
                    break;
                case "USEDOMAINNAMEASTEXT":
                    this.UseDomainNameAsText = asBool(value, this.UseDomainNameAsText);
                    break;
                case "USELOGO":
                    this.UseLogo = asBool(value, this.UseLogo);
                    break;
                case "LOGOFILENAME":
                    this.LogoFileName = asString(value, this.LogoFileName);
                    break;
                case "LOGOID":
                    this.LogoID = asString(value, this.LogoID);
                    break;
                case "USETEXT":
                    this.UseText = asBool(value, UseText);
                    break;
            }
        }

        /// <summary>
        /// Lists the names of the public properties found by reflection, leaving out Attributes
        /// itself because that is this list. A new public property therefore shows up here and in
        /// getChangedAttributes with no further change.
        /// </summary>
        private String[] getAttributes() {
            List<String> result = new List<string>();
            System.Reflection.PropertyInfo[] properties = this.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo property in properties) {
                if (property.Name != "Attributes")
                    result.Add(property.Name);                
            }
            return result.ToArray();
        }

        /// <summary>
        /// Vrati pole obsahujici nazvy atributu objektu WatermarkSetting
        /// </summary>
        public String[] Attributes {
            // Rebuilt by reflection on every read, so a caller that loops over it should read it
            // once.
            get {
                return getAttributes();
            }
        }

        /// <summary>
        /// Allow to get value of attribute with given name
        /// </summary>
        /// <param name="name"></param>
        public object GetAttribute(string name) {
            // Unlike SetAttribute, the lookup uses the exact, case-sensitive property name:
            // "TextColor" works but "TEXTCOLOR" throws MissingFieldException. Value types come
            // back boxed.
            System.Reflection.PropertyInfo propery = this.GetType().GetProperty(name);
            if (propery != null) {
                return propery.GetValue(this,null);
            }
            else
                throw new MissingFieldException(String.Format("Property {0} is invalid", name));
        }

        /// <summary>
        /// Treats null and the empty string as the same value, then uses Equals for two non-empty
        /// values. (null, "") and ("", "") are equal and (null, 5) is not. Two boxed 5s are equal
        /// because Equals compares the boxed values, not references.
        /// </summary>
        private static Boolean equalsValue(object value1, object value2) {
            // odchyceni picoviny
            if ((value1 == null) && (value2 == null))
                return true;
            // Any mix of null and empty string counts as equal, so a string property going from
            // null to "" is not reported as changed.
            if (((value1 == null) && (value2 is string) && (value2.ToString() == String.Empty)) ||
                ((value2 == null) && (value1 is string) && (value1.ToString() == String.Empty)) ||
                ((value1 is string) && (value1.ToString() == String.Empty) && (value2 is string) && (value2.ToString() == String.Empty)))
                return true;
            // Reached only when neither side is null or an empty string.
            if ((value1 != null) && (!(value1 is string) || (value1.ToString() != String.Empty)) && (value2 != null) && (!(value2 is string) || (value2.ToString() != String.Empty))) {
                if (value1.Equals(value2))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Finds changes
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public string[] getChangedAttributes(WatermarkSetting source) {
            // Walks every property name of source, reads both instances through GetAttribute and
            // compares them with equalsValue. A null source yields an empty array. Names come back
            // in property form such as "TextColor", which SetAttribute accepts because it
            // upper-cases names.
            List<String> result = new List<String>();
            if (source != null) {                
                foreach (String attributeName in source.Attributes) {
                    object sourceValue = source.GetAttribute(attributeName);
                    object thisValue = this.GetAttribute(attributeName);
                    if (!equalsValue(sourceValue,thisValue))
                        result.Add(attributeName);
                }
            }
            return result.ToArray();
        }
    }
}
