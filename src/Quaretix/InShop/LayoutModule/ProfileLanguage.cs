/*
 * Connects a profile to a language and adds a default flag and a flag image.
 * ProfileLanguageAttributes stores the raw values. ProfileLanguage wraps them in properties that
 * call CheckAttributes on read and route writes through SetAttrribute. ProfileLanguageCollection
 * returns typed items and can look up an entry by language ID. The Language property resolves
 * IDLanguage through GetPropertyValue and keeps the result in a private field between reads.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class ProfileLanguageAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDProfileLanguage;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDProfileLanguage = Value;
        }

        /// <summary>
        /// The integer keys start at int.MinValue, IsDefault starts false and FlagImage starts as
        /// an empty string, so an unloaded object never hands out a null FlagImage.
        /// </summary>
        public int IDProfileLanguage = int.MinValue;
        public int IDProfile = int.MinValue;
        public int IDLanguage = int.MinValue;
        public bool IsDefault = false;
        public string FlagImage = string.Empty;
    }

    /// <summary>
    /// Unlike ProfileFilter, this class derives from BaseBusinessObject. Its core-only constructor
    /// therefore passes no ISObjectTypeEnum value to the base.
    /// </summary>
    [Serializable]
    public class ProfileLanguage : BaseBusinessObject
    {
        private ProfileLanguageAttributes _Attributes = new ProfileLanguageAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ProfileLanguageAttributes();
        }

        public ProfileLanguage(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public ProfileLanguage(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public ProfileLanguage(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDProfileLanguage
        {
            get { CheckAttributes("IDProfileLanguage"); return _Attributes.IDProfileLanguage; }
        }
        public int IDProfile
        {
            get { CheckAttributes("IDProfile"); return _Attributes.IDProfile; }
            set { _Attributes.IDProfile = SetAttrribute(ref _Attributes.IDProfile, value); }
        }
        public int IDLanguage
        {
            get { CheckAttributes("IDLanguage"); return _Attributes.IDLanguage; }
            set { _Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value); }
        }
        public bool IsDefault
        {
            get { CheckAttributes("IsDefault"); return _Attributes.IsDefault; }
            set { _Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value); }
        }
        public string FlagImage
        {
            get { CheckAttributes("FlagImage"); return _Attributes.FlagImage; }
            set { _Attributes.FlagImage = SetAttrribute(ref _Attributes.FlagImage, value); }
        }

        private Language _Language = null;
        public Language Language
        {
            // The cached _Language is passed into GetPropertyValue and then overwritten with its
            // result, so the field always holds whatever the last call returned.
            get { return _Language = GetPropertyValue("Language", _Language, IDLanguage); }
        }
    }

    public class ProfileLanguageCollection : BasicCollection
    {
        public ProfileLanguageCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public ProfileLanguageCollection(BusinessCore inpBussinessCore, string inpName, Profile Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public ProfileLanguageCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new ProfileLanguage this[int index]
        {
            // The cast throws InvalidCastException if GetObject returns an object that is not a
            // ProfileLanguage.
            get { return (ProfileLanguage)this.GetObject(index); }
        }

        /// <summary>
        /// Profile language of the language; null when the profile does not use it.
        /// </summary>
        public ProfileLanguage FindBylanguage(int IDLanguage)
        {
            // The scan runs in index order and returns the first match, so when two entries share
            // a language the lower index wins. For example, with entries for languages 3, 7 and 7,
            // FindBylanguage(7) returns index 1 and FindBylanguage(5) returns null. An empty
            // collection always gives null. Each pass goes through the typed indexer, so this[i]
            // casts twice per match.
            for (int i = 0; i < Count; i++)
                if (this[i].IDLanguage == IDLanguage) return this[i];
            return null;
        }
    }
}
