/*
 * Models a link or file reference attached to an ISObject, with its stored attributes,
 * per-language attributes and URL building. Each attribute getter calls CheckAttributes with its
 * name before reading the shared attribute record, and each setter routes through SetAttrribute.
 * The per-language collection is created on first access and saved after the object itself, and
 * its state decides whether GetPropertiesState reports the object dirty. SimpleLink sorts an
 * address into remote or local, FullUrl expands local links under the owner's files folder, and
 * Delete hands the reference to a registered file remover once the delete has taken effect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Web.Security;
using System.Web;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class URLReference : BaseBusinessObject
    {
        public enum EnumUrlReferenceType
        {
            /// <summary>
            /// Members without a number count on from LEFTPAGE = 4, so TOPPAGE is 5, RIGHTPAGE 6,
            /// BOTTOMPAGE 7, REMOTELINK 8, DESCRIPTIONFILES 9, ENHDESCRIPTIONFILES 10, OTHERPAGE
            /// 11, Shop 12 and Include 13. Names that share a value, such as ASSOCIATED and
            /// LEFTPAGE, cannot be told apart once stored in the short ReferenceType.
            /// </summary>
            DEFAULTPAGE = 1, LINK = 2, SEARCHPAGE = 3, ASSOCIATED = 4, LEFTPAGE = 4, TOPPAGE, RIGHTPAGE, BOTTOMPAGE, REMOTELINK, DESCRIPTIONFILES, ENHDESCRIPTIONFILES, OTHERPAGE, Shop, Include,
            /// <summary>
            /// These aliases equal 9, 9 and 10, so comparisons against them match the
            /// DESCRIPTIONFILES and ENHDESCRIPTIONFILES codes.
            /// </summary>
            ShortDescriptionHTML = DESCRIPTIONFILES, entityDescription = DESCRIPTIONFILES, EnhancedDescriptionHTML = ENHDESCRIPTIONFILES,
            /// <summary>A page stored as SQL files (OTHERPAGE).</summary>
            SQLFILE = OTHERPAGE
        }

        public enum EnumUrlReferenceUsage
        {
            LINK = 0,
            GALLERY = 1
        }

        public enum EnumLinkDisplayType
        {
            /// <summary>
            /// The values run from 1 for ICONLEFT up to 7 for DEFAULT.
            /// </summary>
            ICONLEFT = 1, ICONABOVE, ICONUNDER, ICONRIGHT, ONLYICON, ONLYTEXT, DEFAULT
        }

        public enum EnumUrlWindowPosition
        {
            /// <summary>
            /// MAINFRAME, ALONEWINDOW and NEWWINDOW are 1, 2 and 3, and FULLSCREEN shares 1 with
            /// MAINFRAME.
            /// </summary>
            MAINFRAME = 1, ALONEWINDOW, NEWWINDOW,
            /// <summary>The start page fills the main frame of the normal layout.</summary>
            FULLSCREEN = MAINFRAME
        }

        public const string STANDARDSTARTPAGE = "WELCOME";
        public const string CATALOGUESTARTPAGE = "CATALOGUE";

        private UrlReferenceAttributes _Attributes = new UrlReferenceAttributes();
        /// <summary>
        /// This field is static, so the label cached by GetPrimaryKeyLabelLower is shared by every
        /// URLReference instance.
        /// </summary>
        private static string _primaryKeyLabelLower;
        /// <summary>
        /// Cache for the ISObject property, filled on its first read from IDISobject.
        /// </summary>
        ISObject _ISObject = null;
        URLReferenceLangAttrsCollection _URLReferenceLangAttrs = null;
        /// <summary>
        /// Cache for Owner; it stays null until a lookup in Owner finds a match.
        /// </summary>
        private ISObjectBase _Owner;

        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        public int IDURLReference
        {
            // Reads the key through the attribute record's GetPrimaryKey, without a
            // CheckAttributes call.
            get { return Attributes.GetPrimaryKey(); }
        }

        public string Icon
        {
            get
            {
                // Each getter passes its property name to CheckAttributes before reading the
                // field. Each setter stores the value SetAttrribute returns for the field passed
                // by reference, and the properties below repeat this pattern.
                CheckAttributes("Icon");
                return _Attributes.Icon;
            }
            set
            {
                _Attributes.Icon = this.SetAttrribute(ref _Attributes.Icon, value);
            }
        }
        public short ReferenceType
        {
            get
            {
                CheckAttributes("ReferenceType");
                return _Attributes.ReferenceType;
            }
            set
            {
                _Attributes.ReferenceType = this.SetAttrribute(ref _Attributes.ReferenceType, value);
            }
        }
        public string FileList
        {
            get
            {
                CheckAttributes("Filelist");
                return _Attributes.FileList;
            }
            set
            {
                _Attributes.FileList = this.SetAttrribute(ref _Attributes.FileList, value);
            }
        }
        public short DisplayText
        {
            get
            {
                CheckAttributes("DisplayText");
                return _Attributes.DisplayText;
            }
            set
            {
                _Attributes.DisplayText = this.SetAttrribute(ref _Attributes.DisplayText, value);
            }
        }
        public int IDISobject
        {
            get
            {
                CheckAttributes("IDISObject");
                return _Attributes.IDISObject;
            }
            // This setter and the ISObject setter are internal, so code outside the assembly
            // cannot point the reference at another object.
            internal set
            {
                _Attributes.IDISObject = this.SetAttrribute(ref _Attributes.IDISObject, value);
            }
        }
        public string IconGuid
        {
            get
            {
                CheckAttributes("IconGuid");
                return _Attributes.IconGuid;
            }
            set
            {
                _Attributes.IconGuid = this.SetAttrribute(ref _Attributes.IconGuid, value);
            }
        }
        public short WindowType
        {
            get
            {
                CheckAttributes("WindowType");
                return _Attributes.WindowType;
            }
            set
            {
                _Attributes.WindowType = this.SetAttrribute(ref _Attributes.WindowType, value);
            }
        }
        public string Guid
        {
            get
            {
                CheckAttributes("Guid");
                return _Attributes.Guid;
            }
            set
            {
                _Attributes.Guid = this.SetAttrribute(ref _Attributes.Guid, value);
            }
        }
        public bool LangInDependent
        {
            get
            {
                CheckAttributes("LangInDependent");
                return _Attributes.LangInDependent;
            }
            set
            {
                _Attributes.LangInDependent = this.SetAttrribute(ref _Attributes.LangInDependent, value);
            }
        }
        public int Ordering
        {
            get
            {
                CheckAttributes("Ordering");
                return _Attributes.Ordering;
            }
            set
            {
                _Attributes.Ordering = this.SetAttrribute(ref _Attributes.Ordering, value);
            }
        }
        public string URLAddress
        {
            get
            {
                CheckAttributes("URLAddress");
                return _Attributes.URLAddress;
            }
            set
            {
                _Attributes.URLAddress = this.SetAttrribute(ref _Attributes.URLAddress, value);
            }
        }
        /// <summary>
        /// An alias for Description, so reads and writes go through Description's CheckAttributes
        /// and SetAttrribute calls.
        /// </summary>
        public string LangDescription
        {
            get
            {
                return this.Description;
            }
            set
            {
                this.Description = value;
            }
        }
        public string Description
        {
            get
            {
                CheckAttributes("Description");
                return _Attributes.Description;
            }
            set
            {
                _Attributes.Description = this.SetAttrribute(ref _Attributes.Description, value);
            }
        }
        public short Usage
        {
            get
            {
                CheckAttributes("Usage");
                return _Attributes.Usage;
            }
            set
            {
                _Attributes.Usage = this.SetAttrribute(ref _Attributes.Usage, value);
            }
        }
        public bool Protected
        {
            get { CheckAttributes("Protected"); return _Attributes.Protected; }
            set { _Attributes.Protected = SetAttrribute(ref _Attributes.Protected, value); }
        }
        public int LimitAccessDays
        {
            get { CheckAttributes("LimitAccessDays"); return _Attributes.LimitAccessDays; }
            set { _Attributes.LimitAccessDays = SetAttrribute(ref _Attributes.LimitAccessDays, value); }
        }
        public ISObject ISObject
        {
            get
            {
                // Returns the cached object or lets GetPropertyValue resolve it from IDISobject,
                // caching what it returns.
                return this._ISObject = this.GetPropertyValue("ISObject", this._ISObject, this.IDISobject);
            }
            internal set
            {
                // SetProperty keeps the foreign key in step with the object, so a null value
                // stores int.MinValue as IDISObject.
                _ISObject = SetProperty(this._ISObject, value, ref this._Attributes.IDISObject, ((value != null) ? value.IDISObject : int.MinValue));
            }
        }

        [ExchangeAttrs(true, "URLReference")]
        public URLReferenceLangAttrsCollection URLReferenceLangAttrs
        {
            get
            {
                // The collection is created on first access under the name UrlLangAttrs, with this
                // object as owner. Save and GetPropertiesState read the field, so they never
                // create it.
                if (this._URLReferenceLangAttrs == null) this._URLReferenceLangAttrs = new URLReferenceLangAttrsCollection(this._BusinessCore, "UrlLangAttrs", this);
                return this._URLReferenceLangAttrs;
            }
        }
        /// <summary>
        /// Returns the existing attributes if the collection already has an entry for Language, so
        /// two calls with one language yield one entry. Otherwise it creates an entry, links it to
        /// this reference and the language, and adds it.
        /// </summary>
        public URLReferenceLangAttrs AddURLReferenceLangAttrs(Language Language)
        {
            URLReferenceLangAttrs _LangAttr = URLReferenceLangAttrs.FindAttrsByLang(Language);
            if (_LangAttr == null)
            {
                _LangAttr = new URLReferenceLangAttrs(_BusinessCore);
                _LangAttr.Language = Language;
                _LangAttr.URLReference = this;
                URLReferenceLangAttrs.Add(_LangAttr);
            }
            return _LangAttr;
        }
        
        public string SimpleLink
        {
            get
            {
                return URLAddress;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.ToLower().StartsWith("http://") || value.ToLower().StartsWith("https://"))
                    {
                        ReferenceType = (short)EnumUrlReferenceType.REMOTELINK;
                        URLAddress = value;
                        LangInDependent = true;
                        FileList = string.Empty;
                    }
                    else
                    {
                        ReferenceType = (short)EnumUrlReferenceType.LINK; // link
                        URLAddress = value;
                        LangInDependent = true;
                        FileList = URLAddress;
                    }
                }
                else
                {
                    URLAddress = null;
                    FileList = null;
                }
            }
        }

        public string FullUrl
        {
            get
            {
                string _url = this.URLAddress;
                // Only a LINK reference in a collection whose parent object is set is expanded.
                // Every other type, and a LINK without a parent, returns URLAddress as stored.
                if (this.ReferenceType == (short)EnumUrlReferenceType.LINK)
                {
                    if (this.ParentCollection != null && this.ParentCollection.ParentObject != null)
                    {
                        string _parentReferID = string.Empty;
                        // The ISObject test runs before the ISObjectBase test. The folder name
                        // starts as the parent's ExternalID and is replaced by the owner's ReferID
                        // when the owner is set or can be found by type and ExternalID.
                        if (this.ParentCollection.ParentObject is ISObject)
                        {
                            var _parentExtId = (this.ParentCollection.ParentObject as ISObject).ExternalID;
                            _parentReferID = _parentExtId;

                            ISObjectBase owner = (this.ParentCollection.ParentObject as ISObject).Owner;
                            if (owner == null)
                                owner = this._BusinessCore.GetISObjectByExternalID(new ISObjectType(this._BusinessCore, (this.ParentCollection.ParentObject as ISObject).IDISObjectType), _parentExtId);
                            if (owner != null)
                                _parentReferID = owner.ReferID;
                        }
                        else if (this.ParentCollection.ParentObject is ISObjectBase)
                        {
                            _parentReferID = (this.ParentCollection.ParentObject as ISObjectBase).ReferID;
                        }

                        // Combines ~/, files, the parent's ReferID and the address, then makes the
                        // result absolute, against DomainForSEO when one is set. For ReferID R and
                        // address a.pdf the parts are ~/, files, R and a.pdf.
                        if (string.IsNullOrEmpty(this._BusinessCore.DomainForSEO))
                        {
                            _url = UrlPath.GetAbsoluteUrl(UrlPath.Combine(new string[] { "~/", "files", _parentReferID, _url }));
                        }
                        else
                        {
                            _url = UrlPath.GetAbsoluteUrl(UrlPath.Combine(new string[] { "~/", "files", _parentReferID, _url }), this._BusinessCore.DomainForSEO);
                        }
                    }

                }
                return _url;
            }
        }

        public URLReference(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        { }

        public URLReference(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        { }

        internal URLReference(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        { }

        public URLReference(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) :
            base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        public URLReference(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) :
            base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        public URLReference(BusinessCore inBusinessCore, ISObjectBase owner, string guid)
            : base(inBusinessCore)
        {
            string[] keys = new string[2] { "intIDISObject", "guid" };
            // Loads the reference whose intIDISObject and guid columns match the owner's
            // IDISObject and the guid, so owner must not be null.
            this.LoadByForeignKeys(keys, new object[] { owner.IDISObject, guid });
        }

        public override void Save(bool CheckVersion)
        {
            // The object itself is saved before its language attributes. The collection is saved
            // only if an earlier access already created it.
            base.Save(CheckVersion);
            if (_URLReferenceLangAttrs != null)
                this.URLReferenceLangAttrs.SaveCollection(CheckVersion);
        }

        protected override void Delete(bool ForceDelete)
        {
            base.Delete(ForceDelete);
            // Files are removed only once the base delete has left the object DELETED or
            // FORCEDELETED, so a delete that did not take effect keeps them. A null remover skips
            // removal, while a remover of another type makes the cast throw.
            if (SaveState == EnumSaveState.DELETED || SaveState == EnumSaveState.FORCEDELETED)
            {
                IURLReferenceFileRemover _Remover = (IURLReferenceFileRemover)_BusinessCore.GetFileRemover(this.GetType());
                if (_Remover != null)
                {
                    _Remover.RemoveFiles(this, "Deleting URLReference");
                }
            }
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState _SaveState = EnumSaveState.UNCHANGED;

            // Reports DIRTY when writing the language attribute collection to the save infos
            // returns anything but UNCHANGED, and UNCHANGED otherwise. The field is passed even
            // while it is still null.
            _SaveState = WriteCollectionToSaveInfos(_URLReferenceLangAttrs, "URLReferenceLangAttrs") == EnumSaveState.UNCHANGED ? _SaveState : EnumSaveState.DIRTY;

            return _SaveState;
        }

        /// <summary>
        /// Rewrites Icon, URLAddress and each FileList entry through Product.ReUpdatePath against
        /// AbsolutePath, then saves even if nothing changed. FileList is split on ';' with empty
        /// entries dropped, so "a;;b" is rewritten as two entries and rejoined as "a2;b2" with no
        /// empty slot.
        /// </summary>
        public override void ReUpdateFilePaths(string AbsolutePath)
        {
            if (!string.IsNullOrEmpty(Icon))
                Icon = Product.ReUpdatePath(Icon, AbsolutePath);
            if (!string.IsNullOrEmpty(URLAddress))
                URLAddress = Product.ReUpdatePath(URLAddress, AbsolutePath);
            if (!string.IsNullOrEmpty(FileList))
            {
                var _fileList = FileList.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                var _tmpFilelist = new List<string>();
                foreach (var _file in _fileList)
                {
                    _tmpFilelist.Add(Product.ReUpdatePath(_file, AbsolutePath));
                }
                FileList = string.Join(";", _tmpFilelist.ToArray());
            }
            this.Save();
        }

        protected override string GetPrimaryKeyLabelLower()
        {
            // Caches the base label in the static field on the first call. A null or empty base
            // label is not cached, so it is requested again on every call.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        public ISObjectBase Owner
        {
            get
            {
                // Resolved on first read from ISObject's type ID and ExternalID, so ISObject must
                // be set. A failed lookup leaves the field null, and the lookup runs again on the
                // next read.
                if (this._Owner == null)
                {
                    var _ISObjTyp = new ISObjectType(_BusinessCore, this.ISObject.IDISObjectType);
                    this._Owner = _BusinessCore.GetISObjectByExternalID(_ISObjTyp, this.ISObject.ExternalID);
                }
                return this._Owner;
            }
        }
    }
}
