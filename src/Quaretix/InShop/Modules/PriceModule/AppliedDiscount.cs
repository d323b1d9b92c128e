/*
 * Represents discounts already computed for a price calculation. AppliedDiscountAttributes holds
 * the stored fields, and AppliedDiscount copies a CalcDiscount's discount, amount and amount with
 * VAT into them. AppliedDiscountCollection is filled by hand through LoadDiscounts, which replaces
 * its content with one AppliedDiscount per CalcDiscount, keyed by list position. FindDiscountType
 * then returns the first applied discount of a requested type.
 */
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.PriceModule
{
    using BusinessLayer.DynSql;
    using Quaretix.InShop.BusinessLayer.GDPR;

    public class AppliedDiscountAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDAppliedDiscount;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDAppliedDiscount = Value;
        }

        #region Data storage object
        /// <summary>
        /// Every field starts at int.MinValue; the two amounts are doubles holding that same value.
        /// </summary>
        public int IDAppliedDiscount = int.MinValue;//'PK
        public int IDDiscount = int.MinValue;
        public double DiscountAmount = int.MinValue;
        public double DiscountAmountWithVat = int.MinValue;
        #endregion
    }

    public class AppliedDiscount : BaseBusinessObject
    {
        /// <summary>
        /// Created together with the object and handed out through the Attributes override.
        /// </summary>
        private AppliedDiscountAttributes _Attributes = new AppliedDiscountAttributes();

        /// <summary>
        /// Data Attributes
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        /// <summary>
        /// Set only in the constructor; the property below has no setter.
        /// </summary>
        Discount _Discount = null;
        public Discount Discount
        {
            get
            {
                return _Discount;
            }
        }

        /// <summary>
        /// Předvypočítaná absolutní hodnota slevy.
        /// </summary>
        public double DiscountAmount
        {
            get
            {
                return _Attributes.DiscountAmount;
            }
        }

        /// <summary>
        /// Předvypočítaná absolutní hodnota slevy s DPH.
        /// </summary>
        public double DiscountAmountWithVat
        {
            get
            {
                return _Attributes.DiscountAmountWithVat;
            }
        }

        internal AppliedDiscount(BusinessCore inBusinessCore, int PrimaryKey, CalcDiscount calcDiscount)
            : base(inBusinessCore)
        {
            // LoadDiscounts passes the list index here, so the keys run 0, 1, 2 and so on.
            _Attributes.IDAppliedDiscount = PrimaryKey;
            // calcDiscount.Discount must not be null, or reading IDDiscount throws.
            _Attributes.IDDiscount = calcDiscount.Discount.IDDiscount;
            _Discount = calcDiscount.Discount;
            _Attributes.DiscountAmount = calcDiscount.Value;
            _Attributes.DiscountAmountWithVat = calcDiscount.ValueWithVat;
        }
    }

    public class AppliedDiscountCollection : BasicCollection
    {
        public AppliedDiscountCollection(BusinessCore inBusinessCore, string Name, BaseBusinessObject Owner)
            : base(inBusinessCore, Name, Owner)
        {
            ManuallyFilled = true;
        }

        public AppliedDiscountCollection(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }

        public void LoadDiscounts(List<CalcDiscount> calcDiscounts)
        {
            // Set again here so that a collection built with the attribute-list constructor is
            // also marked as manually filled before loading.
            ManuallyFilled = true;

            // Removes existing items first, so each call replaces the content rather than
            // appending to it.
            Clear();

            // An empty list leaves the collection empty.
            for (int i = 0; i < calcDiscounts.Count; i++)
            {
                AppliedDiscount c = new AppliedDiscount(_BusinessCore, i, calcDiscounts[i]);
                List.Add(c);
            }
        }

        /// <summary>
        /// Najde slevu určitého typu.
        /// </summary>
        public Discount FindDiscountType(EnumDiscountType type)
        {
            for (int i = 0; i < Count; i++)
            {
                AppliedDiscount ad = this[i] as AppliedDiscount;
                // Skips null items and items without a Discount; the enum is compared as a short,
                // and the first match is returned.
                if (ad != null && ad.Discount != null && ad.Discount.DiscountType == (short)type)
                    return ad.Discount;                
            }
            // Returns null when no applied discount has the requested type.
            return null;
        }
    }
}
