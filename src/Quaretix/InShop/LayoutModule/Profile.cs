/*
 * Stores a shop profile: its default level, its default page and that page's window position, and
 * whether it is the default profile. Three child collections (skin usage conditions, profile
 * languages and filters) are created lazily with the profile as owner and then reused.
 * DefaultLanguage, IsLanguageEnabled and IsCurrencyEnabled all read ProfileLanguages. The currency
 * check also builds a currency collection for each language on every call. As an ISObjectBase, a
 * profile can be created with the PROFILE type or loaded by external ID.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class ProfileAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDProfile;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDProfile = Value;
        }

        /// <summary>
        /// int.MinValue marks unset keys and an unset window position. DefaultPage starts empty.
        /// </summary>
        public int IDProfile = int.MinValue;
        public int DefaultLevelID = int.MinValue;
        public string DefaultPage = string.Empty;
        /// <summary>
        /// Stored as an int; the DefaultPagePosition property converts it to and from the enum.
        /// </summary>
        public int DefaultPagePosition = int.MinValue;
        public bool IsDefault = false;
    }

    [Serializable]
    public class Profile : ISObjectBase
    {
        private ProfileAttributes _Attributes = new ProfileAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ProfileAttributes();
        }

        public Profile(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public Profile(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        /// <summary>
        /// Tags the new object with the PROFILE member of ISObjectTypeEnum.
        /// </summary>
        public Profile(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.PROFILE, inBusinessCore)
        {
        }
        /// <summary>
        /// Passes the arguments through unchanged, adding the PROFILE type.
        /// </summary>
        public Profile(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.PROFILE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        /// <summary>
        /// The profile whose IsDefault flag has the given value (true: the default profile).
        /// </summary>
        public Profile(BusinessCore inBusinessCore, bool IsDefault)
            : base(inBusinessCore)
        {
            // Loads by the bitIsDefault column instead of the primary key.
            LoadByForeignKeys(new string[] { "bitIsDefault" }, new object[] { IsDefault });
        }

        public int IDProfile
        {
            get { CheckAttributes("IDProfile"); return _Attributes.IDProfile; }
        }
        public int DefaultLevelID
        {
            get { CheckAttributes("DefaultLevelID"); return _Attributes.DefaultLevelID; }
            set { _Attributes.DefaultLevelID = SetAttrribute(ref _Attributes.DefaultLevelID, value); }
        }
        public string DefaultPage
        {
            get { CheckAttributes("DefaultPage"); return _Attributes.DefaultPage; }
            set { _Attributes.DefaultPage = SetAttrribute(ref _Attributes.DefaultPage, value); }
        }
        public bool IsDefault
        {
            get { CheckAttributes("IsDefault"); return _Attributes.IsDefault; }
            set { _Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value); }
        }

        private SkinUsageConditionCollection _AllSkinUsageConditions;
        public SkinUsageConditionCollection AllSkinUsageConditions
        {
            get
            {
                // Built on first access and reused, owned by this profile. The two collections
                // below follow the same pattern.
                if (_AllSkinUsageConditions == null) _AllSkinUsageConditions = new SkinUsageConditionCollection(_BusinessCore, "SkinUsageConditionCollection", this);
                return _AllSkinUsageConditions;
            }
        }

        private ProfileLanguageCollection _ProfileLanguages;
        public ProfileLanguageCollection ProfileLanguages
        {
            get
            {
                if (_ProfileLanguages == null) _ProfileLanguages = new ProfileLanguageCollection(_BusinessCore, "ProfileLanguageCollection", this);
                return _ProfileLanguages;
            }
        }

        private ProfileFilterCollection _Filters;
        public ProfileFilterCollection Filters
        {
            get
            {
                if (_Filters == null) _Filters = new ProfileFilterCollection(_BusinessCore, "ProfileFilterCollection", this);
                return _Filters;
            }
        }

        /// <summary>
        /// Window position of the default page (URLReference.EnumUrlWindowPosition).
        /// </summary>
        public URLReference.EnumUrlWindowPosition DefaultPagePosition
        {
            // An unset position is int.MinValue, which the getter casts to the enum unchanged.
            get { CheckAttributes("DefaultPagePosition"); return (URLReference.EnumUrlWindowPosition)_Attributes.DefaultPagePosition; }
            // The enum is stored as its int value.
            set { _Attributes.DefaultPagePosition = SetAttrribute(ref _Attributes.DefaultPagePosition, (int)value); }
        }

        /// <summary>
        /// Language of the profile language marked as default; null when none is marked.
        /// </summary>
        public Language DefaultLanguage
        {
            get
            {
                // If several languages are flagged as default, the first one in collection order
                // wins.
                for (int i = 0; i < ProfileLanguages.Count; i++)
                    if (ProfileLanguages[i].IsDefault) return ProfileLanguages[i].Language;
                return null;
            }
        }

        public bool IsLanguageEnabled(Language language)
        {
            // A null language counts as disabled rather than raising an exception.
            if (language == null) return false;
            // Languages are matched by ID, so a different Language instance with the same key
            // counts as enabled.
            for (int i = 0; i < ProfileLanguages.Count; i++)
                if (ProfileLanguages[i].IDLanguage == language.IDLanguage) return true;
            return false;
        }

        /// <summary>
        /// A currency is enabled when one of the profile's languages offers it.
        /// </summary>
        public bool IsCurrencyEnabled(Currency currency)
        {
            if (currency == null) return false;
            for (int i = 0; i < ProfileLanguages.Count; i++)
            {
                // A new collection is built for each profile language on every call, so the cost
                // grows with the number of languages and nothing is cached between calls.
                CurrenciesForLanguageCollection currencies = new CurrenciesForLanguageCollection(_BusinessCore, "CurrenciesForLanguagesCollection", ProfileLanguages[i].Language);
                // Currencies are compared by ID, and the scan stops at the first match. With
                // languages 1 and 2 where only language 2 offers currency 5, both collections are
                // built before the method returns true.
                for (int j = 0; j < currencies.Count; j++)
                    if (currencies[j].Currency.IDCurrency == currency.IDCurrency) return true;
            }
            return false;
        }
    }
}
