/*
 * Describes a template usage type, a stored object with a Name, and lets one be loaded by that
 * name. The key IDTemplateUsageType starts at int.MinValue and has no public setter; the name
 * starts empty.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class TemplateUsageTypeAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTemplateUsageType;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDTemplateUsageType = Value;
        }

        public int IDTemplateUsageType = int.MinValue;
        public string Name = string.Empty;
    }

    [Serializable]
    public class TemplateUsageType : BaseBusinessObject
    {
        private TemplateUsageTypeAttributes _Attributes = new TemplateUsageTypeAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Creates a holder only when the field is null, keeping values already held.
        /// </summary>
        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new TemplateUsageTypeAttributes();
        }

        public TemplateUsageType(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TemplateUsageType(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public TemplateUsageType(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public TemplateUsageType(BusinessCore inBusinessCore, string Name)
            : base(inBusinessCore)
        {
            // Loads the type whose strName column matches the given name; the column and value
            // arrays each hold one entry and must stay the same length.
            LoadByForeignKeys(new string[] { "strName" }, new object[] { Name });
        }

        public int IDTemplateUsageType
        {
            get { CheckAttributes("IDTemplateUsageType"); return _Attributes.IDTemplateUsageType; }
        }
        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }
    }
}
