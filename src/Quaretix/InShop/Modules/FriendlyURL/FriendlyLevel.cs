/*
 * Declares a shop-level type based on FriendlyBaseObject whose only constructor is private.
 */
using System.Web;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.Modules.FriendlyURL {
    class FriendlyLevel : FriendlyBaseObject {

        /// <summary>
        /// empty constructor
        /// </summary>
        private FriendlyLevel() { }

    }

}
