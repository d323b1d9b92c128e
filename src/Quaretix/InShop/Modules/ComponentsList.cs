/*
 * Defines a sub-collection tag whose rows are rendered through GetComponent items, with a settable
 * page size and no collection action of its own.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:ComponentsList runat=server></{0}:ComponentsList>")]
    public class ComponentsList : InshopBaseSubCollectionProvider
    {
        /// <summary>
        /// Defaults to 1000 rows per page; a value assigned in the template replaces it.
        /// </summary>
        private int _PageSize = 1000;
        public override int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
        public override string CollectionItem
        {
            get { return "GetComponent"; }
        }
        public override string CollectionAction
        {
            get { return String.Empty; }
        }

    }
}
