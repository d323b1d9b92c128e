/*
 * Holds one color adjustment, a mode plus a signed integer amount, and converts it between
 * function-call text such as lighten(x,10%) and a changed System.Drawing.Color. Parsing maps each
 * function name to a mode and flips the sign of the amount for darken, desaturate and fadeout, so
 * one mode with a negative amount stands for the opposite function. ApplyCss reverses that mapping
 * when it writes text. Apply changes a Color by adjusting one HSL or HSB channel, or by
 * recomputing the alpha byte.
 */
using System;
using System.Drawing;
using Quaretix.InShop.Designer.DesignerUtilities;
using Quaretix.InShop.Utils.CSSParser;
using Quaretix.InShop.Misc.Drawing;

namespace Quaretix.InShop.Designer.Modules
{
    public class ColorDerivation
    {
        /// <summary>
        /// Starts as the enum default until a constructor or parse sets it; Apply and ApplyCss both
        /// branch on it.
        /// </summary>
        EnumColorDerivation _mode;
        /// <summary>
        /// The unit depends on Mode: percentage points for lighten and saturate, degrees for
        /// shifthue, and transparency percent for the two transparency modes, where 100 means fully
        /// transparent.
        /// </summary>
        int _amount;

        public EnumColorDerivation Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public int Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        public ColorDerivation() { }

        /// <summary>
        /// Text that is not a recognised function call gives Mode none and Amount 0.
        /// </summary>
        public ColorDerivation(string cssValue)
        {
            parseCss(cssValue);
        }

        public ColorDerivation(ColorDerivation source)
        {
            Mode = source.Mode;
            Amount = source.Amount;
        }

        /// <summary>
        /// Passes Amount to the helper for the current mode; none and unknown modes return the
        /// color unchanged.
        /// </summary>
        public Color Apply(Color source)
        {
            switch (Mode)
            {
                case EnumColorDerivation.none:
                    return source;
                case EnumColorDerivation.lighten:
                    return lighten(source, this.Amount);
                case EnumColorDerivation.saturate:
                    return saturate(source, this.Amount);
                case EnumColorDerivation.shifthue:
                    return shifthue(source, this.Amount);
                case EnumColorDerivation.setTransparency:
                    return setTransparency(source, this.Amount);
                case EnumColorDerivation.shiftTransparency:
                    return shiftTransparency(source, this.Amount);
                default:
                    return source;
            }
        }

        #region Apply functions

        /// <summary>
        /// Adds the signed percentage to lightness and clamps the sum to 0..100, so lightness 90
        /// with percentage 20 becomes 100 rather than 110.
        /// </summary>
        static Color lighten(Color baseColor, int percentage)
        {
            HSLColor hslBase = new HSLColor(baseColor);
            if (hslBase.Lightness + percentage > 100)
                hslBase.Lightness = 100;
            else if (hslBase.Lightness + percentage < 0)
                hslBase.Lightness = 0;
            else
                hslBase.Lightness = hslBase.Lightness + percentage;

            return hslBase.RGB;
        }

        static Color darken(Color baseColor, int percentage)
        {
            HSLColor hslBase = new HSLColor(baseColor);
            if (hslBase.Lightness - percentage > 100)
                hslBase.Lightness = 100;
            else if (hslBase.Lightness - percentage < 0)
                hslBase.Lightness = 0;
            else
                hslBase.Lightness = hslBase.Lightness - percentage;

            return hslBase.RGB;
        }

        /// <summary>
        /// Adjusts saturation in HSB space rather than HSL, with the same clamp to 0..100 as
        /// lighten.
        /// </summary>
        static Color saturate(Color baseColor, int percentage)
        {
            HSBColor hsbBase = new HSBColor(baseColor);
            if (hsbBase.Saturation + percentage > 100)
                hsbBase.Saturation = 100;
            else if (hsbBase.Saturation + percentage < 0)
                hsbBase.Saturation = 0;
            else
                hsbBase.Saturation = hsbBase.Saturation + percentage;

            return hsbBase.RGB;
        }

