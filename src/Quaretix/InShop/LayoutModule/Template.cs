/*
 * Describes a template as a stored object with its key IDTemplate, a Path and an OriginalPath;
 * TemplateAttributes holds the values and Template exposes them through CheckAttributes and
 * SetAttrribute. The key starts at int.MinValue and is exposed to the base class through
 * GetPrimaryKey and SetPrimaryKey. Only the core-only constructor passes ISObjectTypeEnum.TEMPLATE
 * to the base.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class TemplateAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTemplate;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDTemplate = Value;
        }

        public int IDTemplate = int.MinValue;
        public string Path = string.Empty;
        public string OriginalPath = string.Empty;
    }

    [Serializable]
    public class Template : ISObjectBase
    {
        private TemplateAttributes _Attributes = new TemplateAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Creates a holder only when the field is null, so values already held are kept.
        /// </summary>
        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new TemplateAttributes();
        }

        public Template(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public Template(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public Template(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.TEMPLATE, inBusinessCore)
        {
        }

        /// <summary>
        /// No setter: the key changes only through SetPrimaryKey on the attribute holder.
        /// </summary>
        public int IDTemplate
        {
            get { CheckAttributes("IDTemplate"); return _Attributes.IDTemplate; }
        }
        public string Path
        {
            get { CheckAttributes("Path"); return _Attributes.Path; }
            set { _Attributes.Path = SetAttrribute(ref _Attributes.Path, value); }
        }
        public string OriginalPath
        {
            get { CheckAttributes("OriginalPath"); return _Attributes.OriginalPath; }
            set { _Attributes.OriginalPath = SetAttrribute(ref _Attributes.OriginalPath, value); }
        }
    }
}
