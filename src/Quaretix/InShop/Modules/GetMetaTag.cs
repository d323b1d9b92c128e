/*
 * Renders one HTML meta element whose name and content are read from the parameter table for this
 * tag, with an empty string passed as the default for each. CreateChildControls swaps out any
 * existing children for that element.
 */
using System.Web.UI.HtmlControls;

namespace Quaretix.InShop.Modules
{
    public class GetMetaTag : InShopBaseTagProvider
    {
        private string name;
        private string content;

        [NotParseable(true)]
        [System.ComponentModel.Category("Data")]
        [System.ComponentModel.Bindable(true)]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [ParsingType(ParseType.Data)]
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Data")]
        public string Content
        {
            get { return this.content; }
            set { this.content = value; }
        }

        protected override void EnsureChildControls()
        {

            base.EnsureChildControls();
        }

        protected override void CreateChildControls()
        {
            InShopModuleParametersTable param = SM.GetTagParams(this);
            // The local name and content shadow the fields, so the meta element gets the parameter
            // values, not the properties.
            string name = (string)param.GetValue("name", typeof(string), string.Empty);
            string content = (string)param.GetValue("content", typeof(string), string.Empty);

            HtmlMeta metaTag = new HtmlMeta();
            metaTag.Name = name;
            metaTag.Content = content;

            // Clearing first leaves exactly one meta element even if child controls are created
            // more than once.
            Controls.Clear();
            Controls.Add(metaTag);
        }
    }

}
