/*
 * Turns discount settings into restriction objects that decide, for an account and a cart, whether
 * a discount case applies. Create maps a setting key, matched case-insensitively through ToUpper,
 * to a user-based or cart-based restriction. It returns null when the key is unknown or the
 * setting is off, empty or not positive. Each subclass's IsCase then checks its stored kind
 * against the account or the cart analyzer, while the base class answers false.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer {
    public class DiscountRestriction {
        public virtual bool IsCase(Account account, ICartContentAnalyzer cart) { return false; }
        /// <summary>
        /// Returns null for unknown keys and for disabled values, so callers must skip null. The
        /// Boolean keys cast the setting value directly, which throws if it is not a bool.
        /// </summary>
        internal static DiscountRestriction Create(GlobalSettValue value) {
            DiscountRestriction ret = null;
            switch (value.KeyName.ToUpper()) {
                case "ISDEALER":
                    if ((Boolean)value.GetSettValue()) ret = new UserDiscountRestriction(EnumUserDiscountType.DEALER, String.Empty);
                    break;
                case "WITHPERSONALDISCOUNT":
                    if ((Boolean)value.GetSettValue()) ret = new UserDiscountRestriction(EnumUserDiscountType.PERSONALDISCOUNT, String.Empty);
                    break;
                case "INGROUP":
                    string groupuid = value.GetSettValue() as string;
                    // An empty or null group ID, or a value that is not a string, gives no
                    // restriction.
                    if (!String.IsNullOrEmpty(groupuid)) ret = new UserDiscountRestriction(EnumUserDiscountType.INGROUP, groupuid);
                    break;
                case "ACTIONINCART":
                    if ((Boolean)value.GetSettValue()) ret = new CartDiscountRestriction(EnumDiscountsInCart.ACTION, 0.0d);
                    break;
                case "PERSONALPRICEINCART":
                    if ((Boolean)value.GetSettValue()) ret = new CartDiscountRestriction(EnumDiscountsInCart.PERSONALPRICE, 0.0d);
                    break;
                case "AMOUNTPRICEINCART":
                    if ((Boolean)value.GetSettValue()) ret = new CartDiscountRestriction(EnumDiscountsInCart.AMOUNTPRICE, 0.0d);
                    break;
                // ANYDISCOUNTINCART reuses MAXDISCOUNT with a threshold of 0, so it holds when the
                // cart's largest discount is above zero.
                case "ANYDISCOUNTINCART":
                    if ((Boolean)value.GetSettValue()) ret = new CartDiscountRestriction(EnumDiscountsInCart.MAXDISCOUNT, 0.0d);
                    break;
                case "MAXDISCOUNTINCART":
                    double dVal = Convert.ToDouble(value.GetSettValue());
                    if (dVal > 0.0d) ret = new CartDiscountRestriction(EnumDiscountsInCart.MAXDISCOUNT, dVal);
                    break;
            }
            return ret;
        }
    }

    public class UserDiscountRestriction : DiscountRestriction {
        public EnumUserDiscountType ForUser { get; private set; }
        public string GroupUniqueID { get; private set; }

        internal UserDiscountRestriction(EnumUserDiscountType type, string groupuid) {
            ForUser = type;
            GroupUniqueID = groupuid;
        }
        public override bool IsCase(Account account, ICartContentAnalyzer cart) {
            // Anonymous accounts never qualify, whatever the restriction kind.
            if (account.IsAnonymous) return false;

            switch (ForUser) {
                case EnumUserDiscountType.DEALER:
                    return account.IsDealer;
                case EnumUserDiscountType.INGROUP:
                    if (String.IsNullOrEmpty(GroupUniqueID)) return false;
                    // GroupUniqueID may hold several group IDs separated by semicolons, and
                    // membership in any one is enough; for example, "A;B" matches an account that
                    // is in group B only.
                    String[] groups = GroupUniqueID.Split(new char[] { ';' });
                    foreach (String groupUID in groups) {
                        AccountGroup group = account.AccountGroupCollection.FindByUniqueID(groupUID) as AccountGroup;
                        if (group != null) return true;
                    }
                    // When no listed group is found on the account, control falls through to
                    // false.
                    break;
                case EnumUserDiscountType.PERSONALDISCOUNT:
                    return account.PersonalDiscount > 0.0d;
            }
            return false;
        }
    }

    public class CartDiscountRestriction : DiscountRestriction {
        public EnumDiscountsInCart DiscountsInCart { get; private set; }
        public double MaxDiscount { get; private set; }
        internal CartDiscountRestriction(EnumDiscountsInCart discountInCart, double maxDiscount) {
            DiscountsInCart = discountInCart;
            MaxDiscount = maxDiscount;
        }
        public override bool IsCase(Account account, ICartContentAnalyzer cart) {
            switch (DiscountsInCart) {
                case EnumDiscountsInCart.ACTION:
                    return cart.ContainsActionDiscount();
                case EnumDiscountsInCart.AMOUNTPRICE:
                    return cart.ContainsAmountPrice();
                case EnumDiscountsInCart.PERSONALPRICE:
                    return cart.ContainsPersonalPrice();
                case EnumDiscountsInCart.MAXDISCOUNT:
                    // The comparison is strict: a cart whose maximum equals MaxDiscount does not
                    // match.
                    double dMaxDiscount = cart.GetMaxDiscount();
                    return dMaxDiscount > MaxDiscount;
            }
            return false;
        }
    }
}
