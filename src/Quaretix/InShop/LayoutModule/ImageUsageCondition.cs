/*
 * Links an image identifier to an image for one schema and one language, stored as a row of four
 * foreign keys. A link can be loaded by primary key, from object data, or by its schema, language
 * and identifier triple. The Image, ImageIdentifier, Schema and Language properties keep a cached
 * object and its key in step: setters write both, and getters resolve the object from the key
 * through GetPropertyValue. The collection can be owned by an image, an identifier or a schema.
 * Its first-match lookups by schema and language are what ImageIdentifier.SelectedImage uses.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class ImageUsageConditionAttributes : BaseAttributes
    {
        /// <summary>
        /// The primary key is the link's own ID, not any of its foreign keys.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDImageUsageCondition;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDImageUsageCondition = Value;
        }

        /// <summary>
        /// int.MinValue marks a key as unset, and the navigation setters below store it when given
        /// null.
        /// </summary>
        public int IDImageUsageCondition = int.MinValue;
        public int IDImage = int.MinValue;
        public int IDImageIdentifier = int.MinValue;
        public int IDSchema = int.MinValue;
        public int IDLanguage = int.MinValue;
    }

    [Serializable]
    public class ImageUsageCondition : BaseBusinessObject
    {
        private ImageUsageConditionAttributes _Attributes = new ImageUsageConditionAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ImageUsageConditionAttributes();
        }

        public ImageUsageCondition(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public ImageUsageCondition(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public ImageUsageCondition(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        /// <summary>
        /// Usage of an image identifier in the schema for the language.
        /// </summary>
        public ImageUsageCondition(BusinessCore inBusinessCore, int IDSchema, int IDLanguage, int IDImageIdentifier)
            : base(inBusinessCore)
        {
            // Column names and values pair up by position, so both arrays must keep the same
            // order.
            LoadByForeignKeys(new string[] { "intIDSchema", "intIDLanguage", "intIDImageIdentifier" },
                new object[] { IDSchema, IDLanguage, IDImageIdentifier });
        }

        public int IDImageUsageCondition
        {
            // There is no setter, so the key changes only through SetPrimaryKey on the attribute
            // holder.
            get { CheckAttributes("IDImageUsageCondition"); return _Attributes.IDImageUsageCondition; }
        }
        public int IDImage
        {
            get { CheckAttributes("IDImage"); return _Attributes.IDImage; }
            set { _Attributes.IDImage = SetAttrribute(ref _Attributes.IDImage, value); }
        }
        public int IDImageIdentifier
        {
            get { CheckAttributes("IDImageIdentifier"); return _Attributes.IDImageIdentifier; }
            set { _Attributes.IDImageIdentifier = SetAttrribute(ref _Attributes.IDImageIdentifier, value); }
        }
        public int IDSchema
        {
            get { CheckAttributes("IDSchema"); return _Attributes.IDSchema; }
            set { _Attributes.IDSchema = SetAttrribute(ref _Attributes.IDSchema, value); }
        }
        public int IDLanguage
        {
            get { CheckAttributes("IDLanguage"); return _Attributes.IDLanguage; }
            set { _Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value); }
        }

        private Image _Image = null;
        public Image Image
        {
            // The resolved object is stored back into the cache field, and IDImage is passed as
            // the key to resolve it from.
            get { return _Image = GetPropertyValue("Image", _Image, IDImage); }
            set
            {
                // The cached object is set first and its key is then copied into the attributes,
                // so the getter and IDImage agree. A null image stores int.MinValue.
                _Image = value;
                // The image's key is copied as it is at assignment time. A later change to that
                // image's key is not carried over here.
                _Attributes.IDImage = SetAttrribute(ref _Attributes.IDImage, value == null ? int.MinValue : value.IDImage);
            }
        }
        private ImageIdentifier _ImageIdentifier = null;
        public ImageIdentifier ImageIdentifier
        {
            get { return _ImageIdentifier = GetPropertyValue("ImageIdentifier", _ImageIdentifier, IDImageIdentifier); }
            set
            {
                _ImageIdentifier = value;
                _Attributes.IDImageIdentifier = SetAttrribute(ref _Attributes.IDImageIdentifier, value == null ? int.MinValue : value.IDImageIdentifier);
            }
        }
        private Schema _Schema = null;
        public Schema Schema
        {
            get { return _Schema = GetPropertyValue("Schema", _Schema, IDSchema); }
            set
            {
                _Schema = value;
                // Setting null records int.MinValue, the value ImageIdentifier.DefaultImage looks
                // for as "no schema".
                _Attributes.IDSchema = SetAttrribute(ref _Attributes.IDSchema, value == null ? int.MinValue : value.IDSchema);
            }
        }
        private Language _Language = null;
        public Language Language
        {
            get { return _Language = GetPropertyValue("Language", _Language, IDLanguage); }
            set
            {
                _Language = value;
                _Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value == null ? int.MinValue : value.IDLanguage);
            }
        }
    }

    public class ImageUsageConditionCollection : BasicCollection
    {
        public ImageUsageConditionCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        /// <summary>
        /// There are owner constructors for Image, ImageIdentifier and Schema, so this one type
        /// serves as the child list of any of the three.
        /// </summary>
        public ImageUsageConditionCollection(BusinessCore inpBussinessCore, string inpName, Image Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public ImageUsageConditionCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// Typed indexer that hides the base one. The cast throws when the item is not an
        /// ImageUsageCondition.
        /// </summary>
        public new ImageUsageCondition this[int index]
        {
            get { return (ImageUsageCondition)this.GetObject(index); }
        }
        public ImageUsageConditionCollection(BusinessCore inpBussinessCore, string inpName, ImageIdentifier Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public ImageUsageConditionCollection(BusinessCore inpBussinessCore, string inpName, Schema Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ImageUsageCondition GetUsageBySchemaAndLangAndImgIdent(int IDSchema, int IDLanguage, int IDImageIdentifier)
        {
            // Linear scan that returns the first row matching all three keys. Passing int.MinValue
            // for a key matches rows where that key is unset.
            for (int i = 0; i < Count; i++)
                if (this[i].IDSchema == IDSchema && this[i].IDLanguage == IDLanguage && this[i].IDImageIdentifier == IDImageIdentifier)
                    return this[i];
            return null;
        }

        public Image GetImageBySchemaAndLang(int IDSchema, int IDLanguage)
        {
            // Returns the image of the first usage matching schema and language, and that image
            // may itself be null. For rows (schema 3, language 1, image A) and (3, 1, image B), a
            // call with (3, 1) returns A and never reaches B.
            for (int i = 0; i < Count; i++)
                if (this[i].IDSchema == IDSchema && this[i].IDLanguage == IDLanguage)
                    return this[i].Image;
            return null;
        }
    }
}
