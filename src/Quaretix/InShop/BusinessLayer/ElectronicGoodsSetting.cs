/*
 * Holds three boolean switches for electronic goods, each false until set.
 */
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.BusinessLayer {
    public class ElectronicGoodsSetting {
        public bool ElectronicGoodsEnabled = false;
        public bool OnlyOnlinePaymentsForElectronicGoods = false;
        public bool naSplatkyAllowed = false;
    }
}
