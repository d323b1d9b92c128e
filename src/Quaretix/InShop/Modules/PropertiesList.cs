/*
 * Base sub-collection tag for property listings, extended by the parameter and selectable-property
 * lists. Items come from GetProperty, there is no collection action, and a page holds 100 items by
 * default. Ordering and Kinds are kept as plain strings.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
namespace Quaretix.InShop.Modules
{
    public class PropertiesList : InshopBaseSubCollectionProvider, IPropertyListProvider
    {
        /// <summary>
        /// Markup may override this default of 100 through PageSize.
        /// </summary>
        private int _PageSize = 100;
        public override int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        private string _Ordering;
        public string Ordering
        {
            get { return _Ordering; }
            set { _Ordering = value; }
        }
        public override string CollectionItem
        {
            get { return "GetProperty"; }
        }
        public override string CollectionAction
        {
            get { return string.Empty; }
        }

        private string kinds;
        public string Kinds
        {
            get { return kinds; }
            set { kinds = value; }
        }
	}
}
