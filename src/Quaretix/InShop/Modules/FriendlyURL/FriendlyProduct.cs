/*
 * Declares a product type based on FriendlyBaseObject that is created through its internal
 * constructor.
 */
using System.Web;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.Modules.FriendlyURL {
    class FriendlyProduct : FriendlyBaseObject {

        internal FriendlyProduct() { }

    }

}
