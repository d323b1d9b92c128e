/*
 * Holds one name/value attribute that belongs to a payment method, kept in a
 * PaymentMethodPaymentAttrsAttributes record that the BaseBusinessObject base reaches through the
 * Attributes override. Getters call CheckAttributes with the field name before reading. Setters
 * pass the field by ref to SetAttrribute and store its result. The PaymentMethod property keeps a
 * cached object in step with the IDPaymentMethod key: GetPropertyValue resolves it from the key,
 * and SetProperty writes the new object's key back into the record.
 */
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Orders;


namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Plain field record for one row; GetPrimaryKey and SetPrimaryKey map the primary key onto
    /// IDRow.
    /// </summary>
    internal class PaymentMethodPaymentAttrsAttributes : BaseAttributes
    {

        #region implicit constructor
        public override int GetPrimaryKey()
        {
            return IDRow;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }
        #endregion

        /// <summary>
        /// int.MinValue marks an unset ID; it is the same value the PaymentMethod setter writes
        /// into IDPaymentMethod when given null.
        /// </summary>
        public int IDRow = int.MinValue;
        public string Name = string.Empty;
        public string Value = string.Empty;
        public int IDPaymentMethod = int.MinValue;
    }

    /// <summary>
    /// class for specific atributes of PaymentMethod - depends on the used PaymentMethod plugin.
    /// </summary>
    public class PaymentMethodPaymentAttrs : BaseBusinessObject
    {
        private int _IDRow;

        #region Properties
        /// <summary>
        /// Reads straight from the record without CheckAttributes, unlike the other getters.
        /// </summary>
        public int IDRow
        {
            get
            {
                return _Attributes.IDRow;
            }
        }

        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set
            {
                _Attributes.Name = SetAttrribute<string>(ref _Attributes.Name, value);
            }
        }

        public string Value
        {
            get
            {
                CheckAttributes("Value");
                return _Attributes.Value;
            }
            set
            {
                _Attributes.Value = SetAttrribute<string>(ref _Attributes.Value, value);
            }
        }

        public int IDPaymentMethod
        {
            get
            {
                CheckAttributes("IDPaymentMethod");
                return _Attributes.IDPaymentMethod;
            }
        }

        public PaymentMethod PaymentMethod
        {
            get
            {
                return _PaymentMethod = GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod);
            }
            set
            {
                // With a null value, IDPaymentMethod becomes int.MinValue, so the key is cleared
                // along with the cached object.
                _PaymentMethod = SetProperty(_PaymentMethod, value, ref _Attributes.IDPaymentMethod, value != null ? value.IDPaymentMethod : int.MinValue);
            }
        }
        #endregion

        #region overriden methods
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        private static string _primaryKeyLabelLower;
        /// <summary>
        /// The label is cached in a static field that every instance shares, so the base method
        /// runs only until it first returns a non-empty string.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();

            return _primaryKeyLabelLower;
        }
        #endregion

        #region Private fields
        private PaymentMethodPaymentAttrsAttributes _Attributes = new PaymentMethodPaymentAttrsAttributes();
        private PaymentMethod _PaymentMethod = null;
        #endregion


        public PaymentMethodPaymentAttrs(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public PaymentMethodPaymentAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        internal PaymentMethodPaymentAttrs(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        /// <summary>
        /// Links a new row to its payment method; paymentMethod must not be null, because its
        /// IDPaymentMethod is read directly after the setter has already stored the object and key.
        /// </summary>
        internal PaymentMethodPaymentAttrs(BusinessCore inBusinessCore, PaymentMethod paymentMethod)
            : base(inBusinessCore)
        {
            this.PaymentMethod = paymentMethod;
            this._Attributes.IDPaymentMethod = paymentMethod.IDPaymentMethod;            
        }
        
        public PaymentMethodPaymentAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
                    : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public PaymentMethodPaymentAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }        
    }
}
