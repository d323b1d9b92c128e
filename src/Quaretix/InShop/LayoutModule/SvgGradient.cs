/*
 * Builds the markup of a standalone SVG image whose unit-square rect is filled with a linear
 * gradient. The inputs are CSS-style: an orientation given in degrees or as a 'to' keyword, start
 * and end colors and offsets, and optional intermediate color stops. GetSVGValue reads the
 * properties, writes default offsets back into StartingOffset and EndingOffset, and concatenates
 * the svg, linearGradient, stop and rect elements. 'transparent' in colors, and in the starting
 * and intermediate offsets, is rewritten as a fully transparent rgba value.
 */
using System;

namespace Quaretix.InShop.LayoutModule
{
    public class SvgGradient
    {
        string orientation;

        public string Orientation
        {
            set { orientation = value; }
            get { return orientation; }
        }

        string startingColor;

        public string StartingColor
        {
            set { startingColor = value; }
            get { return startingColor; }
        }

        string endingColor;

        public string EndingColor
        {
            set { endingColor = value; }
            get { return endingColor; }
        }

        string startingOffset;

        public string StartingOffset
        {
            set { startingOffset = value; }
            get { return startingOffset; }
        }

        string endingOffset;

        public string EndingOffset
        {
            set { endingOffset = value; }
            get { return endingOffset; }
        }

        string[] colorStops;

        public string[] ColorStops
        {
            set { colorStops = value; }
            get { return colorStops; }
        }

        public string GetSVGValue()
        {
            // The defaults run the gradient from bottom to top, the same as 'top'; they stay in
            // effect for empty, degree and unrecognized orientations.
            string x1 = "0%";
            string y1 = "100%";
            string x2 = "0%";
            string y2 = "0%";
            string rotation = string.Empty;

            if (!string.IsNullOrEmpty(Orientation))
            {
                // A degree value such as '45deg' keeps the default coordinates and adds
                // gradientTransform="rotate(45 0.5 0.5)", rotating about the center of the unit
                // box; the suffix check is case-sensitive.
                if (Orientation.EndsWith("deg"))
                {
                    string degStr = Orientation.Substring(0, Orientation.Length - 3);
                    rotation = "gradientTransform=\"rotate(" + degStr + " 0.5 0.5)\"";
                }
                else
                {
                    string orientationValue = this.Orientation;
                    // The 'to ' prefix is stripped case-sensitively and the rest is matched
                    // ignoring case. So 'to right bottom' gives 0%,0% to 100%,100%, while a
                    // reversed 'bottom right' matches no case and keeps the defaults.
                    if (orientationValue.StartsWith("to "))
                    {
                        orientationValue = orientationValue.Substring(3);
                    }
                    switch (orientationValue.ToLower())
                    {
                        case "bottom":
                            x1 = "0%";
                            y1 = "0%";
                            x2 = "0%";
                            y2 = "100%";
                            break;
                        case "top":
                            x1 = "0%";
                            y1 = "100%";
                            x2 = "0%";
                            y2 = "0%";
                            break;
                        case "right":
                            x1 = "0%";
                            y1 = "0%";
                            x2 = "100%";
                            y2 = "0%";
                            break;
                        case "left":
                            x1 = "100%";
                            y1 = "0%";
                            x2 = "0%";
                            y2 = "0%";
                            break;
                        case "left bottom":
                            x1 = "100%";
                            y1 = "0%";
                            x2 = "0%";
                            y2 = "100%";
                            break;
                        case "right bottom":
                            x1 = "0%";
                            y1 = "0%";
                            x2 = "100%";
                            y2 = "100%";
                            break;
                        case "left top":
                            x1 = "100%";
                            y1 = "100%";
                            x2 = "0%";
                            y2 = "0%";
                            break;
                        case "right top":
                            x1 = "0%";
                            y1 = "100%";
                            x2 = "100%";
                            y2 = "0%";
                            break;
                        default:
                            break;
                    }
                }
            }
            // Missing offsets default to 0% and 100% and are stored back into the properties, so
            // later reads of them see the filled values.
            if (string.IsNullOrEmpty(this.StartingOffset))
                this.StartingOffset = "0%";
            if (string.IsNullOrEmpty(this.EndingOffset))
                this.EndingOffset = "100%";

            // viewBox 0 0 1 1 with preserveAspectRatio none stretches the unit square, and the
            // rect covering it, to whatever size the SVG is drawn at.
            string backgroundSvg = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100%\" height=\"100%\" viewBox=\"0 0 1 1\" preserveAspectRatio=\"none\">\r\n";
            backgroundSvg += "  <linearGradient id=\"g526\" gradientUnits=\"userSpaceOnUse\" spreadMethod=\"pad\" x1=\"" + x1 + "\" y1=\"" + y1 + "\" x2=\"" + x2 + "\" y2=\"" + y2 + "\" " + rotation + ">\r\n";

            // The starting stop is written first and the ending stop last, so intermediate stops
            // fall between them in array order.
            backgroundSvg += "      <stop stop-color=\"" + this.replaceTransparent(this.StartingColor) + "\" offset=\"" + this.replaceTransparent(this.StartingOffset) + "\"/>\r\n";
            if (this.ColorStops != null)
            {
                for (int i = 0; i < this.ColorStops.Length; i++)
                {
                    if (!string.IsNullOrEmpty(this.ColorStops[i]))
                    {
                        string cs = this.ColorStops[i];
                        // Each non-empty stop is 'color [offset]' split on spaces. 'red 40%' gives
                        // red at 40%, while 'red' alone emits an empty offset; tokens after the
                        // second are ignored.
                        string[] cscolorOffset = cs.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (cscolorOffset.Length > 0)
                        {
                            string sColor = cscolorOffset[0];
                            string sOffset = string.Empty;
                            if (cscolorOffset.Length > 1) sOffset = cscolorOffset[1];
                            backgroundSvg += "      <stop stop-color=\"" + this.replaceTransparent(sColor) + "\" offset=\"" + this.replaceTransparent(sOffset) + "\"/>\r\n";
                        }
                    }
                }
            }

            backgroundSvg += "      <stop stop-color=\"" + this.replaceTransparent(this.EndingColor) + "\" offset=\"" + this.EndingOffset + "\"/>\r\n";
            backgroundSvg += "  </linearGradient>\r\n";
            backgroundSvg += "  <rect x=\"0\" y=\"0\" width=\"1\" height=\"1\" fill=\"url(#g526)\" />\r\n";
            backgroundSvg += "</svg>";
            return backgroundSvg;
        }

        object replaceTransparent(string colorValue)
        {
            // Plain substring replace of 'transparent'; the value must be non-null, so
            // StartingColor, EndingColor and each stop color need to be set.
            return colorValue.Replace("transparent", "rgba(0,0,0,0)");
        }
    }
}
