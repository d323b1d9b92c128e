/*
 * Merchant's name-value setting for a payment method. It is stored as a row key, name, value and
 * payment method key, and the method is resolved through GetPropertyValue and cached. Rows without
 * a key can only be created inside the assembly, either bare or for an owning method. The public
 * constructors take a primary key, ObjectData, or property infos with key objects.
 */
using System.Reflection;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Name-value row tied to its PaymentMethod by IDPaymentMethod; int.MinValue marks a key not yet set.
    /// </summary>
    internal class PaymentMethodMerchantAttrsAttributes : BaseAttributes
    {
        /// <summary>
        /// IDRow serves as the primary key for both reading and setting.
        /// </summary>
        public override int GetPrimaryKey() { return IDRow; }
        public override void SetPrimaryKey(int Value) { IDRow = Value; }
        public int IDRow = int.MinValue;
        public string Name = string.Empty;
        public string Value = string.Empty;
        public int IDPaymentMethod = int.MinValue;
    }

    /// <summary>
    /// Merchant's attribute of a payment method (account data for the payment plugin).
    /// </summary>
    public class PaymentMethodMerchantAttrs : BaseBusinessObject
    {
        #region Properties
        public int IDRow
        {
            // IDRow is returned without CheckAttributes.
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

        public int IDPaymentMethod
        {
            // There is no setter. The key follows the PaymentMethod setter or the owner
            // constructor.
            get { CheckAttributes("IDPaymentMethod"); return _Attributes.IDPaymentMethod; }
        }

        public PaymentMethod PaymentMethod
        {
            // The method is looked up by IDPaymentMethod and cached in _PaymentMethod.
            get { return _PaymentMethod = GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod); }
            // A null method stores int.MinValue as the key. Otherwise its IDPaymentMethod is
            // stored.
            set { _PaymentMethod = SetProperty(_PaymentMethod, value, ref _Attributes.IDPaymentMethod, value != null ? value.IDPaymentMethod : int.MinValue); }
        }
        #endregion

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Keys start at int.MinValue, and Name and Value start empty.
        /// </summary>
        private PaymentMethodMerchantAttrsAttributes _Attributes = new PaymentMethodMerchantAttrsAttributes();
        private PaymentMethod _PaymentMethod = null;

        public PaymentMethodMerchantAttrs(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public PaymentMethodMerchantAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        internal PaymentMethodMerchantAttrs(BusinessCore inBusinessCore)
            : base(inBusinessCore) { }

        internal PaymentMethodMerchantAttrs(BusinessCore inBusinessCore, PaymentMethod owner)
            : base(inBusinessCore)
        {
            // owner must not be null, since the next line reads owner.IDPaymentMethod. The key is
            // written both by the setter and directly into the record.
            this.PaymentMethod = owner;
            this._Attributes.IDPaymentMethod = owner.IDPaymentMethod;
        }

        /// <summary>
        /// Both reflection-based constructors hand property infos and key objects to the base.
        /// </summary>
        public PaymentMethodMerchantAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        public PaymentMethodMerchantAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }
    }
}
