/*
 * Stores a named page identifier with a flag that marks the default page. Besides loading by
 * primary key or from object data, an identifier can be loaded by name through the strName column
 * or by its flag through the bitIsDefault column. Values live in an attribute holder read after
 * CheckAttributes and written through SetAttrribute.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class PageIdentifierAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDPageIdentifier;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDPageIdentifier = Value;
        }

        /// <summary>
        /// The key starts at int.MinValue, the unset value, and a new identifier is not the default
        /// until IsDefault is set.
        /// </summary>
        public int IDPageIdentifier = int.MinValue;
        public string Name = string.Empty;
        public bool IsDefault = false;
    }

    [Serializable]
    public class PageIdentifier : BaseBusinessObject
    {
        private PageIdentifierAttributes _Attributes = new PageIdentifierAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new PageIdentifierAttributes();
        }

        public PageIdentifier(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public PageIdentifier(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public PageIdentifier(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public PageIdentifier(BusinessCore inBusinessCore, string Name)
            : base(inBusinessCore)
        {
            // Looks up by the strName column instead of the primary key.
            LoadByForeignKeys(new string[] { "strName" }, new object[] { Name });
        }

        /// <summary>
        /// The page identifier whose IsDefault flag has the given value (true: the default page).
        /// </summary>
        public PageIdentifier(BusinessCore inBusinessCore, bool IsDefault)
            : base(inBusinessCore)
        {
            LoadByForeignKeys(new string[] { "bitIsDefault" }, new object[] { IsDefault });
        }

        public int IDPageIdentifier
        {
            // Read-only: the key changes only through SetPrimaryKey.
            get { CheckAttributes("IDPageIdentifier"); return _Attributes.IDPageIdentifier; }
        }
        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }
        public bool IsDefault
        {
            get { CheckAttributes("IsDefault"); return _Attributes.IsDefault; }
            // Setting this flag to true does not change the flag on any other page identifier.
            set { _Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value); }
        }
    }
}
