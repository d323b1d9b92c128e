/*
 * Stores one named value for a schema variant, tagged with a usage. SchemaAttributeAttributes
 * holds the raw fields, including the owning IDSchemaVariant. SchemaAttribute exposes them,
 * calling CheckAttributes on reads and SetAttrribute on writes, and converts Usage between its
 * stored int and SchemaAttributeUsage. SchemaAttributeCollection, which can be owned by a
 * SchemaVariant, returns its items typed.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class SchemaAttributeAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDSchemaAttribute;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDSchemaAttribute = Value;
        }

        /// <summary>
        /// The integer fields start at int.MinValue and the strings start empty. Name and Value
        /// therefore read as empty strings rather than null until they are set.
        /// </summary>
        public int IDSchemaAttribute = int.MinValue;
        public int IDSchemaVariant = int.MinValue;
        public string Name = string.Empty;
        /// <summary>
        /// Usage is stored as a raw int here and converted to the enum only by the property.
        /// </summary>
        public int Usage = int.MinValue;
        public string Value = string.Empty;
    }

    [Serializable]
    public class SchemaAttribute : BaseBusinessObject
    {
        private SchemaAttributeAttributes _Attributes = new SchemaAttributeAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new SchemaAttributeAttributes();
        }

        public SchemaAttribute(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public SchemaAttribute(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public SchemaAttribute(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDSchemaAttribute
        {
            get { CheckAttributes("IDSchemaAttribute"); return _Attributes.IDSchemaAttribute; }
        }
        public int IDSchemaVariant
        {
            get { CheckAttributes("IDSchemaVariant"); return _Attributes.IDSchemaVariant; }
            set { _Attributes.IDSchemaVariant = SetAttrribute(ref _Attributes.IDSchemaVariant, value); }
        }
        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }
        public string Value
        {
            get { CheckAttributes("Value"); return _Attributes.Value; }
            set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value); }
        }

        /// <summary>
        /// The setter casts the enum to int before SetAttrribute, and the getter casts the stored
        /// int back. Only the int ever sits in the attributes object.
        /// </summary>
        public SchemaAttributeUsage Usage
        {
            get { CheckAttributes("Usage"); return (SchemaAttributeUsage)_Attributes.Usage; }
            set { _Attributes.Usage = SetAttrribute(ref _Attributes.Usage, (int)value); }
        }
    }

    public class SchemaAttributeCollection : BasicCollection
    {
        public SchemaAttributeCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        /// <summary>
        /// This overload takes a SchemaVariant as owner, the same way
        /// SchemaVariant.SchemaAttributes builds its collection.
        /// </summary>
        public SchemaAttributeCollection(BusinessCore inpBussinessCore, string inpName, SchemaVariant Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public SchemaAttributeCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException if GetObject returns anything other than a
        /// SchemaAttribute.
        /// </summary>
        public new SchemaAttribute this[int index]
        {
            get { return (SchemaAttribute)this.GetObject(index); }
        }
    }
}
