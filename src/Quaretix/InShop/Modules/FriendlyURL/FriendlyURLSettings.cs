/*
 * Holds the friendly-URL configuration: which catalogue parts appear in generated URLs, how names
 * become URL-safe text, and which redirects apply. The constructor fills defaults, some of them
 * taken from the FriendlyUrlSection configuration section. LoadFromDatabase then overrides them
 * from key/value rows in the database, derives the final strings through the Refresh methods,
 * loads per-domain redirection rows and rebuilds the NormalizationOptions used for text
 * conversion. Many values are kept as a pair: a raw _Original value as read and a derived value
 * that the getters return. The derived value depends on LowercaseAll and RemoveDiacritics, so
 * those flags must be final before the Refresh methods run. Most members are read-only; only
 * FriendlyURLEnabled, ProductIDTextIdentifier, CatalogueFilteringEnabled and the public field
 * ProductIDBrackets can be written from outside.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Configuration;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules.FriendlyURL.Configuration;

using LegacyBrackets = Quaretix.InShop.Misc.General.BracketsType;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// LoadFromDatabase writes straight into these fields as rows arrive. A load that throws
    /// partway therefore leaves the fields it already reached with their new values, while IsLoaded
    /// reports false.
    /// </summary>
    public class FriendlyURLSettings
    {
        #region "Private and protected declarations"
        
        /// <summary>
        /// These two conditions are spliced into the WHERE clause of a branch of the settings
        /// query. 1=1 keeps that branch's rows and 1=0 makes it return none, so one query text
        /// serves every combination of the two load flags.
        /// </summary>
        private const string SQL_FALSE_CONDITION = "1=0";
        private const string SQL_TRUE_CONDITION = "1=1";

        /// <summary>
        /// Shared log used for every message in the load path; each write passes a priority.
        /// </summary>
        private readonly FileLog DebugLog = FriendlyURLLog.Log;

        /// <summary>
        /// The constructor sets this to true. A loaded FRIENDLYURLENABLED row can change it, and
        /// the configuration section can then force it to false.
        /// </summary>
        protected bool _FriendlyURLEnabled;

        /// <summary>
        /// LoadFromDatabase clears this at its start and sets it again only at the end of a
        /// successful run, so it reflects the latest load rather than any earlier one.
        /// </summary>
        protected bool _IsLoaded = false;
        /// <summary>
        /// When true, the ProductIDTextIdentifier setter only stores the raw value and leaves the
        /// derived one for RefreshProductIDTextIdentifier to compute.
        /// </summary>
        protected bool _LoadingSettings = false;

        protected bool _RemoveDiacritics;
        protected bool _LowercaseAll;
        
        /// <summary>
        /// Each field ending in _Original holds the text as read. Its unsuffixed partner holds what
        /// the matching Refresh method derives from it, and that derived value is what the getters
        /// return.
        /// </summary>
        protected string _ApplicationDir_Original;
        protected string _ApplicationDir;

        protected string _VirtualPath_Original;
        protected string _VirtualPath;

        /// <summary>
        /// Computed in RefreshFriendlyApplicationDir from the derived friendly directory, and
        /// returned by a read-only property further down.
        /// </summary>
        protected bool _FriendlyApplicationDirStartsWithInShop;

        /// <summary>
        /// Redirection settings per domain, built on top of a shared base. A load first replaces
        /// the base with the loaded values, then applies the rows of the DomainRedirection table.
        /// </summary>
        protected DomainRedirectionSettingsByDomain _DomainRedirectionSettings = new DomainRedirectionSettingsByDomain();
        /// <summary>
        /// Same arrangement as the domain settings above, but for protocol redirection; the
        /// per-domain rows come from a different column of the same table.
        /// </summary>
        protected ProtocolRedirectionSettingsByDomain _ProtocolRedirectionSettings = new ProtocolRedirectionSettingsByDomain();


        /// <summary>
        /// Unlike the other _Original fields, the load stores this one already reshaped by
        /// FormatFriendlyApplicationDir.
        /// </summary>
        protected string _FriendlyApplicationDir_Original;
        protected string _FriendlyApplicationDir;

        protected string _Extension_Original;
        protected string _Extension;

        /// <summary>
        /// Read through ExtensionForProducts and ExtensionForLevels, which also require a non-empty
        /// Extension.
        /// </summary>
        protected bool _ExtensionForProducts;
        protected bool _ExtensionForLevels;

        /// <summary>
        /// Handling for the forbidden character set. The SpecialForbiddenCharacters getter never
        /// reports LeaveUntouched for it.
        /// </summary>
        protected SpecialCharactersHandling _SpecialForbiddenCharacters;
        protected string _SpecialForbiddenCharactersReplacement;

        /// <summary>
        /// Handling for ordinary special characters. During a load it becomes one ConversionAction
        /// applied to most Unicode categories.
        /// </summary>
        protected SpecialCharactersHandling _SpecialCharacters;
        protected string _SpecialCharactersReplacement;
        
        /// <summary>
        /// Characters that are kept as they are. A load copies them into
        /// NormalizationOptions.SymbolsUntouched.
        /// </summary>
        protected string _SpecialUntouchedCharacters;
        protected bool _PreferCustomNames;
        protected bool _AppendCatalogueNumberToCustomFriendlyName;
        protected LevelsStructureType _LevelsStructure;
        protected bool _ProductsFlatOptionUseDepartmentAndSubdivision;
        
        /// <summary>
        /// Both preferences, together with the two level-id arrays below, are read from the
        /// configuration section at the start of each load and not from database rows.
        /// </summary>
        protected PreferLevels _PreferLevelsIdForProductInURL;
        protected PreferLevels _PreferLevelsIdForProductInCanonicalURL;

        protected int[] _NonpreferredLevelIdForProductInURL;
        protected int[] _PreferredLevelIdForProductInURL;
        protected bool _DepartmentInURL;
        protected bool _ExcludeDefaultDepartment;
        protected bool _SubdivisionInURL;
        protected bool _ExcludeDefaultSubdivision;

        protected bool _LeaveEqualUnescaped;
        protected ItemIDInUrlType _ProductIDFormat;        
        protected UseLanguageInUrl _LanguageInFriendlyUrl;
        protected LanguageInUrlType _LanguageFormat;
        protected LegacyBrackets _LanguageBrackets;
        
        protected bool _LevelsAsDirectories;

        /// <summary>
        /// This is the only NormalizationOptions instance. The constructor creates it, and a load
        /// changes its members in place instead of replacing it.
        /// </summary>
        protected NormalizationOptions _NormalizationSettings;
        
        protected string _WordSeparator_Original;
        protected string _WordSeparator;
        protected string _ProductIDTextIdentifier_Original;
        protected string _ProductIDTextIdentifier;
        protected string _ProductIDInQueryStringParamName_Original;
        protected string _ProductIDInQueryStringParamName;
        protected string _LanguageInQueryStringParamName_Original;
        protected string _LanguageInQueryStringParamName;
        protected string _LanguageTextIdentifier_Original;
        protected string _LanguageTextIdentifier;

        /// <summary>
        /// Set only from the ACTUALINLEVELSINURL row; the constructor defaults it to false.
        /// </summary>
        protected bool _ActualInLevelsInURL;
        /// <summary>
        /// Starts from the configuration section's logging priority; a MINLOGGINGPRIORITY row can
        /// replace it.
        /// </summary>
        protected LoggingPriority _MinLoggingPriority;

        /// <summary>
        /// The redirect switches below keep their constructor defaults unless a row with the
        /// matching upper-case key is read.
        /// </summary>
        protected bool _RedirectToFriendlyUrl;
        protected string _RedirectionToFriendlyUrlHttpStatus;
        protected bool _RedirectMalformedFriendlyURL;
        protected bool _RedirectToPreferredInLevel;
        protected bool _RedirectToLastFoundCategory;
        protected bool _RedirectToPreferredName;
        protected bool _RedirectInvalidLetterCase;
        protected bool _PreferProductIdFromFriendlyNamesTree;

        /// <summary>
        /// Starts true. The constructor clears it when the configuration section turns continuity
        /// URLs off, and no shown code sets it afterwards.
        /// </summary>
        protected bool _UseContinuityURL = true;

        #endregion


        #region "Public declarations"


        /// <summary>
        /// Kept as a public field rather than a property. The PRODUCTIDBRACKETS row writes it
        /// directly, as a parsed integer cast to the bracket enum.
        /// </summary>
        public LegacyBrackets ProductIDBrackets;

        public bool FriendlyURLEnabled
        {
            get { return _FriendlyURLEnabled; }
            set { _FriendlyURLEnabled = value; }
        }

        public string ApplicationDir
        {
            get { return _ApplicationDir; }
        }

        public string VirtualPath
        {
            get { return _VirtualPath; }
        }

        public bool FriendlyApplicationDirContainsInShop
        {
            get { return _FriendlyApplicationDirStartsWithInShop; }
        }

        public string Extension
        {
            get { return _Extension; }
        }

        public bool ExtensionForProducts
        {
            // True only when the flag is set and an extension exists. For example, a loaded flag
            // of true with an EXTENSION row of String.Empty gives false, so callers need not test
            // the extension separately.
            get { return _ExtensionForProducts && !string.IsNullOrEmpty(Extension); }
        }

        public bool ExtensionForLevels
        {
            get { return _ExtensionForLevels && !string.IsNullOrEmpty(Extension); }
        }

        public bool RemoveDiacritics
        {
            get { return _RemoveDiacritics; }
        }

        public SpecialCharactersHandling SpecialCharacters
        {
            get {
                // ReplaceByCharacter with no replacement text has nothing to substitute, so it is
                // reported as Remove. For example, ReplaceByCharacter with replacement "" yields
                // Remove, while the same handling with "_" yields ReplaceByCharacter.
                // LoadFromDatabase reads this getter, not the field, when it builds the
                // normalization steps.
                if(string.IsNullOrEmpty(_SpecialCharactersReplacement)
                    && _SpecialCharacters == SpecialCharactersHandling.ReplaceByCharacter)
                    return SpecialCharactersHandling.Remove;
                    else return _SpecialCharacters;
            }
        }

        public string SpecialCharactersReplacement
        {
            get { return _SpecialCharactersReplacement; }
        }

        public SpecialCharactersHandling SpecialForbiddenCharacters
        {
            get {
                // Besides the empty-replacement case, LeaveUntouched is also reported as Remove,
                // so forbidden characters are never kept. The normalization switch in
                // LoadFromDatabase therefore sees Remove, ReplaceByCharacter, or a cast number
                // with no named member, which it also treats as Remove.
                if (string.IsNullOrEmpty(_SpecialForbiddenCharactersReplacement)
                    && _SpecialForbiddenCharacters == SpecialCharactersHandling.ReplaceByCharacter)
                        return SpecialCharactersHandling.Remove;
                else if (_SpecialForbiddenCharacters == SpecialCharactersHandling.LeaveUntouched)
                    return SpecialCharactersHandling.Remove;
                else return _SpecialForbiddenCharacters;
            }
        }

        public string SpecialForbiddenCharactersReplacement
        {
            get { return _SpecialForbiddenCharactersReplacement; }
        }

        public string SpecialUntouchedCharacters
        {
            get { return _SpecialUntouchedCharacters; }
        }

        public bool LowercaseAll
        {
            get { return _LowercaseAll; }
        }

        public string WordSeparator
        {
            get { return _WordSeparator; }
        }

        public bool PreferCustomNames
        {
            get { return _PreferCustomNames; }
        }

        public bool AppendCatalogueNumberToCustomFriendlyName
        {
            get { return _AppendCatalogueNumberToCustomFriendlyName; }
        }

        public string FriendlyApplicationDir
        {
            get { return _FriendlyApplicationDir; }
        }

        public LevelsStructureType LevelsStructure
        {
            get { return _LevelsStructure; }
        }

        public bool ProductsFlatOptionUseDepartmentAndSubdivision
        {
            get { return _ProductsFlatOptionUseDepartmentAndSubdivision; }
        }

        public PreferLevels PreferLevelsIdForProductInURL
        {
            get { return _PreferLevelsIdForProductInURL; }
        }

        public PreferLevels PreferLevelsIdForProductInCanonicalURL
        {
            get { return _PreferLevelsIdForProductInCanonicalURL; }
        }

        public int[] NonpreferredLevelIdForProductInURL
        {
            get { return _NonpreferredLevelIdForProductInURL; }
        }

        public int[] PreferredLevelIdForProductInURL
        {
            get { return _PreferredLevelIdForProductInURL; }
        }

        public bool DepartmentInURL
        {
            get { return _DepartmentInURL; }
        }

        public bool SubdivisionInURL
        {
            get { return _SubdivisionInURL; }
        }


        public string ProductIDTextIdentifier
        {
            get { return _ProductIDTextIdentifier; }
            // Always stores the raw value. Outside loading, it derives the returned value at once
            // from the current LowercaseAll and RemoveDiacritics; for example, setting "ID-" while
            // LowercaseAll is true makes the getter return "id-".
            set {
                _ProductIDTextIdentifier_Original = value;
                if(!_LoadingSettings) RefreshProductIDTextIdentifier();
            }
        }

        public string ProductIDInQueryStringParamName
        {
            get { return _ProductIDInQueryStringParamName; }
        }

        public ItemIDInUrlType ProductIDFormat
        {
            get { return _ProductIDFormat; }
        }

        public bool LeaveEqualUnescaped
        {
            get { return _LeaveEqualUnescaped; }
        }


        public UseLanguageInUrl LanguageInFriendlyUrl
        {
            get { return _LanguageInFriendlyUrl; }
        }

        public LanguageInUrlType LanguageFormat
        {
            get { return _LanguageFormat; }
        }

        public string LanguageInQueryStringParamName
        {
            get { return _LanguageInQueryStringParamName; }
        }

        public LegacyBrackets LanguageBrackets
        {
            get { return _LanguageBrackets; }
        }

        public string LanguageTextIdentifier
        {
            get { return _LanguageTextIdentifier; }
        }

        


        public bool RedirectMalformedFriendlyURL
        {
            get { return _RedirectMalformedFriendlyURL; }
        }
        
        public bool LevelsAsDirectories
        {
            get { return _LevelsAsDirectories; }
        }

        /// <summary>
        /// Returns the shared instance. A later load changes its members in place, so a caller
        /// holding the reference sees the reloaded options.
        /// </summary>
        public NormalizationOptions NormalizationSettings
        {
            get { return _NormalizationSettings; }            
        }

        public bool ActualInLevelsInURL
        {
            get { return _ActualInLevelsInURL; }
        }

        
        public bool PreferProductIdFromFriendlyNamesTree
        {
            get { return _PreferProductIdFromFriendlyNamesTree; }
        }

        
        public LoggingPriority MinLoggingPriority
        {
            get { return _MinLoggingPriority; } 
        }


        public DomainRedirectionSettingsByDomain DomainRedirectionSettings
        {
            get { return _DomainRedirectionSettings; }
        }

        public ProtocolRedirectionSettingsByDomain ProtocolRedirectionSettings
        {
            get {
                return _ProtocolRedirectionSettings; 
            }
        }


        public string RedirectionToFriendlyUrlHttpStatus
        {
            get { return _RedirectionToFriendlyUrlHttpStatus; }
        }

        public bool RedirectToFriendlyUrl
        {
            get { return _RedirectToFriendlyUrl; }
        }

        public bool RedirectInvalidLetterCase
        {
            get { return _RedirectInvalidLetterCase; }
        }

        public bool RedirectToLastFoundCategory
        {
            get { return _RedirectToLastFoundCategory; }
        }

        public bool RedirectToPreferredInLevel
        {
            get { return _RedirectToPreferredInLevel; }
        }

        public bool RedirectToPreferredName
        {
            get { return _RedirectToPreferredName; }
        }
        public bool UseContinuityURL
        {
            get { return _UseContinuityURL; }
        }

        #endregion



        #region "Constructors"

        /// <summary>
        /// These defaults stay in force until a load supplies the matching key. A successful load
        /// also overwrites most of the normalization entries set here, whether or not rows arrived.
        /// </summary>
        public FriendlyURLSettings()
        {
            FriendlyURLEnabled = true;
            // The raw and derived copies start equal, so the getters return usable values before
            // any Refresh method has run.
            _ApplicationDir = "inshop";
            _ApplicationDir_Original = "inshop";

            _VirtualPath = "";
            _VirtualPath_Original = "";

            _Extension = "html";
            _Extension_Original = "html";
            
            _RemoveDiacritics = true;
            _LowercaseAll = false;

            _SpecialCharacters = SpecialCharactersHandling.Remove;
            _SpecialCharactersReplacement = "";
            _SpecialForbiddenCharacters = SpecialCharactersHandling.Remove;
            _SpecialForbiddenCharactersReplacement = "";
            // Hyphen, underscore and dot are kept by default, matching SymbolsUntouched further
            // down.
            _SpecialUntouchedCharacters = "-_.";

            _PreferCustomNames = false;
            _AppendCatalogueNumberToCustomFriendlyName = true;

            _LevelsStructure = LevelsStructureType.FullStructure;

            _WordSeparator = "-";
            _WordSeparator_Original = "-";

            _FriendlyApplicationDir = "";
            _FriendlyApplicationDir_Original = "";

            _LevelsStructure = LevelsStructureType.FullStructure;
            // Product ID defaults: square brackets, no ID in the URL (ItemIDInUrlType.None), and
            // the identifier and query parameter names as given.
            ProductIDBrackets = LegacyBrackets.SquareBrackets;
            _ProductIDFormat = ItemIDInUrlType.None;
            _ProductIDTextIdentifier = "id-";
            _ProductIDTextIdentifier_Original = "id-";
            _ProductIDInQueryStringParamName = "id";
            _ProductIDInQueryStringParamName_Original = "id";
            _DepartmentInURL = false;
            _ExcludeDefaultDepartment = false;
            _SubdivisionInURL = false;
            _ExcludeDefaultSubdivision = false;
            _LeaveEqualUnescaped = false;
            // Language defaults: the language never appears in the URL, and the format, parameter
            // name, brackets and identifier below apply once it is enabled.
            _LanguageInFriendlyUrl = UseLanguageInUrl.Never;
            _LanguageFormat = LanguageInUrlType.LanguageAsProductSublevel;
            _LanguageInQueryStringParamName = "lang";
            _LanguageInQueryStringParamName_Original = "lang";
            _LanguageBrackets = LegacyBrackets.Dash;
            _LanguageTextIdentifier = "lng=";
            _LanguageTextIdentifier_Original = "lng=";


            // The initial set removes every listed category. CaseConversion starts as Lowercase
            // even though LowercaseAll starts false; a load then sets CaseConversion from
            // LowercaseAll and reassigns most other entries.
            _NormalizationSettings = new NormalizationOptions();
            _NormalizationSettings.CaseConversion = CharactersCase.Lowercase;
            _NormalizationSettings.ClosePunctuation = ConversionAction.Remove;
            _NormalizationSettings.ConnectorPunctuation = ConversionAction.Remove;
            _NormalizationSettings.Control = ConversionAction.Remove;
            _NormalizationSettings.CurrencySymbol = ConversionAction.Remove;
            _NormalizationSettings.DashPunctuation = ConversionAction.Remove;
            _NormalizationSettings.DecimalDigitNumber = ConversionAction.Remove;
            _NormalizationSettings.EnclosingMark = ConversionAction.Remove;
            _NormalizationSettings.FinalQuotePunctuation = ConversionAction.Remove;
            _NormalizationSettings.Format = ConversionAction.Remove;
            _NormalizationSettings.InitialQuotePunctuation = ConversionAction.Remove;
            _NormalizationSettings.LetterNumber = ConversionAction.Remove;
            _NormalizationSettings.LineSeparator = ConversionAction.Remove;
            _NormalizationSettings.MathSymbol = ConversionAction.Remove;
            _NormalizationSettings.ModifierLetter = ConversionAction.Remove;
            _NormalizationSettings.ModifierSymbol = ConversionAction.Remove;
            _NormalizationSettings.NonSpacingMark = ConversionAction.Remove;
            _NormalizationSettings.OpenPunctuation = ConversionAction.Remove;
            _NormalizationSettings.OtherLetter = ConversionAction.Remove;
            _NormalizationSettings.OtherNotAssigned = ConversionAction.Remove;
            _NormalizationSettings.OtherNumber = ConversionAction.Remove;
            _NormalizationSettings.OtherPunctuation = ConversionAction.Remove;
            _NormalizationSettings.OtherSymbol = ConversionAction.Remove;
            _NormalizationSettings.ParagraphSeparator = ConversionAction.Remove;
            _NormalizationSettings.PrivateUse = ConversionAction.Remove;
            _NormalizationSettings.SpaceSeparator = ConversionAction.Remove;
            _NormalizationSettings.SpacingCombiningMark = ConversionAction.Remove;
            // Spaces are replaced with the same hyphen that the default WordSeparator uses.
            _NormalizationSettings.SpacesSubstitute = "-";
            _NormalizationSettings.Surrogate = ConversionAction.Remove;
            _NormalizationSettings.SymbolsSubstitute = "";
            _NormalizationSettings.TitlecaseLetter = ConversionAction.Remove;
            _NormalizationSettings.Forbidden = ConversionAction.Remove;
            _NormalizationSettings.SymbolsForbiddenSubstitute = "";
            // DecimalPointSubstitute is set only here; the load changes the DecimalPoint action
            // but not this substitute.
            _NormalizationSettings.DecimalPointSubstitute = ""; 
            _NormalizationSettings.SymbolsUntouched = "-_.";
                        
            _ActualInLevelsInURL = false;

            // Taken from the configuration section. The load can replace it with a
            // MINLOGGINGPRIORITY row.
            _MinLoggingPriority = Quaretix.InShop.Modules.FriendlyURL.Configuration.FriendlyUrlSection.Section.LoggingPriority;

            _LevelsAsDirectories = true;

            // The base redirection does nothing until loaded. The list of domains exempt from
            // protocol redirection comes only from the configuration section; no database row sets
            // it.
            _DomainRedirectionSettings.BaseSettings.DomainRedirection = DomainRedirectionType.LeaveUntouched;
            _DomainRedirectionSettings.BaseSettings.TargetDomain = string.Empty;
            _ProtocolRedirectionSettings.BaseSettings.ProtocolRedirection = ProtocolRedirectionType.LeaveUntouched;
            _ProtocolRedirectionSettings.BaseSettings.DisableProtocolRedirectionForDomains = Quaretix.InShop.Modules.FriendlyURL.Configuration.FriendlyUrlSection.Section.DisableProtocolRedirectionForDomains;
            
            
            // Kept as the text sent with the redirect, for example the default 302 Found. A
            // REDIRECTIONTOFRIENDLYURLHTTPSTATUS row replaces it word for word.
            _RedirectionToFriendlyUrlHttpStatus = "302 Found";
            _RedirectToFriendlyUrl = true;
            _RedirectMalformedFriendlyURL = false;
            _RedirectToPreferredInLevel = false;
            _RedirectToPreferredName = false;
            _RedirectInvalidLetterCase = false;
            _RedirectToLastFoundCategory = false;

            _PreferProductIdFromFriendlyNamesTree = true;

            if (!FriendlyUrlSection.Section.UseContinuityURL)
                _UseContinuityURL = false;
        }


        

        #endregion


        #region "DB load functions"

        

        /// <summary>
        /// Loads the settings and returns true only when the main query ran and the row loop,
        /// Refresh steps, both per-domain queries and the normalization setup all finished without
        /// an exception. Exceptions from these steps are logged, not thrown. Passing false for both
        /// flags still runs the query, which then returns no rows; the method still loads the
        /// per-domain tables, rebuilds normalization from current values and returns true with zero
        /// values counted.
        /// </summary>
        public bool LoadFromDatabase(DBEngine Database, bool LoadGlobalSettings, bool LoadConfigParams)
        {
            // Cleared first, so a failed load reports not loaded even after an earlier success.
            _IsLoaded = false;

            DebugLog.Write("Načítám nastavení FriendlyURL z databáze.", LoggingPriority.LOW);

            SqlDataReader dr = null;
            bool IsReadOK = false;
            int ParamsLoaded = 0;
            string Sql;
            // Each flag chooses 1=1 or 1=0 for its own branch of the UNION ALL.
            string CondGlSettings = LoadGlobalSettings ? SQL_TRUE_CONDITION : SQL_FALSE_CONDITION; /*použije se v nastavení neno/ano pro načítání z GlobalSetting*/
            string CondCfgParams = LoadConfigParams ? SQL_TRUE_CONDITION : SQL_FALSE_CONDITION; /*použije se v nastavení neno/ano pro načítání z ConfigParameters*/

            // One result set of (key, value, default value) rows from two sources. The first
            // source is the FRIENDLYURL subsection of the SEOSETTINGS global settings. The second
            // is the properties of the FriendlyURLDomains and FriendlyURLProtocol tags in the
            // undeleted FRIENDLY_URL tag group; a property is kept when it has no value row, so
            // the default column applies, or when its value belongs to the default profile. A
            // property whose only values belong to other profiles yields no row. There is no ORDER
            // BY, so the database decides the row order.
            Sql = "\r\n" +              
                "                (/*Hodnoty z GlobalSettings*/\r\n" +
                "                    SELECT\r\n" +
                "    \t                GlobalSettValue.strKeyName COLLATE Czech_CI_AS,\r\n" +
                "\t                    GlobalSettValue.strValue COLLATE Czech_CI_AS,\r\n" +
                "\t                    GlobalSettValue.strDefaultValue COLLATE Czech_CI_AS\r\n" +
                "                    FROM\r\n" +
                "    \t                GlobalSettSection\r\n" +
                "                    INNER JOIN\r\n" +
                "    \t                GlobalSettSubSection\r\n" +
                "                    ON\r\n" +
                "    \t                GlobalSettSection.strSectionCode = 'SEOSETTINGS'\r\n" +
                "\t                    AND \r\n" +
                "\t                    GlobalSettSubSection.strSubSectionCode = 'FRIENDLYURL'\r\n" +
                "\t                    AND\r\n" +
                "\t                    GlobalSettSection.intIDGlobalSettSection = GlobalSettSubSection.intIDGlobalSettSection\r\n" +
                "                    INNER JOIN\r\n" +
                "    \t                GlobalSettValue\r\n" +
                "                    ON\r\n" +
                "    \t                GlobalSettSubSection.intIDGlobalSettSubSection = GlobalSettValue.intIDGlobalSettSubSection\r\n" +
                "                    WHERE\r\n" +
                "                       " + CondGlSettings + "\r\n" +
                "                )\r\n" +
                "                UNION ALL\r\n" +
                "                (/*Hodnoty z Konfiguracnich parametru*/\r\n" +
		"                    SELECT TP.strName COLLATE Czech_CI_AS, TPV.strValue COLLATE Czech_CI_AS, TP.strDefaultValue COLLATE Czech_CI_AS\r\n"+
		"                    FROM TagGroups AS TG\r\n"+
		"                    INNER JOIN ISObject AS ITG\r\n"+
		"                    ON TG.intIDISObject=ITG.intIDISObject AND IsNull(ITG.bitIsDeleted, 0)=0 AND ITG.strExternalID='FRIENDLY_URL'\r\n"+
		"                    INNER JOIN Tag AS T                    \r\n"+
		"                    ON TG.intIDTagGroups = T.intIDTagGroups AND (T.strName='FriendlyURLDomains' OR T.strName='FriendlyURLProtocol')\r\n"+
		"                    INNER JOIN TagProperties AS TP\r\n"+
		"                    ON T.intIDTag=TP.intIDTag\r\n"+
		"                    LEFT JOIN TagPropertiesValues AS TPV\r\n"+
		"                    ON TP.intIDTagProperties=TPV.intIDTagProperties\r\n"+
		"                    LEFT JOIN LAY_Profile AS P\r\n"+
		"                    ON TPV.intIDProfile=P.intIDProfile\r\n"+
		"                    LEFT JOIN ISObject AS IP\r\n"+
		"                    ON P.intIDISObject=IP.intIDISObject AND IsNull(IP.bitIsDeleted, 0)=0\r\n"+
		"                    WHERE (TPV.intIDTagPropertiesValues IS NULL OR IsNull(P.bitIsDefault, 0)=1) AND " + CondCfgParams + "\r\n" +
                "                )";


            // A failing query leaves dr null. The error is logged, and the method skips straight
            // to reporting failure.
            try
            {
                dr = Database.ExecuteReader(CommandType.Text, Sql);
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex, LoggingPriority.HIGH);
            }
            if (dr != null)
            {
                try
                {
                    try
                    {
                    // Read from the configuration section on every load, before any row. A
                    // LEAVEEQUALUNESCAPED row read later overrides this value.
                    _LeaveEqualUnescaped = FriendlyUrlSection.Section.LeaveEqualUnescaped;
                    
                    _ProductsFlatOptionUseDepartmentAndSubdivision = FriendlyUrlSection.Section.ProductsFlatOptionUseDepartmentAndSubdivision;

                    _PreferLevelsIdForProductInURL = FriendlyUrlSection.Section.PreferLevelsIdForProductInURL;
                    _PreferLevelsIdForProductInCanonicalURL = FriendlyUrlSection.Section.PreferLevelsIdForProductInCanonicalURL;

                    _NonpreferredLevelIdForProductInURL = FriendlyUrlSection.Section.NonpreferredLevelIdForProductInURL;
                    _PreferredLevelIdForProductInURL = FriendlyUrlSection.Section.PreferredLevelIdForProductInURL;
                    
                    // Records whether the forbidden handling came from a row. If it did not, the
                    // ordinary handling is copied over after the loop.
                    bool SpecialForbiddenCharactersWasLoaded = false;


                    // These are working copies of the current base settings. Rows for
                    // DomainRedirection, TargetDomain and ProtocolRedirection change only the
                    // copies, and SetBaseSettings makes them the base after the loop. Keys that are missing
                    // from the database therefore keep their previous base values.
                    DomainRedirectionSettings baseDomainSettings = new DomainRedirectionSettings(DomainRedirectionSettings.BaseSettings);
                    ProtocolRedirectionSettings baseProtocolSettings = new ProtocolRedirectionSettings(ProtocolRedirectionSettings.BaseSettings);

                    // Each row gives one key. A row with a NULL key, or with no usable value, is
                    // logged and skipped without being counted.
                    while (dr.Read())
                    {
                        string Value = null;
                        string Key;

                        if (!dr.IsDBNull(0))
                        {
                            Key = dr.GetString(0);
                            // The value comes from strValue, or else from strDefaultValue; for
                            // example, a row (EXTENSION, NULL, htm) yields htm. When both are NULL
                            // the row is dropped, except for TargetDomain, which becomes empty so
                            // it still reaches its case.
                            if (!dr.IsDBNull(1)) Value = dr.GetString(1);
                            else
                            {
                                if (!dr.IsDBNull(2)) Value = dr.GetString(2);
                                else
                                {
                                    Value = null;
                                    if (string.Compare(Key,"TargetDomain",true) == 0)
                                        Value = string.Empty;
                                }
                            }

                            if (Value != null)
                            {
                                if (Value != null)
                                {
                                    // The literal text String.Empty is turned into an empty string
                                    // before any case sees it. For example,
                                    // SPECIALCHARACTERSREPLACEMENT holding that text means no
                                    // replacement, and the SpecialCharacters getter then reports
                                    // ReplaceByCharacter as Remove.
                                    if (Value == "String.Empty")
                                    {
                                        Value = "";
                                    }
                                }

                                // ParsedOK decides whether the row is counted in ParamsLoaded or
                                // logged as a failed conversion. ParseHelperInt is shared by all
                                // the integer keys and is used only after a successful parse.
                                bool ParsedOK = false;
                                int ParseHelperInt = 0;
                                // The switch matches keys exactly and case-sensitively. The cases
                                // use upper-case names except DomainRedirection, TargetDomain and
                                // ProtocolRedirection; any other spelling falls to the default
                                // branch.
                                switch (Key)
                                {
                                    case "FRIENDLYURLENABLED":
                                        // DisableFriendlyUrl in the configuration section
                                        // overrides the database value, but only when this row is
                                        // read; without the row the current value stays.
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _FriendlyURLEnabled);
                                        if (FriendlyUrlSection.Section.DisableFriendlyUrl) _FriendlyURLEnabled = false;
                                        break;
                                    case "APPLICATIONDIR":
                                        // Path-like and separator strings are stored raw here. The
                                        // Refresh calls after the loop turn them into the returned
                                        // values.
                                        _ApplicationDir_Original = Value;
                                        ParsedOK = true;
                                        break;
                                    case "VIRTUALPATH":
                                        _VirtualPath_Original = Value;
                                        ParsedOK = true;
                                        break;
                                    case "EXTENSION":
                                        _Extension_Original = Value;
                                        ParsedOK = true;
                                        break;
                                    case "EXTENSIONFORPRODUCTS":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _ExtensionForProducts);
                                        break;
                                    case "EXTENSIONFORLEVELS":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _ExtensionForLevels);
                                        break;
                                    case "REMOVEDIACRITICS":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _RemoveDiacritics);
                                        break;
                                    case "SPECIALCHARACTERS":
                                        // The parsed integer is cast to the enum as is. A number
                                        // with no named member, say 7, passes through the
                                        // SpecialCharacters getter unchanged and leaves the
                                        // normalization step at its initial Remove.
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToInt(Value, ref ParseHelperInt);
                                        if (ParsedOK) _SpecialCharacters = (SpecialCharactersHandling) ParseHelperInt;
                                        break;
                                    case "SPECIALCHARACTERSREPLACEMENT":
                                        _SpecialCharactersReplacement = Value;
                                        ParsedOK = true;
                                        break;
                                    case "SPECIALFORBIDDENCHARACTERS":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToInt(Value, ref ParseHelperInt);
                                        if (ParsedOK)
                                        {
                                            _SpecialForbiddenCharacters = (SpecialCharactersHandling)ParseHelperInt;
                                            SpecialForbiddenCharactersWasLoaded = true;
                                        }
                                        break;
                                    case "SPECIALFORBIDDENCHARACTERSREPLACEMENT":
                                        _SpecialForbiddenCharactersReplacement = Value;
                                        ParsedOK = true;
                                        break;
                                    case "SPECIALUNTOUCHEDNORMALCHARS":
                                        _SpecialUntouchedCharacters = Value;
                                        ParsedOK = true;
                                        break;
                                    case "LOWERCASEALL":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _LowercaseAll);
                                        break;
                                    case "WORDSEPARATOR":
                                        _WordSeparator_Original = Value;
                                        ParsedOK = true;
                                        break;
                                    case "PREFERCUSTOMNAMES":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _PreferCustomNames);
                                        break;
                                    case "APPENDCATALOGUENUMBERTOCUSTOMFRIENDLYNAME":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _AppendCatalogueNumberToCustomFriendlyName);
                                        break;
                                    case "FRIENDLYAPPLICATIONDIR":
                                        // This value is already reshaped here, so the _Original
                                        // field holds the parts of the path each preceded by one
                                        // slash, for example /shop/cz for the parts shop and cz.
                                        _FriendlyApplicationDir_Original = FormatFriendlyApplicationDir(Value);
                                        ParsedOK = true;
                                        break;

                                    case "DEPARTMENTINURL":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _DepartmentInURL);
                                        break;
                                    case "EXCLUDEDEFAULTDEPARTMENT":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _ExcludeDefaultDepartment);
                                        break;
                                    case "SUBDIVISIONINURL":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _SubdivisionInURL);
                                        break;
                                    case "EXCLUDEDEFAULTSUBDIVISION":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _ExcludeDefaultSubdivision);
                                        break;
                                    case "LEAVEEQUALUNESCAPED":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _LeaveEqualUnescaped);
                                        break;
                                    case "LEVELSSTRUCTURE":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToInt(Value, ref ParseHelperInt);
                                        if (ParsedOK) _LevelsStructure = (LevelsStructureType)ParseHelperInt;
                                        break;
                                    case "PRODUCTIDBRACKETS":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToInt(Value, ref ParseHelperInt);
                                        if (ParsedOK) ProductIDBrackets = (LegacyBrackets)ParseHelperInt;
                                        break;
                                    case "PRODUCTIDTEXTIDENTIFIER":
                                        // Assigned through the property so its setter keeps the
                                        // raw value. The derived value is computed again after the
                                        // loop because this row may arrive before LOWERCASEALL or
                                        // REMOVEDIACRITICS.
                                        ProductIDTextIdentifier = Value;
                                        ParsedOK = true;
                                        break;
                                    case "PRODUCTIDINQUERYSTRINGPARAMNAME":
                                        // Written straight into the derived field with no Refresh
                                        // step, so this name keeps its case and diacritics as
                                        // stored.
                                        _ProductIDInQueryStringParamName = Value;
                                        ParsedOK = true;
                                        break;
                                    case "PRODUCTIDFORMAT":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToInt(Value, ref ParseHelperInt);
                                        if (ParsedOK) _ProductIDFormat = (ItemIDInUrlType)ParseHelperInt;
                                        break;
                                    case "LANGUAGEINFRIENDLYURL":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToInt(Value, ref ParseHelperInt);
                                        if (ParsedOK) _LanguageInFriendlyUrl = (UseLanguageInUrl)ParseHelperInt;
                                        break;
                                    case "LANGUAGEFORMAT":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToInt(Value, ref ParseHelperInt);
                                        if (ParsedOK) _LanguageFormat = (LanguageInUrlType)ParseHelperInt;
                                        break;
                                    case "LANGUAGENQUERYSTRINGPARAMNAME":
                                        // Written into the derived field.
                                        // RefreshLanguageInQueryStringParamName is given this
                                        // field ahead of the _Original copy.
                                        _LanguageInQueryStringParamName = Value;
                                        ParsedOK = true;
                                        break;
                                    case "LANGUAGEBRACKETS":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToInt(Value, ref ParseHelperInt);
                                        if (ParsedOK) _LanguageBrackets = (LegacyBrackets)ParseHelperInt;
                                        break;
                                    case "LANGUAGETEXTIDENTIFIER":
                                        // Same pattern as the language parameter name: the row
                                        // writes the derived field, and its Refresh step is given
                                        // that field first.
                                        _LanguageTextIdentifier = Value;
                                        ParsedOK = true;
                                        break;

                                    case "LEVELSASDIRECTORIES":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _LevelsAsDirectories);
                                        break;

                                    case "ACTUALINLEVELSINURL":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _ActualInLevelsInURL);
                                        break;
                                    case "MINLOGGINGPRIORITY":
                                        // Seeded with the current priority; only a successful
                                        // parse replaces it, and any parsed integer is cast to
                                        // LoggingPriority.
                                        int intLogPriority = (int)_MinLoggingPriority;
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToInt(Value, ref intLogPriority);
                                        if (ParsedOK) _MinLoggingPriority = (LoggingPriority)intLogPriority;
                                        break;



                                    case "DomainRedirection":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToInt(Value, ref ParseHelperInt);
                                        // Only the working copy is changed here.
                                        // DisableDomainRedirection in the configuration section
                                        // then forces LeaveUntouched, whatever the row said and
                                        // even if it failed to parse.
                                        if (ParsedOK)
                                            baseDomainSettings.DomainRedirection = (DomainRedirectionType)ParseHelperInt;
                                        if (FriendlyUrlSection.Section.DisableDomainRedirection)
                                            baseDomainSettings.DomainRedirection = DomainRedirectionType.LeaveUntouched;
                                        break;
                                    case "TargetDomain":
                                        // The value is trimmed before it is stored. A TargetDomain
                                        // with no value in either column already became empty
                                        // above, so this row can clear an earlier target.
                                        baseDomainSettings.TargetDomain = Quaretix.InShop.Misc.General.StringUtils.IsNull(Value, string.Empty).Trim();
                                        ParsedOK = true;
                                        break;


                                    case "ProtocolRedirection":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToInt(Value, ref ParseHelperInt);
                                        // Works like DomainRedirection: the working copy is
                                        // changed, and DisableProtocolRedirection in the
                                        // configuration section forces LeaveUntouched afterwards.
                                        if (ParsedOK)
                                            baseProtocolSettings.ProtocolRedirection = (ProtocolRedirectionType)ParseHelperInt;
                                        if(FriendlyUrlSection.Section.DisableProtocolRedirection)
                                            baseProtocolSettings.ProtocolRedirection = ProtocolRedirectionType.LeaveUntouched;
                                        break;


                                    case "REDIRECTIONTOFRIENDLYURLHTTPSTATUS":
                                        _RedirectionToFriendlyUrlHttpStatus = Value;
                                        ParsedOK = true;
                                        break;
                                    case "REDIRECTTOFRIENDLYURL":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _RedirectToFriendlyUrl);
                                        break;
                                    case "REDIRECTMALFORMEDFRIENDLYURL":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _RedirectMalformedFriendlyURL);
                                        break;
                                    case "REDIRECTTOPREFERREDINLEVEL":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _RedirectToPreferredInLevel);
                                        break;
                                    case "REDIRECTTOPREFERREDNAME":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _RedirectToPreferredName);
                                        break;
                                    case "REDIRECTINVALIDLETTERCASE":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _RedirectInvalidLetterCase);
                                        break;
                                    case "REDIRECTTOLASTFOUNDCATEGORY":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _RedirectToLastFoundCategory);
                                        break;
                                    case "PREFERPRODUCTIDFROMFRIENDLYNAMESTREE":
                                        ParsedOK = Quaretix.InShop.Misc.General.StringUtils.ConvertToBool(Value, ref _PreferProductIdFromFriendlyNamesTree);
                                        break;

                                    default:
                                        // An unknown key is logged here with its value, and then
                                        // logged a second time as a failed conversion, because
                                        // ParsedOK is false.
                                        ParsedOK = false;
                                        DebugLog.Write("WARNING! Neznámý klíč " + Key + " při načítání nastavení. Příslušná hodnota \"" + Value + "\" nemohla být načtena.", LoggingPriority.HIGH);
                                        break;
                                }

                                if (ParsedOK)
                                {
                                    // ParamsLoaded counts rows, not distinct keys. A key delivered
                                    // twice counts twice, and the row read later wins.
                                    ParamsLoaded++;
                                }
                                else
                                {
                                    DebugLog.Write("WARNING! Hodnotu " + Value + " se nepodařilo převést.", LoggingPriority.HIGH);
                                }
                            }
                            else DebugLog.Write("WARNING! Hodnota pro klíč " + Key + " je NULL.", LoggingPriority.HIGH);
                        }
                        else DebugLog.Write("WARNING! Klíč při načítání nastavení je NULL.", LoggingPriority.HIGH);
                    }

                    //pokud by se nepodařila přečíst nastavení pro speciální neosetřetelné znaky, mělo by default nastavit stejné hodnoty
                    //jako pro normální speciální znaky.
                    if (!SpecialForbiddenCharactersWasLoaded && ParamsLoaded != 0)
                    {
                        // This runs only when at least one row parsed; with ParamsLoaded at 0 the
                        // current forbidden handling stays. For example, rows that set the
                        // ordinary handling to ReplaceByCharacter with "_" but give no
                        // SPECIALFORBIDDENCHARACTERS make the forbidden handling
                        // ReplaceByCharacter with "_" as well.
                        _SpecialForbiddenCharacters = _SpecialCharacters;
                        _SpecialForbiddenCharactersReplacement = _SpecialCharactersReplacement;
                    }

                    // These run after the loop because rows arrive in any order. Extension,
                    // WordSeparator and the identifier refreshes read LowercaseAll and
                    // RemoveDiacritics, and the normalization setup below reads the derived
                    // WordSeparator.
                    RefreshApplicationDir();
                    RefreshVirtualPath();
                    RefreshFriendlyApplicationDir();
                    RefreshExtension();
                    RefreshWordSeparator();
                    RefreshProductIDTextIdentifier();
                    RefreshLanguageInQueryStringParamName();
                    RefreshLanguageTextIdentifier();



                    // The working copy becomes the base before Update applies the per-domain
                    // (domain, settings) pairs read from the DomainRedirection table.
                    _DomainRedirectionSettings.SetBaseSettings(baseDomainSettings);
                    //obecná nastavení pro zvolenou práci s doménami se už načetla
                    //teď se ještě načtou ty specifické
                    List<Tuple<string, DomainRedirectionSettings>> domainSettingsToUpdate = LoadDomainRedirectionSettingsByDomain(Database);
                    _DomainRedirectionSettings.Update(domainSettingsToUpdate);



                    // If either per-domain query throws, the base settings have already been
                    // replaced, but IsReadOK is still false, so the load reports failure.
                    _ProtocolRedirectionSettings.SetBaseSettings(baseProtocolSettings);
                    //obecná nastavení pro zvolenou práci s doménami se už načetla
                    //teď se ještě načtou ty specifické
                    List<Tuple<string, ProtocolRedirectionSettings>> protocolSettingsToUpdate = LoadProtocolRedirectionSettingsByDomain(Database);
                    _ProtocolRedirectionSettings.Update(protocolSettingsToUpdate);


                    // Normalization is rebuilt from the getters, not the raw fields, so the
                    // empty-replacement and LeaveUntouched corrections apply here.
                    _NormalizationSettings.SymbolsSubstitute = SpecialCharactersReplacement;


                    // One action is chosen for the ordinary handling: LeaveUntouched keeps, Remove
                    // drops, and ReplaceByCharacter substitutes SymbolsSubstitute. Any other value
                    // keeps the initial Remove.
                    ConversionAction step = ConversionAction.Remove;
                    switch (SpecialCharacters)
                    {
                        case SpecialCharactersHandling.LeaveUntouched:
                            step = ConversionAction.LeaveUntouched;
                            break;
                        case SpecialCharactersHandling.Remove:
                            step = ConversionAction.Remove;
                            break;
                        case SpecialCharactersHandling.ReplaceByCharacter:
                            step = ConversionAction.SubstituteSymbols;
                            break;
                    }
                    _NormalizationSettings.ClosePunctuation = step;
                    _NormalizationSettings.ConnectorPunctuation = step;
                    _NormalizationSettings.Control = step;
                    _NormalizationSettings.CurrencySymbol = step;
                    _NormalizationSettings.DashPunctuation = step;
                    // After a load, decimal digits are always kept whatever the special-character
                    // handling, whereas the constructor's set removed them.
                    _NormalizationSettings.DecimalDigitNumber = ConversionAction.LeaveUntouched;
                    _NormalizationSettings.EnclosingMark = step;
                    _NormalizationSettings.FinalQuotePunctuation = step;
                    _NormalizationSettings.Format = step;
                    _NormalizationSettings.InitialQuotePunctuation = step;
                    _NormalizationSettings.LetterNumber = step;
                    _NormalizationSettings.MathSymbol = step;
                    _NormalizationSettings.ModifierLetter = step;
                    _NormalizationSettings.ModifierSymbol = step;
                    _NormalizationSettings.OpenPunctuation = step;
                    _NormalizationSettings.OtherLetter = step;
                    _NormalizationSettings.OtherNotAssigned = step;
                    _NormalizationSettings.OtherNumber = step;
                    _NormalizationSettings.OtherPunctuation = step;
                    // DecimalPoint follows the same step as the other categories. The
                    // constructor's set assigns only its substitute.
                    _NormalizationSettings.DecimalPoint = step;
                    _NormalizationSettings.OtherSymbol = step;
                    _NormalizationSettings.PrivateUse = step;
                    _NormalizationSettings.SpacingCombiningMark = step;
                    _NormalizationSettings.Surrogate = step;
                    _NormalizationSettings.TitlecaseLetter = step;


                    // Forbidden characters get their own substitute and action. Because the getter
                    // never reports LeaveUntouched, ReplaceByCharacter substitutes and every other
                    // value removes.
                    _NormalizationSettings.SymbolsForbiddenSubstitute = SpecialForbiddenCharactersReplacement;
                    ConversionAction stepForbidden = ConversionAction.Remove;
                    switch (SpecialForbiddenCharacters)
                    {
                        case SpecialCharactersHandling.ReplaceByCharacter:
                            stepForbidden = ConversionAction.SubstituteSymbols;
                            break;
                        case SpecialCharactersHandling.Remove:
                        default:
                            stepForbidden = ConversionAction.Remove;
                            break;
                    }
                    _NormalizationSettings.Forbidden = stepForbidden;

                    
                    // Both values come from getters, so they are the derived strings; the word
                    // separator has already been lowercased or stripped of diacritics where the
                    // flags ask for it.
                    _NormalizationSettings.SymbolsUntouched = SpecialUntouchedCharacters;
                    _NormalizationSettings.SpacesSubstitute = WordSeparator;

                    // An empty separator has nothing to substitute, so space, line and paragraph
                    // separators are removed. Otherwise they are substituted, with
                    // SpacesSubstitute set just above to the separator.
                    if (String.IsNullOrEmpty(WordSeparator))
                    {
                        _NormalizationSettings.LineSeparator = ConversionAction.Remove;
                        _NormalizationSettings.ParagraphSeparator = ConversionAction.Remove;
                        _NormalizationSettings.SpaceSeparator = ConversionAction.Remove;
                    }
                    else
                    {
                        _NormalizationSettings.LineSeparator = ConversionAction.SubstituteSpaces;
                        _NormalizationSettings.ParagraphSeparator = ConversionAction.SubstituteSpaces;
                        _NormalizationSettings.SpaceSeparator = ConversionAction.SubstituteSpaces;
                    }

                    // Case conversion follows LowercaseAll, replacing the Lowercase that the
                    // constructor set regardless of the flag.
                    if (LowercaseAll)
                    {
                        _NormalizationSettings.CaseConversion = CharactersCase.Lowercase;
                    }
                    else
                    {
                        _NormalizationSettings.CaseConversion = CharactersCase.None;
                    }

                    // RemoveDiacritics controls the non-spacing mark category, the Unicode
                    // category that holds combining accents.
                    if (_RemoveDiacritics)
                    {
                        NormalizationSettings.NonSpacingMark = ConversionAction.Remove;
                    }
                    else NormalizationSettings.NonSpacingMark = ConversionAction.LeaveUntouched;


                    //Zakazuju stále znaky, které by mohly narušit vytváření url
                    //Pokud A bude zakazovat # a B bude zakazovat $, problém nastane,
                    //protože $ nemůže A nechat, protože je forbidden a nemůže B nechat, protože je forbidden
                    _NormalizationSettings.ForbiddenOtherPunctuation.Add('\\');
                    // A successful load adds these characters every time, whatever the loaded
                    // special-character settings, so their handling does not depend on the
                    // database values.
                    _NormalizationSettings.ForbiddenOtherPunctuation.Add('/');
                    _NormalizationSettings.ForbiddenOtherPunctuation.Add('?');
                    _NormalizationSettings.ForbiddenOtherPunctuation.Add('&');
                    _NormalizationSettings.ForbiddenOtherPunctuation.Add('@');
                    _NormalizationSettings.ForbiddenOtherPunctuation.Add('#');
                    _NormalizationSettings.ForbiddenOtherPunctuation.Add('|');
                    //text" je asi trochu divný, ale potřebuju testovat i na ničení zakavyčkovaných hodnot      
                    _NormalizationSettings.ForbiddenOtherPunctuation.Add('"');
                    //Ano, procentem testuju složky url a tím, že je decódnu z url, pak je datově / napevno
                    //upravit nemůžu, viz kód z urlRewritu pro KatalogCategoryPath
                    _NormalizationSettings.ForbiddenOtherPunctuation.Add('%');
                    //Hvězdička nemá v url co dělat, může ohrozit JavaScript při shodě num exists, apod.
                    _NormalizationSettings.ForbiddenOtherPunctuation.Add('*');
                    _NormalizationSettings.ForbiddenOtherPunctuation.Add(':');
                    
                    // Set only after every step above, including both per-domain queries, has
                    // finished.
                    IsReadOK = true;
                    }
                    finally
                    {
                        // Closes the first reader whether the block succeeded or threw, before dr
                        // is reused for the catalogue filter query.
                        dr.Close();
                    }


                // This query reads only the Enabled key of the FRIENDLYCATALOGFILTER subsection.
                // It runs only when the block above did not throw; if it fails, the failure is
                // logged while IsReadOK stays true.
                Sql = "\r\n" +                 
                	"                    SELECT\r\n" +
                    "    \t                GlobalSettValue.strKeyName COLLATE Czech_CI_AS,\r\n" +
		            "\t                    GlobalSettValue.strValue COLLATE Czech_CI_AS,\r\n" +
		            "\t                    GlobalSettValue.strDefaultValue COLLATE Czech_CI_AS\r\n" +
                    "                    FROM\r\n" +
                    "    \t                GlobalSettSection\r\n" +
                    "                    INNER JOIN\r\n" +
                    "    \t                GlobalSettSubSection\r\n" +
                    "                    ON\r\n" +
                    "    \t                GlobalSettSection.strSectionCode = 'SEOSETTINGS'\r\n" +
		            "\t                    AND \r\n" +
		            "\t                    GlobalSettSubSection.strSubSectionCode = 'FRIENDLYCATALOGFILTER'\r\n" +
		            "\t                    AND\r\n" +
		            "\t                    GlobalSettSection.intIDGlobalSettSection = GlobalSettSubSection.intIDGlobalSettSection\r\n" +
                    "                    INNER JOIN\r\n" +
                    "    \t                GlobalSettValue\r\n" +
                    "                    ON\r\n" +
                    "    \t                GlobalSettSubSection.intIDGlobalSettSubSection = GlobalSettValue.intIDGlobalSettSubSection\r\n" +
                    "                    WHERE\r\n" +
                    "                       GlobalSettValue.strKeyName='Enabled'";
                using (dr = Database.ExecuteReader(CommandType.Text, Sql))
                {
                    // Only the first row is used. With no row, CatalogueFilteringEnabled keeps
                    // what it held, and its getter may later fall back to the application setting.
                    if (dr.Read())
                    {
                            string Value = null;
                            if (!dr.IsDBNull(1)) Value = dr.GetString(1);
                            else if (!dr.IsDBNull(2)) Value = dr.GetString(2);
                            // Either source can enable filtering: the database value, which falls
                            // back to the default column and then to false, or the
                            // FriendlyUrl.CatalogueFilter.Enabled application setting. For
                            // example, an application setting of 1 gives true whatever the
                            // database says.
                            CatalogueFilteringEnabled = Quaretix.InShop.Misc.General.StaticFunctions.BoolFromString(Value, false) || getFriendlyCatalogFilterEnabled();
                    }
                }



                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex, LoggingPriority.HIGH);
                }

            }

            // The log reports how many rows were counted, which may include repeated keys.
            if (IsReadOK)
            {
                DebugLog.Write("Z databáze bylo úspěšně načteno " + ParamsLoaded.ToString() + " hodnot.", LoggingPriority.NORMAL);
                _IsLoaded = true;
            }
            else DebugLog.Write("Při načítání nastala chyba.", LoggingPriority.ERROR);


            return IsReadOK;
        }


        /// <summary>
        /// Reads every row of dbo.DomainRedirection into (domain, settings) pairs for the domain
        /// settings' Update. A row with a NULL redirection type is skipped, and a NULL target
        /// becomes empty. The type is read with GetInt16, so the column must be a smallint; a NULL
        /// domain makes GetString throw, which LoadFromDatabase catches and reports as a failed
        /// load.
        /// </summary>
        private List<Tuple<string, DomainRedirectionSettings>> LoadDomainRedirectionSettingsByDomain(DBEngine Database)
        {
            List<Tuple<string, DomainRedirectionSettings>> domainSettingsToUpdate = new List<Tuple<string, DomainRedirectionSettings>>();/* (string Domain, DomainRedirectionSetting Settings) */


            using (SqlDataReader dr = Database.ExecuteReader(CommandType.Text, "select strDomain, intDomainRedirectionType, strTargetDomain from dbo.DomainRedirection"))
            {
                while (dr.Read())
                {
                    string domain = dr.GetString(0);

                    if (!dr.IsDBNull(1))
                    {
                        short intType = dr.GetInt16(1);

                        DomainRedirectionSettings newSetting = new DomainRedirectionSettings();
                        newSetting.DomainRedirection = (DomainRedirectionType)intType;
                        if (!dr.IsDBNull(2))
                            newSetting.TargetDomain = dr.GetString(2);
                        else
                            newSetting.TargetDomain = string.Empty;


                        Tuple<string, DomainRedirectionSettings> newTuple = new Tuple<string, DomainRedirectionSettings>(domain, newSetting);
                        domainSettingsToUpdate.Add(newTuple);

                    }
                }
            }

            return domainSettingsToUpdate;
        }


        /// <summary>
        /// Reads the protocol column of the same table in the same way. Domains with a NULL
        /// protocol type are left out, and the pairs keep the reader's order.
        /// </summary>
        private List<Tuple<string, ProtocolRedirectionSettings>> LoadProtocolRedirectionSettingsByDomain(DBEngine Database)
        {
            List<Tuple<string, ProtocolRedirectionSettings>> domainSettingsToUpdate = new List<Tuple<string, ProtocolRedirectionSettings>>();


            using (SqlDataReader dr = Database.ExecuteReader(CommandType.Text, "select strDomain, intProtocolRedirectionType from dbo.DomainRedirection"))
            {
                while (dr.Read())
                {
                    string domain = dr.GetString(0);

                    if (!dr.IsDBNull(1))
                    {
                        short intType = dr.GetInt16(1);

                        ProtocolRedirectionSettings newSetting = new ProtocolRedirectionSettings();
                        newSetting.ProtocolRedirection = (ProtocolRedirectionType)intType;


                        Tuple<string, ProtocolRedirectionSettings> newTuple = new Tuple<string, ProtocolRedirectionSettings>(domain, newSetting);
                        domainSettingsToUpdate.Add(newTuple);

                    }
                }
            }

            return domainSettingsToUpdate;
        }


        #endregion


        #region "Properties"

        public bool IsLoaded
        {
            get { return _IsLoaded; }
        }


        /// <summary>
        /// Falls back to empty when the raw value is null. There is no case or diacritics step,
        /// unlike the Refresh methods for Extension and the identifiers.
        /// </summary>
        private void RefreshApplicationDir()
        {
            _ApplicationDir = Quaretix.InShop.Misc.General.StringUtils.IsNull(_ApplicationDir_Original, "");
        }

        private void RefreshVirtualPath()
        {
            _VirtualPath = Quaretix.InShop.Misc.General.StringUtils.IsNull(_VirtualPath_Original, "");
        }

        /// <summary>
        /// The flag is true when the first path segment, ignoring leading slashes and case, equals
        /// the literal compared below. Appending a slash before the test means a first segment that
        /// only begins with those letters, followed by more letters, does not match.
        /// </summary>
        private void RefreshFriendlyApplicationDir()
        {
            _FriendlyApplicationDir = Quaretix.InShop.Misc.General.StringUtils.IsNull(_FriendlyApplicationDir_Original, "");
            _FriendlyApplicationDirStartsWithInShop = (_FriendlyApplicationDir.TrimStart('/') + "/").ToLower().StartsWith("inshop/");
        }

        /// <summary>
        /// Starts from the raw value, or empty if it is null, then optionally lowercases and strips
        /// diacritics. For example, a raw HTML with LowercaseAll true gives html; the order of the
        /// two steps does not change the result.
        /// </summary>
        private void RefreshExtension()
        {
            _Extension = Quaretix.InShop.Misc.General.StringUtils.IsNull(_Extension_Original, "");

            if (LowercaseAll)
            {
                _Extension = _Extension.ToLower();
            }
            if (RemoveDiacritics)
            {
                _Extension = Quaretix.InShop.Misc.General.StringUtils.RemoveDiacriticsStr(_Extension);
            }
        }

        /// <summary>
        /// Derived the same way as Extension. The result also becomes
        /// NormalizationOptions.SpacesSubstitute in LoadFromDatabase, so it decides what spaces
        /// turn into.
        /// </summary>
        private void RefreshWordSeparator()
        {
            _WordSeparator = Quaretix.InShop.Misc.General.StringUtils.IsNull(_WordSeparator_Original, "");

            if (LowercaseAll)
            {
                _WordSeparator = _WordSeparator.ToLower();
            }
            if (RemoveDiacritics)
            {
                _WordSeparator = Quaretix.InShop.Misc.General.StringUtils.RemoveDiacriticsStr(_WordSeparator);
            }
        }

        /// <summary>
        /// Called by the ProductIDTextIdentifier setter outside loading, and once more after the
        /// load loop, so the result reflects the final LowercaseAll and RemoveDiacritics.
        /// </summary>
        private void RefreshProductIDTextIdentifier()
        {
            _ProductIDTextIdentifier = Quaretix.InShop.Misc.General.StringUtils.IsNull(_ProductIDTextIdentifier_Original, "");

            if (LowercaseAll)
            {
                _ProductIDTextIdentifier = _ProductIDTextIdentifier.ToLower();
            }
            if (RemoveDiacritics)
            {
                _ProductIDTextIdentifier = Quaretix.InShop.Misc.General.StringUtils.RemoveDiacriticsStr(_ProductIDTextIdentifier);
            }
        }
        
        /// <summary>
        /// The IsNull helper is given the current field before the _Original copy, and the result
        /// is then optionally lowercased and stripped of diacritics.
        /// </summary>
        private void RefreshLanguageInQueryStringParamName()
        {
            _LanguageInQueryStringParamName = Quaretix.InShop.Misc.General.StringUtils.IsNull(_LanguageInQueryStringParamName, _LanguageInQueryStringParamName_Original, "");

            if (LowercaseAll)
            {
                _LanguageInQueryStringParamName = _LanguageInQueryStringParamName.ToLower();
            }
            if (RemoveDiacritics)
            {
                _LanguageInQueryStringParamName = Quaretix.InShop.Misc.General.StringUtils.RemoveDiacriticsStr(_LanguageInQueryStringParamName);
            }
        }

        /// <summary>
        /// Same derivation as the language query parameter name, using the current field first and
        /// the _Original copy after it.
        /// </summary>
        private void RefreshLanguageTextIdentifier()
        {
            _LanguageTextIdentifier = Quaretix.InShop.Misc.General.StringUtils.IsNull(_LanguageTextIdentifier, _LanguageTextIdentifier_Original, "");

            if (LowercaseAll)
            {
                _LanguageTextIdentifier = _LanguageTextIdentifier.ToLower();
            }
            if (RemoveDiacritics)
            {
                _LanguageTextIdentifier = Quaretix.InShop.Misc.General.StringUtils.RemoveDiacriticsStr(_LanguageTextIdentifier);
            }
        }



        /// <summary>
        /// Joins the parts returned by SeparatePathParts, each preceded by one slash. For example,
        /// the parts shop and cz give /shop/cz, and no parts gives an empty string.
        /// </summary>
        private string FormatFriendlyApplicationDir(string Dir)
        {
            string Result = "";
            string[] Parts = Quaretix.InShop.Misc.General.StringUtils.SeparatePathParts(Dir);
            string Part;
            for (int i = 0; i < Parts.Length; i++)
            {
                Part = Parts[i];
                Result += "/";
                Result += Part;
            }
            return Result;
        }



        #endregion


        /// <summary>
        /// Produces a single line of Name=value pairs separated by semicolons, with redirection
        /// values taken from the base settings. The exempt domain list is joined with the same
        /// semicolon, so in the output its items cannot be told apart from the following fields.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Enabled="); sb.Append(FriendlyURLEnabled.ToString()); sb.Append(";");
            // ToString is called on WordSeparator and the replacement strings, so they must not be
            // null. The Refresh methods and the constructor assign non-null values, and the load
            // assigns only non-null row values.
            sb.Append("WordSeparator="); sb.Append(WordSeparator.ToString()); sb.Append(";");
            sb.Append("SpecialForbiddenCharacters="); sb.Append(SpecialForbiddenCharacters.ToString()); sb.Append(";");
            sb.Append("SpecialForbiddenCharactersReplacement="); sb.Append(SpecialForbiddenCharactersReplacement.ToString()); sb.Append(";");
            sb.Append("SpecialCharacters="); sb.Append(SpecialCharacters.ToString()); sb.Append(";");
            sb.Append("SpecialCharactersReplacement="); sb.Append(SpecialCharactersReplacement.ToString()); sb.Append(";");
            sb.Append("SpecialUntouchedCharacters="); sb.Append(SpecialUntouchedCharacters.ToString()); sb.Append(";");
            sb.Append("Dir="); sb.Append(FriendlyApplicationDir.ToString()); sb.Append(";");
            sb.Append("LowercaseAll="); sb.Append(LowercaseAll.ToString()); sb.Append(";");
            sb.Append("RemoveDiacritics="); sb.Append(RemoveDiacritics.ToString()); sb.Append(";");
            sb.Append("LevelsStructure="); sb.Append(LevelsStructure.ToString()); sb.Append(";");
            sb.Append("DepartmentInURL="); sb.Append(DepartmentInURL.ToString()); sb.Append(";");
            sb.Append("SubdivisionInURL="); sb.Append(SubdivisionInURL.ToString()); sb.Append(";");
            sb.Append("DomainRedirection="); sb.Append(_DomainRedirectionSettings.BaseSettings.DomainRedirection.ToString()); sb.Append(";");
            sb.Append("TargetDomain="); sb.Append(_DomainRedirectionSettings.BaseSettings.TargetDomain); sb.Append(";");
            sb.Append("ProtocolRedirection="); sb.Append(_ProtocolRedirectionSettings.BaseSettings.ProtocolRedirection.ToString()); sb.Append(";");
            sb.Append("DisableProtocolRedirectionForDomains="); if (_ProtocolRedirectionSettings.DisableProtocolRedirectionForDomains != null) sb.Append(string.Join(";", _ProtocolRedirectionSettings.DisableProtocolRedirectionForDomains)); sb.Append(";");
            sb.Append("RedirectToFriendlyUrl="); sb.Append(_RedirectToFriendlyUrl); sb.Append(";");
            sb.Append("RedirectMalformedFriendlyURL="); sb.Append(_RedirectMalformedFriendlyURL); sb.Append(";");            
            sb.Append("RedirectInvalidLetterCase="); sb.Append(_RedirectInvalidLetterCase); sb.Append(";");
            sb.Append("RedirectToPreferredName="); sb.Append(_RedirectToPreferredName); sb.Append(";");
            sb.Append("RedirectToLastFoundCategory="); sb.Append(_RedirectToLastFoundCategory); sb.Append(";");
            sb.Append("RedirectToPreferredInLevel="); sb.Append(_RedirectToPreferredInLevel); sb.Append(";");
            sb.Append("UseContinuityURL="); sb.Append(_UseContinuityURL);
            return sb.ToString();
        }

        /// <summary>
        /// Converts a loosely typed setting into a bool. A bool is returned as is; the int 1 or 0
        /// gives true or false; the string 1 or TRUE, in any case, gives true and 0 or FALSE gives
        /// false. Anything else, such as 2, yes or null, gives defValue.
        /// </summary>
        private bool asBool(object value, bool defValue)
        {
            if (value == null)
                return defValue;
            else if (value is bool) return (bool)value;
            else if (value is int)
            {
                int intValue = (int)value;
                if (intValue == 1) return true;
                else if (intValue == 0) return false;
                else return defValue;
            }
            else if (value is string)
            {
                string valueString = value.ToString().ToUpper();
                if (valueString == "1" || valueString == "TRUE") return true;
                if (valueString == "0" || valueString == "FALSE") return false;
            }

            return defValue;
        }

        /// <summary>
        /// Reads the application setting and falls back to false when it is missing or not
        /// recognised; for example true gives true and on gives false.
        /// </summary>
        private bool getFriendlyCatalogFilterEnabled()
        {
            //nejprve se zkusí přečíst hodnota konfigurace
            //pokud bude přítomna, nastaví se na její hodnotu             
            //pokud nebude, zůstane uchována defaultní hodnota.
            bool Enabled = false;
            object val = WebConfigurationManager.AppSettings["FriendlyUrl.CatalogueFilter.Enabled"];
            if (val != null)
            {
                Enabled = asBool(val, Enabled);
            }

            return Enabled;
        }

        /// <summary>
        /// Null until either a load or the setter stores a value, or until the getter first fills
        /// it.
        /// </summary>
        private bool? _catalogueFilteringEnabled;
        /// <summary>
        /// The getter fills the value lazily from the application setting only when nothing has
        /// stored one yet, then caches it. A later load or setter call replaces the cached value.
        /// </summary>
        public bool CatalogueFilteringEnabled
        {
            set { this._catalogueFilteringEnabled = value; }
            get { 
                if(!_catalogueFilteringEnabled.HasValue)
                    _catalogueFilteringEnabled = getFriendlyCatalogFilterEnabled();

                return _catalogueFilteringEnabled.Value; 
            }            
        }
    }
}
