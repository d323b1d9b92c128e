/*
 * Holds an image record as a business object. ImageAttributes keeps the stored fields, using
 * int.MinValue and the empty string as not-set values, with IDImage as the primary key the base
 * class reads and writes. Image reads these fields through CheckAttributes and writes them through
 * SetAttrribute, loads its schema and its usage collection on first use, and finds one usage by
 * schema, language and identifier. ImageCollection gives indexed access typed as Image.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class ImageAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDImage;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDImage = Value;
        }

        /// <summary>
        /// int.MinValue means not set; IDImage keeps it until SetPrimaryKey stores a key.
        /// </summary>
        public int IDImage = int.MinValue;
        public string Path = string.Empty;
        public int Height = int.MinValue;
        public int Width = int.MinValue;
        public int IDSchema = int.MinValue;
    }

    [Serializable]
    public class Image : ISObjectBase
    {
        private ImageAttributes _Attributes = new ImageAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            // Only builds new attributes when there are none, so values already held are kept.
            if (_Attributes == null) _Attributes = new ImageAttributes();
        }

        public Image(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public Image(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public Image(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.IMAGE, inBusinessCore)
        {
        }
        public Image(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.IMAGE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        /// <summary>
        /// No setter: the key changes only through SetPrimaryKey.
        /// </summary>
        public int IDImage
        {
            get { CheckAttributes("IDImage"); return _Attributes.IDImage; }
        }
        public string Path
        {
            get { CheckAttributes("Path"); return _Attributes.Path; }
            set { _Attributes.Path = SetAttrribute(ref _Attributes.Path, value); }
        }
        public int Height
        {
            get { CheckAttributes("Height"); return _Attributes.Height; }
            set { _Attributes.Height = SetAttrribute(ref _Attributes.Height, value); }
        }
        public int Width
        {
            get { CheckAttributes("Width"); return _Attributes.Width; }
            set { _Attributes.Width = SetAttrribute(ref _Attributes.Width, value); }
        }
        public int IDSchema
        {
            get { CheckAttributes("IDSchema"); return _Attributes.IDSchema; }
            set { _Attributes.IDSchema = SetAttrribute(ref _Attributes.IDSchema, value); }
        }

        private ImageUsageConditionCollection _ImageUsages;
        public ImageUsageConditionCollection ImageUsages
        {
            get
            {
                // Built on first read with this image as owner and cached, so later reads return
                // the same collection.
                if (_ImageUsages == null) _ImageUsages = new ImageUsageConditionCollection(_BusinessCore, "ImageUsageConditionCollection", this);
                return _ImageUsages;
            }
        }

        private Schema _Schema = null;
        /// <summary>
        /// Schema the image belongs to; null for an image of no schema.
        /// </summary>
        public Schema Schema
        {
            // The loaded schema is stored back into _Schema so later reads reuse it; IDSchema is
            // passed as its key.
            get { return _Schema = GetPropertyValue("Schema", _Schema, IDSchema); }
            set
            {
                _Schema = value;
                // Null stores int.MinValue, the same not-set value FindImageUsage passes for a
                // missing schema.
                _Attributes.IDSchema = SetAttrribute(ref _Attributes.IDSchema, value == null ? int.MinValue : value.IDSchema);
            }
        }

        /// <summary>
        /// Usage of this image for the identifier, schema and language; null when missing.
        /// </summary>
        public ImageUsageCondition FindImageUsage(ImageIdentifier identifier, Schema schema, Language language)
        {
            // A null schema or language becomes int.MinValue; identifier must not be null, as its
            // IDImageIdentifier is read directly.
            return ImageUsages.GetUsageBySchemaAndLangAndImgIdent(schema == null ? int.MinValue : schema.IDSchema,
                language == null ? int.MinValue : language.IDLanguage, identifier.IDImageIdentifier);
        }
    }

    public class ImageCollection : BasicCollection
    {
        public ImageCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public ImageCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer; the cast throws InvalidCastException when the object at the
        /// index is not an Image.
        /// </summary>
        public new Image this[int index]
        {
            get { return (Image)this.GetObject(index); }
        }
    }
}
