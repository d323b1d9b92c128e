/*
 * Stores one shipping price interval as a business object. Its raw values live in a
 * PackingIntervalAttributes instance; each public property reads through CheckAttributes and
 * writes through SetAttrribute from the base class. The delivery method is held both as a raw id
 * and as a lazily loaded object, and the DeliveryMethod setter keeps the two in step. Get_Module
 * returns the base module of MicroCore.Bases, and saving adds no steps to the base class.
 */
using System;
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Bases;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Raw fields of one shipping price interval. Int32.MinValue marks an unset value, including
    /// the double fields.
    /// </summary>
    public class PackingIntervalAttributes : BaseAttributes
    {
        public int IDPackingInterval = Int32.MinValue;
        /// <summary>
        /// Int32.MinValue converted to double is -2147483648.0, so a caller checking for an unset
        /// bound or price must compare with that exact number, not with zero or NaN.
        /// </summary>
        public double Minimum = Int32.MinValue;
        public double Maximum = Int32.MinValue;
        /// <summary>
        /// Unlike the other fields, this flag has no unset marker, so false is both its default and
        /// a real value.
        /// </summary>
        public bool AlwaysUseLumpPrice = false;
        public double LumpPrice = Int32.MinValue;
        public double LumpPriceWithVAT = Int32.MinValue;
        public double SinglePackagePrice = Int32.MinValue;
        public double SinglePackagePriceWithVAT = Int32.MinValue;
        public double SingleUnitPrice = Int32.MinValue;
        public double SingleUnitPriceWithVAT = Int32.MinValue;
        public int IDDeliveryMethod = Int32.MinValue;

        /// <summary>
        /// These two overrides map the generic key used by the base class onto IDPackingInterval.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDPackingInterval;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDPackingInterval = Value;
        }
    }

    /// <summary>
    /// Shipping price interval for one delivery method, bounded by Minimum and Maximum. It holds a
    /// lump price, a per-package price and a per-unit price, each with and without VAT.
    /// </summary>
    public class PackingInterval : BaseBusinessObject
    {
        /// <summary>
        /// Created together with the object, so every getter has storage to read even before any
        /// load.
        /// </summary>
        private PackingIntervalAttributes _Attributes = new PackingIntervalAttributes();

        /// <summary>
        /// Unlike the other getters, this one skips CheckAttributes and returns the stored key as
        /// it is, which is Int32.MinValue until a key is set.
        /// </summary>
        public int IDPackingInterval { get { return _Attributes.IDPackingInterval; } }

        [ExchangeAttrs(true)]
        public double Minimum
        {
            get { CheckAttributes("Minimum"); return _Attributes.Minimum; }
            set
            {
                // SetAttrribute receives the field by reference, and its return value is then
                // written back to the same field, so the stored value is whatever that base method
                // returns.
                _Attributes.Minimum = SetAttrribute(ref _Attributes.Minimum, value);
            }
        }

        [ExchangeAttrs(true)]
        public double Maximum
        {
            get { CheckAttributes("Maximum"); return _Attributes.Maximum; }
            set
            {
                // Minimum and Maximum are set independently of each other; nothing in this class
                // compares the two.
                _Attributes.Maximum = SetAttrribute(ref _Attributes.Maximum, value);
            }
        }

        /// <summary>
        /// The shown code stores this flag only; it does not use it in any price calculation.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool AlwaysUseLumpPrice
        {
            get { CheckAttributes("AlwaysUseLumpPrice"); return _Attributes.AlwaysUseLumpPrice; }
            set
            {
                _Attributes.AlwaysUseLumpPrice = SetAttrribute(ref _Attributes.AlwaysUseLumpPrice, value);
            }
        }

        [ExchangeAttrs(true)]
        public double LumpPrice
        {
            get { CheckAttributes("LumpPrice"); return _Attributes.LumpPrice; }
            set
            {
                _Attributes.LumpPrice = SetAttrribute(ref _Attributes.LumpPrice, value);
            }
        }

        /// <summary>
        /// The net and VAT variants are separate fields; nothing here derives one from the other,
        /// so both must be set explicitly.
        /// </summary>
        [ExchangeAttrs(true)]
        public double LumpPriceWithVAT
        {
            get { CheckAttributes("LumpPriceWithVAT"); return _Attributes.LumpPriceWithVAT; }
            set
            {
                _Attributes.LumpPriceWithVAT = SetAttrribute(ref _Attributes.LumpPriceWithVAT, value);
            }
        }

        [ExchangeAttrs(true)]
        public double SinglePackagePrice
        {
            get { CheckAttributes("SinglePackagePrice"); return _Attributes.SinglePackagePrice; }
            set
            {
                _Attributes.SinglePackagePrice = SetAttrribute(ref _Attributes.SinglePackagePrice, value);
            }
        }

        /// <summary>
        /// Same pairing as the lump price: the per-package price with VAT is stored on its own.
        /// </summary>
        [ExchangeAttrs(true)]
        public double SinglePackagePriceWithVAT
        {
            get { CheckAttributes("SinglePackagePriceWithVAT"); return _Attributes.SinglePackagePriceWithVAT; }
            set
            {
                _Attributes.SinglePackagePriceWithVAT = SetAttrribute(ref _Attributes.SinglePackagePriceWithVAT, value);
            }
        }

        [ExchangeAttrs(true)]
        public double SingleUnitPrice
        {
            get { CheckAttributes("SingleUnitPrice"); return _Attributes.SingleUnitPrice; }
            set
            {
                _Attributes.SingleUnitPrice = SetAttrribute(ref _Attributes.SingleUnitPrice, value);
            }
        }

        /// <summary>
        /// The per-unit price with VAT is likewise independent of SingleUnitPrice.
        /// </summary>
        [ExchangeAttrs(true)]
        public double SingleUnitPriceWithVAT
        {
            get { CheckAttributes("SingleUnitPriceWithVAT"); return _Attributes.SingleUnitPriceWithVAT; }
            set
            {
                _Attributes.SingleUnitPriceWithVAT = SetAttrribute(ref _Attributes.SingleUnitPriceWithVAT, value);
            }
        }

        /// <summary>
        /// Setting this id directly leaves any cached DeliveryMethod object stale until it is
        /// replaced through the DeliveryMethod setter.
        /// </summary>
        public int IDDeliveryMethod
        {
            get { CheckAttributes("IDDeliveryMethod"); return _Attributes.IDDeliveryMethod; }
            set
            {
                _Attributes.IDDeliveryMethod = SetAttrribute(ref _Attributes.IDDeliveryMethod, value);
            }
        }

        
        /// <summary>
        /// Stays null until DeliveryMethod is first read or assigned.
        /// </summary>
        private DeliveryMethod _DeliveryMethod = null;
        public DeliveryMethod DeliveryMethod
        {
            // Loaded lazily from IDDeliveryMethod and cached.
            get { return _DeliveryMethod = GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod); }
            set
            {
                // Null clears the id to Int32.MinValue.
                _DeliveryMethod = SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value != null ? value.IDDeliveryMethod : Int32.MinValue);
            }
        }

        #region Konstruktory

        public PackingInterval(BusinessCore inBusinessCore, int PrimaryKey) :
            base(inBusinessCore, PrimaryKey)
        {
        }

        public PackingInterval(BusinessCore inBusinessCore, ObjectData Data, string Property) :
            base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Used by the reflection constructor below through this(...), so the attributes exist
        /// before any property is set.
        /// </summary>
        internal PackingInterval(BusinessCore inBusinessCore) :
            base(inBusinessCore)
        {
        }

        /// <summary>
        /// Assigns each KeyObjects[i] to propertyInfos[i] through reflection. Both arrays must be
        /// the same length and in the same order.
        /// </summary>
        public PackingInterval(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : this(inBusinessCore)
        {
            // KeyObjects[i] goes to propertyInfos[i]. With two properties and only one key object,
            // the second pass throws IndexOutOfRangeException, while extra key objects are
            // ignored. Each value passes through the property's own setter, so assigning
            // DeliveryMethod also updates IDDeliveryMethod.
            for (int i = 0; i < propertyInfos.Length; i++)
                propertyInfos[i].SetValue(this, KeyObjects[i], null);
        }
        #endregion

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override BaseModule Get_Module()
        {
            // The interval is served by the shared base module of MicroCore.Bases rather than by a
            // module of its own.
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // Adds nothing to the base save; the interval has no dependent rows to save after its
            // own attributes.
            base.SaveAttrs(CheckVersion);
        }
    }
}
