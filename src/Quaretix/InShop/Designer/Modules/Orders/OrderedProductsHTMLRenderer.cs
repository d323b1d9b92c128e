/*
 * Builds one HTML document in a single StringBuilder. BeginRender empties the builder and opens
 * the table, AddHeader writes the header row, and the rows that follow come from AddProduct,
 * AddProperty, AddComponentGroup and AddComponent. EndRender closes the table, and InnerHTML
 * returns the text built so far. AddHeader has to come before the rows, because it records the
 * column count that the spanning rows and the empty component cells rely on. All text and links
 * pass through encode.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// Builds the HTML table of an order's products shown in the order editor: a header row, a row
    /// per product (its name linked through Script), its properties, and its components by group.
    /// </summary>
    public class OrderedProductsHTMLRenderer
    {
        /// <summary>
        /// When Script contains this mark, link switches from appending the escaped catalogue
        /// number to substituting it and appending the product ID.
        /// </summary>
        private const string CatalogueNumberMark = "{CATALOGUENUMBER}";
        private StringBuilder html = new StringBuilder();
        /// <summary>
        /// Set only by AddHeader; it stays 0 until then, and it keeps the value from an earlier
        /// render because BeginRender does not reset it.
        /// </summary>
        private int columns;

        /// <summary>
        /// Link of a product: with {CATALOGUENUMBER} the mark is replaced and the product ID
        /// appended (a Designer agenda link), otherwise the catalogue number is appended (a shop URL).
        /// </summary>
        public string Script { get; set; }

        public string InnerHTML
        {
            get { return html.ToString(); }
        }

        public void BeginRender()
        {
            // Emptying the buffer lets one renderer be reused for another order.
            html.Length = 0;
            html.Append("<html><body style=\"font-family:Tahoma;font-size:8pt\"><table border=\"0\" cellspacing=\"0\" cellpadding=\"2\" width=\"100%\">");
        }

        public void EndRender()
        {
            html.Append("</table></body></html>");
        }

        public void AddHeader(string name, string catalogueNumber, string pieces, string piecePrice, string piecePriceWithVAT, string vat,
            string allPiecesPrice, string allPiecesPriceWithVAT, List<Orders.DynamicParametersEnum> dynamicParameters, List<string> dynamicHeaders)
        {
            // Column order: name, catalogue number, any dynamic headers, then the six quantity and
            // price columns. With two dynamic headers, columns = 2 + 2 + 6 = 10.
            List<string> cells = new List<string> { name, catalogueNumber };
            if (dynamicHeaders != null)
                cells.AddRange(dynamicHeaders);
            cells.AddRange(new string[] { pieces, piecePrice, piecePriceWithVAT, vat, allPiecesPrice, allPiecesPriceWithVAT });
            columns = cells.Count;
            html.Append("<tr style=\"background-color:#E0E0E0;font-weight:bold\">");
            foreach (string cell in cells)
                html.Append("<td>").Append(encode(cell)).Append("</td>");
            html.Append("</tr>");
        }

        public void AddProduct(int idProduct, string name, string catalogueNumber, string pieces, string piecePrice, string piecePriceWithVAT,
            string vat, string allPiecesPrice, string allPiecesPriceWithVAT, bool buyedForPoints, object priceInPoints, bool asGift,
            List<Orders.DynamicParametersEnum> dynamicParameters, List<string> dynamicValues)
        {
            // The link is HTML-encoded too, because it is written inside a quoted href attribute.
            html.Append("<tr style=\"font-weight:bold\"><td><a href=\"").Append(encode(link(idProduct, catalogueNumber))).Append("\">")
                .Append(encode(name)).Append("</a>");
            if (asGift)
                html.Append(" (gift)");
            // The point price is appended in the first cell; Convert.ToString turns a null
            // priceInPoints into an empty string.
            if (buyedForPoints)
                html.Append(" (").Append(encode(Convert.ToString(priceInPoints))).Append(" b.)");
            html.Append("</td><td>").Append(encode(catalogueNumber)).Append("</td>");
            // Writes one cell per value in the order given, so the row lines up with the header
            // only when the count matches the dynamic headers.
            if (dynamicValues != null)
                foreach (string value in dynamicValues)
                    html.Append("<td>").Append(encode(value)).Append("</td>");
            appendCells(pieces, piecePrice, piecePriceWithVAT, vat, allPiecesPrice, allPiecesPriceWithVAT);
        }

        public void AddProperty(string name, string value, bool ofComponent)
        {
            // The row spans the whole table; Math.Max keeps colspan at least 1 when no header was
            // written. Properties of components are indented 40 px, properties of products 20 px.
            html.Append("<tr><td colspan=\"").Append(Math.Max(columns, 1)).Append("\" style=\"padding-left:")
                .Append(ofComponent ? 40 : 20).Append("px\">").Append(encode(name)).Append(": ").Append(encode(value)).Append("</td></tr>");
        }

        public void AddComponentGroup(string name)
        {
            html.Append("<tr><td colspan=\"").Append(Math.Max(columns, 1)).Append("\" style=\"padding-left:20px;font-style:italic\">")
                .Append(encode(name)).Append("</td></tr>");
        }

        public void AddComponent(int idProduct, string name, string catalogueNumber, string pieces, string piecePrice, string piecePriceWithVAT,
            string vat, string allPiecesPrice, string allPiecesPriceWithVAT)
        {
            // Component rows are not bold and are indented 30 px beneath their product.
            html.Append("<tr><td style=\"padding-left:30px\"><a href=\"").Append(encode(link(idProduct, catalogueNumber))).Append("\">")
                .Append(encode(name)).Append("</a></td><td>").Append(encode(catalogueNumber)).Append("</td>");
            // Components have no dynamic parameters: their cells stay empty.
            for (int i = 2; i < columns - 6; i++)
                html.Append("<td></td>");
            // The loop above fills the dynamic columns: with columns = 10 it runs for i = 2 and 3
            // and writes two empty cells, so the six value cells stay under their headers.
            appendCells(pieces, piecePrice, piecePriceWithVAT, vat, allPiecesPrice, allPiecesPriceWithVAT);
        }

        /// <summary>
        /// Writes right-aligned cells and closes the row that AddProduct or AddComponent opened.
        /// </summary>
        private void appendCells(params string[] cells)
        {
            foreach (string cell in cells)
                html.Append("<td align=\"right\">").Append(encode(cell)).Append("</td>");
            html.Append("</tr>");
        }

        private string link(int idProduct, string catalogueNumber)
        {
            // A null Script is treated as empty, so the link is then just the escaped catalogue
            // number.
            string script = Script ?? string.Empty;
            if (script.Contains(CatalogueNumberMark))
                return script.Replace(CatalogueNumberMark, catalogueNumber) + idProduct;
            // Example: Script "p=" with catalogue "A B" gives "p=A%20B".
            return script + Uri.EscapeDataString(catalogueNumber ?? string.Empty);
        }

        private static string encode(string text)
        {
            // Null becomes empty, and characters such as <, >, & and quotes become entities.
            return WebUtility.HtmlEncode(text ?? string.Empty);
        }
    }
}
