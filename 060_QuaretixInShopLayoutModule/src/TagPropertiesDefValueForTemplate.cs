using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.LayoutModule
{
    public class TagPropertiesDefValueForTemplateAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTagPropertiesDefValueForTemplate;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDTagPropertiesDefValueForTemplate = Value;
        }

        public int IDTagPropertiesDefValueForTemplate = int.MinValue;
        public int IDTagProperties = int.MinValue;
        public int IDTemplateSet = int.MinValue;
        public string DefaultValue = string.Empty;
    }

    [Serializable]
    public class TagPropertiesDefValueForTemplate : BaseBusinessObject
    {
        private TagPropertiesDefValueForTemplateAttributes _Attributes = new TagPropertiesDefValueForTemplateAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new TagPropertiesDefValueForTemplateAttributes();
        }

        public TagPropertiesDefValueForTemplate(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TagPropertiesDefValueForTemplate(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public TagPropertiesDefValueForTemplate(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDTagPropertiesDefValueForTemplate
        {
            get { CheckAttributes("IDTagPropertiesDefValueForTemplate"); return _Attributes.IDTagPropertiesDefValueForTemplate; }
        }
        public int IDTagProperties
        {
            get { CheckAttributes("IDTagProperties"); return _Attributes.IDTagProperties; }
            set { _Attributes.IDTagProperties = SetAttrribute(ref _Attributes.IDTagProperties, value); }
        }
        public int IDTemplateSet
        {
            get { CheckAttributes("IDTemplateSet"); return _Attributes.IDTemplateSet; }
            set { _Attributes.IDTemplateSet = SetAttrribute(ref _Attributes.IDTemplateSet, value); }
        }
        public string DefaultValue
        {
            get { CheckAttributes("DefaultValue"); return _Attributes.DefaultValue; }
            set { _Attributes.DefaultValue = SetAttrribute(ref _Attributes.DefaultValue, value); }
        }
    }

    public class TagPropertiesDefValueForTemplateCollection : BasicCollection
    {
        public TagPropertiesDefValueForTemplateCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public TagPropertiesDefValueForTemplateCollection(BusinessCore inpBussinessCore, string inpName, TagProperties Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public TagPropertiesDefValueForTemplateCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new TagPropertiesDefValueForTemplate this[int index]
        {
            get { return (TagPropertiesDefValueForTemplate)this.GetObject(index); }
        }
    }
}
