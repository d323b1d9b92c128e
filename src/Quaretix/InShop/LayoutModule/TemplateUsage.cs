/*
 * Records which template is used for one combination of template set, usage type and page
 * identifier, with a collection that returns its entries typed as TemplateUsage.
 * TemplateUsageAttributes holds the key IDTemplateUsage and four foreign keys. The four-argument
 * constructor loads a usage by three of those keys, and the Template and TemplateUsageType
 * properties turn stored IDs into objects through GetPropertyValue, keeping the returned instance
 * in a private field. Unlike Template, this type derives from BaseBusinessObject and passes no
 * object type to the base.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class TemplateUsageAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTemplateUsage;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDTemplateUsage = Value;
        }

        /// <summary>
        /// Every key starts at int.MinValue until a value is set or loaded.
        /// </summary>
        public int IDTemplateUsage = int.MinValue;
        public int IDTemplateSet = int.MinValue;
        public int IDTemplateUsageType = int.MinValue;
        public int IDPageIdentifier = int.MinValue;
        public int IDTemplate = int.MinValue;
    }

    [Serializable]
    public class TemplateUsage : BaseBusinessObject
    {
        private TemplateUsageAttributes _Attributes = new TemplateUsageAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new TemplateUsageAttributes();
        }

        public TemplateUsage(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TemplateUsage(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public TemplateUsage(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        /// <summary>
        /// Usage of a template set for one usage type on one page.
        /// </summary>
        public TemplateUsage(BusinessCore inBusinessCore, int IDTemplateSet, int IDTemplateUsageType, int IDPageIdentifier)
            : base(inBusinessCore)
        {
            // Column names and values are parallel arrays, so their order must match: the first
            // name goes with IDTemplateSet, the second with IDTemplateUsageType, the third with
            // IDPageIdentifier. IDTemplate is not one of the lookup columns.
            LoadByForeignKeys(new string[] { "intIDTemplateSet", "intIDTemplateUsageType", "intIDPageIdentifier" },
                new object[] { IDTemplateSet, IDTemplateUsageType, IDPageIdentifier });
        }

        /// <summary>
        /// No setter; the key changes only through SetPrimaryKey.
        /// </summary>
        public int IDTemplateUsage
        {
            get { CheckAttributes("IDTemplateUsage"); return _Attributes.IDTemplateUsage; }
        }
        public int IDTemplateSet
        {
            get { CheckAttributes("IDTemplateSet"); return _Attributes.IDTemplateSet; }
            set { _Attributes.IDTemplateSet = SetAttrribute(ref _Attributes.IDTemplateSet, value); }
        }
        public int IDTemplateUsageType
        {
            get { CheckAttributes("IDTemplateUsageType"); return _Attributes.IDTemplateUsageType; }
            set { _Attributes.IDTemplateUsageType = SetAttrribute(ref _Attributes.IDTemplateUsageType, value); }
        }
        public int IDPageIdentifier
        {
            get { CheckAttributes("IDPageIdentifier"); return _Attributes.IDPageIdentifier; }
            set { _Attributes.IDPageIdentifier = SetAttrribute(ref _Attributes.IDPageIdentifier, value); }
        }
        public int IDTemplate
        {
            get { CheckAttributes("IDTemplate"); return _Attributes.IDTemplate; }
            set { _Attributes.IDTemplate = SetAttrribute(ref _Attributes.IDTemplate, value); }
        }

        private Template _Template = null;
        public Template Template
        {
            // Passes the cached field and IDTemplate to GetPropertyValue and keeps the result, so
            // after IDTemplate changes the next read still hands the earlier instance in.
            get { return _Template = GetPropertyValue("Template", _Template, IDTemplate); }
        }

        private TemplateUsageType _TemplateUsageType = null;
        public TemplateUsageType TemplateUsageType
        {
            // Same pattern, keyed by IDTemplateUsageType.
            get { return _TemplateUsageType = GetPropertyValue("TemplateUsageType", _TemplateUsageType, IDTemplateUsageType); }
        }
    }

    public class TemplateUsageCollection : BasicCollection
    {
        public TemplateUsageCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        /// <summary>
        /// Takes a Template as owner, passed on to the base collection.
        /// </summary>
        public TemplateUsageCollection(BusinessCore inpBussinessCore, string inpName, Template Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public TemplateUsageCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new TemplateUsage this[int index]
        {
            get { return (TemplateUsage)this.GetObject(index); }
        }
    }
}
