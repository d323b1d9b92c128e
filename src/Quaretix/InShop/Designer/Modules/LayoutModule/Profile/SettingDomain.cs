/*
 * Holds a set of string settings for a domain as plain mutable properties. Each property is backed
 * by a private field and is read or written with no checks, conversion or side effects. Most
 * values come in pairs, a name with a code or a UID, and an Others dictionary carries extra
 * key-value entries. Nothing ties the members together, so callers may set and read them in any
 * order.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile {
    /// <summary>
    /// No constructor is declared, so a new instance starts with every string and the Others
    /// dictionary null until assigned.
    /// </summary>
    public class SettingDomain {

        /// <summary>
        /// Backing fields for the properties below; null, empty or any other string is stored
        /// exactly as given.
        /// </summary>
        private string _domain;
        private string _country_name;
        private string _country_code;
        private string _target_Country_name;
        private string _target_Country_code;
        private string _language_name;
        private string _language_code;
        private string _currency_name;
        private string _currency_code;
        private string _category_name;
        private string _category_code;
        /// <summary>
        /// Each name is stored apart from its matching code or UID, so setting one never updates or
        /// checks the other; keeping a pair in step is the caller's job.
        /// </summary>
        private string _skin_UID;
        private string _skin_name;
        private string _default_delivery_UID;
        private string _default_delivery_name;
        private string _default_payment_UID;
        private string _default_payment_name;
        /// <summary>
        /// Not created here; it stays null until the Others setter is called.
        /// </summary>
        private Dictionary<string, string> _others;
        public string Domain {
            get { return this._domain; }
            set { this._domain = value; }
        }
        public string CountryName {
            get { return this._country_name; }
            set { this._country_name = value; }
        }
        public string CountryCode {
            get { return this._country_code; }
            set { this._country_code = value; }
        }
        public string TargetCountryName {
            get { return this._target_Country_name; }
            set { this._target_Country_name = value; }
        }
        public string TargetCountryCode {
            get { return this._target_Country_code; }
            set { this._target_Country_code = value; }
        }
        public string LanguageName {
            get { return this._language_name; }
            set { this._language_name = value; }
        }
        public string LanguageCode {
            get { return this._language_code; }
            set { this._language_code = value; }
        }
        public string CurrencyName {
            get { return this._currency_name; }
            set { this._currency_name = value; }
        }
        public string CurrencyCode {
            get { return this._currency_code; }
            set { this._currency_code = value; }
        }
        public string CategoryName {
            get { return this._category_name; }
            set { this._category_name = value; }
        }
        public string CategoryCode {
            get { return this._category_code; }
            set { this._category_code = value; }
        }
        public string SkinUID {
            get { return this._skin_UID; }
            set { this._skin_UID = value; }
        }
        public string SkinName {
            get { return this._skin_name; }
            set { this._skin_name = value; }
        }
        public string DefaultDeliveryUID {
            get { return this._default_delivery_UID; }
            set { this._default_delivery_UID = value; }
        }
        public string DefaultDeliveryName {
            get { return this._default_delivery_name; }
            set { this._default_delivery_name = value; }
        }
        public string DefaultPaymentUID {
            get { return this._default_payment_UID; }
            set { this._default_payment_UID = value; }
        }
        public string DefaultPaymentName {
            get { return this._default_payment_name; }
            set { this._default_payment_name = value; }
        }
        /// <summary>
        /// The getter returns the stored dictionary itself, not a copy, so entries a caller adds or
        /// removes through it change this object's state.
        /// </summary>
        public Dictionary<string, string> Others {
            get { return this._others; }
            set { this._others = value; }
        }
    }
}
