/*
 * Represents a named variant of a schema with a usage, and owns a collection of SchemaAttribute
 * values. The variant points back to its schema through IDSchema, which the Schema property
 * resolves with GetPropertyValue. SchemaAttributes is built lazily with the variant as owner.
 * GetSchemaAttribute searches that collection by usage and name. SchemaVariantCollection, which
 * can be owned by a Schema, is what Schema.GetSchemaVariant walks.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class SchemaVariantAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDSchemaVariant;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDSchemaVariant = Value;
        }

        public int IDSchemaVariant = int.MinValue;
        /// <summary>
        /// This is the owning schema's key; the Schema property resolves it on demand.
        /// </summary>
        public int IDSchema = int.MinValue;
        public string Name = string.Empty;
        /// <summary>
        /// Usage is kept as an int and cast to SchemaVariantUsage by the property, the same value
        /// that Schema.GetSchemaVariant compares.
        /// </summary>
        public int Usage = int.MinValue;
    }

    [Serializable]
    public class SchemaVariant : BaseBusinessObject
    {
        private SchemaVariantAttributes _Attributes = new SchemaVariantAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new SchemaVariantAttributes();
        }

        public SchemaVariant(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public SchemaVariant(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public SchemaVariant(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDSchemaVariant
        {
            get { CheckAttributes("IDSchemaVariant"); return _Attributes.IDSchemaVariant; }
        }
        public int IDSchema
        {
            get { CheckAttributes("IDSchema"); return _Attributes.IDSchema; }
            set { _Attributes.IDSchema = SetAttrribute(ref _Attributes.IDSchema, value); }
        }
        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }

        private Schema _Schema = null;
        public Schema Schema
        {
            // The result of GetPropertyValue is written back into _Schema so it can be handed in
            // again on the next read.
            get { return _Schema = GetPropertyValue("Schema", _Schema, IDSchema); }
        }

        private SchemaAttributeCollection _SchemaAttributes;
        public SchemaAttributeCollection SchemaAttributes
        {
            get
            {
                // The collection is built once on first access and then reused, so every caller
                // sees the same attribute list for this variant.
                if (_SchemaAttributes == null) _SchemaAttributes = new SchemaAttributeCollection(_BusinessCore, "SchemaAttributeCollection", this);
                return _SchemaAttributes;
            }
        }

        public SchemaVariantUsage Usage
        {
            get { CheckAttributes("Usage"); return (SchemaVariantUsage)_Attributes.Usage; }
            set { _Attributes.Usage = SetAttrribute(ref _Attributes.Usage, (int)value); }
        }

        /// <summary>
        /// Attribute of the given usage and name (case-insensitive); null when missing.
        /// </summary>
        public SchemaAttribute GetSchemaAttribute(SchemaAttributeUsage usage, string name)
        {
            // Both usage and name must match, and the name comparison ignores case. There is no
            // wildcard: a null name matches only an attribute whose Name is null, because
            // string.Equals never equates null with a string. With attributes (U, "Color") and (V,
            // "color"), a call with (V, "COLOR") returns the second.
            for (int i = 0; i < SchemaAttributes.Count; i++)
            {
                SchemaAttribute attr = SchemaAttributes[i];
                if (attr.Usage == usage && string.Equals(attr.Name, name, StringComparison.OrdinalIgnoreCase))
                    return attr;
            }
            return null;
        }
    }

    public class SchemaVariantCollection : BasicCollection
    {
        public SchemaVariantCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public SchemaVariantCollection(BusinessCore inpBussinessCore, string inpName, Schema Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public SchemaVariantCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new SchemaVariant this[int index]
        {
            get { return (SchemaVariant)this.GetObject(index); }
        }
    }
}
