/*
 * Holds two controls. GetText writes the Text inherited from its base class. It strips, encodes or
 * passes through HTML depending on the page's template mode, and wraps the result in a designer
 * span when the page is in designer mode. TextID and HtmlDisabled are used at render time, while
 * the four language defaults are only stored. Label gathers every non-null public property of
 * itself by reflection into a parameter table, then writes whatever ProcessTag returns for its
 * class name.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;

using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules
{
    using ShopManager = Quaretix.InShop.ShopManager.ShopManager;
    [ToolboxData("<{0}:GetText runat=server />")]
    public class GetText : InShopBaseTagProvider, IPropertyListProvider
    {
        #region Properties
        private string textID = string.Empty;
        [Bindable(true)]
        [ParsingType(ParseType.static_data)]
        public string TextID
        {
            get { return textID; }
            set { textID = value; }
        }

        private bool htmlDisabled = false;
        public bool HtmlDisabled
        {
            get { return htmlDisabled; }
            set { htmlDisabled = value; }
        }
        #endregion

        private string _defaultCS;
        private string _defaultEN;
        private string _defaultDE;
        private string _defaultSK;
        public string DefaultCS { get { return _defaultCS; } set { _defaultCS = value; } }
        public string DefaultEN { get { return _defaultEN; } set { _defaultEN = value; } }
        public string DefaultDE { get { return _defaultDE; } set { _defaultDE = value; } }
        public string DefaultSK { get { return _defaultSK; } set { _defaultSK = value; } }

        #region Render events

        protected override void Render(HtmlTextWriter output)
        {
            EnsureChildControls();

            // Null or empty text writes nothing at all, not even the designer span.
            if (Text == null || Text == string.Empty) return;

            string rendr = Text;
            // Kept for the designer-mode check below, which tests it for null.
            var page = Page as Quaretix.InShop.ShopManager.ShopBasePage;

            // vzhled textu na formulari
            if ((Page as Quaretix.InShop.ShopManager.ShopBasePage).IsTextTemplate)
            {
                // pokud je text format HTML a je na stranka zobrazena jako sablona, 
                // text je pak zobrazen bez tagu, tudiz bez formatu
                if (SafeHtml.IsHtml(rendr))
                {
                    // Plain-text templates get markup stripped, then entities decoded, so "&amp;"
                    // becomes "&".
                    rendr = SafeHtml.HTMLToPlainText(rendr);
                    rendr = HttpUtility.HtmlDecode(rendr);// pozor, bude pak zobrazen i HTML stylesheet a pod
                }
            }
            else
            {
                // Outside template mode, text judged to be plain is HTML-encoded, so "Tom & Jerry"
                // becomes "Tom &amp; Jerry". Text judged to be HTML is written as is.
                if (!SafeHtml.IsHtml(rendr)) rendr = HttpUtility.HtmlEncode(rendr);
            }

            // Designer mode is read from the page's shop manager, and a null page or manager skips
            // the wrapper.
            if (page != null && page.ShopManager != null && page.ShopManager.IsDesignerMode)
            {
                // The span carries the text's ID in data-TextID. When HtmlDisabled is true, the
                // text is written without the span.
                if (!HtmlDisabled) rendr = "<span class='designer-usertext' data-TextID='" + textID + "'" + ">" + rendr + "</span>";
            }

            output.Write(rendr);
        }
        #endregion
    }

    /// <summary>
    /// ParseChildren(true, "Text") together with InnerDefaultProperty maps the tag's inner content
    /// onto Text.
    /// </summary>
    [ToolboxData("<{0}:Label runat=server></{0}:Label>"), ParseChildren(true, "Text")]
    [DefaultProperty("Text")]
    public class Label : Control
    {
        #region Properties
        private ShopManager _SM;
        public ShopManager SM
        {
            get
            {
                if (_SM == null)
                {
                    _SM = ShopManager.GetFromCurrentHttpHandler();
                    if (_SM == null) _SM = new ShopManager();
                }

                return _SM;
            }
        }

        string _text;

        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        [Localizable(true)]
        [ParsingType(ParseType.names)]
        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        #endregion

        protected override void Render(HtmlTextWriter writer)
        {
            InShopModuleParametersTable t = null;
            object o;
            // Reflection walks every public property, including those inherited from Control.
            // Every property whose value is non-null at render time goes into the table, and
            // reading SM here also creates the manager.
            foreach (System.Reflection.PropertyInfo p in GetType().GetProperties())
            {
                o = p.GetValue(this, null);
                if (o != null)
                {
                    // The table is created on the first non-null value. Because SM is among the
                    // properties read and never returns null, the table is always created.
                    if (t == null) t = new InShopModuleParametersTable();
                    t.Add(p.Name, o);
                }
            }

            // The tag name is the runtime class name, "Label" here or a subclass's name.
            // Convert.ToString turns a null result into an empty string.
            writer.Write(Convert.ToString(SM.ProcessTag(GetType().Name, t)));
        }
    }
}
