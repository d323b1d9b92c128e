using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Aukro
{
    /// <summary>
    /// Gives the auction providers of the shop.
    /// </summary>
    public class AukroBaseModule
    {
        public const string AUKROCZ_EXTERNALID = "aukro.cz";

        private BusinessCore _Core = null;

        public AukroBaseModule(BusinessCore core)
        {
            _Core = core;
        }

        /// <summary>
        /// The aukro.cz provider of the user's nest; a new, unsaved one (empty UserName) when the
        /// shop has none.
        /// </summary>
        public AuctionProvider GetAukroczProvider()
        {
            return new AuctionProvider(_Core, AUKROCZ_EXTERNALID, _Core.UserSession.UserNest.IDNest, false);
        }
    }
}
