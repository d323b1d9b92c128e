/*
 * Describes a template set, a stored object with a Name, a Directory and a SelectedVariant, plus a
 * collection that returns its entries typed as TemplateSet. TemplateSetAttributes holds the
 * values; the getters call CheckAttributes with the property name before reading, and the setters
 * store what SetAttrribute returns for the field passed by reference. The key IDTemplateSet starts
 * at int.MinValue and has no public setter, so it changes only through SetPrimaryKey.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class TemplateSetAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTemplateSet;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDTemplateSet = Value;
        }

        public int IDTemplateSet = int.MinValue;
        public string Name = string.Empty;
        public string Directory = string.Empty;
        public string SelectedVariant = string.Empty;
    }

    [Serializable]
    public class TemplateSet : ISObjectBase
    {
        private TemplateSetAttributes _Attributes = new TemplateSetAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            // Creates a holder only when the field is null, so values already held are kept.
            if (_Attributes == null) _Attributes = new TemplateSetAttributes();
        }

        public TemplateSet(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TemplateSet(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        /// <summary>
        /// Passes the object type value ISObjectTypeEnum.TEMPLATESET to the base, which the key and
        /// data constructors do not.
        /// </summary>
        public TemplateSet(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.TEMPLATESET, inBusinessCore)
        {
        }
        /// <summary>
        /// Hands the external ID, NestID and InvokeErrorOnMissing to the base together with the
        /// set's object type; what happens for a missing ID is decided there.
        /// </summary>
        public TemplateSet(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.TEMPLATESET, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public int IDTemplateSet
        {
            get { CheckAttributes("IDTemplateSet"); return _Attributes.IDTemplateSet; }
        }
        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }
        public string Directory
        {
            get { CheckAttributes("Directory"); return _Attributes.Directory; }
            set { _Attributes.Directory = SetAttrribute(ref _Attributes.Directory, value); }
        }
        public string SelectedVariant
        {
            get { CheckAttributes("SelectedVariant"); return _Attributes.SelectedVariant; }
            set { _Attributes.SelectedVariant = SetAttrribute(ref _Attributes.SelectedVariant, value); }
        }
    }

    public class TemplateSetCollection : BasicCollection
    {
        public TemplateSetCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public TemplateSetCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer; an entry that is not a TemplateSet makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public new TemplateSet this[int index]
        {
            get { return (TemplateSet)this.GetObject(index); }
        }
    }
}
