/*
 * Holds an account id and a discount id, both exposed read-only, together with private fields for
 * the related Discount and Account objects behind private get/set properties.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class DiscountForAccount
    {
        private int _IDAccount;
        public int IDAccount { get { return _IDAccount; } }
        private int _IDDiscount;
        public int IDDiscount { get { return _IDDiscount; } }
        private Discount _related_Discount;
        private Discount related_Discount
        {
            get { return _related_Discount; }
            set { _related_Discount = value; }
        }
        private Account _related_Account;
        private Account related_Account
        {
            get { return _related_Account; }
            set { _related_Account = value; }
        }
    }
}
