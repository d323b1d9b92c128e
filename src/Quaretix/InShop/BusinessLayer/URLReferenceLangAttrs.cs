/*
 * Holds one language's address, description and file list for a URL reference.
 * URLReferenceLangAttributes is the serializable record keyed by IDRow. URLReferenceLangAttrs
 * wraps it as a business object, and its URLReference and Language properties keep the foreign-key
 * fields in step with the linked objects. Unset ints start at int.MinValue, which the setters also
 * write when a link is cleared with null. When a new row is saved, the reference's current key is
 * copied in before the base save runs.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    [Serializable]
    public class URLReferenceLangAttributes : BaseAttributes
    {
        /// <summary>
        /// int.MinValue marks a key not yet set; IDRow serves as the primary key through
        /// GetPrimaryKey and SetPrimaryKey.
        /// </summary>
        public int IDRow = int.MinValue;
        public int IDURLReference = int.MinValue;
        public int IDLanguage = int.MinValue;
        public string URLAddress = string.Empty;
        public string Description = string.Empty;
        public string FileList = string.Empty;

        public override int GetPrimaryKey()
        {
            return IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }
    }

    /// <summary>
    /// Address, text and files of a language-dependent URL reference in one language.
    /// </summary>
    public class URLReferenceLangAttrs : BaseBusinessObject
    {
        private URLReferenceLangAttributes _Attributes = new URLReferenceLangAttributes();
        private URLReference _URLReference = null;
        private Language _Language = null;

        /// <summary>
        /// The key is returned without CheckAttributes, unlike the other getters.
        /// </summary>
        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }

        public int IDURLReference
        {
            get { CheckAttributes("IDURLReference"); return _Attributes.IDURLReference; }
        }

        public int IDLanguage
        {
            get { CheckAttributes("IDLanguage"); return _Attributes.IDLanguage; }
        }

        public string URLAddress
        {
            get { CheckAttributes("URLAddress"); return _Attributes.URLAddress; }
            set { _Attributes.URLAddress = SetAttrribute(ref _Attributes.URLAddress, value); }
        }

        public string Description
        {
            get { CheckAttributes("Description"); return _Attributes.Description; }
            set { _Attributes.Description = SetAttrribute(ref _Attributes.Description, value); }
        }

        /// <summary>
        /// Files of the reference in the language, separated by ';'.
        /// </summary>
        public string FileList
        {
            get { CheckAttributes("FileList"); return _Attributes.FileList; }
            set { _Attributes.FileList = SetAttrribute(ref _Attributes.FileList, value); }
        }

        public URLReference URLReference
        {
            // The result is stored in _URLReference and passed back in on the next read; the key
            // handed over is IDURLReference, read through CheckAttributes.
            get { return _URLReference = GetPropertyValue("URLReference", _URLReference, IDURLReference); }
            // Setting null writes int.MinValue as the key; otherwise the new reference's
            // IDURLReference is passed with the attribute field by ref.
            set { _URLReference = SetProperty(_URLReference, value, ref _Attributes.IDURLReference, value != null ? value.IDURLReference : int.MinValue); }
        }

        public Language Language
        {
            get { return _Language = GetPropertyValue("Language", _Language, IDLanguage); }
            set { _Language = SetProperty(_Language, value, ref _Attributes.IDLanguage, value != null ? value.IDLanguage : int.MinValue); }
        }

        /// <summary>
        /// A new row takes the key its reference has by then.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // If the reference was linked while still unsaved, the key taken by the setter may be
            // int.MinValue; reading it again here uses the key the reference holds at save time.
            if (_SaveState == EnumSaveState.INSERTED && _URLReference != null)
                _Attributes.IDURLReference = _URLReference.IDURLReference;
            base.SaveAttrs(CheckVersion);
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public URLReferenceLangAttrs(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        public URLReferenceLangAttrs(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public URLReferenceLangAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
    }
}
