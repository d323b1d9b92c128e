/*
 * Describes a user text, identified by UserTextIdentifier and a Category, whose wording per
 * profile and language lives in AllUserLanguageTexts. UserLanguageText tries the active profile
 * and language and falls back to the entry without a profile, and GetTextValue then picks the
 * user's text or the default text of that entry. AddLanguageText and CreateUserLanguageText add an
 * entry only when none exists for the pair, and CopyDefaultTextsTo carries default texts over to
 * another UserText. A profile key of int.MinValue stands for no profile throughout.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class UserTextAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDUserText;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDUserText = Value;
        }

        public int IDUserText = int.MinValue;
        public string UserTextIdentifier = string.Empty;
        public int Category = int.MinValue;
    }

    [Serializable]
    public class UserText : ISObjectBase
    {
        private UserTextAttributes _Attributes = new UserTextAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new UserTextAttributes();
        }

        public UserText(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public UserText(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public UserText(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.USERTEXT, inBusinessCore)
        {
        }

        /// <summary>
        /// Loads the text whose strUserTextIdentifier column matches the given identifier, passing
        /// column name and value as one-entry parallel arrays.
        /// </summary>
        public UserText(BusinessCore inBusinessCore, string UserTextIdentifier)
            : base(inBusinessCore)
        {
            LoadByForeignKeys(new string[] { "strUserTextIdentifier" }, new object[] { UserTextIdentifier });
        }

        public int IDUserText
        {
            get { CheckAttributes("IDUserText"); return _Attributes.IDUserText; }
        }
        public string UserTextIdentifier
        {
            get { CheckAttributes("UserTextIdentifier"); return _Attributes.UserTextIdentifier; }
            set { _Attributes.UserTextIdentifier = SetAttrribute(ref _Attributes.UserTextIdentifier, value); }
        }
        public int Category
        {
            get { CheckAttributes("Category"); return _Attributes.Category; }
            set { _Attributes.Category = SetAttrribute(ref _Attributes.Category, value); }
        }

        /// <summary>
        /// Created on first read with this text as owner, then reused; TextGroup below reads its
        /// first entry.
        /// </summary>
        private UserTextInTextGroupCollection _UserTextInTextGroups;
        public UserTextInTextGroupCollection UserTextInTextGroups
        {
            get
            {
                if (_UserTextInTextGroups == null) _UserTextInTextGroups = new UserTextInTextGroupCollection(_BusinessCore, "UserTextInTextGroupCollection", this);
                return _UserTextInTextGroups;
            }
        }

        private UserLanguageTextCollection _AllUserLanguageTexts;
        public UserLanguageTextCollection AllUserLanguageTexts
        {
            get
            {
                // Created on first read with this text as owner; the setter replaces it, and every
                // lookup and add below then works on the replacement.
                if (_AllUserLanguageTexts == null) _AllUserLanguageTexts = new UserLanguageTextCollection(_BusinessCore, "UserLanguageTextCollection", this);
                return _AllUserLanguageTexts;
            }
            set { _AllUserLanguageTexts = value; }
        }

        public string TextID
        {
            // Delegates to ISObject.TextID, so a null ISObject makes both read and write throw
            // NullReferenceException.
            get { return this.ISObject.TextID; }
            set { this.ISObject.TextID = value; }
        }

        /// <summary>
        /// First text group the text belongs to; null when it is in none.
        /// </summary>
        public TextGroup TextGroup
        {
            // Count is checked before indexing; with several groups only the one at index 0 is
            // returned, in whatever order the collection holds them.
            get { return UserTextInTextGroups.Count > 0 ? UserTextInTextGroups[0].TextGroup : null; }
        }

        /// <summary>
        /// Language text for the active profile and language, else for the language without a
        /// profile; null when neither exists.
        /// </summary>
        public UserLanguageText UserLanguageText
        {
            get
            {
                // The as cast yields null for a missing active profile or one of another type,
                // which skips the profile lookup and goes straight to the fallback.
                Profile profile = _BusinessCore.ActiveProfile as Profile;
                int idLanguage = _BusinessCore.ActiveLanguage.IDLanguage;
                UserLanguageText text = null;
                if (profile != null) text = AllUserLanguageTexts.GetByProfileAndLang(profile.IDProfile, idLanguage);
                // Example: active profile 7 and language 2 first look up (7, 2); if that is
                // missing, (int.MinValue, 2) is tried, and null comes back when both are missing.
                if (text == null) text = AllUserLanguageTexts.GetByProfileAndLang(int.MinValue, idLanguage);
                return text;
            }
        }

        /// <summary>
        /// Adds a language text for the active profile and language unless one exists.
        /// </summary>
        public void CreateUserLanguageText()
        {
            // Uses the same as cast, so when the active profile is not a Profile the entry is
            // added without a profile.
            AddLanguageText(_BusinessCore.ActiveLanguage, _BusinessCore.ActiveProfile as Profile);
        }

        /// <summary>
        /// Adds a language text for the language and profile (null: no profile) unless one
        /// exists; returns the text.
        /// </summary>
        public UserLanguageText AddLanguageText(Language language, Profile profile)
        {
            // A null profile maps to int.MinValue, the key the fallback lookup in UserLanguageText
            // uses; language must not be null, since its IDLanguage is read directly.
            int idProfile = profile == null ? int.MinValue : profile.IDProfile;
            UserLanguageText text = AllUserLanguageTexts.GetByProfileAndLang(idProfile, language.IDLanguage);
            // An existing entry is returned unchanged, so repeated calls add at most one entry per
            // pair.
            if (text != null) return text;
            text = new UserLanguageText(_BusinessCore);
            // Setting UserText also sets the entry's IDUserText from this text's key.
            text.UserText = this;
            text.IDProfile = idProfile;
            text.IDLanguage = language.IDLanguage;
            AllUserLanguageTexts.Add(text);
            return text;
        }

        /// <summary>
        /// Copies the default text of each language text to the target's text of the same
        /// profile and language, adding it when missing.
        /// </summary>
        public void CopyDefaultTextsTo(UserText target)
        {
            // Walks only this text's entries; target entries for pairs this text lacks are left
            // alone. Example: with (int.MinValue, 1) and (5, 1) here and only (5, 1) in the
            // target, the target's (5, 1) gets the new default text and an (int.MinValue, 1) entry
            // is added.
            for (int i = 0; i < AllUserLanguageTexts.Count; i++)
            {
                UserLanguageText source = AllUserLanguageTexts[i];
                UserLanguageText text = target.AllUserLanguageTexts.GetByProfileAndLang(source.IDProfile, source.IDLanguage);
                if (text == null)
                {
                    // New target entries are created with this text's BusinessCore and point to
                    // the target through the UserText setter.
                    text = new UserLanguageText(_BusinessCore);
                    text.UserText = target;
                    text.IDProfile = source.IDProfile;
                    text.IDLanguage = source.IDLanguage;
                    target.AllUserLanguageTexts.Add(text);
                }
                // Only DefaultText is copied; the target's Text and UseUserText stay as they are,
                // so a target set to show its user text keeps showing it.
                text.DefaultText = source.DefaultText;
            }
        }

        /// <summary>
        /// Text for the active profile and language, else for the language without a profile
        /// (the user's text when UseUserText is set, else the default text); empty when neither
        /// exists.
        /// </summary>
        public string GetTextValue()
        {
            UserLanguageText text = UserLanguageText;
            if (text == null) return string.Empty;
            // Example: with UseUserText off, the default text is returned even when Text holds a
            // value.
            return text.UseUserText ? text.Text : text.DefaultText;
        }
    }

    /// <summary>
    /// Typed by the cast in its indexer; TextGroup uses this class for SelectedUserTexts with the
    /// group as owner.
    /// </summary>
    public class UserTextForGroupCollection : BasicCollection
    {
        public UserTextForGroupCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public UserTextForGroupCollection(BusinessCore inpBussinessCore, string inpName, TextGroup Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public UserTextForGroupCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new UserText this[int index]
        {
            get { return (UserText)this.GetObject(index); }
        }
    }

    /// <summary>
    /// Unlike UserTextForGroupCollection this builds on PriorityFilteredCollection; TextGroup uses
    /// it for AllUserTexts, the collection that TextGroup.Add fills.
    /// </summary>
    public class AllUserTextForGroupCollection : PriorityFilteredCollection
    {
        public AllUserTextForGroupCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public AllUserTextForGroupCollection(BusinessCore inpBussinessCore, string inpName, TextGroup Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public AllUserTextForGroupCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new UserText this[int index]
        {
            get { return (UserText)this.GetObject(index); }
        }
    }

    /// <summary>
    /// Takes a Profile as owner and returns its entries cast to UserText.
    /// </summary>
    public class UserTextCollectionForProfile : BasicCollection
    {
        public UserTextCollectionForProfile(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public UserTextCollectionForProfile(BusinessCore inpBussinessCore, string inpName, Profile Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public UserTextCollectionForProfile(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new UserText this[int index]
        {
            get { return (UserText)this.GetObject(index); }
        }
    }
}
