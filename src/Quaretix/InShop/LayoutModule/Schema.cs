/*
 * Models a schema: a directory and files path, a selected layout, and an optional original schema
 * it was made from. Schema lazily builds two owned collections, its image usage conditions and its
 * variants, and passes itself as their owner. IsInsertedLayoutCss and GetOriginalCssFile both
 * depend on OriginalSchema, which comes from IDOriginalSchema through GetPropertyValue.
 * GetSchemaVariant and WorkingVariant search SchemaVariants by usage and, optionally, by name.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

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
        public string FilesPath = string.Empty;
        /// <summary>
        /// The layout is stored as a plain int. The SelectedLayout property casts it to and from
        /// the Layout enum.
        /// </summary>
        public int SelectedLayout = int.MinValue;
        /// <summary>
        /// The original schema is referenced by ID only, and the OriginalSchema property turns this
        /// ID into an object.
        /// </summary>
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
        public string FilesPath
        {
            get { CheckAttributes("FilesPath"); return _Attributes.FilesPath; }
            set { _Attributes.FilesPath = SetAttrribute(ref _Attributes.FilesPath, value); }
        }
        public int IDOriginalSchema
        {
            get { CheckAttributes("IDOriginalSchema"); return _Attributes.IDOriginalSchema; }
            set { _Attributes.IDOriginalSchema = SetAttrribute(ref _Attributes.IDOriginalSchema, value); }
        }

        private Schema _OriginalSchema = null;
        public Schema OriginalSchema
        {
            // This resolves to another Schema of the same type, so an original can itself have an
            // original. The members below look only one level up.
            get { return _OriginalSchema = GetPropertyValue("OriginalSchema", _OriginalSchema, IDOriginalSchema); }
        }

        private ImageUsageConditionCollection _ImageUsages;
        public ImageUsageConditionCollection ImageUsages
        {
            get
            {
                // The collection is created on first access with this schema as owner. Every later
                // read returns the same instance, so changes to its contents stay on this object.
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
            // CheckAttributes is called under the name "SelectedLayout", which matches the
            // attributes field, not a separately named property.
            get { CheckAttributes("SelectedLayout"); return (Layout)_Attributes.SelectedLayout; }
            set { _Attributes.SelectedLayout = SetAttrribute(ref _Attributes.SelectedLayout, (int)value); }
        }

        /// <summary>
        /// The layout's CSS is part of the schema's own CSS when the schema is an original one or
        /// keeps the layout of the schema it was made from.
        /// </summary>
        public bool IsInsertedLayoutCss(Layout layout)
        {
            // With no original, the result is true for any layout. With an original whose
            // SelectedLayout is A, the result is true for A and false for B. OriginalSchema is
            // read up to twice, and each read goes through GetPropertyValue with the cached field.
            return OriginalSchema == null || OriginalSchema.SelectedLayout == layout;
        }

        /// <summary>
        /// CSS file of the original schema (relative to the schemata folder); the schema's own
        /// when it has no original.
        /// </summary>
        public string GetOriginalCssFile(Layout layout)
        {
            // When there is no original, ?? falls back to this schema, so Directory and FilesPath
            // always come from the same schema object.
            Schema original = OriginalSchema ?? this;
            return UrlPath.Combine(original.Directory, original.FilesPath);
        }

        /// <summary>
        /// The variant being edited; null when the schema has none.
        /// </summary>
        public SchemaVariant WorkingVariant
        {
            // Passing a null name means any name matches, so the result is the first WORKING
            // variant in collection order.
            get { return GetSchemaVariant(SchemaVariantUsage.WORKING, null); }
        }

        /// <summary>
        /// Variant of the given usage; a null name takes the first of that usage.
        /// </summary>
        public SchemaVariant GetSchemaVariant(SchemaVariantUsage usage, string name)
        {
            // The scan is linear and returns the first match. Suppose the variants are (WORKING,
            // "Main") and then (WORKING, "Dark"). A null name returns "Main", the name "dark"
            // returns "Dark" because the comparison ignores case, and the name "Light" returns
            // null.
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
