using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.LayoutModule
{
    [Serializable]
    public class TagPropertyLangValue : BaseBusinessObject
    {
        private TagPropertyLangValueAttributes _Attributes = new TagPropertyLangValueAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new TagPropertyLangValueAttributes();
        }

        public TagPropertyLangValue(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TagPropertyLangValue(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public TagPropertyLangValue(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDRow
        {
            get { CheckAttributes("IDRow"); return _Attributes.IDRow; }
        }
        public int IDTagProperties
        {
            get { CheckAttributes("IDTagProperties"); return _Attributes.IDTagProperties; }
            set { _Attributes.IDTagProperties = SetAttrribute(ref _Attributes.IDTagProperties, value); }
        }
        public int IDLanguage
        {
            get { CheckAttributes("IDLanguage"); return _Attributes.IDLanguage; }
            set { _Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value); }
        }
        public int IDProfile
        {
            get { CheckAttributes("IDProfile"); return _Attributes.IDProfile; }
            set { _Attributes.IDProfile = SetAttrribute(ref _Attributes.IDProfile, value); }
        }
        public string Value
        {
            get { CheckAttributes("Value"); return _Attributes.Value; }
            set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value); }
        }
        public string UrlRef
        {
            get { CheckAttributes("UrlRef"); return _Attributes.UrlRef; }
            set { _Attributes.UrlRef = SetAttrribute(ref _Attributes.UrlRef, value); }
        }

        private Language _Language = null;
        public Language Language
        {
            get { return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage); }
        }
    }

    public class TagPropertyLangValueCollection : BasicCollection
    {
        public TagPropertyLangValueCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public TagPropertyLangValueCollection(BusinessCore inpBussinessCore, string inpName, TagProperties Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public TagPropertyLangValueCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new TagPropertyLangValue this[int index]
        {
            get { return (TagPropertyLangValue)this.GetObject(index); }
        }
    }
}
