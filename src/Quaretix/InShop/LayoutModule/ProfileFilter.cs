/*
 * Connects a profile to a filter. ProfileFilterAttributes holds the raw integers: the object's own
 * key plus IDProfile and IDFilter. ProfileFilter exposes them as properties, and
 * ProfileFilterCollection hands back its items already cast to ProfileFilter. Each getter calls
 * CheckAttributes with its property name before it reads the field. Each setter passes the field
 * by reference to SetAttrribute and stores whatever comes back. The Filter property resolves the
 * object for IDFilter through GetPropertyValue and stores the result in _Filter, which is passed
 * back in on the next read.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class ProfileFilterAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDProfileFilter;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDProfileFilter = Value;
        }

        /// <summary>
        /// Every ID starts at int.MinValue, so a new attributes object holds that value in each key
        /// until the keys are set or loaded.
        /// </summary>
        public int IDProfileFilter = int.MinValue;
        public int IDProfile = int.MinValue;
        public int IDFilter = int.MinValue;
    }

    [Serializable]
    public class ProfileFilter : ISObjectBase
    {
        private ProfileFilterAttributes _Attributes = new ProfileFilterAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ProfileFilterAttributes();
        }

        public ProfileFilter(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public ProfileFilter(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public ProfileFilter(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.PROFILEFILTER, inBusinessCore)
        {
        }

        /// <summary>
        /// There is no setter here, so the key can only change through SetPrimaryKey on the
        /// attributes object.
        /// </summary>
        public int IDProfileFilter
        {
            get { CheckAttributes("IDProfileFilter"); return _Attributes.IDProfileFilter; }
        }
        public int IDProfile
        {
            get { CheckAttributes("IDProfile"); return _Attributes.IDProfile; }
            set { _Attributes.IDProfile = SetAttrribute(ref _Attributes.IDProfile, value); }
        }
        public int IDFilter
        {
            get { CheckAttributes("IDFilter"); return _Attributes.IDFilter; }
            set { _Attributes.IDFilter = SetAttrribute(ref _Attributes.IDFilter, value); }
        }

        private Filter _Filter = null;
        public Filter Filter
        {
            // IDFilter is read through its own getter, so CheckAttributes runs for it before
            // GetPropertyValue gets the key.
            get { return _Filter = GetPropertyValue("Filter", _Filter, IDFilter); }
        }
    }

    public class ProfileFilterCollection : BasicCollection
    {
        public ProfileFilterCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public ProfileFilterCollection(BusinessCore inpBussinessCore, string inpName, Profile Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public ProfileFilterCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// The new modifier hides the base indexer so callers get a ProfileFilter without casting.
        /// The cast throws InvalidCastException if GetObject returns any other type.
        /// </summary>
        public new ProfileFilter this[int index]
        {
            get { return (ProfileFilter)this.GetObject(index); }
        }
    }
}
