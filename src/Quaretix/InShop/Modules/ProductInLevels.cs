/*
 * Defines a sub-collection tag whose rows are GetLevel items rather than product items, with a
 * ProductID and four filter flags held as text. Page size and collection action are not
 * overridden, so both come from the base provider.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:ProductInLevels runat=server></{0}:ProductInLevels>")]
    public class ProductInLevels : InshopBaseSubCollectionProvider
    {
        /// <summary>
        /// Null until set; the tag supplies no default product.
        /// </summary>
        private string _ProductID;
        public string ProductID
        {
            get { return _ProductID; }
            set { _ProductID = value; }
        }

        /// <summary>
        /// The filter flags below stay null unless set in the template.
        /// </summary>
        private string onlyCategories;
        public string OnlyCategories
        {
            get { return onlyCategories; }
            set { onlyCategories = value; }
        }

        /// <summary>
        /// Held as text rather than bool, so the template's wording is stored as given.
        /// </summary>
        private string includeRoot;
        public string IncludeRoot
        {
            get { return includeRoot; }
            set { includeRoot = value; }
        }

        private string includeDepartment;
        public string IncludeDepartment
        {
            get { return includeDepartment; }
            set { includeDepartment = value; }
        }

        private string includeCategorization;
        public string IncludeCategorization
        {
            get { return includeCategorization; }
            set { includeCategorization = value; }
        }

        /// <summary>
        /// Rows are level items, not product items.
        /// </summary>
        public override string CollectionItem
        {
            get { return "GetLevel"; }
        }

    }
}