        /// <summary>
        /// Subtracts the percentage, so a negative value raises saturation; the result is still
        /// clamped to 0..100.
        /// </summary>
        static Color desaturate(Color baseColor, int percentage)
        {
            HSBColor hsbBase = new HSBColor(baseColor);
            if (hsbBase.Saturation - percentage > 100)
                hsbBase.Saturation = 100;
            else if (hsbBase.Saturation - percentage < 0)
                hsbBase.Saturation = 0;
            else
                hsbBase.Saturation = hsbBase.Saturation - percentage;

            return hsbBase.RGB;
        }

        static Color shifthue(Color baseColor, int shift)
        {
            return spin(baseColor, shift);
        }

        /// <summary>
        /// Spin shifts the hue of the color, by adding a certain number to the hue value
        /// </summary>
        /// <param name="shift">number between -360 and 360</param>
        static Color spin(Color baseColor, int shift)
        {
            // Hue is not wrapped or clamped here; the HSBColor Hue setter receives the raw sum.
            HSBColor hsbBase = new HSBColor(baseColor);
            hsbBase.Hue = hsbBase.Hue + shift;

            return hsbBase.RGB;
        }

       /// <summary>
       /// Inverts the alpha byte into a 0..100 transparency; for example A 128 gives 100 -
       /// round(50.2) = 50, and A 0 gives 100.
       /// </summary>
       static int getTransparency(Color color)
        {
            if (color.A == 255)
                return 0;
            else
            {
                int opacity = 100 - (int)Math.Round(100.0 * color.A/255);
                return opacity;
            }
        }

       static double getOpacity(int transparency)
       {
           // Turns a transparency percent into a 0..1 opacity, so 25 gives 0.75.
           return (100.0 - transparency) / 100.0;
       }

       static int getAlpha(int transparency)
       {
           // Maps transparency back to an alpha byte, so 25 gives round(191.25) = 191 and 0 gives
           // 255.
           return (int)Math.Round(255.0 * (100 - transparency) / 100.0);
       }

        /// <param name="transparency">0..100, where 100 means fully transparent</param>
        static Color setTransparency(Color baseColor, int transparency)
        {
            // Amount must be within 0..100, since values outside that range give an alpha outside
            // 0..255, which Color.FromArgb rejects with an exception.
            int alpha = getAlpha(transparency);
            return Color.FromArgb(alpha, baseColor);
        }

        static Color shiftTransparency(Color baseColor, int transparencyShift)
        {
            // The current alpha is converted to a transparency first, so the shift is measured in
            // the same 0..100 units as Amount.
            int transparency = getTransparency(baseColor);
            transparency += transparencyShift;
            // The clamp keeps getAlpha within 0..255; for example an opaque color shifted by 20
            // gets transparency 20 and alpha 204.
            if (transparency < 0)
                transparency = 0;
            else if (transparency > 100)
                transparency = 100;

            int alpha = getAlpha(transparency);
            return Color.FromArgb(alpha, baseColor);

        }

        #endregion

        /// <summary>
        /// Writes the derivation as function text wrapped around the source expression, picking the
        /// opposite function name with a positive value when Amount is negative. For example,
        /// lighten with -15 produces darken(source,15%), which stringToMode parses back to lighten
        /// with -15.
        /// </summary>
        internal string ApplyCss(string source)
        {
            string amount = Amount.ToString();
            string negationAmount = (-Amount).ToString();
            switch (Mode)
            {
                case EnumColorDerivation.lighten:
                    if (Amount >= 0)
                        return "lighten(" + source + "," + amount + "%)";
                    else
                        return "darken(" + source + "," + negationAmount + "%)";
                case EnumColorDerivation.saturate:
                    if (Amount >= 0)
                        return "saturate(" + source + "," + amount + "%)";
                    else
                        return "desaturate(" + source + "," + negationAmount + "%)";
                case EnumColorDerivation.shifthue:
                    // Hue shifts are written without a percent sign because the amount is in
                    // degrees.
                    return "spin(" + source + "," + amount + ")";
                case EnumColorDerivation.setTransparency:
                    return "fade(" + source + "," + amount + "%)";
                case EnumColorDerivation.shiftTransparency:
                    if (Amount >= 0)
                        return "fadein(" + source + "," + amount + "%)";
                    else
                        return "fadeout(" + source + "," + negationAmount + "%)";
                default:
                    return source;
            }
        }


