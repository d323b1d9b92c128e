/*
 * Stores an input condition attached to a profile: a URL with its attributes, plus start and
 * filter conditions kept as plain strings. Values live in an attribute holder, read after
 * CheckAttributes and written through SetAttrribute. The profile is resolved from IDProfile when
 * the Profile property is read. The collection only adds a typed indexer over the base collection.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class InputConditionAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDInputCondition;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDInputCondition = Value;
        }

        /// <summary>
        /// int.MinValue means a key is unset. The strings start empty rather than null.
        /// </summary>
        public int IDInputCondition = int.MinValue;
        public int IDProfile = int.MinValue;
        public string URL = string.Empty;
        public string URLAtributes = string.Empty;
        public string StartConditions = string.Empty;
        public string FilterConditions = string.Empty;
    }

    [Serializable]
    public class InputCondition : BaseBusinessObject
    {
        private InputConditionAttributes _Attributes = new InputConditionAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new InputConditionAttributes();
        }

        public InputCondition(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public InputCondition(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public InputCondition(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDInputCondition
        {
            // Read-only here: the key changes only through SetPrimaryKey on the attribute holder.
            get { CheckAttributes("IDInputCondition"); return _Attributes.IDInputCondition; }
        }
        public int IDProfile
        {
            get { CheckAttributes("IDProfile"); return _Attributes.IDProfile; }
            // Because Profile has no setter, changing this key is the only way to point the
            // condition at another profile.
            set { _Attributes.IDProfile = SetAttrribute(ref _Attributes.IDProfile, value); }
        }
        public string URL
        {
            get { CheckAttributes("URL"); return _Attributes.URL; }
            set { _Attributes.URL = SetAttrribute(ref _Attributes.URL, value); }
        }
        public string URLAtributes
        {
            get { CheckAttributes("URLAtributes"); return _Attributes.URLAtributes; }
            set { _Attributes.URLAtributes = SetAttrribute(ref _Attributes.URLAtributes, value); }
        }
        public string StartConditions
        {
            get { CheckAttributes("StartConditions"); return _Attributes.StartConditions; }
            set { _Attributes.StartConditions = SetAttrribute(ref _Attributes.StartConditions, value); }
        }
        public string FilterConditions
        {
            get { CheckAttributes("FilterConditions"); return _Attributes.FilterConditions; }
            set { _Attributes.FilterConditions = SetAttrribute(ref _Attributes.FilterConditions, value); }
        }

        private Profile _Profile = null;
        public Profile Profile
        {
            // The resolved profile is stored in the cache field, with IDProfile passed as the key
            // to resolve it from.
            get { return _Profile = GetPropertyValue("Profile", _Profile, IDProfile); }
        }
    }

    public class InputConditionCollection : BasicCollection
    {
        public InputConditionCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public InputConditionCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new InputCondition this[int index]
        {
            // The cast throws when the stored item is not an InputCondition.
            get { return (InputCondition)this.GetObject(index); }
        }
    }
}
