/*
 * Business object for a merchant's name-value setting on a delivery method, shaped the same as
 * DeliveryMethodForcedAttrs. Its attributes object holds the row key, name, value and the delivery
 * method's key. The base reads and writes IDRow as the primary key. The public properties route
 * reads through CheckAttributes and writes through SetAttrribute, and the DeliveryMethod reference
 * is resolved on demand from IDDeliveryMethod and cached.
 */
using System.Reflection;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Name-value row tied to its DeliveryMethod by IDDeliveryMethod; int.MinValue marks a key not yet set.
    /// </summary>
    internal class DeliveryMethodMerchantAttrsAttributes : BaseAttributes
    {
        public override int GetPrimaryKey() { return IDRow; }
        public override void SetPrimaryKey(int Value) { IDRow = Value; }
        /// <summary>
        /// The key is int.MinValue until the base assigns one through SetPrimaryKey, so a new row
        /// still reports IDRow as int.MinValue.
        /// </summary>
        public int IDRow = int.MinValue;
        public string Name = string.Empty;
        public string Value = string.Empty;
        public int IDDeliveryMethod = int.MinValue;
    }

    /// <summary>
    /// Merchant's attribute of a delivery method (account data for the carrier).
    /// </summary>
    public class DeliveryMethodMerchantAttrs : BaseBusinessObject
    {
        #region Properties
        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }

        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute<string>(ref _Attributes.Name, value); }
        }

        public string Value
        {
            get { CheckAttributes("Value"); return _Attributes.Value; }
            set { _Attributes.Value = SetAttrribute<string>(ref _Attributes.Value, value); }
        }

        public int IDDeliveryMethod
        {
            // Has no setter; assigning DeliveryMethod or using the owner constructor is the way to
            // change it.
            get { CheckAttributes("IDDeliveryMethod"); return _Attributes.IDDeliveryMethod; }
        }

        public DeliveryMethod DeliveryMethod
        {
            // The cached object in _DeliveryMethod is passed back in, and IDDeliveryMethod is the
            // key GetPropertyValue loads from.
            get { return _DeliveryMethod = GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod); }
            // A null method clears the key to int.MinValue; otherwise the key takes the method's
            // IDDeliveryMethod.
            set { _DeliveryMethod = SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value != null ? value.IDDeliveryMethod : int.MinValue); }
        }
        #endregion

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        private DeliveryMethodMerchantAttrsAttributes _Attributes = new DeliveryMethodMerchantAttrsAttributes();
        private DeliveryMethod _DeliveryMethod = null;

        public DeliveryMethodMerchantAttrs(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public DeliveryMethodMerchantAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        internal DeliveryMethodMerchantAttrs(BusinessCore inBusinessCore)
            : base(inBusinessCore) { }

        internal DeliveryMethodMerchantAttrs(BusinessCore inBusinessCore, DeliveryMethod owner)
            : base(inBusinessCore)
        {
            this.DeliveryMethod = owner;
            // Sets the key again after the property assignment, so the row points at
            // owner.IDDeliveryMethod; passing null fails here with NullReferenceException.
            this._Attributes.IDDeliveryMethod = owner.IDDeliveryMethod;
        }

        public DeliveryMethodMerchantAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        public DeliveryMethodMerchantAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }
    }
}
