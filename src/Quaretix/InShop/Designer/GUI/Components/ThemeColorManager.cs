/*
 * Maps the active Windows visual-style colour scheme to one of four XPTheme values and from it
 * builds gradient colour pairs for named UI elements. GetActiveTheme reads the scheme anew on
 * every call. GetColorElementData calls it and uses a theme-dependent panel tint for the gradient
 * elements; the other elements get fixed or system colours. ThemeForm walks a control tree and
 * applies the eSubSegment gradient to each AVGradientPanel that has ThemesEnabled, and does
 * nothing under the Default theme. No state is kept between calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Colours of one themed element: a gradient from FirstColor to SecondColor at GradientAngle.
    /// </summary>
    public class ColorElementData
    {
        public ColorElementData(Color firstColor, Color secondColor, float gradientAngle)
        {
            FirstColor = firstColor;
            SecondColor = secondColor;
            GradientAngle = gradientAngle;
        }

        /// <summary>
        /// The setters are private, so the values are fixed once constructed and one instance can
        /// be shared by many panels, as themeControl does.
        /// </summary>
        public Color FirstColor { get; private set; }
        public Color SecondColor { get; private set; }
        public float GradientAngle { get; private set; }
    }

    /// <summary>
    /// Gives the Designer's windows the colours of the active Windows XP colour scheme.
    /// </summary>
    public static class ThemeColorManager
    {
        /// <summary>
        /// Default covers both visual styles being off and any scheme name not matched in
        /// GetActiveTheme.
        /// </summary>
        public enum XPTheme
        {
            Default,
            Blue,
            Olive,
            Silver
        }

        /// <summary>
        /// Default when visual styles are off or the scheme is unknown.
        /// </summary>
        public static XPTheme GetActiveTheme()
        {
            // Any exception while querying the style information is swallowed, so callers get
            // Default instead of an error.
            try
            {
                // When visual styles are not in use, the scheme name is not read at all.
                if (!VisualStyleRenderer.IsSupported)
                    return XPTheme.Default;
                // Any other scheme name falls out of the switch to the Default return below.
                switch (VisualStyleInformation.ColorScheme)
                {
                    case "NormalColor": return XPTheme.Blue;
                    case "HomeStead": return XPTheme.Olive;
                    case "Metallic": return XPTheme.Silver;
                }
            }
            catch (Exception)
            {
            }
            return XPTheme.Default;
        }

        /// <summary>
        /// The tint blended with near-white in the gradients; under Default it falls back to the
        /// system ControlLight colour, so it follows the user's palette.
        /// </summary>
        private static Color panelColor(XPTheme theme)
        {
            switch (theme)
            {
                case XPTheme.Blue: return Color.FromArgb(196, 218, 250);
                case XPTheme.Olive: return Color.FromArgb(220, 228, 190);
                case XPTheme.Silver: return Color.FromArgb(225, 226, 236);
                default: return SystemColors.ControlLight;
            }
        }

        public static ColorElementData GetColorElementData(ColorElement element)
        {
            // The theme is read on each call, so a scheme changed while the program runs is picked
            // up by the next call.
            Color panel = panelColor(GetActiveTheme());
            switch (element)
            {
                case ColorElement.PanelText: return new ColorElementData(SystemColors.ControlText, SystemColors.ControlText, 0F);
                // Both use a 90 degree gradient; FormPanelBackground runs from ControlLightLight
                // to the tint, and ToolStripBackground reverses the pair.
                case ColorElement.FormPanelBackground: return new ColorElementData(SystemColors.ControlLightLight, panel, 90F);
                case ColorElement.ToolStripBackground: return new ColorElementData(panel, SystemColors.ControlLightLight, 90F);
                // These three names share one fixed light row colour that does not depend on the
                // theme.
                case ColorElement.DataGridViewEvenRow:
                case ColorElement.dgOdd:
                case ColorElement.TagProperties_DataGridAlternate: return new ColorElementData(Color.FromArgb(241, 245, 250), Color.FromArgb(241, 245, 250), 0F);
                case ColorElement.TagProperties_DataGrid: return new ColorElementData(SystemColors.Window, SystemColors.Window, 0F);
                case ColorElement.dgTabMikro: return new ColorElementData(Color.FromArgb(255, 250, 230), Color.FromArgb(255, 250, 230), 0F);
                case ColorElement.colBook: return new ColorElementData(panel, SystemColors.Window, 90F);
                case ColorElement.colBookRow_Overing: return new ColorElementData(Color.FromArgb(255, 244, 204), Color.FromArgb(255, 244, 204), 0F);
                case ColorElement.eSubSegment: return new ColorElementData(SystemColors.ControlLightLight, panel, 90F);
                // Each order status fades from its own fixed tint to white at angle 0, independent
                // of the theme.
                case ColorElement.Order_Accepted: return new ColorElementData(Color.FromArgb(220, 235, 255), Color.White, 0F);
                case ColorElement.Order_Error: return new ColorElementData(Color.FromArgb(255, 210, 210), Color.White, 0F);
                case ColorElement.Order_Executed: return new ColorElementData(Color.FromArgb(215, 245, 215), Color.White, 0F);
                case ColorElement.Order_Issued: return new ColorElementData(Color.FromArgb(235, 225, 255), Color.White, 0F);
                case ColorElement.Order_PartiallyExecuted: return new ColorElementData(Color.FromArgb(235, 250, 210), Color.White, 0F);
                case ColorElement.Order_Processing: return new ColorElementData(Color.FromArgb(255, 245, 200), Color.White, 0F);
                case ColorElement.Order_Sent: return new ColorElementData(Color.FromArgb(210, 240, 250), Color.White, 0F);
                case ColorElement.Order_Stopped: return new ColorElementData(Color.FromArgb(230, 230, 230), Color.White, 0F);
                case ColorElement.Order_Waiting: return new ColorElementData(Color.FromArgb(255, 230, 200), Color.White, 0F);
                // Any element not listed gets a flat window colour instead of an exception.
                default: return new ColorElementData(SystemColors.Window, SystemColors.Window, 0F);
            }
        }

        /// <summary>
        /// Gives every gradient panel under control that has ThemesEnabled the colours of the active
        /// theme. Under the default theme the colours set in the designer stay.
        /// </summary>
        public static void ThemeForm(Control control)
        {
            // The theme is checked once here rather than per panel, so the whole tree is treated
            // alike.
            if (control == null || GetActiveTheme() == XPTheme.Default) return;
            // One instance holding ControlLightLight to the theme tint at 90 degrees is computed
            // and passed to every panel in the tree.
            ColorElementData data = GetColorElementData(ColorElement.eSubSegment);
            themeControl(control, data);
        }

        private static void themeControl(Control control, ColorElementData data)
        {
            // Non-panel controls and panels with ThemesEnabled off are left unchanged, but their
            // children are still visited.
            AVGradientPanel panel = control as AVGradientPanel;
            if (panel != null && panel.ThemesEnabled)
            {
                panel.ColorGradientStart = data.FirstColor;
                panel.ColorGradientEnd = data.SecondColor;
                panel.GradientAngle = data.GradientAngle;
            }
            // The recursion depth equals the nesting depth of the control tree.
            foreach (Control child in control.Controls)
                themeControl(child, data);
        }
    }
}
