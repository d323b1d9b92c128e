/*
 * Extends the WinForms ToolTip with its own sizing and drawing: onPopup sets the tip size before
 * it appears, and onDraw paints background, border, optional image, bold title and word-wrapped
 * text. Both use the same margin, title font and text font, so the painted layout fits the
 * measured size. ToolTip raises Draw only while OwnerDraw is true, so otherwise the standard tip
 * appears and these properties have no effect.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Tool tip that, when OwnerDraw is on, draws its title in TitleColor and TitleFontSize and an
    /// optional image left of the text.
    /// </summary>
    public class MKToolTip : ToolTip
    {
        /// <summary>
        /// Gap in pixels around the content and between the image and the text.
        /// </summary>
        private const int margin = 4;

        public MKToolTip()
        {
            Popup += new PopupEventHandler(onPopup);
            Draw += new DrawToolTipEventHandler(onDraw);
        }

        public Image Image { get; set; }
        public Color TitleColor { get; set; }
        public float TitleFontSize { get; set; }
        /// <summary>
        /// When set, the tip is sized to hold the image, title and text.
        /// </summary>
        public bool AdjustSize { get; set; }

        private Font titleFont(Control control)
        {
            Font font = control != null ? control.Font : SystemFonts.DefaultFont;
            // TitleFontSize of 0 or less falls back to the control's font size; the caller
            // disposes the new font.
            return new Font(font.FontFamily, TitleFontSize > 0 ? TitleFontSize : font.Size, FontStyle.Bold);
        }

        private void onPopup(object sender, PopupEventArgs e)
        {
            if (!OwnerDraw || !AdjustSize) return;
            string text = GetToolTip(e.AssociatedControl);
            // Measured with StatusFont, the same font onDraw uses for the text.
            Size textSize = TextRenderer.MeasureText(text, SystemFonts.StatusFont);
            Size title = Size.Empty;
            if (!string.IsNullOrEmpty(ToolTipTitle))
                using (Font font = titleFont(e.AssociatedControl))
                    title = TextRenderer.MeasureText(ToolTipTitle, font);
            int imageWidth = Image != null ? Image.Width + margin : 0;
            // Example: image 16 wide, text 100 and title 80 give 20 + 100 + 8 = 128 pixels.
            int width = imageWidth + Math.Max(textSize.Width, title.Width) + 2 * margin;
            // The title sits above the text, both right of the image, so the height is the larger
            // of the image and title plus text, plus the two margins.
            int height = Math.Max(Image != null ? Image.Height : 0, title.Height + textSize.Height) + 2 * margin;
            e.ToolTipSize = new Size(width, height);
        }

        private void onDraw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            int x = e.Bounds.X + margin, y = e.Bounds.Y + margin;
            if (Image != null)
            {
                e.Graphics.DrawImage(Image, x, y, Image.Width, Image.Height);
                x += Image.Width + margin;
            }
            if (!string.IsNullOrEmpty(ToolTipTitle))
            {
                using (Font font = titleFont(e.AssociatedControl))
                {
                    // An unset TitleColor falls back to the system tool tip text color.
                    Color color = TitleColor.IsEmpty ? SystemColors.InfoText : TitleColor;
                    TextRenderer.DrawText(e.Graphics, ToolTipTitle, font, new Point(x, y), color);
                    y += TextRenderer.MeasureText(ToolTipTitle, font).Height;
                }
            }
            // The text fills the bounds right of the image and below the title, wrapping at word
            // breaks.
            TextRenderer.DrawText(e.Graphics, e.ToolTipText, SystemFonts.StatusFont, new Rectangle(x, y, e.Bounds.Right - x, e.Bounds.Bottom - y), SystemColors.InfoText, TextFormatFlags.Left | TextFormatFlags.WordBreak);
        }
    }
}
