/*
 * Represents a skin that ties together a schema, a template set and a default template set, each
 * held as an integer key. Skin exposes the keys through CheckAttributes and SetAttrribute. It
 * resolves each key lazily with GetPropertyValue into its own cached field. Besides the usual
 * primary key, ObjectData and core-only constructors, one constructor forwards an external ID, a
 * nest ID and a flag for missing objects to the base.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class SkinAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDSkin;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDSkin = Value;
        }

        /// <summary>
        /// Every key starts at int.MinValue, and Name starts as an empty string.
        /// </summary>
        public int IDSkin = int.MinValue;
        public string Name = string.Empty;
        public int IDSchema = int.MinValue;
        /// <summary>
        /// There are two separate template set keys. TemplateSet and DefaultTemplateSet resolve
        /// them independently.
        /// </summary>
        public int IDTemplateSet = int.MinValue;
        public int IDDefaultTemplateSet = int.MinValue;
    }

    [Serializable]
    public class Skin : ISObjectBase
    {
        private SkinAttributes _Attributes = new SkinAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new SkinAttributes();
        }

        public Skin(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public Skin(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public Skin(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.SKIN, inBusinessCore)
        {
        }
        /// <summary>
        /// All four values go straight to the base constructor together with the SKIN object type.
        /// This class adds no logic of its own here.
        /// </summary>
        public Skin(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.SKIN, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public int IDSkin
        {
            get { CheckAttributes("IDSkin"); return _Attributes.IDSkin; }
        }
        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }
        public int IDSchema
        {
            get { CheckAttributes("IDSchema"); return _Attributes.IDSchema; }
            set { _Attributes.IDSchema = SetAttrribute(ref _Attributes.IDSchema, value); }
        }
        public int IDTemplateSet
        {
            get { CheckAttributes("IDTemplateSet"); return _Attributes.IDTemplateSet; }
            set { _Attributes.IDTemplateSet = SetAttrribute(ref _Attributes.IDTemplateSet, value); }
        }
        public int IDDefaultTemplateSet
        {
            get { CheckAttributes("IDDefaultTemplateSet"); return _Attributes.IDDefaultTemplateSet; }
            set { _Attributes.IDDefaultTemplateSet = SetAttrribute(ref _Attributes.IDDefaultTemplateSet, value); }
        }

        private Schema _Schema = null;
        public Schema Schema
        {
            // The schema is looked up from IDSchema and stored back in _Schema, which is passed
            // into the next call.
            get { return _Schema = GetPropertyValue("Schema", _Schema, IDSchema); }
        }

        private TemplateSet _TemplateSet = null;
        public TemplateSet TemplateSet
        {
            get { return _TemplateSet = GetPropertyValue("TemplateSet", _TemplateSet, IDTemplateSet); }
        }

        /// <summary>
        /// The default template set has its own cache field and property key, so resolving it never
        /// reuses the object cached for TemplateSet, even when both IDs are equal.
        /// </summary>
        private TemplateSet _DefaultTemplateSet = null;
        public TemplateSet DefaultTemplateSet
        {
            get { return _DefaultTemplateSet = GetPropertyValue("DefaultTemplateSet", _DefaultTemplateSet, IDDefaultTemplateSet); }
        }
    }
}
