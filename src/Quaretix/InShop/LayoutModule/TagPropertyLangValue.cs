/*
 * Holds one text value of a tag property for a pair of profile and language, with an optional URL
 * reference, and a collection that finds, sets, removes, copies and merges these values by that
 * pair. Getters call CheckAttributes with the property name before reading, and setters pass the
 * field by reference to SetAttrribute and store what it returns. Find is the lookup the other
 * collection methods build on, so only the first entry for a pair is ever seen. Editing works on a
 * Clone, whose changes reach the original collection only when UpdateBy is called with it.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.LayoutModule
{
    [Serializable]
    public class TagPropertyLangValue : BaseBusinessObject
    {
        /// <summary>
        /// The field initializer creates the holder, so a newly built object has one before any
        /// property is read.
        /// </summary>
        private TagPropertyLangValueAttributes _Attributes = new TagPropertyLangValueAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Builds a new holder only when the field is null, so values already held are never
        /// replaced.
        /// </summary>
        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new TagPropertyLangValueAttributes();
        }

        public TagPropertyLangValue(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TagPropertyLangValue(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public TagPropertyLangValue(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDRow
        {
            get { CheckAttributes("IDRow"); return _Attributes.IDRow; }
        }
        public int IDTagProperties
        {
            get { CheckAttributes("IDTagProperties"); return _Attributes.IDTagProperties; }
            set { _Attributes.IDTagProperties = SetAttrribute(ref _Attributes.IDTagProperties, value); }
        }
        public int IDLanguage
        {
            get { CheckAttributes("IDLanguage"); return _Attributes.IDLanguage; }
            set { _Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value); }
        }
        public int IDProfile
        {
            get { CheckAttributes("IDProfile"); return _Attributes.IDProfile; }
            set { _Attributes.IDProfile = SetAttrribute(ref _Attributes.IDProfile, value); }
        }
        public string Value
        {
            get { CheckAttributes("Value"); return _Attributes.Value; }
            set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value); }
        }
        public string UrlRef
        {
            get { CheckAttributes("UrlRef"); return _Attributes.UrlRef; }
            set { _Attributes.UrlRef = SetAttrribute(ref _Attributes.UrlRef, value); }
        }

        /// <summary>
        /// Cache passed to GetPropertyValue together with IDLanguage; whatever it returns is stored
        /// back here, so the next read hands that instance in again.
        /// </summary>
        private Language _Language = null;
        public Language Language
        {
            get { return _Language = GetPropertyValue("Language", _Language, IDLanguage); }
        }

        /// <summary>
        /// Marks the value shown as the default one while editing (not stored).
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Same text as Value, read through its getter and so through CheckAttributes as well.
        /// </summary>
        public string strValue
        {
            get { return Value; }
        }
    }

    public class TagPropertyLangValueCollection : BasicCollection
    {
        public TagPropertyLangValueCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public TagPropertyLangValueCollection(BusinessCore inpBussinessCore, string inpName, TagProperties Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public TagPropertyLangValueCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer; the cast throws InvalidCastException if the stored object is not
        /// a TagPropertyLangValue.
        /// </summary>
        public new TagPropertyLangValue this[int index]
        {
            get { return (TagPropertyLangValue)this.GetObject(index); }
        }

        /// <summary>
        /// Value of the profile and language; null when missing.
        /// </summary>
        public TagPropertyLangValue Find(int IDProfile, int IDLanguage)
        {
            // Linear scan in index order, so with duplicates the lowest index wins: entries for
            // profile 3 and language 1 at indexes 2 and 5 return the one at 2.
            for (int i = 0; i < Count; i++)
                if (this[i].IDProfile == IDProfile && this[i].IDLanguage == IDLanguage) return this[i];
            return null;
        }

        /// <summary>
        /// Returns null when no entry matches; otherwise the stored text is converted to the
        /// requested type by StaticFunctions.ConvertToSystemType.
        /// </summary>
        public object GetValue(int IDProfile, int IDLanguage, Type type)
        {
            TagPropertyLangValue value = Find(IDProfile, IDLanguage);
            return value == null ? null : StaticFunctions.ConvertToSystemType(value.Value, type);
        }

        /// <summary>
        /// Sets the value of the profile and language as invariant text, adding it when missing.
        /// </summary>
        public void SetTagPropertyLangValue(int IDTagProperties, int IDLanguage, int IDProfile, object value, Type type)
        {
            TagPropertyLangValue langValue = Find(IDProfile, IDLanguage);
            // A new entry gets all three keys and is added before its value is set, so the value
            // assignment below is the same for new and existing entries.
            if (langValue == null)
            {
                langValue = new TagPropertyLangValue(_BusinessCore);
                langValue.IDTagProperties = IDTagProperties;
                langValue.IDLanguage = IDLanguage;
                langValue.IDProfile = IDProfile;
                Add(langValue);
            }
            // The value is first converted to the given type and then written as text with the
            // invariant culture, so a converted double 1.5 is stored as "1.5" even where the
            // current culture writes "1,5"; a null result becomes an empty string through
            // Convert.ToString.
            langValue.Value = Convert.ToString(StaticFunctions.ConvertToSystemType(value, type), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the URL reference of an existing value of the profile and language.
        /// </summary>
        public void SetTagPropertyLangValueUrlRef(int IDLanguage, int IDProfile, string urlRef)
        {
            TagPropertyLangValue langValue = Find(IDProfile, IDLanguage);
            // When no entry exists for the pair nothing happens; unlike SetTagPropertyLangValue
            // this never adds one.
            if (langValue != null) langValue.UrlRef = urlRef;
        }

        /// <summary>
        /// As above with the Guid of the reference (null clears it).
        /// </summary>
        public void SetTagPropertyLangValueUrlRef(int IDLanguage, int IDProfile, URLReference urlRef)
        {
            SetTagPropertyLangValueUrlRef(IDLanguage, IDProfile, urlRef != null ? urlRef.Guid : null);
        }

        /// <summary>
        /// Removes only the first matching entry and returns at once, so the index shift caused by
        /// Remove never affects the loop; any further duplicates stay.
        /// </summary>
        public void RemoveProfileAndLanguage(int IDProfile, int IDLanguage)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDProfile == IDProfile && this[i].IDLanguage == IDLanguage)
                {
                    Remove(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Same removal with the arguments in language-then-profile order, forwarded in the order
        /// RemoveProfileAndLanguage expects.
        /// </summary>
        public void RemoveValueForLanguage(int IDLanguage, int IDProfile)
        {
            RemoveProfileAndLanguage(IDProfile, IDLanguage);
        }

        /// <summary>
        /// Copy of the values for editing; the originals change only through UpdateBy.
        /// </summary>
        public TagPropertyLangValueCollection Clone()
        {
            // Copies are new objects built with the core-only constructor and filled field by
            // field, so they carry the keys, texts and IsDefault flag but not IDRow; editing them
            // leaves the entries here untouched.
            TagPropertyLangValueCollection copy = new TagPropertyLangValueCollection(_BusinessCore, Name);
            for (int i = 0; i < Count; i++)
            {
                TagPropertyLangValue value = new TagPropertyLangValue(_BusinessCore);
                value.IDTagProperties = this[i].IDTagProperties;
                value.IDLanguage = this[i].IDLanguage;
                value.IDProfile = this[i].IDProfile;
                value.Value = this[i].Value;
                value.UrlRef = this[i].UrlRef;
                value.IsDefault = this[i].IsDefault;
                copy.Add(value);
            }
            return copy;
        }

        /// <summary>
        /// Takes over the edited values: existing ones are updated, new ones added, missing
        /// ones removed.
        /// </summary>
        public void UpdateBy(TagPropertyLangValueCollection edited)
        {
            // Runs backwards so removing entry i does not shift entries still to be checked.
            // Example: with (1,1) and (1,2) here and (1,2) and (2,1) in edited, this pass removes
            // (1,1).
            for (int i = Count - 1; i >= 0; i--)
                if (edited.Find(this[i].IDProfile, this[i].IDLanguage) == null) Remove(i);
            for (int i = 0; i < edited.Count; i++)
            {
                // Continuing the example, (1,2) is found and takes Value and UrlRef from the
                // edited entry, while (2,1) is missing and the edited object itself, not a copy,
                // is added. IsDefault of existing entries is not taken over.
                TagPropertyLangValue value = Find(edited[i].IDProfile, edited[i].IDLanguage);
                if (value == null)
                    Add(edited[i]);
                else
                {
                    value.Value = edited[i].Value;
                    value.UrlRef = edited[i].UrlRef;
                }
            }
        }
    }
}
