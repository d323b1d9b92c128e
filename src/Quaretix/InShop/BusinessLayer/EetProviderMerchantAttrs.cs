/*
 * Merchant-specific name/value attribute of an EET provider, one row per IDRow, with the
 * provider's key in IDEETProvider. It uses the same EetProviderAttrsAttributes record as
 * EetProviderBasicAttrs. Its EetProvider property pairs that key with a cached provider object, so
 * setting the property also rewrites the key.
 */
using System.Reflection;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Merchant's attribute of an EET provider.
    /// </summary>
    public class EetProviderMerchantAttrs : BaseBusinessObject
    {
        #region Properties
        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }

        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            // Stores the result of SetAttrribute back into Name; Value below follows the same
            // pattern.
            set { _Attributes.Name = SetAttrribute<string>(ref _Attributes.Name, value); }
        }

        public string Value
        {
            get { CheckAttributes("Value"); return _Attributes.Value; }
            set { _Attributes.Value = SetAttrribute<string>(ref _Attributes.Value, value); }
        }

        public int IDEETProvider
        {
            get { CheckAttributes("IDEETProvider"); return _Attributes.IDEETProvider; }
        }

        public EetProvider EetProvider
        {
            // Passes the current IDEETProvider as the key and keeps the returned provider in
            // _EetProvider; the setter writes int.MinValue for null.
            get { return _EetProvider = GetPropertyValue("EetProvider", _EetProvider, IDEETProvider); }
            set { _EetProvider = SetProperty(_EetProvider, value, ref _Attributes.IDEETProvider, value != null ? value.IDEETProvider : int.MinValue); }
        }
        #endregion

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// The field initialiser runs before the base constructor, so Attributes already returns
        /// this instance while base construction is under way.
        /// </summary>
        private EetProviderAttrsAttributes _Attributes = new EetProviderAttrsAttributes();
        private EetProvider _EetProvider = null;

        public EetProviderMerchantAttrs(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public EetProviderMerchantAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        internal EetProviderMerchantAttrs(BusinessCore inBusinessCore)
            : base(inBusinessCore) { }

        /// <summary>
        /// The owner is dereferenced after the setter runs, so a null owner throws
        /// NullReferenceException.
        /// </summary>
        internal EetProviderMerchantAttrs(BusinessCore inBusinessCore, EetProvider owner)
            : base(inBusinessCore)
        {
            this.EetProvider = owner;
            this._Attributes.IDEETProvider = owner.IDEETProvider;
        }

        public EetProviderMerchantAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        public EetProviderMerchantAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }
    }
}
