/*
 * Represents a named image slot with a description and priority, and resolves it to a concrete
 * image through its image usage conditions. ImageUsages is created lazily with this identifier as
 * owner. SelectedImage, DefaultImage and FindUnassignedImage all scan it in collection order and
 * take the first match. SelectedImage keys on the active skin's schema and the active language of
 * the shared business core and caches its result, and CreateImage overwrites that cache with a
 * freshly built image. Two collection types give typed access to identifiers by index, one of them
 * tied to an owning schema.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    [Serializable]
    public class ImageIdentifier : BaseBusinessObject
    {
        /// <summary>
        /// Holds every persisted value. The properties below read it after a CheckAttributes call
        /// and write it through SetAttrribute, assigning the returned value back to the field.
        /// </summary>
        private ImageIdentifierAttributes _Attributes = new ImageIdentifierAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            // Recreates the attribute holder only when it is missing, so an existing holder keeps
            // its values.
            if (_Attributes == null) _Attributes = new ImageIdentifierAttributes();
        }

        public ImageIdentifier(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public ImageIdentifier(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public ImageIdentifier(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public ImageIdentifier(BusinessCore inBusinessCore, string Name)
            : base(inBusinessCore)
        {
            // Loads the identifier whose strName column equals the given name, instead of loading
            // by primary key.
            LoadByForeignKeys(new string[] { "strName" }, new object[] { Name });
        }

        public int IDImageIdentifier
        {
            // Read-only: there is no setter, so the key changes only through the attribute holder.
            get { CheckAttributes("IDImageIdentifier"); return _Attributes.IDImageIdentifier; }
        }
        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }
        public string Description
        {
            get { CheckAttributes("Description"); return _Attributes.Description; }
            set { _Attributes.Description = SetAttrribute(ref _Attributes.Description, value); }
        }
        public int Priority
        {
            get { CheckAttributes("Priority"); return _Attributes.Priority; }
            set { _Attributes.Priority = SetAttrribute(ref _Attributes.Priority, value); }
        }

        private ImageUsageConditionCollection _ImageUsages;
        public ImageUsageConditionCollection ImageUsages
        {
            get
            {
                // Built on first access and reused afterwards, so every lookup below works on one
                // set of usages owned by this identifier.
                if (_ImageUsages == null) _ImageUsages = new ImageUsageConditionCollection(_BusinessCore, "ImageUsageConditionCollection", this);
                return _ImageUsages;
            }
        }

        private Image _SelectedImage = null;
        /// <summary>
        /// Image for the active skin's schema and the active language, or the image made by
        /// CreateImage; null when there is none.
        /// </summary>
        public Image SelectedImage
        {
            get
            {
                // A lookup runs only while the cache is null. A found image therefore stays cached
                // even if the active skin or language changes later, while a failed lookup is
                // tried again on the next read.
                if (_SelectedImage == null)
                {
                    Skin skin = _BusinessCore.ActiveSkin as Skin;
                    // Without an active skin of type Skin, or without an active language, nothing
                    // is looked up and the getter returns null.
                    if (skin != null && _BusinessCore.ActiveLanguage != null)
                        _SelectedImage = ImageUsages.GetImageBySchemaAndLang(skin.IDSchema, _BusinessCore.ActiveLanguage.IDLanguage);
                }
                return _SelectedImage;
            }
        }

        /// <summary>
        /// Image used for no particular schema; null when there is none.
        /// </summary>
        public Image DefaultImage
        {
            get
            {
                // A usage condition holds int.MinValue when its schema was never set or was set to
                // null. The first such usage in collection order supplies the image.
                for (int i = 0; i < ImageUsages.Count; i++)
                    if (ImageUsages[i].IDSchema == int.MinValue) return ImageUsages[i].Image;
                return null;
            }
        }

        /// <summary>
        /// New image of the schema used by this identifier for the active language; it becomes
        /// SelectedImage.
        /// </summary>
        public void CreateImage(Schema schema)
        {
            // If schema is null, the usage's IDSchema is stored as int.MinValue, which
            // DefaultImage treats as having no schema.
            Image image = new Image(_BusinessCore);
            image.Schema = schema;
            ImageUsageCondition usage = new ImageUsageCondition(_BusinessCore);
            usage.ImageIdentifier = this;
            usage.Schema = schema;
            usage.Image = image;
            usage.Language = _BusinessCore.ActiveLanguage;
            // The usage goes into the new image's own ImageUsages collection. Nothing is added to
            // this identifier's ImageUsages here.
            image.ImageUsages.Add(usage);
            // Filling the cache makes SelectedImage return this image without consulting the
            // active skin or language.
            _SelectedImage = image;
        }

        /// <summary>
        /// Image of this identifier with the file (case-insensitive) that belongs to no schema.
        /// </summary>
        public Image FindUnassignedImage(string fileName)
        {
            for (int i = 0; i < ImageUsages.Count; i++)
            {
                // Usages whose image is null are skipped by the null test below.
                Image image = ImageUsages[i].Image;
                // Unlike DefaultImage, this tests the image's own schema rather than the usage's.
                // The path comparison is ordinal and ignores case, so "Logo.PNG" matches a stored
                // "logo.png".
                if (image != null && image.IDSchema == int.MinValue && string.Equals(image.Path, fileName, StringComparison.OrdinalIgnoreCase))
                    return image;
            }
            return null;
        }
    }

    public class ImageIdentifierCollection : BasicCollection
    {
        public ImageIdentifierCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public ImageIdentifierCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer to return the typed object. The cast throws if the stored item is
        /// not an ImageIdentifier.
        /// </summary>
        public new ImageIdentifier this[int index]
        {
            get { return (ImageIdentifier)this.GetObject(index); }
        }
    }

    public class ImageIdentifierForSchemaCollection : BasicCollection
    {
        public ImageIdentifierForSchemaCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        /// <summary>
        /// Passes an owning schema on to the base collection.
        /// </summary>
        public ImageIdentifierForSchemaCollection(BusinessCore inpBussinessCore, string inpName, Schema Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public ImageIdentifierForSchemaCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new ImageIdentifier this[int index]
        {
            get { return (ImageIdentifier)this.GetObject(index); }
        }
    }
}
