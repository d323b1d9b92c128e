/*
 * Defines a paged list of text values together with its row item tag, and the two point at each
 * other: the list names GetPropertyTextValue as its item, and the item names the list as its
 * parent.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;

namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:SelectableTextValues runat=server></{0}:SelectableTextValues>")]
    public class SelectableTextValues : InshopBaseSubCollectionProvider
    {
        /// <summary>
        /// Defaults to 50 rows, smaller than the 100 of PropertiesList; template values replace it.
        /// </summary>
        private int _PageSize = 50;
        public override int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        public override string CollectionItem
        {
            get { return "GetPropertyTextValue"; }
        }

        /// <summary>
        /// Uses the identity of the GetProperty collection, so the values attach to the surrounding
        /// property list.
        /// </summary>
        protected override string GetCollectionIdentity()
        {
            return SM.GetCollectionIdentity("GetProperty");
        }


        public override string CollectionAction
        {
            get { return String.Empty; }
        }
    }

	[ToolboxData("<{0}:GetPropertyTextValue runat=server />")]
    public class GetPropertyTextValue : InshopBaseCollectionItemProvider, IPropertyListProvider
    {
        public override string ParentCollectionType
        {
            // Always reports SelectableTextValues, whatever the setter was given.
            get { return "SelectableTextValues"; }
            // The assigned value still reaches the base, though the getter here never reads it
            // back.
            set { base.ParentCollectionType = value; }
        }
    }

}