        /// <summary>
        /// Reads only the first converted argument, strips one trailing percent sign, and negates
        /// the number when the function name is an inverted one.
        /// </summary>
        private void parseCss(string cssValue)
        {


            if (ColorCssValue.isFunction(cssValue))
            {
                // parse css value
                this.Amount = 0;
                ColorCssValue value;
                string[] convertedArguments;
                string funcName = ColorCssValue.parseFunction(cssValue, out value, out convertedArguments);
                bool useInvert;
                this.Mode = stringToMode(funcName, out useInvert);
                if (Mode != EnumColorDerivation.none)
                {
                    if (convertedArguments != null)
                    {
                        if (convertedArguments.Length > 0)
                        {
                            int amount = 0;
                            string arg = convertedArguments[0].Trim();
                            if (!string.IsNullOrEmpty(arg) && arg.EndsWith("%"))
                                arg = arg.Substring(0, arg.Length - 1);

                            // The return value is ignored, because TryParse sets amount to 0 when
                            // the text is not an integer.
                            int.TryParse(arg, out amount);
                            if (useInvert)
                                amount *= -1;

                            this.Amount = amount;
                        }
                    }
                }

            }
            else this.Mode = EnumColorDerivation.none;
            
        }

        /// <summary>
        /// Same parsing as parseCss but on a new instance, and it also hands back the inner color
        /// expression. That lets a caller unwrap nested calls such as lighten(spin(x,30),10%) one
        /// layer at a time.
        /// </summary>
        internal static ColorDerivation CreateFromCss(string cssValue, out string innerCss)
        {
            innerCss = null;
            ColorDerivation result = new ColorDerivation();
            if (ColorCssValue.isFunction(cssValue))
            {
                // parse css value
                result.Amount = 0;
                ColorCssValue value;
                string[] convertedArguments;
                string funcName = ColorCssValue.parseFunction(cssValue, out value, out convertedArguments);
                bool useInvert;
                result.Mode = stringToMode(funcName, out useInvert);
                if (result.Mode != EnumColorDerivation.none)
                {
                    if (convertedArguments != null)
                    {
                        if (convertedArguments.Length > 0)
                        {
                            int amount = 0;
                            string arg = convertedArguments[0].Trim();
                            if (!string.IsNullOrEmpty(arg) && arg.EndsWith("%"))
                                arg = arg.Substring(0, arg.Length - 1);

                            int.TryParse(arg, out amount);
                            if (useInvert)
                                amount *= -1;

                            result.Amount = amount;
                        }
                    }

                    // innerCss is set only when the wrapped value is itself a derived function
                    // call; a plain color or variable gives null.
                    if (value.IsDerivedValue && (value != null && ColorCssValue.isFunction(value.RawValue)))
                        innerCss = value.RawValue;
                    else
                        innerCss = null;
                }

            }
            else
            {
                result.Mode = EnumColorDerivation.none;
                innerCss = null;
            }

            return result;
        }

        /// <summary>
        /// Matching ignores case through ToLower, and functionName must not be null. The three
        /// inverted names share a mode with their positive forms and set invertValue, so callers
        /// negate the parsed amount.
        /// </summary>
        private static EnumColorDerivation stringToMode(string functionName, out bool invertValue)
        {
            invertValue = false;
            switch (functionName.ToLower())
            {
                case "lighten":
                    return EnumColorDerivation.lighten;
                case "darken":
                    invertValue = true;
                    return EnumColorDerivation.lighten;
                case "saturate":
                    return EnumColorDerivation.saturate;
                case "desaturate":
                    invertValue = true;
                    return EnumColorDerivation.saturate;
                case "spin":
                    return EnumColorDerivation.shifthue;
                case "fade":
                    return EnumColorDerivation.setTransparency;
                case "fadein":
                    return EnumColorDerivation.shiftTransparency;
                case "fadeout":
                    invertValue = true;
                    return EnumColorDerivation.shiftTransparency;
                default:
                    return EnumColorDerivation.none;
            }

        }

    }
}
