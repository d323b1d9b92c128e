/*
 * Implements a shop layout module that lists the template tags it understands, sends each tag call
 * to a handler chosen by its lower-cased name, and serves the currency and language lists as
 * collections. Handlers read the active profile, language, skin schema, session, page cache and
 * configuration through the shared infrastructure object, which a constructor or Initialize must
 * set before tags are processed. Image tags resolve a path in a fixed order: a schema-variant
 * image from the session, then a "srv_"-prefixed identifier, then the plain identifier, then an
 * explicit Src or ImageUrl. The resolved path can then get a query parameter built from the file's
 * last write time. Whether that happens is read from configuration once and kept in a static field
 * shared by all instances.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Web;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Cache;
using System.Collections.Generic;

namespace Quaretix.InShop.LayoutModule
{
   /// <summary>
   /// Zakladni trida pro modul LayoutModule
   /// </summary>
   public partial class LayoutModule : IInShopModule, IInShopModuleTagProcessor, IInShopModuleActionProcessor
   {
      /// <summary>
      /// Gateway to the database, logging, cache, business core and shop manager used by every
      /// handler; it stays null after the parameterless constructor until Initialize assigns it.
      /// </summary>
      private InShopModuleInfrastructure infrastructure;

      /// <summary>
      /// Null means the switch has not been read yet; once the AppendTimestampToStaticFilesEnabled
      /// getter fills it, the value stays for the life of the process and is shared by every
      /// instance.
      /// </summary>
      private static bool? _AppendTimestampToStaticFilesEnabled = null;
      private ConcurrentDictionary<string, string> _templatePathCache = new ConcurrentDictionary<string, string>();
      private ConcurrentDictionary<string, bool> _templateDirExistsCache = new ConcurrentDictionary<string, bool>();
      private static ConcurrentDictionary<string, FileSystemWatcher> _pathWatchers = new ConcurrentDictionary<string, FileSystemWatcher>();
      /// <summary>
      /// Starts as true.
      /// </summary>
      private static Quaretix.InShop.Misc.Cache.LockBool _refreshTemplatePathCacheRequired = new Quaretix.InShop.Misc.Cache.LockBool(true);
      private static ConcurrentDictionary<string, bool> _standardTemplates = new ConcurrentDictionary<string, bool>();
      private static string[] catalogueIdents;
      private static string[] productsDetailIdents;
      private static bool? _DebugLayoutByDomain;


      private Hashtable _cfgTable = null;
      private Hashtable _cfgLangTable = null;
      private int _IDLangForCfgLangTable = 0;

      private int _DefaultTemplateSetID = 0;

      /// <summary>
      /// Leaves infrastructure null, so Initialize has to run before any handler that goes through
      /// it; MapPath alone falls back to the current HTTP context in that case.
      /// </summary>
      public LayoutModule()
      {
      }

      /// <summary>
      /// Konstruktor modulu pro novy pristup k spravci modulu 
      /// muze se pouzit i pro starsi moduly, ktere vyuzivaji konstruktor bez parametru
      /// </summary>
      /// <param name="infrastructure">Zakladni datova struktura modulu</param>
      /// <param name="request">Request objekt aktualniho cache deleguje se na vnitrni</param>
      public LayoutModule(InShopModuleInfrastructure infrastructure, HttpRequest request)
      {
         this.infrastructure = infrastructure;
      }

      /// <summary>
      /// Konstruktor modulu pro puvodni pristup
      /// </summary>
      /// <param name="dbEngine">Pristup k databazi</param>
      /// <param name="logObject">Logovani</param>
      /// <param name="cacheManager">Pristup ke cache</param>
      /// <param name="businessCore">Pristup k business vrstve</param>
      public LayoutModule(DBEngine dbEngine, LogObject logObject, CacheManager cacheManager, BusinessCore businessCore)
      {
         // Builds the infrastructure with no session and no shop manager, so members that use
         // BaseShopManager get a working instance only after Initialize replaces this object.
         infrastructure = new InShopModuleInfrastructure
         (
               dbEngine, logObject, cacheManager, businessCore, (System.Web.SessionState.HttpSessionState)null, (IBaseShopManager)null
         );
      }

      #region IInShopModule Members
      public string GetModuleName()
      {
         return "LayoutModule";
      }

      public string GetModuleDescription()
      {
         return "Operace se vzhledem prodejny";
      }

      public string GetAuthor()
      {
         return "Jan Novák & Petr Svoboda";
      }

      public string GetCompany()
      {
         return "Quaretix software a. s.";
      }

      public string GetCopyright()
      {
         return "Copyright ©2005 Quaretix software a. s.";
      }

      public int GetMajorVersion()
      {
         return 0;
      }

      public int GetMinorVersion()
      {
         return 1;
      }

      public string GetActivationKey()
      {
         return "1234567890";
      }

      /// <summary>
      /// Chooses the result by the lower-cased tag name: the active language's enabled currencies
      /// or the active profile's languages. Any other name gives null, and the parameters are
      /// passed along but not read.
      /// </summary>
      public IInShopCollection GetCollection(string tagName, InShopModuleParametersTable parameters)
      {
         switch (tagName.ToLower())
         {
            case "currencylist":
               return GetCurrencyList(parameters);
            case "languagelist":
               return GetLanguageList(parameters);
         }
         return null;
      }

      /// <summary>
      /// Returning true registers this module as a tag processor.
      /// </summary>
      public bool RegisterTagProcessor()
      {         
         return true;
      }


      /// <summary>
      /// Casts the active profile to Profile, so the business core must hold that concrete type
      /// here.
      /// </summary>
      private IInShopCollection GetLanguageList(InShopModuleParametersTable parameters)
      {
         return ((Profile)infrastructure.BusinessCore.ActiveProfile).ProfileLanguages;
      }

      private IInShopCollection GetCurrencyList(InShopModuleParametersTable parameters)
      {
         return infrastructure.BusinessCore.ActiveLanguage.EnabledCurrencies;
      }

      #endregion

      #region IInShopModuleTagProcessor Members

      /// <summary>
      /// Replaces whatever infrastructure a constructor stored and always reports success.
      /// </summary>
      public bool Initialize(InShopModuleInfrastructure infrastructure)
      {
         this.infrastructure = infrastructure;

         return true;
      }

      /// <summary>
      /// Builds a new descriptor list on each call. IncludeImage is marked as always precompilable,
      /// GetConfigValue, Config, GetText and PageLayout as not cacheable, and the rest as not
      /// precompilable. A name added here produces output only when ProcessTag has a matching
      /// lower-case case, or GetCollection does for the Collection-type tags.
      /// </summary>
      public List<InShopModuleTagInfo> GetSupportedTags()
      {
         List<InShopModuleTagInfo> collection = new List<InShopModuleTagInfo>();

         // Each parameter descriptor carries a name, a description, a default value and a final
         // flag; the four parameters here get "" or 0 as defaults.
         InShopModuleTagInfo tag = new InShopModuleTagInfo("IncludeImage", "Začlení do šablony obrázek na základě identifikátoru, skinu a jazyka.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.Always);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("ImageIdentifier", "Identifikátor obrázku.", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Alt", "Alternativni popis.", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Height", "Výška obrázku.", 0, false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Width", "Šířka obrázku.", 0, false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetImageUrl", "Vrátí URL obrázku na základě identifikátoru, skinu a jazyka.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("ImageIdentifier", "Identifikátor obrázku.", "", false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("IncludeButton", "Začlení do šablony tlačítko (obrázek) na základě identifikátoru, skinu a jazyka.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("ImageIdentifier", "Identifikátor tlačítka (obrázku).", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Alt", "Alternativni popis.", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Action", "Identifikátor požadované akce.", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Src", "Explicitne zadana cesta k obrazku.", "", false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("IncludeLinkedImage", "Začlení do šablony obrázek, ktery slouzi jako odkaz.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("ImageIdentifier", "Identifikátor obrázku.", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("AltImageIdentifier", "Identifikátor alternativního obrázku.", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Alt", "Alternativni popis.", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Height", "Výška obrázku.", 0, false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Width", "Šířka obrázku.", 0, false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("LanguageSelect", "Zobrazi prepinac jazyku.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         // ShowMode and ItemMode are the only parameters in this list whose final flag is true,
         // with "link" and "code" as their defaults.
         tag.TagParameters.Add(new InShopModuleTagInfoParam("ShowMode", "Zpusob zobrazeni seznamu (Odkazy, rozbalovací seznam, radiová tlačítka).", "link", true));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("ItemMode", 
                                                      "Zpusob zobrazeni prvků (Kód jazyka;Název jazyka;Obrázek (vlajka);Obrázek a kód jazyka;Obrázek a název jazyka).", 
                                                      "code", 
                                                      true));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("CurrencySelect", "Zobrazi prepinac meny.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetCurrency", "Zobrazi aktualni menu.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetLanguage", "Zobrazi aktualni jazyk.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetItemsCount", "Zobrazi celkovy pocet prvku aktualni kolekce.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetUsedQuery", "Zobrazi dotaz pouzity  pro vyber kolekce.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetCollectionTime", "Zobrazi cas otevirani kolekce.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetItemIndex", "Zobrazi index aktualne zobrazeneho prvku kolekce.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("IsFirstItemIndex", "Vraci true/false, zda se jedna o 1. index aktualne zobrazeneho prvku kolekce.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("IsLastItemIndex", "Vraci true/false, zda se jedna o posledni index aktualne zobrazeneho prvku kolekce.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetItemIndexOnPage", "Zobrazi index aktualne zobrazeneho prvku kolekce na strance.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("IsFirstItemIndexOnPage", "Vraci true/false, zda se jedna o 1. index aktualni stranky aktualne zobrazeneho prvku kolekce.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("IsLastItemIndexOnPage", "Vraci true/false, zda se jedna o posledni index aktualni stranky aktualne zobrazeneho prvku kolekce.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetPageSize", "Zobrazi strankovani kolekce.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetPageCount", "Zobrazi pocet stranek pro zobrazenou kolekce.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetSchema", "Vrátí schéma.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetConfigValue", "Vrati hodnotu konfiguracniho parametru.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotCacheable);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Config", "Jmeno konfiguracniho parametru.", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Property", "Jmeno vlastnosti parametru.", "", false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("Config", "Vrati hodnotu konfiguracniho parametru (zkratka pro GetConfigValue).",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotCacheable);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Name", "Jmeno konfiguracniho parametru a jeho vlastnosti oddelene teckou.", "", false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetWebConfig", "Vrati hodnotu konfiguracniho parametru.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Config", "Jmeno konfiguracniho parametru.", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Property", "Jmeno vlastnosti parametru.", "", false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetText", "Vrati jazykovou mutaci textu.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotCacheable);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("TextID", "Identifikator textu.", "", false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetTemplateParameter", "Vrati hodnotu parametru pouziteho v tagu CallTemplate.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Parameter", "Nazev parametru.", "", false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("ErrorMessages", "Zobrazi jazykove zavisly textovy popis posledni chyby.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Property", "Typ chyby.", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Message", "Pridavny zobrazovany text.", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("Exception", "Explicitne zadana kontrolovana vyjimka.", "", false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("Head", "Upravi atributy (title, meta, link, style) v tagu <HEAD> v hlavnim layoutu.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("DefineBlock", "Definuje  blok HTML kodu, ktery je pak v sablone zobrazen InsertBlock",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("BlockName", "Jmeno bloku kodu", "", false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("InsertBlock", "Vlozi  blok HTML kodu, ktery je predtim v sablone definovan DefineBlock",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("BlockName", "Jmeno bloku kodu", "", false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("IncludeInBlock", "Doplni blok o HTML kod. Blok muze byt tagem InsertBlock vlozen pred nebo i po tagu IncludeInBlock",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         tag.TagParameters.Add(new InShopModuleTagInfoParam("BlockName", "Jmeno bloku kodu", "", false));
         tag.TagParameters.Add(new InShopModuleTagInfoParam("AtStart", "Vlozit na zacatek", "", false));
         collection.Add(tag);

         tag = new InShopModuleTagInfo("PageLayout", "Zobrazi aktualne zvolene rozlozeni stranky.",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotCacheable);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("GetDomainConditions", "Vrací informace o restrikcích vázaných s názvem domény",
            InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         // These two tags are declared as collections, so their data comes from GetCollection
         // rather than from ProcessTag.
         tag = new InShopModuleTagInfo("CurrencyList", "Seznam dostupných měn pro jazyk", InShopModuleTagType.Collection,
            InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("LanguageList", "Seznam dostupných jazyků", InShopModuleTagType.Collection,
            InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         tag = new InShopModuleTagInfo("ColumnEnabled", "Vrací zdali je sloupec povolen", InShopModuleTagType.NotSpecified, InShopModulePrecompilableType.NotPossible);
         collection.Add(tag);

         return collection;
      }

      /// <summary>
      /// Overload used when a tag sits inside a parent: it answers only error messages, currency
      /// and language with the parent identity, image URLs and the index and paging tags. Every
      /// other name returns null, even ones the other overload handles.
      /// </summary>
      public object ProcessTag(string parentIdentity, string tagName, InShopModuleParametersTable parameters)
      {                  
         switch (tagName.ToLower())
         {
            case "errormessages":
               return GetErrorMessage(parameters);
            case "getcurrency":
               return GetCurrency(parentIdentity, parameters);
            case "getlanguage":
               return GetLanguage(parentIdentity, parameters);
            case "getimageurl":
               return GetImageUrl(parameters);
            case "getitemindex":
               return GetItemIndex();
            case "isfirstitemindex":
               return GetIsFirstItemIndex();
            case "islastitemindex":
               return GetIsLastItemIndex();
            case "isfirstitemindexonpage":
               return GetIsFirstItemIndexOnPage();
            case "islastitemindexonpage":
               return GetIsLastItemIndexOnPage();
            case "getitemindexonpage":
               return GetItemIndexOnPage();
            case "getpageindex":
               return GetPageIndex();
            case "getpagesize":
               return GetPageSize();
            case "getpagecount":
               return GetPageCount();
            default:
               return null;
         }
      }

      /// <summary>
      /// Overload for tags without a parent; name matching is case-insensitive because of ToLower,
      /// and an unknown name returns null rather than throwing.
      /// </summary>
      public object ProcessTag(string tagName, InShopModuleParametersTable parameters)
      {
         switch (tagName.ToLower())
         {
            case "includeimage":
            case "includebutton":
            case "includelinkedimage":
               // The three image tags share one handler and differ only in which parameters the
               // template supplies.
               return IncludeImage(parameters);
            case "languageselect":
               return GetLanguageSelect(parameters);
            case "getimageurl":
               return GetImageUrl(parameters);
            case "currencyselect":
               return GetCurrencySelect();
            case "getitemscount":
               return GetItemsCount();
            case "getusedquery":
               return GetUsedQuery();
            case "getcollectiontime":
               return GetCollectionTime();
            case "getitemindex":
               return GetItemIndex();
            case "isfirstitemindex":
               return GetIsFirstItemIndex();
            case "islastitemindex":
               return GetIsLastItemIndex();
            case "isfirstitemindexonpage":
               return GetIsFirstItemIndexOnPage();
            case "islastitemindexonpage":
               return GetIsLastItemIndexOnPage();
            case "getitemindexonpage":
               return GetItemIndexOnPage();
            case "getpageindex":
               return GetPageIndex();
            case "getpagesize":
               return GetPageSize();
            case "getpagecount":
               return GetPageCount();
            case "getconfigvalue":
               return GetConfigValue(parameters);
            case "config":
               return GetConfigValue2(parameters);
            case "getwebconfig":
               return GetWebConfig(parameters);
            case "gettext":
               return GetText(parameters);
            case "errormessages":
               return GetErrorMessage(parameters);
            case "head":
               return GetHtmlHead(parameters);
            case "defineblock":
               return DefineBlock(parameters);
            case "insertblock":
               return InsertBlock(parameters);
            case "includeinblock":
               return IncludeInBlock(parameters);
            case "getcurrency":
               // With no parent, an empty identity is passed so the currency and language handlers
               // use their default lookup.
               return GetCurrency(string.Empty, parameters);
            case "getlanguage":
               return GetLanguage(string.Empty, parameters);
            case "pagelayout":
               return GetPageLayout(parameters);
            case "getdomainconditions":
               return GetDomainConditions(parameters);
            case "getschema":
               return GetSchema(parameters);
            case "gettemplateparameter":
               return GetTemplateParameter(parameters);
            case "columnenabled":
               return ColumnEnabled(parameters);
            default:
               return null;
         }
      }


      /// <summary>
      /// Reads one property from the active skin's schema, with "Name" as the default property
      /// name. String results are trimmed, so trailing spaces in stored values never reach the
      /// page; any other type is returned as it is.
      /// </summary>
      public object GetSchema(InShopModuleParametersTable parameters)
      {
         string strProperty = (string) parameters.GetValue("Property", typeof (string), "Name");

         Schema schema = (((Skin) infrastructure.BaseShopManager.BusinessCore.ActiveSkin).Schema);
         object result = schema.GetValue(strProperty);
         if (result is string) return result.ToString().Trim();
         return result;
      }


      /// <summary>
      /// Returns a parameter that a CallTemplate tag stored in the page cache under
      /// "CallTemplateParameters". The lookup key is lower-cased, so the stored keys must be
      /// lower-case. The default name is "0", and null comes back when the attributes are not
      /// cached.
      /// </summary>
      public object GetTemplateParameter(InShopModuleParametersTable parameters)
      {
         string strParameter = (string) parameters.GetValue("Parameter", typeof (string), "0");
         var attributes = infrastructure.BaseShopManager.LoadDataFromPageCache("CallTemplateParameters") as System.Web.UI.AttributeCollection;
         if (attributes != null)
         {
            if (strParameter != null)
            {
               var value = attributes[strParameter.ToLower()];
               // When a tag caching context is active, each read is reported to it along with the
               // value, so cached output can be tied to the template parameter it used.
               if (infrastructure.BaseShopManager.TagCachingContext != null)
                  infrastructure.BaseShopManager.TagCachingContext.ReadVariable(strParameter, value, EnumVariableTypeForCachingContext.InlineTemplateParameter);

               return value;
            }
         }
         else
         {
            return null;
         }
         return null;
      }

      /// <summary>
      /// Reads the start conditions that the restriction module put in the page cache. Returns null
      /// if they are missing, a boxed int or null for "level" and "langid", and a string for any
      /// other property name.
      /// </summary>
      public object GetDomainConditions(InShopModuleParametersTable parameters)
      {
         //primarni restrikcni parametry hledani (probiha v modulu RestrictionModule)
         //pro vyhledani levelu domeny, jazyka atp.
         object result = null;
         InShopModuleParametersTable Start = infrastructure.BaseShopManager.LoadDataFromPageCache("STARTCONDITIONS") as InShopModuleParametersTable;
         if (Start != null)
         {
            string strProperty = (string) parameters.GetValue ("Property", typeof (string), "");
            switch (strProperty.ToLower())
            {
               case "level":
               case "langid":
                  // int.MinValue marks a missing entry and is turned into null. A stored value of
                  // exactly int.MinValue would also come back as null.
                  int ret = (int) Start.GetValue(strProperty, typeof (int), int.MinValue);
                  result = (ret == int.MinValue) ? null : (object) ret;
                  break;
               default:
                  // An empty or unknown property name falls here and gives an empty string by
                  // default.
                  result = Start.GetValue(strProperty, typeof (string), string.Empty);
                  break;
            }
         }

         return result;
      }

      #endregion

      #region IInShopModuleCollectionProcessor Members

      /// <summary>
      /// This overload, which takes an identity, serves no collections and always returns null.
      /// </summary>
      public IInShopCollection GetCollection(string tagName, string Identity, InShopModuleParametersTable parameters)
      {
         return null;
      }


      /// <summary>
      /// Builds an ImageInfo from whichever source the parameters supply first, then adds the
      /// timestamp. If a lookup throws, the image keeps the value it had before that call, so an
      /// empty ImageInfo is returned rather than null.
      /// </summary>
      private ImageInfo IncludeImage(InShopModuleParametersTable parameters)
      {
         ImageInfo image = new ImageInfo();

         try
         {
            // A missing "inheritance" parameter defaults to "none". This TryParse overload is
            // case-sensitive, so any text that does not exactly match an EnumImageInheritance
            // member falls back to NONE.
            string inheritanceText = (string) parameters.GetValue("inheritance", typeof (string), "none");
            EnumImageInheritance inheritance;
            if(!Enum.TryParse<EnumImageInheritance>(inheritanceText, out inheritance))
               inheritance = EnumImageInheritance.NONE;
                
            // The alternative image is used only when AltImageIdentifier is set and UseAlt is
            // true; a missing UseAlt counts as false, so ImageIdentifier is used instead.
            if (parameters.IsDefined("AltImageIdentifier", string.Empty) && ((bool)parameters.GetValue("UseAlt", typeof(bool), false)))
            {
               image = GetImageInfo(parameters["AltImageIdentifier"].ToString(), inheritance);
            }
            else if (parameters.IsDefined("ImageIdentifier", string.Empty))
            {
               image = GetImageInfo(parameters["ImageIdentifier"].ToString(), inheritance);
            }
            else
            {
               string url;

               // Src wins over ImageUrl when both are given; if neither is set, the image stays
               // empty.
               if (parameters.IsDefined("Src", string.Empty))
               {
                  url = Convert.ToString (parameters ["Src"]);

                  if (!url.StartsWith ("http://") && !url.StartsWith("https://")) url = UrlPath.MakeVirtualPathAppAbsolute (url);

                  image.Path = url;
               }
               else if (parameters.IsDefined("ImageUrl", string.Empty))
               {
                  url = Convert.ToString (parameters ["ImageUrl"]);

                  if (!url.StartsWith ("http://") && !url.StartsWith("https://")) url = UrlPath.MakeVirtualPathAppAbsolute (url);

                  image.Path = url;
               }
            }

            // This runs after every branch, so identifier-based and Src or ImageUrl paths are
            // treated alike, and an empty path skips the file lookup.
            if (!string.IsNullOrEmpty(image.Path) && AppendTimestampToStaticFilesEnabled)
            {
               // we want to append to relative URLs only
               if (!image.Path.StartsWith("http://") && !image.Path.StartsWith("https://"))
               {
                  image.Path = AppendTimestampToStaticFiles(image.Path);
               }
            }
         }
         catch (EdbItmNotExists)
         {
            //ok - image don't have to exists
         }
         catch (Exception err)
         {
            // Unexpected errors are stored as the shop's last error instead of being thrown, so
            // the template still renders with whatever image was built.
            infrastructure.BaseShopManager.SetLastError(err);
         }

         return image;
      }

      /// <summary>
      /// Reads "StaticContent.AppendTimestamp" from web configuration, defaulting to false, only on
      /// the first call. Later changes to that setting are not seen while the process runs.
      /// </summary>
      public bool AppendTimestampToStaticFilesEnabled
      {
         get
         {
            if (!_AppendTimestampToStaticFilesEnabled.HasValue)
            {
               _AppendTimestampToStaticFilesEnabled = 
                  getWebConfigValue("StaticContent.AppendTimestamp", false);
            }

            return _AppendTimestampToStaticFilesEnabled.Value;
         }
      }

      /// <summary>
      /// Turns a virtual path into a physical one, preferring the page's server object and then the
      /// shop manager's. Without infrastructure it uses the current HTTP context, and it throws
      /// ArgumentNullException when no server object can be found.
      /// </summary>
      private string MapPath(string MapPath)
      {
         if (infrastructure != null)
         {
            if (infrastructure.BaseShopManager.Page != null)
               return infrastructure.BaseShopManager.Page.Server.MapPath(MapPath);

            if (infrastructure.BaseShopManager.Server != null)
               return infrastructure.BaseShopManager.Server.MapPath(MapPath);

            throw new ArgumentNullException("Server");
         }
         else
         {
            if (HttpContext.Current != null)
            {
               return HttpContext.Current.Server.MapPath(MapPath);
            }
         }
         throw new ArgumentNullException("Server");
      }

      /// <summary>
      /// Adds a "timestamp" query parameter set to the file's last write time, formatted as a
      /// 14-digit string (yyyyMMddhhmmss). A new write time gives a different URL.
      /// </summary>
      private string AppendTimestampToStaticFiles(string path)
      {
         string retVal = path;
         try
         {
            // A missing file leaves the path unchanged, and so does any exception here, including
            // a MapPath failure, because the catch block ignores everything.
            string absPath = MapPath(path);
            if (System.IO.File.Exists(absPath))
            {
               DateTime mTime = System.IO.File.GetLastWriteTime(absPath);
               retVal = UrlPath.SetUrlParameter(retVal, "timestamp", mTime.ToString("yyyyMMddhhmmss"));
            }
         }
         catch (Exception)
         {
         }
         return retVal;
      }

      /// <summary>
      /// Shortcut that resolves an identifier with no inheritance.
      /// </summary>
      private ImageInfo GetImageInfo(string strImageIdent)
      {
         return GetImageInfo(strImageIdent, EnumImageInheritance.NONE);
      }

      /// <summary>
      /// Returns only the path, so an image that cannot be resolved gives null or empty rather than
      /// an error.
      /// </summary>
      private string GetImageUrl(InShopModuleParametersTable parameters)
      {
         return IncludeImage(parameters).Path;
      }

      /// <summary>
      /// Works only in server mode and with a shop manager. Reads the "ActiveSchemaVariant" string
      /// from the session and looks it up in the active skin's schema; every other case gives null.
      /// </summary>
      public SchemaVariant getSessionSchemaVariant()
      {
         if (Core.ServerMode)
         {
            if (infrastructure != null && infrastructure.BaseShopManager != null)
            {
               var value = infrastructure.BaseShopManager.LoadDataFromSession("ActiveSchemaVariant");
               if (value != null && value is string)
               {
                  string strVariant = (string) value;

                  Schema schema = (((Skin)infrastructure.BaseShopManager.BusinessCore.ActiveSkin).Schema);

                  if (schema != null)
                  {
                     SchemaVariant schemaVariant = null;

                     // $$working is virtual name for working variant
                     // Test Mode allow to edit and view the work variant.
                     if (strVariant == "$$working")
                     {
                        // "$$working" selects the schema's working variant; any other name is
                        // looked up among the saved variants, and that lookup may return null.
                        schemaVariant = schema.WorkingVariant;
                     }
                     else
                        // in all other cases we have physical variants
                        schemaVariant = schema.GetSchemaVariant(SchemaVariantUsage.SAVED, strVariant);

                     return schemaVariant;
                  }
               }
            }

         }

         return null;
      }

      /// <summary>
      /// Returns the session's "ActiveTemplateSetVariant" string in server mode. A missing value, a
      /// value of another type, or client mode gives null.
      /// </summary>
      public string getSessionTemplateSetVariant()
      {
         if (Core.ServerMode)
         {
            if (infrastructure != null && infrastructure.BaseShopManager != null)
            {
               var value = infrastructure.BaseShopManager.LoadDataFromSession("ActiveTemplateSetVariant");
               if (value != null && value is string)
               {
                  return (string)value;

               }
            }
         }

         return null;
      }

      /// <summary>
      /// In server mode the schema-variant image wins. Next comes GetImageInfoEx with a "srv_"
      /// prefix, and then the plain identifier. For example, "logo" with no session variant tries
      /// "srv_logo" and then "logo". Outside server mode only the plain identifier is tried.
      /// </summary>
      private ImageInfo GetImageInfo(string strImageIdent, EnumImageInheritance inheritance)
      {
         bool ServerMode = Core.ServerMode;
         ImageInfo result = new ImageInfo();
         if (ServerMode)
         {
            //volam napred zastupce imgident
            SchemaVariant schemaVariant = getSessionSchemaVariant();
            if (schemaVariant != null)
            {
               SchemaAttribute attr = schemaVariant.GetSchemaAttribute(SchemaAttributeUsage.IMAGE, strImageIdent);
               if (attr != null)
               {
                  // The path is built from the schema directory and the attribute value under the
                  // fixed schemata images folder, without a file-existence check.
                  result.Path = "/inshop/layout/schemata/" + schemaVariant.Schema.Directory + "/images/" + attr.Value;
               }
            }

            if(result.IsEmpty)
               result = GetImageInfoEx("srv_" + strImageIdent, inheritance);
         }
         else result = new ImageInfo();

         // This runs both outside server mode and when every server-mode attempt left the result
         // empty.
         if(!ServerMode || result.IsEmpty)
            result = GetImageInfoEx(strImageIdent, inheritance);

         return result;
      }
      #endregion
   }
}
