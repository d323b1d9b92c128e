/*
 * Holds the text of one UserText for a pair of profile and language: Text entered by the user,
 * DefaultText, and the UseUserText flag that UserText.GetTextValue uses to choose between them.
 * The attributes start with int.MinValue keys, empty texts and the flag off, so a new entry is
 * read through its default text. Getters call CheckAttributes first and setters store what
 * SetAttrribute returns; the UserText property keeps the related object and its key in step.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class UserLanguageTextAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDUserLanguageText;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDUserLanguageText = Value;
        }

        public int IDUserLanguageText = int.MinValue;
        public int IDUserText = int.MinValue;
        /// <summary>
        /// int.MinValue here also means no profile: UserText.AddLanguageText stores it for a null
        /// profile and UserText.UserLanguageText falls back to it.
        /// </summary>
        public int IDProfile = int.MinValue;
        public int IDLanguage = int.MinValue;
        public string Text = string.Empty;
        public string DefaultText = string.Empty;
        public bool UseUserText = false;
    }

    [Serializable]
    public class UserLanguageText : BaseBusinessObject
    {
        private UserLanguageTextAttributes _Attributes = new UserLanguageTextAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new UserLanguageTextAttributes();
        }

        public UserLanguageText(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public UserLanguageText(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public UserLanguageText(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDUserLanguageText
        {
            get { CheckAttributes("IDUserLanguageText"); return _Attributes.IDUserLanguageText; }
        }
        public int IDUserText
        {
            get { CheckAttributes("IDUserText"); return _Attributes.IDUserText; }
            set { _Attributes.IDUserText = SetAttrribute(ref _Attributes.IDUserText, value); }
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
        public string Text
        {
            get { CheckAttributes("Text"); return _Attributes.Text; }
            set { _Attributes.Text = SetAttrribute(ref _Attributes.Text, value); }
        }
        public string DefaultText
        {
            get { CheckAttributes("DefaultText"); return _Attributes.DefaultText; }
            set { _Attributes.DefaultText = SetAttrribute(ref _Attributes.DefaultText, value); }
        }
        public bool UseUserText
        {
            get { CheckAttributes("UseUserText"); return _Attributes.UseUserText; }
            set { _Attributes.UseUserText = SetAttrribute(ref _Attributes.UseUserText, value); }
        }

        private UserText _UserText = null;
        public UserText UserText
        {
            // Passes the cached field and IDUserText to GetPropertyValue and keeps what it
            // returns.
            get { return _UserText = GetPropertyValue("UserText", _UserText, IDUserText); }
            set
            {
                // The object is stored first, then its key goes through SetAttrribute; assigning
                // null stores int.MinValue. Example: assigning a text with IDUserText 12 sets the
                // key to 12.
                _UserText = value;
                _Attributes.IDUserText = SetAttrribute(ref _Attributes.IDUserText, value == null ? int.MinValue : value.IDUserText);
            }
        }
    }
}
