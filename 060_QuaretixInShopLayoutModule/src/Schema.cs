using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.LayoutModule
{
    public class SchemaAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDSchema;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDSchema = Value;
        }

        public int IDSchema = int.MinValue;
        public string Directory = string.Empty;
        public int SelectedLayout = int.MinValue;
        public int IDOriginalSchema = int.MinValue;
    }

    [Serializable]
    public class Schema : ISObjectBase
    {
        private SchemaAttributes _Attributes = new SchemaAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new SchemaAttributes();
        }

        public Schema(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public Schema(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public Schema(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.SCHEMA, inBusinessCore)
        {
        }

        public int IDSchema
        {
            get { CheckAttributes("IDSchema"); return _Attributes.IDSchema; }
        }
        public string Directory
        {
            get { CheckAttributes("Directory"); return _Attributes.Directory; }
            set { _Attributes.Directory = SetAttrribute(ref _Attributes.Directory, value); }
        }
        public int IDOriginalSchema
        {
            get { CheckAttributes("IDOriginalSchema"); return _Attributes.IDOriginalSchema; }
            set { _Attributes.IDOriginalSchema = SetAttrribute(ref _Attributes.IDOriginalSchema, value); }
        }

        private Schema _OriginalSchema = null;
        public Schema OriginalSchema
        {
            get { return _OriginalSchema = (Schema)GetPropertyValue("OriginalSchema", _OriginalSchema, IDOriginalSchema); }
        }

        private ImageUsageConditionCollection _ImageUsages;
        public ImageUsageConditionCollection ImageUsages
        {
            get
            {
                if (_ImageUsages == null) _ImageUsages = new ImageUsageConditionCollection(_BusinessCore, "ImageUsageConditionCollection", this);
                return _ImageUsages;
            }
        }

        private SchemaVariantCollection _SchemaVariants;
        public SchemaVariantCollection SchemaVariants
        {
            get
            {
                if (_SchemaVariants == null) _SchemaVariants = new SchemaVariantCollection(_BusinessCore, "SchemaVariantCollection", this);
                return _SchemaVariants;
            }
        }

        public Layout SelectedLayout
        {
            get { CheckAttributes("SelectedLayout"); return (Layout)_Attributes.SelectedLayout; }
            set { _Attributes.SelectedLayout = SetAttrribute(ref _Attributes.SelectedLayout, (int)value); }
        }

        /// <summary>
        /// The variant being edited; null when the schema has none.
        /// </summary>
        public SchemaVariant WorkingVariant
        {
            get { return GetSchemaVariant(SchemaVariantUsage.WORKING, null); }
        }

        /// <summary>
        /// Variant of the given usage; a null name takes the first of that usage.
        /// </summary>
        public SchemaVariant GetSchemaVariant(SchemaVariantUsage usage, string name)
        {
            for (int i = 0; i < SchemaVariants.Count; i++)
            {
                SchemaVariant variant = SchemaVariants[i];
                if (variant.Usage == usage && (name == null || string.Equals(variant.Name, name, StringComparison.OrdinalIgnoreCase)))
                    return variant;
            }
            return null;
        }
    }

    public class SchemaCollection : BasicCollection
    {
        public SchemaCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public SchemaCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new Schema this[int index]
        {
            get { return (Schema)this.GetObject(index); }
        }
    }
}
