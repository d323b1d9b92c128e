using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Control into which a template is instantiated; remembers the path of the template it holds.
    /// </summary>
    public class Container : Control, INamingContainer, IIncludedTemplate
    {
        private string _TemplatePath;

        public Container()
        {
        }

        /// <summary>
        /// Container rendered outside the page's control tree still belongs to the page.
        /// </summary>
        public Container(Page page)
        {
            this.Page = page;
        }

        public string TemplatePath
        {
            get { return _TemplatePath; }
            set { _TemplatePath = value; }
        }
    }
}
