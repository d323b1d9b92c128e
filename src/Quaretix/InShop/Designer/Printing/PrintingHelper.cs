/*
 * Prints a collection by first flattening it into text lines and then laying those lines out page
 * by page. Print builds the line list, with custom parameters first and then each record's simple
 * properties followed by a blank line, and shows a PrintDocument in a print preview. The PrintPage
 * handler draws as many lines as fit between the header and the footer, advancing nextLine and
 * pageNumber. BeginPrint resets both fields. This matters because the fields are shared between
 * Print and the handler across every pass the preview makes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Printing
{
    /// <summary>
    /// Prints the records of a collection in a print preview: the header on top of every page,
    /// the custom parameters under it on the first page, then each record as its simple
    /// properties (name: value), and the footer with the page number at the bottom.
    /// </summary>
    public class PrintingHelper
    {
        private DesignerInfrastructure infrastructure;

        /// <summary>
        /// The whole printout as one string per printed line; nextLine indexes the first line not
        /// yet drawn.
        /// </summary>
        private List<string> lines;
        private int nextLine;
        private int pageNumber;
        private string header;
        private string footer;

        public PrintingHelper(DesignerInfrastructure infrastructure)
        {
            this.infrastructure = infrastructure;
        }

        public void Print(BasicCollection collection, string templateName, string templateHeader, string templateFooter, Hashtable customParameters)
        {
            header = templateHeader;
            footer = templateFooter;
            lines = new List<string>();
            // Hashtable enumeration order is undefined, so the parameters may appear in any order.
            if (customParameters != null)
            {
                foreach (DictionaryEntry parameter in customParameters)
                    lines.Add(parameter.Key + ": " + parameter.Value);
                if (customParameters.Count > 0)
                    lines.Add(string.Empty);
            }
            for (int i = 0; i < collection.Count; i++)
            {
                object item = collection[i];
                // Null records are skipped entirely, including their blank line.
                if (item == null)
                    continue;
                foreach (PropertyInfo property in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Skips write-only properties, indexers and non-simple types such as
                    // collections or references. Reflection does not guarantee property order.
                    if (!property.CanRead || property.GetIndexParameters().Length > 0 || !isSimple(property.PropertyType))
                        continue;
                    object value = property.GetValue(item, null);
                    // Convert.ToString turns null into an empty string, so a null value prints as
                    // "Name: ".
                    lines.Add(property.Name + ": " + Convert.ToString(value));
                }
                lines.Add(string.Empty);
            }

            using (PrintDocument document = new PrintDocument())
            {
                document.DocumentName = templateName;
                // The preview renders the pages, and printing from the preview runs them again;
                // without this reset, the second run would start at the end of the lines and at
                // the wrong page number.
                document.BeginPrint += delegate(object sender, PrintEventArgs e) { nextLine = 0; pageNumber = 0; };
                document.PrintPage += document_PrintPage;
                using (PrintPreviewDialog preview = new PrintPreviewDialog())
                {
                    preview.Document = document;
                    // Blocks until the preview is closed; only then is the document disposed.
                    preview.ShowDialog();
                }
            }
        }

        private static bool isSimple(Type type)
        {
            // Nullable types count as their underlying type, so int? is simple just like int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid);
        }

        private void document_PrintPage(object sender, PrintPageEventArgs e)
        {
            Rectangle bounds = e.MarginBounds;
            pageNumber++;
            using (Font font = new Font(FontFamily.GenericSansSerif, 9))
            using (Font headerFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold))
            {
                // Line height is measured for the 9-point font on this page's Graphics.
                float lineHeight = font.GetHeight(e.Graphics);
                float y = bounds.Top;
                if (!String.IsNullOrEmpty(header))
                {
                    e.Graphics.DrawString(header, headerFont, Brushes.Black, bounds.Left, y);
                    // The header is followed by one blank line of body height.
                    y += headerFont.GetHeight(e.Graphics) + lineHeight;
                }
                // Reserves two lines at the bottom for the footer. Example: with Bottom 1000 and
                // line height 15, body lines stop at 970 and the footer is drawn at 985.
                float bottom = bounds.Bottom - 2 * lineHeight;
                while (nextLine < lines.Count && y + lineHeight <= bottom)
                {
                    // Drawn into a rectangle one line high, so text wider than the page wraps
                    // inside it and anything past the first line is clipped.
                    e.Graphics.DrawString(lines[nextLine], font, Brushes.Black, new RectangleF(bounds.Left, y, bounds.Width, lineHeight));
                    y += lineHeight;
                    nextLine++;
                }
                // A footer "Shop" on page 3 prints "Shop   3"; with no footer, just "3".
                string pageText = (String.IsNullOrEmpty(footer) ? string.Empty : footer + "   ") + pageNumber.ToString();
                e.Graphics.DrawString(pageText, font, Brushes.Black, bounds.Left, bounds.Bottom - lineHeight);
            }
            // Asks for another page while undrawn lines remain.
            e.HasMorePages = nextLine < lines.Count;
        }
    }
}
