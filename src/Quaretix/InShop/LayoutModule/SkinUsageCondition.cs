/*
 * Records one condition under which a skin is used. The condition holds keys for skin, profile,
 * level, product, language and manufacturer, plus an IsDefault flag and a Guid string.
 * SkinUsageConditionAttributes stores the raw values. SkinUsageCondition exposes them with
 * CheckAttributes on read and SetAttrribute on write, and resolves only IDSkin into a Skin object.
 * SkinUsageConditionCollection can be owned by a Profile and returns its items typed as
 * SkinUsageCondition.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class SkinUsageConditionAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDSkinUsageCondition;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDSkinUsageCondition = Value;
        }

        /// <summary>
        /// All six foreign keys start at int.MinValue. A condition that sets only some of them
        /// leaves the rest at that value.
        /// </summary>
        public int IDSkinUsageCondition = int.MinValue;
        public int IDSkin = int.MinValue;
        public int IDProfile = int.MinValue;
        public int IDLevel = int.MinValue;
        public int IDProduct = int.MinValue;
        public int IDLanguage = int.MinValue;
        public int IDManufacturer = int.MinValue;
        /// <summary>
        /// IsDefault starts false and Guid starts as an empty string, so neither reads as null
        /// before loading.
        /// </summary>
        public bool IsDefault = false;
        /// <summary>
        /// The Guid is kept as a string, not as a System.Guid, and no formatting or parsing is
        /// applied to it here.
        /// </summary>
        public string Guid = string.Empty;
    }

    [Serializable]
    public class SkinUsageCondition : ISObjectBase
    {
        private SkinUsageConditionAttributes _Attributes = new SkinUsageConditionAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new SkinUsageConditionAttributes();
        }

        public SkinUsageCondition(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public SkinUsageCondition(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        /// <summary>
        /// The core-only constructor passes SKINUSAGECONDITION as the object type to the base.
        /// </summary>
        public SkinUsageCondition(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.SKINUSAGECONDITION, inBusinessCore)
        {
        }

        public int IDSkinUsageCondition
        {
            get { CheckAttributes("IDSkinUsageCondition"); return _Attributes.IDSkinUsageCondition; }
        }
        public int IDSkin
        {
            get { CheckAttributes("IDSkin"); return _Attributes.IDSkin; }
            set { _Attributes.IDSkin = SetAttrribute(ref _Attributes.IDSkin, value); }
        }
        public int IDProfile
        {
            get { CheckAttributes("IDProfile"); return _Attributes.IDProfile; }
            set { _Attributes.IDProfile = SetAttrribute(ref _Attributes.IDProfile, value); }
        }
        public int IDLevel
        {
            get { CheckAttributes("IDLevel"); return _Attributes.IDLevel; }
            set { _Attributes.IDLevel = SetAttrribute(ref _Attributes.IDLevel, value); }
        }
        public int IDProduct
        {
            get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; }
            set { _Attributes.IDProduct = SetAttrribute(ref _Attributes.IDProduct, value); }
        }
        public int IDLanguage
        {
            get { CheckAttributes("IDLanguage"); return _Attributes.IDLanguage; }
            set { _Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value); }
        }
        public int IDManufacturer
        {
            get { CheckAttributes("IDManufacturer"); return _Attributes.IDManufacturer; }
            set { _Attributes.IDManufacturer = SetAttrribute(ref _Attributes.IDManufacturer, value); }
        }
        public bool IsDefault
        {
            get { CheckAttributes("IsDefault"); return _Attributes.IsDefault; }
            set { _Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value); }
        }
        public string Guid
        {
            get { CheckAttributes("Guid"); return _Attributes.Guid; }
            // Like every other setter in this class, it assigns the SetAttrribute result back into
            // the same field that was passed by reference.
            set { _Attributes.Guid = SetAttrribute(ref _Attributes.Guid, value); }
        }

        private Skin _Skin = null;
        public Skin Skin
        {
            // Only the skin key is turned into an object. The other IDs stay plain integers with
            // no navigation property.
            get { return _Skin = GetPropertyValue("Skin", _Skin, IDSkin); }
        }
    }

    public class SkinUsageConditionCollection : BasicCollection
    {
        public SkinUsageConditionCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        /// <summary>
        /// The owner is a Profile, the same owner type used by the profile filter and profile
        /// language collections.
        /// </summary>
        public SkinUsageConditionCollection(BusinessCore inpBussinessCore, string inpName, Profile Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public SkinUsageConditionCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new SkinUsageCondition this[int index]
        {
            // The cast throws InvalidCastException if GetObject returns anything other than a
            // SkinUsageCondition.
            get { return (SkinUsageCondition)this.GetObject(index); }
        }
    }
}
