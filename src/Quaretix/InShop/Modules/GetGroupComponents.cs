/*
 * Configures a sub-collection tag whose items are rendered by the GetComponent item and which has
 * no collection action; it only sets defaults and leaves child control creation to the base.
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
	[ToolboxData("<{0}:GetGroupComponents runat=server></{0}:GetGroupComponents>")]
    public class GetGroupComponents : InshopBaseSubCollectionProvider
    {
        /// <summary>
        /// A page holds up to 1000 items unless markup assigns a different PageSize.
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

        private string _Ordering;
        public string Ordering
        {
            get { return _Ordering; }
            set { _Ordering = value; }
        }

        public override string CollectionAction
        {
            get { return String.Empty; }
        }

		/// <summary>
		/// Adds nothing to the base behaviour; all child controls are built by the base class.
		/// </summary>
		protected override void CreateChildControls()
		{
			base.CreateChildControls();
		}
	}
}
