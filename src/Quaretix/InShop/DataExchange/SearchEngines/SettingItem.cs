/*
 * Holds the settings for one search-engine feed export: templates, output file, language,
 * currency, domain, country codes and filter switches, mostly as plain get/set properties. Field
 * initializers give the defaults: type PRODUCT, skip when the level is missing, and feed mode and
 * settings writing on. InitializeFromBasicSetting copies the include switches from an
 * XmlFeedSettings. IsSameExportSchemaAndContext decides whether two items share a template and
 * context, GetTempFile derives a temporary path beside the output file, and CheckItem tests that
 * the output path is set and that both template files exist.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using System.IO;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    public class SettingItem
    {
        private string _Name;
        /// <summary>
        /// Compared case-insensitively in IsSameExportSchemaAndContext, so "product" matches this
        /// default.
        /// </summary>
        private string _Type = "PRODUCT";
        private string _LevelTextID;
        private bool _SkipOnCurencyMissing = false;
        /// <summary>
        /// Defaults to true, unlike the currency and language skip flags, which default to false.
        /// </summary>
        private bool _SkipOnLevelMissing = true;
        private bool _SkipOnLanguageMissing = false;
        private bool _Disabled = false;
        private string _ExportTemplate;
        private string _TransformTemplate;
        private string _OutputFile;
        private bool _IsUser;
        private bool _ShowHidden = false;
        private bool _ShowSaleForbiddenDisabled = false;
        private bool _ShowOnlyInStore = false;
        private string _LangCode;
        private string _CurrencyCode;
        private string _Domain;
        private string _VATCountryCode;
        private string _XsltAssembly;
        private string _XsltType;
        private string _SqlViewName;
        private string _TargetCountryCode;
        private bool _ShowPreparing;
        private bool _ShowWithNullPrice;
        private bool _IncludeMainProducts;
        private bool _WriteSettings = true;
        private bool _FeedMode = true;
        private int _MinAmountInStore;
        private int _MaxDeliveryTime;
        private bool _SkipOutputFileIfExists;
        private bool _SkipRoot;
        private bool _SkipDepartment; // maximalne jeden z dvojice skip*
        private bool _SkipCategorization;

        /// <summary>
        /// Both limits start at int.MinValue rather than 0, so an item that was never given a limit
        /// can be told apart from one explicitly set to zero.
        /// </summary>
        public SettingItem()
        {
            MinAmountInStore = int.MinValue;
            MaxDeliveryTime = int.MinValue;
            _FeedMode = true;
            _WriteSettings = true;
        }

        public string XsltAssembly
        {
            get { return _XsltAssembly; }
            set { _XsltAssembly = value; }
        }

        public string XsltType
        {
            get { return _XsltType; }
            set { _XsltType = value; }
        }

        public string SqlViewName
        {
            get { return _SqlViewName; }
            set { _SqlViewName = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        public bool WriteSettings
        {
            get { return _WriteSettings; }
            set { _WriteSettings = value; }
        }

        public void InitializeFromBasicSetting(XmlFeedSettings settings)
        {
            ShowHidden = settings.IncludeHidden;
            // This is the only inverted copy: IncludeSaleForbidden true gives
            // ShowSaleForbiddenDisabled false, while the other three flags are copied as they are.
            ShowSaleForbiddenDisabled = !settings.IncludeSaleForbidden;
            ShowPreparing = settings.IncludePreparing;
            ShowWithNullPrice = settings.IncludeNullPrice;
        }

        public bool ShowPreparing
        {
            get { return _ShowPreparing; }
            set { _ShowPreparing = value; }
        }
        public bool ShowWithNullPrice
        {
            get { return _ShowWithNullPrice; }
            set { _ShowWithNullPrice = value; }
        }
        public bool IncludeMainProducts
        {
            get { return _IncludeMainProducts; }
            set { _IncludeMainProducts = value; }
        }

        public string LevelTextID
        {
            get { return _LevelTextID; }
            set { _LevelTextID = value; }
        }

        public bool FeedMode
        {
            get { return _FeedMode; }
            set { _FeedMode = value; }
        }

        public bool SkipOnCurencyMissing
        {
            get { return _SkipOnCurencyMissing; }
            set { _SkipOnCurencyMissing = value; }
        }

        public bool SkipOnLevelMissing
        {
            get { return _SkipOnLevelMissing; }
            set { _SkipOnLevelMissing = value; }
        }

        public bool SkipOnLanguageMissing
        {
            get { return _SkipOnLanguageMissing; }
            set { _SkipOnLanguageMissing = value; }
        }

        public bool Disabled
        {
            get { return _Disabled; }
            set { _Disabled = value; }
        }

        /// <summary>
        /// Maps null to an empty string, so a null code and "" count as equal in the comparison
        /// below.
        /// </summary>
        private string CheckNull(string value)
        {
            if (value == null)
                return string.Empty;

            return value;
        }

        public bool IsSameExportSchemaAndContext(SettingItem Item)
        {
            // Every string test ignores case, so "cz" equals "CZ", and a template mismatch skips
            // the remaining checks. string.Compare treats two nulls as equal but null as different
            // from "". Only the VAT and target country codes go through CheckNull, so LangCode
            // null against "" differs, while VATCountryCode null against "" matches.
            // ShowWithNullPrice, ShowOnlyInStore, the output file and the transform template are
            // not compared.
            bool bRes = string.Compare(Item.ExportTemplate, this.ExportTemplate, true) == 0;
            if (bRes)
                bRes = string.Compare(LangCode, Item.LangCode, true) == 0 &&
                       string.Compare(CurrencyCode, Item.CurrencyCode, true) == 0 &&
                       string.Compare(_Domain, Item._Domain, true) == 0 &&
                       string.Compare(LevelTextID, Item.LevelTextID, true) == 0 &&
                       string.Compare(CheckNull(VATCountryCode), CheckNull(Item.VATCountryCode), true) == 0 &&
                       string.Compare(CheckNull(TargetCountryCode), CheckNull(Item.TargetCountryCode), true) == 0 &&
                       string.Compare(Type, Item.Type, true) == 0 &&
                       this.ShowHidden == Item.ShowHidden &&
                       this.ShowSaleForbiddenDisabled == Item.ShowSaleForbiddenDisabled &&
                       this.ShowPreparing == Item.ShowPreparing &&
                       this.IncludeMainProducts == Item.IncludeMainProducts;
            return bRes;
        }

        public int MinAmountInStore
        {
            get { return _MinAmountInStore; }
            set { _MinAmountInStore = value; }
        }

        public int MaxDeliveryTime
        {
            get { return _MaxDeliveryTime; }
            set { _MaxDeliveryTime = value; }
        }

        /// <summary>
        /// Obsolentni vlastnost
        /// Websystem by mel atribut ignorovat
        /// </summary>
        public bool SkipOutputFileIfExists
        {
            get { return _SkipOutputFileIfExists; }
            set { _SkipOutputFileIfExists = value; }
        }

        /// <summary>
        /// With OutputFile "C:\feeds\out.xml" and Name "shop" this gives "C:\feeds\~shop.xml". If
        /// OutputFile has no directory part the result is the bare "~shop.xml". If OutputFile is
        /// null, GetDirectoryName returns null and Path.Combine throws.
        /// </summary>
        public string GetTempFile()
        {
            return Path.Combine(Path.GetDirectoryName(_OutputFile), "~" + Name + ".xml");
        }

        public string ExportTemplate
        {
            get { return _ExportTemplate; }
            set { _ExportTemplate = value; }
        }

        public string TransformTemplate
        {
            get { return _TransformTemplate; }
            set { _TransformTemplate = value; }
        }

        public string OutputFile
        {
            get { return _OutputFile; }
            set { _OutputFile = value; }
        }

        public bool IsUser
        {
            get { return _IsUser; }
            set { _IsUser = value; }
        }

        public bool ShowHidden
        {
            get { return _ShowHidden; }
            set { _ShowHidden = value; }
        }

        public bool ShowSaleForbiddenDisabled
        {
            get { return _ShowSaleForbiddenDisabled; }
            set { _ShowSaleForbiddenDisabled = value; }
        }

        public bool ShowOnlyInStore
        {
            get { return _ShowOnlyInStore; }
            set { _ShowOnlyInStore = value; }
        }

        public string LangCode
        {
            get { return _LangCode; }
            set { _LangCode = value; }
        }

        public string CurrencyCode
        {
            get { return _CurrencyCode; }
            set { _CurrencyCode = value; }
        }

        public string Domain
        {
            get { return _Domain; }
            set { _Domain = value; }
        }

        public string VATCountryCode
        {
            get { return _VATCountryCode; }
            set { _VATCountryCode = value; }
        }

        public string TargetCountryCode
        {
            get { return _TargetCountryCode; }
            set { _TargetCountryCode = value; }
        }

        public bool SkipRoot
        {
            get { return _SkipRoot; }
            set { _SkipRoot = value; }
        }

        public bool SkipDepartment
        {
            get { return _SkipDepartment; }
            set { _SkipDepartment = value; }
        }

        public bool SkipCategorization
        {
            get { return _SkipCategorization; }
            set { _SkipCategorization = value; }
        }

        /// <summary>
        /// File.Exists returns false rather than throwing for null or empty paths, and it resolves
        /// relative paths against the current directory. The &amp;&amp; chain stops at the first
        /// failing test, so an empty output path skips the file checks.
        /// </summary>
        public bool CheckItem()
        {
            return !String.IsNullOrEmpty(_OutputFile)
                   &&
                   File.Exists(_TransformTemplate)
                   &&
                   File.Exists(_ExportTemplate);
        }
    }
}
