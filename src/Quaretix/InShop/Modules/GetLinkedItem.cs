/*
 * Registers a GetLinkedItem page tag that adds no behaviour of its own: ParentCollectionType,
 * CreateChildControls and OnLoad each pass straight through to InshopBaseCollectionItemProvider,
 * so everything it does comes from that base class.
 */
using System;
using Quaretix.InShop.Modules;
using System.Web.UI;
using Quaretix.InShop.ShopManager;
using System.Web.UI.WebControls;

namespace Quaretix.InShop.Modules {
    /// <summary>
    /// Description of <c>GetLinkedItem</c>
    /// </summary>
    [ToolboxData("<{0}:GetLinkedItem runat=server />")]
    public class GetLinkedItem : Quaretix.InShop.Modules.InshopBaseCollectionItemProvider {
        public override string ParentCollectionType { get { return base.ParentCollectionType; } set { base.ParentCollectionType = value; } }

        protected override void CreateChildControls() {
            base.CreateChildControls();
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
        }
    }
}
