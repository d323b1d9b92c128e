namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Labelled edit for HTML source. HtmlText holds the text with plain line feeds, as HTML is
    /// stored; the box shows them as Windows line breaks.
    /// </summary>
    public class MKHtmlTextBox : AVLabeledEdit
    {
        public string HtmlText
        {
            get { return Text.Replace("\r\n", "\n"); }
            set { Text = value == null ? string.Empty : value.Replace("\r\n", "\n").Replace("\n", "\r\n"); }
        }
    }
}
