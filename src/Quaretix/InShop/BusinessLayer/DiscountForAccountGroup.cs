/*
 * Pairs a discount id with an account group id, both read-only from outside. It also has private
 * slots for the related Discount and AccountGroup objects.
 */
using Quaretix.InShop.MicroCore.Orders;

namespace Quaretix.InShop.BusinessLayer
{
    public class DiscountForAccountGroup
    {
        private int _IDAccountGroup;
        private int _IDDiscount;

        /// <summary>
        /// Both related objects start out null and can only be reached through the private
        /// properties below.
        /// </summary>
        private Discount _related_Discount = null;
        private AccountGroup _related_AccountGroup = null;
        

        public int IDAccountGroup
        {
            get
            {
                return _IDAccountGroup;
            }
        }

        public int IDDiscount
        {
            get
            {
                return _IDDiscount;
            }
        }

        private Discount related_Discount
        {
            get
            {
                return _related_Discount;
            }
            set
            {
                _related_Discount = value;
            }
        }

        private AccountGroup related_AccountGroup
        {
            get
            {
                return _related_AccountGroup;
            }
            set
            {
                _related_AccountGroup = value;
            }
        }

        public DiscountForAccountGroup()
        {

        }
    }
}
