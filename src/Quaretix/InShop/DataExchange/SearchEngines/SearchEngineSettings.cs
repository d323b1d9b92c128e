/*
 * Builds search-engine and price-comparison feed files from lists of feed settings. ReadConfig
 * fills Items from the user ses.xml and, unless that file's inherit attribute turns it off, from
 * the built-in ses.xml. ExportXml then runs ExportXmlForEngine for each item. For each item, that
 * method sets language, currency, countries and level on the shared BusinessCore, streams an
 * intermediate XML file from a data collection, and runs the item's XSLT into a .tmp file that
 * then replaces the output file. Intermediate files are reused between items through
 * _ExportedFiles, and stored procedures read and record when the feeds were last generated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Xsl;
using System.Data.SqlClient;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Modules;
using System.Web;
using Quaretix.InShop.Misc.General;
using System.Web.Configuration;
using Quaretix.InShop.Misc.Configuration;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
  /// <summary>
  /// One instance covers one configuration folder and one output folder; Items and _ExportedFiles
  /// build up over its lifetime.
  /// </summary>
  public class SearchEngineSettings
  {
    /// <summary>
    /// Items whose intermediate XML was fully written by this instance. IsFileGenerated searches it
    /// so that a later item with the same export schema and context reuses that temp file instead
    /// of querying the shop again.
    /// </summary>
    public List<SettingItem> _ExportedFiles = new List<SettingItem>();

    /// <summary>
    /// Stays null until XmlCachingEnabled first reads the app setting; after that the value is kept
    /// for the object's lifetime.
    /// </summary>
    private bool? _xmlCachingEnabled = null;
    private string _outputdir;
    private string _ConfigDir;
    private string _userConfigDir;
    private string _BuiltConfigFile;
    private string _UserConfigFile;
    private Exception _LastException;
    /// <summary>
    /// True when the output folder is not the robots folder itself; ReadConfig then adds one more
    /// parent step to output paths that start with "..".
    /// </summary>
    private bool _isSubdirUsed = false;
    /// <summary>
    /// Filled by ReadConfig, user file first. ItemExists keeps only the first item with a given
    /// name, so user entries take precedence over built-in ones of the same name.
    /// </summary>
    private List<SettingItem> _Items = new List<SettingItem>();
    /// <summary>
    /// When true, ExportXmlForEngine limits a BasicCollection to 10 entries.
    /// </summary>
    private bool _isTest = false;
    /// <summary>
    /// Defaults to true. The user file's inherit attribute can set it to false, which also clears
    /// Items and makes ExportXml skip the built-in file.
    /// </summary>
    private bool _Inherit = true;

    public SearchEngineSettings(string ConfigDir, string OutputDir)
    {
      _ConfigDir = ConfigDir;
      _outputdir = OutputDir;
      if (!_outputdir.ToLower().EndsWith("robots") && !_outputdir.ToLower().EndsWith(@"robots\"))
      {
        _isSubdirUsed = true;
        if (!Directory.Exists(_outputdir)) Directory.CreateDirectory(_outputdir);
      }
      _BuiltConfigFile = Path.Combine(ConfigDir, @"ses.xml");
      _userConfigDir = Path.Combine(ConfigDir, "user");
      _UserConfigFile = Path.Combine(_userConfigDir, @"ses.xml");
    }

    /// <summary>
    /// Specifikuje, jestli je vÃ½slednÃ½ XML soubor ukÃ¡zen v cache skriptÅ¯, 
    /// nebo musÃ­ bÃ½t vydÄ›lÃ¡n novÃ½ vÅ¾dy pÅ™i naÄÃ­tÃ¡nÃ­ daty.
    /// </summary>
    public bool XmlCachingEnabled
    {
      get
      {
        // The app setting is read only on the first access, not on every feed.
        if (!_xmlCachingEnabled.HasValue) _xmlCachingEnabled = readXmlCachingEnabled();
        return _xmlCachingEnabled.Value;
      }
    }

    public string OutputDir
    {
      get { return _outputdir; }
    }
    public string ConfigDir
    {
      get { return _ConfigDir; }
    }
    public string UserConfigDir
    {
      get { return _userConfigDir; }
    }

    public string BuiltConfigFile
    {
      get { return _BuiltConfigFile; }
    }
    public string UserConfigFile
    {
      get { return _UserConfigFile; }
    }


    public List<SettingItem> Items
    {
      get { return _Items; }
    }

    /// <summary>
    /// Asks a stored procedure whether feed data changed since the last recorded generation. A
    /// DBNull result counts as no change, so a non-forced export then does nothing; other values go
    /// through Convert.ToBoolean, where for example 1 gives true.
    /// </summary>
    private bool IsChangeXmlData(BusinessCore core)
    {
      bool ret = false;
      object obj = core.DBEngineMod.ExecuteScalar(System.Data.CommandType.StoredProcedure, "sp_Robots_IsChangeXmlData", null);
      if (obj != DBNull.Value)
      {
        ret = Convert.ToBoolean(obj);
      }
      return ret;
    }

    #region Xml Caching

    /// <summary>
    /// The raw app setting value goes to StaticFunctions.ConvertToBool with false as the fallback
    /// argument.
    /// </summary>
    private bool readXmlCachingEnabled()
    {
      object objEnabled = WebConfigurationManager.AppSettings["XmlExport.Caching.Enabled"];
      return StaticFunctions.ConvertToBool(objEnabled, false);
    }

    /// <summary>
    /// Builds the SHOP element as a DOM node and appends it under the document element, so data
    /// must already have a root element. Unlike GenerateShopDataEx, its fallback ID is
    /// core.TargetWebAppDomain.
    /// </summary>
    private void GenerateShopData(XmlDocument data, BusinessCore core, DateTime Created, string Domain)
    {
      XmlNode node = data.CreateElement("SHOP");
      XmlNode sub = data.CreateElement("ID");
      if (String.IsNullOrEmpty(Domain))
        sub.InnerText = core.TargetWebAppDomain;
      else
        sub.InnerText = Domain;

      node.AppendChild(sub);
      sub = data.CreateElement("GENERATED");
      // Eight digits with year, month and day, and no time part.
      sub.InnerText = Created.ToString("yyyyMMdd");
      node.AppendChild(sub);
      sub = data.CreateElement("LANGUAGE");
      sub.InnerText = core.ActiveLanguage.UniqueID;
      node.AppendChild(sub);
      sub = data.CreateElement("CURRENCY");
      sub.InnerText = core.PriceModule.ActiveCurrency.UniqueID;
      node.AppendChild(sub);
      sub = data.CreateElement("CURRENCY_MARK");
      sub.InnerText = core.PriceModule.ActiveCurrency.Symbol;
      node.AppendChild(sub);

      data.DocumentElement.AppendChild(node);
    }

    /// <summary>
    /// Writes a SETTINGS element with the item's null-price flag and the shared XmlFeedSettings
    /// values, for the XSLT to read. Boolean values are written through ToString, so they appear as
    /// "True" or "False". Each delivery mapping list is written only when its matching enabled flag
    /// is true.
    /// </summary>
    private void GenerateSettingsTag(XmlTextWriter writer, SettingItem item, BusinessCore core)
    {
      writer.WriteStartElement("SETTINGS");
      writer.WriteElementString("SHOWWITHNULLPRICE", item.ShowWithNullPrice.ToString());
      writer.WriteElementString("ZBOZICZPAYCLICKVALUE", core.XmlFeedSettings.ZboziczPayClickValue);
      writer.WriteElementString("HEUREKACZPAYCLICKVALUE", core.XmlFeedSettings.HeurekaczPayClickValue);
      writer.WriteElementString("HEUREKACZPARAMETERSENABLED", core.XmlFeedSettings.HeurekaczParametersEnabled.ToString());
      writer.WriteElementString("ZBOZICZPARAMETERSENABLED", core.XmlFeedSettings.ZboziczParametersEnabled.ToString());
      writer.WriteElementString("ZBOZICZDELIVERIESENABLED", core.XmlFeedSettings.ZboziczDeliveriesEnabled.ToString());
      
      if (core.XmlFeedSettings.ZboziczDeliveriesEnabled)
      {
        WriteDeliveryMappings(writer, "ZBOZICZDELIVERIESMAPPING", core.XmlFeedSettings.ZboziczDeliveryMapping);
      }
      writer.WriteElementString("HEUREKACZDELIVERIESENABLED", core.XmlFeedSettings.HeurekaczDeliveriesEnabled.ToString());
      if (core.XmlFeedSettings.HeurekaczDeliveriesEnabled)
      {
        WriteDeliveryMappings(writer, "HEUREKACZDELIVERIESMAPPING", core.XmlFeedSettings.HeurekaczDeliveryMapping);
      }
      writer.WriteEndElement();
      // The raw line breaks only make the temp file readable; the XmlTextWriter is not set to
      // indent.
      writer.WriteRaw("\r\n");
    }

    /// <summary>
    /// Each mapping becomes a MAPPING element holding INSHOPID and EXTERNALID. An empty list still
    /// writes the empty wrapper element.
    /// </summary>
    private static void WriteDeliveryMappings(XmlTextWriter writer, string elementName, List<XmlFeedSettings.DeliveryMapping> mappings)
    {
      writer.WriteRaw("\r\n");
      writer.WriteStartElement(elementName);
      writer.WriteRaw("\r\n");
      foreach (XmlFeedSettings.DeliveryMapping map in mappings)
      {
        writer.WriteStartElement("MAPPING");
        writer.WriteElementString("INSHOPID", map.InshopID);
        writer.WriteElementString("EXTERNALID", map.ExternalID);
        writer.WriteEndElement();
        writer.WriteRaw("\r\n");
      }
      writer.WriteEndElement();
      writer.WriteRaw("\r\n");
    }

    /// <summary>
    /// Streaming form of the SHOP block that ExportXmlForEngine uses. It reads language and
    /// currency from core at the moment of the call, so these must already be set for the item. A
    /// non-empty item domain takes precedence over core.WebAppDomain.
    /// </summary>
    private void GenerateShopDataEx(XmlTextWriter writer, BusinessCore core, DateTime Created, string Domain)
    {
      writer.WriteRaw("\r\n");
      writer.WriteStartElement("SHOP");

      if (String.IsNullOrEmpty(Domain)) writer.WriteElementString("ID", core.WebAppDomain); else writer.WriteElementString("ID", Domain);
      writer.WriteElementString("GENERATED", Created.ToString("yyyyMMdd"));
      writer.WriteElementString("LANGUAGE", core.ActiveLanguage.UniqueID);
      writer.WriteElementString("CURRENCY", core.PriceModule.ActiveCurrency.UniqueID);
      writer.WriteElementString("CURRENCY_MARK", core.PriceModule.ActiveCurrency.Symbol);

      writer.WriteEndElement();
      writer.WriteRaw("\r\n");
    }



    #endregion

    /// <summary>
    /// Stores the run's start time through a stored procedure, and IsChangeXmlData compares against
    /// the stored value on the next run.
    /// </summary>
    private void WriteChangeXmlData(BusinessCore core, DateTime dtm)
    {
      SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@date", dtm) };
      core.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.StoredProcedure, "sp_Robots_WriteLastGenerateXmlData", parameters);
    }

    private bool ItemExists(SettingItem item)
    {
      foreach (SettingItem cItm in Items)
      {
        // The comparison ignores case, so "Feed" and "feed" count as the same name.
        if (String.Compare(cItm.Name, item.Name, true) == 0) return true;
      }
      return false;
    }

    /// <summary>
    /// Export only when the data changed, with no filter.
    /// </summary>
    public EnumFinishState ExportXml(BusinessCore core)
    {
      return ExportXml(core, false);
    }

    /// <summary>
    /// Passing Force as true exports even when IsChangeXmlData reports no change.
    /// </summary>
    public EnumFinishState ExportXml(BusinessCore core, bool Force)
    {
      return ExportXml(core, null, Force, null);
    }



    /// <summary>
    /// Returns efsFailure if a config file fails to load or any selected item ends in a state other
    /// than efsOK or efsSkipped; otherwise it returns efsOK. Filter is matched as a case-sensitive
    /// substring: with Filter "level,feedproduct", the types "level", "feedproduct" and also
    /// "product" are exported, while "levelwithfilters" is not.
    /// </summary>
    public EnumFinishState ExportXml(BusinessCore core, IFriendlyFilterTranslator friendlyFilterTranslator, bool Force, string Filter)
    {
      // Without Force and with no data change, nothing is read or written and the result is still
      // efsOK.
      if (Force || IsChangeXmlData(core))
      {
        // One timestamp is shared by every item's GENERATED element and by the recorded generation
        // time.
        DateTime Created = DateTime.Now;
        // The user file is read first so that its items win on duplicate names and its inherit
        // attribute is known before the built-in file is considered.
        if (!ReadConfig(core, UserConfigFile, true)) return EnumFinishState.efsFailure;
        if (Inherit)
        {
          if (!ReadConfig(core, BuiltConfigFile, false)) return EnumFinishState.efsFailure;
        }

        foreach (SettingItem item in Items)
        {
          if (String.IsNullOrEmpty(Filter) || Filter.Contains(item.Type))
          {
            EnumFinishState state = ExportXmlForEngine(core, friendlyFilterTranslator, item, Created);
            // The first failing item stops the loop before WriteChangeXmlData, so the next
            // non-forced run sees the data as changed again.
            if (state != EnumFinishState.efsOK && state != EnumFinishState.efsSkipped) return EnumFinishState.efsFailure;
          }
        }

        // Only an unfiltered run records the generation time, because a filtered run does not
        // refresh every feed.
        if (String.IsNullOrEmpty(Filter))
          WriteChangeXmlData(core, Created);
      }
      return EnumFinishState.efsOK;
    }



    public Exception LastException
    {
      get { return _LastException; }
    }

    public string LastExceptionMessage
    {
      get
      {
        // Returns the message and stack trace joined by a line break, or an empty string when no
        // export has failed.
        return (_LastException == null) ? String.Empty : _LastException.Message + "\r\n" + _LastException.StackTrace;
      }
    }

    /// <summary>
    /// Returns the first already-exported item that shares this item's export schema and context,
    /// or null.
    /// </summary>
    private SettingItem IsFileGenerated(SettingItem gItem)
    {
      foreach (SettingItem item in _ExportedFiles)
      {
        if (gItem.IsSameExportSchemaAndContext(item)) return item;
      }
      return null;
    }

    /// <summary>
    /// Returns efsOK after the output file is replaced, efsSkipped for the skip cases, and efsError
    /// when any exception reaches the outer catch, which stores it in LastException. It leaves
    /// language, currency, feed mode and the SEO domain set on core for the next item. It also
    /// writes the resolved language, currency and level codes back into item.
    /// </summary>
    public EnumFinishState ExportXmlForEngine(BusinessCore core, IFriendlyFilterTranslator friendlyFilterTranslator, SettingItem item, DateTime Created)
    {
      EnumFinishState ret = EnumFinishState.efsError;

      try
      {
        // Applied before the lookups below; after them feed mode is switched on for every item.
        core.XmlFeedMode = item.FeedMode;

        // This check runs before the language, currency and country changes on core.
        if (item.SkipOutputFileIfExists && File.Exists(item.OutputFile))
        {
          return EnumFinishState.efsSkipped;
        }
 

        if (!String.IsNullOrEmpty(item.LangCode))
        {
          try
          {
            // If the lookup throws and SkipOnLanguageMissing is false, ActiveLanguage keeps the
            // value it had before this item.
            core.ActiveLanguage = core.GetLanguageByExtID(item.LangCode);
            // A language that resolves but is not among the profile's languages is kept when
            // SkipOnLanguageMissing is false.
            if ((core.ActiveLanguage == null || (core.ActiveProfile as Quaretix.InShop.LayoutModule.Profile).ProfileLanguages.FindBylanguage(core.ActiveLanguage.IDLanguage) == null) && item.SkipOnLanguageMissing) return EnumFinishState.efsSkipped;
          }
          catch
          {
            if (item.SkipOnLanguageMissing) return EnumFinishState.efsSkipped;
          }
        }
        else
          core.ActiveLanguage = (core.ActiveProfile as Quaretix.InShop.LayoutModule.Profile).DefaultLanguage;

        // Fallback order: the profile's default language first, then core.GetDefaultLanguage.
        if (core.ActiveLanguage == null)
        {
          core.ActiveLanguage = (core.ActiveProfile as Quaretix.InShop.LayoutModule.Profile).DefaultLanguage;
          if (core.ActiveLanguage == null) core.ActiveLanguage = core.GetDefaultLanguage();
        }

        item.LangCode = core.ActiveLanguage.UniqueID;

        // The currency starts as the language's own currency, and a currency code on the item
        // overrides it.
        core.PriceModule.ActiveCurrency = core.ActiveLanguage.Currency;
        if (!String.IsNullOrEmpty(item.CurrencyCode))
        {
          try
          {
            core.PriceModule.ActiveCurrency = core.GetCurrency(item.CurrencyCode);
            // With SkipOnCurencyMissing set, a code that is unknown or not enabled for the chosen
            // language skips the item.
            if ((core.PriceModule.ActiveCurrency == null || core.ActiveLanguage.EnabledCurrencies.FindByCurrency(core.PriceModule.ActiveCurrency.IDCurrency) == null) && item.SkipOnCurencyMissing) return EnumFinishState.efsSkipped;
          }
          catch (Exception ex)
          {
            if (item.SkipOnCurencyMissing) return EnumFinishState.efsSkipped;
          }
        }

        // If no currency resolved, the price module's default currency is used.
        if (core.PriceModule.ActiveCurrency == null)
          core.PriceModule.ActiveCurrency = core.PriceModule.DefaultCurrency;

        item.CurrencyCode = core.PriceModule.ActiveCurrency.UniqueID;
        // The default country and the target country are saved before they are changed and put
        // back in the finally block below, or before a skip return ahead of that block.
        Country oldCountry = core.DefaultCountry;

        // An unknown VAT country code, or one whose lookup throws, leaves the default country
        // unchanged.
        if (!String.IsNullOrEmpty(item.VATCountryCode))
        {
          try
          {
            Country country = core.GetCountry(item.VATCountryCode);
            if (country != null)
            {
              core.DefaultCountry = country;
            }
          }
          catch (Exception ex)
          {
          }
        }

        // The target country works like the VAT country: only a code that resolves replaces it.
        Country oldTargetCountry = core.PriceModule.TargetCountry;
        if (!String.IsNullOrEmpty(item.TargetCountryCode))
        {
          try
          {
            Country country = core.GetCountry(item.TargetCountryCode);
            if (country != null)
            {
              core.PriceModule.TargetCountry = country;
            }
          }
          catch (Exception ex)
          {
          }
        }

        // The domain is assigned even when empty; in that case GenerateShopDataEx falls back to
        // core.WebAppDomain.
        core.DomainForSEO = item.Domain;

        Level level = null;

        if (!String.IsNullOrEmpty(item.LevelTextID))
        {
          try
          {
            level = core.GetLevelByExternalID(item.LevelTextID);
          }
          catch (Exception ex)
          {
          }
          // A level that is missing, or whose lookup failed, skips the feed when marked to.
          if (level == null && item.SkipOnLevelMissing) { core.DefaultCountry = oldCountry; core.PriceModule.TargetCountry = oldTargetCountry; return EnumFinishState.efsSkipped; }
        }

        core.XmlFeedMode = true;

        // With no level code, or a lookup that failed without a skip, the whole tree from the root
        // is exported, and the item records the root's UniqueID.
        if (level == null)
        {
          level = core.GetLevelRoot();
          item.LevelTextID = level.UniqueID;
        }

        // Starts as this item's own temp file; the cached branch below replaces it with the
        // matching item's file.
        string inputXmlFile = item.GetTempFile();
        SettingItem cachedItem = IsFileGenerated(item);

        if (cachedItem == null)
        {
          IInShopCollection collection = null;
          BusinessLayer.DataExchangeConfig.ExchConfig config = null;

          // The type is compared in lower case. Any type not listed, an empty one included,
          // exports products through GetProductCollection. The second ExchConfig argument names
          // the root element of the export template.
          switch (item.Type.ToLower())
          {
            case "level":

              collection = GetLevelCollection(core, level, item.SkipRoot, item.SkipDepartment, item.SkipCategorization);
              config = new BusinessLayer.DataExchangeConfig.ExchConfig(item.ExportTemplate, "LEVEL");

              break;

            case "levelwithfilters":

              collection = GetLevelWithFiltersCollection(core, friendlyFilterTranslator, level, item.SkipRoot, item.SkipDepartment, item.SkipCategorization);
              config = new BusinessLayer.DataExchangeConfig.ExchConfig(item.ExportTemplate, "LEVEL");

              break;

            case "feedproduct":
              collection = GetFeedProductCollection(core, level, item);
              config = new BusinessLayer.DataExchangeConfig.ExchConfig(item.ExportTemplate, "FEEDPRODUCT");
              break;

            case "sqlviewdata":
              collection = GetSqlViewData(core, item);

              // The view name is upper-cased for the root element name, so "vw_feed" becomes
              // "VW_FEED".
              config = new BusinessLayer.DataExchangeConfig.ExchConfig(item.ExportTemplate, item.SqlViewName.ToUpper());

              break;

            default:
              collection = GetProductCollection(core, level, item);
              config = new BusinessLayer.DataExchangeConfig.ExchConfig(item.ExportTemplate, "PRODUCTFORSEARCH");
              break;

          }


          bool isTest = _isTest;

          if (isTest)
          {
            // Only a BasicCollection can be capped here; other collection types export in full.
            if (collection is BasicCollection)
              ((BasicCollection)collection).MaxCount = 10;
          }

          // If the writer cannot be created, the exception reaches the outer catch without running
          // the finally block below.
          XmlTextWriter writer = new XmlTextWriter(item.GetTempFile(), System.Text.Encoding.UTF8);
          // Saved so that the finally block can put back the shop's own cache manager after the
          // cache swap below.
          CacheManager oldCache = core.Cache;


          try
          {
            writer.WriteStartDocument();
            writer.WriteRaw("\r\n");
            writer.WriteStartElement("DATA");

            GenerateShopDataEx(writer, core, Created, item.Domain);

            if (item.WriteSettings) GenerateSettingsTag(writer, item, core);

            // When caching is on, core gets either a fresh cache manager built from config.xml or
            // a disabled empty one, so shop caching does not mix with feed data; the finally block
            // puts the previous manager back as it was.
            if (core.Cache.Enabled)
            {
              if (XmlCachingEnabled)
              {
                core.Cache = createCacheManager();
              }
              else
              {
                core.Cache = new CacheManager("CacheEmpty", "CacheEmpty");
                core.Cache.Enabled = false;
              }
            }

            // Output depends on the runtime type of the collection. A collection of none of these
            // three types produces a DATA element holding only SHOP and, if enabled, SETTINGS.
            if (collection is BasicCollection)
              (collection as BasicCollection).ToXmlEx(writer, config.RootItem);
            else
            {
              if (collection is SqlViewCollection)
                (collection as SqlViewCollection).ToXmlEx(writer, config.RootItem);
              else
              {
                if (collection is LevelWithFiltersCollection)
                  (collection as LevelWithFiltersCollection).ToXmlEx(writer, config.RootItem);
              }
            }

            // WriteEndDocument also closes the open DATA element.
            writer.WriteEndDocument();
            // Only a fully written file is registered, so a failed export is never reused by a
            // later item.
            _ExportedFiles.Add(item);
          }
          finally
          {
            // Runs on both success and failure. It clears the core's container, closes the temp
            // file so the transform can read it, and restores cache and countries.
            core.ClearContainer();
            writer.Close();
            core.Cache = oldCache;
            core.DefaultCountry = oldCountry;
            core.PriceModule.TargetCountry = oldTargetCountry;
          }


        }
        else
        {
          // Reuses the intermediate XML of an earlier item with the same schema and context; only
          // the transform step runs again.
          inputXmlFile = cachedItem.GetTempFile();
        }

        XslCompiledTransform myXslTrans = new XslCompiledTransform();
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = Encoding.UTF8;
        settings.OmitXmlDeclaration = false;

        string ext = Path.GetExtension(item.OutputFile);

        // Path.GetExtension returns the dot, so "feed.CSV" gives ".CSV", which matches after
        // ToLower. CSV and TXT outputs get no XML declaration and Auto conformance so that plain
        // text can be written. Every other output is indented by two spaces.
        if (ext.ToLower() == "csv" || ext.ToLower() == ".csv" || 
          ext.ToLower() == ".txt" || ext.ToLower() == "txt")
        {
          settings.ConformanceLevel = ConformanceLevel.Auto;
          settings.OmitXmlDeclaration = true;
        }
        else
        {
          settings.Indent = true;
          settings.IndentChars = "  ";
        }

        XsltSettings xSettings = new XsltSettings();
        // Allows script blocks inside the transform template.
        xSettings.EnableScript = true;

        myXslTrans.Load(item.TransformTemplate, xSettings, null);
        XsltArgumentList xsltArguments = new XsltArgumentList();

        // When the item names an extension class, its instance is available to the XSLT under the
        // namespace urn:custFuncts.
        object obj = GetXsltArgsObject(item, core);

        // For example, "feed.xml" is first written as "feed.xml.tmp".
        string tmpFn = item.OutputFile + ".tmp";
        if (obj != null)
          xsltArguments.AddExtensionObject("urn:custFuncts", obj);

        try
        {
          using (XmlWriter textWriter = XmlWriter.Create(tmpFn, settings))
          {
            myXslTrans.Transform(inputXmlFile, xsltArguments, textWriter);
          }
        }
        catch (XmlException)
        {
          // The intermediate XML is rewritten without disabled characters and transformed once
          // more; if no character was removed there is no retry and the error is passed on, so
          // the partial .tmp file does not replace the feed.
          if (removeDisabledCharsInFile(inputXmlFile))
          {
            using (XmlWriter textWriter = XmlWriter.Create(tmpFn, settings))
            {
              myXslTrans.Transform(inputXmlFile, xsltArguments, textWriter);
            }
          }
          else throw;
        }


        // Only a transform that finished reaches this point, and its .tmp file replaces the
        // output file.
        if (File.Exists(tmpFn))
        {
          // The old file is deleted first because File.Move fails when the target already exists.
          if (File.Exists(item.OutputFile))
          {
            File.Delete(item.OutputFile);
          }
          File.Move(tmpFn, item.OutputFile);
        }

        ret = EnumFinishState.efsOK;
      }
      catch (Exception ex)
      {
        _LastException = ex;
        // Adds the transform template path to the exception's Data so callers can see which feed
        // failed.
        if (ex.Data != null) ex.Data["XsltTemplate"] = item.TransformTemplate;
      }
      return ret;
    }

    /// <summary>
    /// Returns null unless both the assembly name and the type name are set. The assembly is loaded
    /// by name, and an assembly that is not found raises an exception that reaches
    /// ExportXmlForEngine's catch. The type is created with a case-insensitive name lookup and the
    /// default constructor. An IXmlFeedExtension instance gets the current core before the
    /// transform runs.
    /// </summary>
    private object GetXsltArgsObject(SettingItem sItem, BusinessCore core)
    {
      object obj = null;

      if (!String.IsNullOrEmpty(sItem.XsltAssembly) && !String.IsNullOrEmpty(sItem.XsltType))
      {
        Assembly assembly = System.Reflection.Assembly.Load(sItem.XsltAssembly);

        if (assembly != null)
        {

          Type t = assembly.GetType(sItem.XsltType);

          if (t != null)
          {
            obj = assembly.CreateInstance(sItem.XsltType, true);

            if (obj is IXmlFeedExtension)
              (obj as IXmlFeedExtension).Core = core;
          }
        }
      }

      return obj;
    }

    private bool removeDisabledCharsInFile(string fileName)
    {
      bool hasInvalidChar = false;

      using (StreamReader sr = new StreamReader(fileName, Encoding.GetEncoding("utf-8")))
      {

        // Removes a leftover ".new" file from an earlier run before writing the new copy.
        if (File.Exists(fileName + ".new"))
        {
          File.Delete(fileName + ".new");
        }

        StreamWriter sw = new StreamWriter(fileName + ".new", false, Encoding.GetEncoding("utf-8"));

        while (!sr.EndOfStream)
        {
          string line1 = sr.ReadLine();
          string line2 = ExtendedHtmlUtility.RemoveDisabledChars(line1);
          if (line2.CompareTo(line1) != 0) hasInvalidChar = true;
          sw.WriteLine(line2);
        }

        sw.Close();
        // Both streams are closed before the file operations below, so the original file can be
        // copied and deleted.
        sr.Close();
      }

      if (hasInvalidChar)
      {
        File.Delete(fileName + ".InvalidChars");
        File.Copy(fileName, fileName + ".InvalidChars");
        File.Delete(fileName);
        File.Move(fileName + ".new", fileName); 
      }
      else
      {
        File.Delete(fileName + ".new");
      }
        
      return hasInvalidChar;
    }
      
    /// <summary>
    /// The view name goes to SqlViewCollection as given, with no filters or ordering added here.
    /// </summary>
    private static SqlViewCollection GetSqlViewData(BusinessCore core, SettingItem item)
    {
      SqlViewCollection coll = new SqlViewCollection(core, item.SqlViewName);

      return coll;
    }
    /// <summary>
    /// Adds conditions to the root's child levels for the current language: Hidden not equal to 1
    /// and EmptyLevel not equal to 1. It then takes the tree with argument 100 and removes the
    /// root, department levels or categorization levels as the flags ask.
    /// </summary>
    private static BasicCollection GetLevelCollection(BusinessCore core, Level root, bool WithoutRoot, bool WithoutDepartment, bool WithoutCategorization)
    {
      LevelCollection coll = root.ChildLevels;

      coll.ViewFilter.ForCurrentLang = true;
      WhereFilterValue filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("Hidden"));
      filterVal.Value = 1;
      filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
      filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("EmptyLevel"));
      filterVal.Value = 1;
      filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;

      Tree tr = root.ChildLevels.GetTree(100);
      LevelCollection lvlc = tr.Collection as LevelCollection;

      if (WithoutRoot)
      {
        // IndexOf returns -1 when the root is not in the tree, and then nothing is removed.
        int idx = lvlc.IndexOf(root.IDLevel);
        if (idx > -1) lvlc.Remove(idx);
      }

      if (WithoutDepartment)
      {
        lvlc.RemoveLevelType(EnumLevelType.DEPARTMENT);
      }

      if (WithoutCategorization)
      {
        lvlc.RemoveLevelType(EnumLevelType.CATEGORIZATION);
      }
      return lvlc;
    }

    /// <summary>
    /// The skip flags are passed inverted into the collection's Include properties; the collection
    /// does its own filtering.
    /// </summary>
    private static LevelWithFiltersCollection GetLevelWithFiltersCollection(BusinessCore core, IFriendlyFilterTranslator friendlyFilterTranslator, Level root, bool WithoutRoot, bool WithoutDepartment, bool WithoutCategorization)
    {
      LevelWithFiltersCollection col = new LevelWithFiltersCollection(core, friendlyFilterTranslator, root);

      col.IncludeRoot = !WithoutRoot;
      col.IncludeDepartment = !WithoutDepartment;
      col.IncludeCategorization = !WithoutCategorization;

      return col;
    }

    /// <summary>
    /// Starts from the root's selected-product view and adds product-type, forbidden, hidden,
    /// preparing and sale conditions to it, then orders by catalogue number. With
    /// IncludeMainProducts, the two ProductType conditions sit in one OR group; without it, only
    /// the ProductType equal to 3 condition applies. The level is also stored on core as
    /// LevelRootForSEO.
    /// </summary>
    private static SearchSelectedProductCollection GetProductCollection(BusinessCore core, Level root, SettingItem item)
    {
      SearchSelectedProductCollection coll = root.SearchSelectedProducts.GetView() as SearchSelectedProductCollection;

      core.LevelRootForSEO = root;

      FilterBindOperator filterOper = coll.ViewFilter.FilterRoot;
      if (item.IncludeMainProducts)
        filterOper = coll.ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.OR);

      WhereFilterValue filterVal = filterOper.AddFilterValue(core.Config.GetConstraint("ProductType"));
      filterVal.CompareOperator = EnumCompareOperator.ISEQUAL;
      filterVal.Value = 3; // not for level root

      if (item.IncludeMainProducts)
      {
        filterVal = filterOper.AddFilterValue(core.Config.GetConstraint("ProductType"));
        filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
        filterVal.Value = 4; // not a part of set
      }

      filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("Forbidden"));
      filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
      filterVal.Value = 0; // only forbidden for sale
      filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("XmlForbidden"));
      filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
      filterVal.Value = 0; // export forbiden for ALL
      if (!item.ShowHidden)
      {
        filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("Hidden"));
        filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
        filterVal.Value = 0;
        filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("InLevelsHidden"));
        filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
        filterVal.Value = 0;
      }
      if (!item.ShowPreparing)
      {
        filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("preparing"));
        filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
        filterVal.Value = 0;
      }
      if (!item.ShowSaleForbiddenDisabled)
      {
        filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("sellingnotallowed"));
        filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
        filterVal.Value = 0; // only forbidden for sale
      }

      Ordering ord = new Ordering(core.Config.GetConstraint("ProductCatalogueNumber"));
      coll.ViewFilter.Ordering.Add(ord);

      // The page size is set before GetView and again on the view it returns, because GetView
      // returns a different collection object.
      coll.PageSize = 100;

      coll = (coll.GetView()) as SearchSelectedProductCollection;


      coll.PageSize = 100;

      return coll;
    }

    /// <summary>
    /// Builds a feed-product view under the given level. Each condition is added only when the item
    /// asks for it. Store amount and delivery time conditions are skipped while their values are
    /// int.MinValue. The result is ordered by catalogue number with page size 100, set before and
    /// after GetView as in GetProductCollection.
    /// </summary>
    private static FeedProductCollection GetFeedProductCollection(BusinessCore core, Level root, SettingItem item)
    {
      FeedProductCollection coll = new FeedProductCollection(core, "feedproducts", root);

      if (!item.ShowHidden)
      {
        WhereFilterValue filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("Hidden"));
        filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
        filterVal.Value = 0;
        filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("InLevelsHidden"));
        filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
        filterVal.Value = 0;
      }
      if (!item.ShowSaleForbiddenDisabled)
      {
        WhereFilterValue filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("sellingnotallowed"));
        filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
        filterVal.Value = 0; // only forbidden for sale
      }
      if (!item.ShowPreparing)
      {
        WhereFilterValue filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("preparing"));
        filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
        filterVal.Value = 0;
      }
      if (item.ShowOnlyInStore)
      {
        WhereFilterValue filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("notinstore"));
        filterVal.CompareOperator = EnumCompareOperator.NONEQUAL;
        filterVal.Value = 0;
      }
      if (item.MinAmountInStore != int.MinValue)
      {
        WhereFilterValue filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("AmountInStore"));
        // Adds an AmountInStore condition with the LESS operator and the item's minimum as the
        // value.
        filterVal.CompareOperator = EnumCompareOperator.LESS;
        filterVal.Value = item.MinAmountInStore;
      }
      if (item.MaxDeliveryTime != int.MinValue)
      {
        WhereFilterValue filterVal = coll.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("DeliveryTime"));
        // Adds a DeliveryTime condition with the HIGHER operator and the item's maximum as the
        // value.
        filterVal.CompareOperator = EnumCompareOperator.HIGHER;
        filterVal.Value = item.MaxDeliveryTime;
      }

      Ordering ord = new Ordering(core.Config.GetConstraint("ProductCatalogueNumber"));
      coll.ViewFilter.Ordering.Add(ord);

      coll.PageSize = 100;

      coll = coll.GetView() as FeedProductCollection;


      coll.PageSize = 100;

      return coll;
    }

    #region Read config





    /// <summary>
    /// Returns true when the file does not exist, so a missing user file is not an error. Any
    /// exception while loading or reading makes it return false, but items added before the
    /// exception stay in Items.
    /// </summary>
    private bool ReadConfig(BusinessCore core, string cfg, bool IsUser)
    {
      bool ret = false;
      if (File.Exists(cfg))
      {
        XmlDocument doc = new XmlDocument();

        try
        {
          doc.Load(cfg);

          if (IsUser)
          {
            // Only the user file's inherit attribute counts. "0" or "false" in any case turns
            // inheritance off, and any other non-empty value turns it on. Turning it off also
            // clears items kept from earlier calls.
            XmlNode nd = doc.SelectSingleNode("/items/@inherit");
            if (nd != null)
            {
              string value = nd.Value;
              if (!String.IsNullOrEmpty(value))
              {
                Inherit = true;
                if (value == "0") Inherit = false;
                else if (value.ToLower() == "false") Inherit = false;

                if (!Inherit) _Items.Clear();
              }
            }
          }

          // Each child node of the root element becomes a candidate item. It starts from the
          // shared XmlFeedSettings, and the attributes below override its fields.
          foreach (XmlNode xn in doc.DocumentElement.ChildNodes)
          {
            SettingItem item = new SettingItem();
            item.InitializeFromBasicSetting(core.XmlFeedSettings);

            if (IsUser)
            {
              // Template paths are relative to the folder of the file they come from: user\ for
              // user items and the config folder for built-in ones.
              item.ExportTemplate = Path.Combine(_userConfigDir, StaticFunctions.GetAttributeValue(xn, "ExportTemplate"));
              item.TransformTemplate = Path.Combine(_userConfigDir, StaticFunctions.GetAttributeValue(xn, "TransformTemplate"));
            }
            else
            {
              item.ExportTemplate = Path.Combine(ConfigDir, StaticFunctions.GetAttributeValue(xn, "ExportTemplate"));
              item.TransformTemplate = Path.Combine(ConfigDir, StaticFunctions.GetAttributeValue(xn, "TransformTemplate"));
            }
            string of = StaticFunctions.GetAttributeValue(xn, "OutputFile");
            // For example, with output dir "...\robots\feeds", OutputFile "..\a.xml" becomes
            // "..\..\a.xml". That resolves next to the robots folder, as "..\a.xml" would if the
            // output dir were robots itself.
            if (_isSubdirUsed && of.StartsWith(".."))
            {
              of = @"..\" + of;
            }
            item.OutputFile = Path.Combine(_outputdir, of);

            item.LangCode = StaticFunctions.GetAttributeValue(xn, "LangCode");
            // Attributes that are missing keep the item's current value, which comes from
            // InitializeFromBasicSetting.
            item.Type = StaticFunctions.GetAttributeValue(xn, "ObjectType", item.Type);
            item.CurrencyCode = StaticFunctions.GetAttributeValue(xn, "CurrencyCode", "");
            item.VATCountryCode = StaticFunctions.GetAttributeValue(xn, "VATCountryCode", "");
            item.TargetCountryCode = StaticFunctions.GetAttributeValue(xn, "TargetCountryCode", "");
            item.Name = StaticFunctions.GetAttributeValue(xn, "Name");
            item.Domain = StaticFunctions.GetAttributeValue(xn, "Domain", "");

            item.LevelTextID = StaticFunctions.GetAttributeValue(xn, "LevelTextID", "");

            item.XsltAssembly = StaticFunctions.GetAttributeValue(xn, "XsltAssembly", "");
            item.XsltType = StaticFunctions.GetAttributeValue(xn, "XsltType", "");

            item.Disabled = (bool)StaticFunctions.GetAttributeValue(xn, "Disabled", typeof(bool), item.Disabled);

            item.SkipOnCurencyMissing = (bool)StaticFunctions.GetAttributeValue(xn, "SkipOnCurrencyMissing", typeof(bool), item.SkipOnCurencyMissing);
            item.SkipOnLanguageMissing = (bool)StaticFunctions.GetAttributeValue(xn, "SkipOnLanguageMissing", typeof(bool), item.SkipOnLanguageMissing);
            item.SkipOnLevelMissing = (bool)StaticFunctions.GetAttributeValue(xn, "SkipOnLevelMissing", typeof(bool), item.SkipOnLevelMissing);
            item.SkipOutputFileIfExists = (bool)StaticFunctions.GetAttributeValue(xn, "SkipOutputFileIfExists", typeof(bool), item.SkipOutputFileIfExists);

            item.ShowSaleForbiddenDisabled = (bool)StaticFunctions.GetAttributeValue(xn, "ShowSaleForbiddenDisabled", typeof(bool), item.ShowSaleForbiddenDisabled);
            item.WriteSettings = (bool)StaticFunctions.GetAttributeValue(xn, "WriteSettings", typeof(bool), item.WriteSettings);
            item.ShowPreparing = (bool)StaticFunctions.GetAttributeValue(xn, "ShowPreparing", typeof(bool), item.ShowPreparing);
            item.ShowWithNullPrice = (bool)StaticFunctions.GetAttributeValue(xn, "ShowWithNullPrice", typeof(bool), item.ShowWithNullPrice);
            item.IncludeMainProducts = (bool)StaticFunctions.GetAttributeValue(xn, "IncludeMainProducts", typeof(bool), item.IncludeMainProducts);
            item.ShowOnlyInStore = (bool)StaticFunctions.GetAttributeValue(xn, "ShowOnlyInStore", typeof(bool), item.ShowOnlyInStore);
            item.ShowHidden = (bool)StaticFunctions.GetAttributeValue(xn, "ShowHidden", typeof(bool), item.ShowHidden);
            item.SkipRoot = (bool)StaticFunctions.GetAttributeValue(xn, "SkipRoot", typeof(bool), item.SkipRoot);
            item.SkipDepartment = (bool)StaticFunctions.GetAttributeValue(xn, "SkipDepartment", typeof(bool), item.SkipDepartment);
            item.SkipCategorization = (bool)StaticFunctions.GetAttributeValue(xn, "SkipCategorization", typeof(bool), item.SkipCategorization);
            item.FeedMode = (bool)StaticFunctions.GetAttributeValue(xn, "FeedMode", typeof(bool), item.FeedMode);
            item.MinAmountInStore = (int)StaticFunctions.GetAttributeValue(xn, "MinAmountInStore", typeof(int), item.MinAmountInStore);
            item.MaxDeliveryTime = (int)StaticFunctions.GetAttributeValue(xn, "MaxDeliveryTime", typeof(int), item.MaxDeliveryTime);
            item.SqlViewName = (string)StaticFunctions.GetAttributeValue(xn, "SqlViewName", typeof(string), item.SqlViewName);

            // Disabled items, items failing CheckItem and names already present are dropped, so
            // the first item read for a name wins.
            if (!item.Disabled && item.CheckItem() && !ItemExists(item))
              _Items.Add(item);
          }

          ret = true;

        }
        catch (Exception)
        {
        }
      }
      else ret = true;

      return ret;
    }

    #endregion

    /// <summary>
    /// Builds a new cache manager for feed export from the Shop.Cache section of the shop
    /// configuration. The application path comes from the current request, or from the working
    /// directory outside a web request. Capacity, removal-factor and weight values go through
    /// Convert.ToInt32, and the two table-type flags are on only for the exact value "1".
    /// </summary>
    private CacheManager createCacheManager()
    {
      string PhysicalAppPath;
      if (HttpContext.Current != null) PhysicalAppPath = HttpContext.Current.Request.PhysicalApplicationPath; else PhysicalAppPath = Path.GetFullPath(".");
      ConfigManager cfg = getConfigManager(PhysicalAppPath);
      CacheManager retCache = new CacheManager(cfg.ReadValue("Shop.Cache", "DiskImplementationName"), cfg.ReadValue("Shop.Cache", "MemoryImplementationName"), Path.Combine(PhysicalAppPath, cfg.ReadValue("Shop.Cache", "CacheDirectory")));

      retCache.MaxCacheMemoryCapacity = Convert.ToInt32(cfg.ReadValue("Shop.Cache", "MemoryCacheCapacity"));
      retCache.MaxCacheDiskCapacity = Convert.ToInt32(cfg.ReadValue("Shop.Cache", "DiskCacheCapacity"));
      retCache.RemoveUnsavedCollection = false;
      retCache.RandomCollectionCaching = false;
      retCache.CollectionSaveUsedQuery = false;

      retCache.RemoveFactorMemory = Convert.ToInt32(cfg.ReadValue("Shop.Cache", "MemoryCacheRemoveFactor"));
      retCache.RemoveFactorDisk = Convert.ToInt32(cfg.ReadValue("Shop.Cache", "DiskCacheRemoveFactor"));
      retCache.UsageWeight = Convert.ToInt32(cfg.ReadValue("Shop.Cache", "CacheUsageWeight"));
      retCache.PriorityWeight = Convert.ToInt32(cfg.ReadValue("Shop.Cache", "CachePriorityWeight"));
      retCache.UseMemoryTableTypes = cfg.ReadValue("Shop.Cache", "UseMemoryTableTypes") == "1";
      retCache.UseDiskTableTypes = cfg.ReadValue("Shop.Cache", "UseDiskTableTypes") == "1";

      return retCache;
    }

    /// <summary>
    /// Within a web request, the manager is shared through application state under
    /// "objectConfigManager". It is loaded from bin\config\config.xml on the first call that finds
    /// none there.
    /// </summary>
    private ConfigManager getConfigManager(string physicalAppPath)
    {
      ConfigManager cfg = null;

      if (HttpContext.Current != null)
      {

        try { cfg = HttpContext.Current.Application.Get("objectConfigManager") as ConfigManager; }
        catch { cfg = null; }

        if (cfg == null)
        {
          cfg = new ConfigManager();
          cfg.LoadConfig(Path.Combine(physicalAppPath, @"bin\config\config.xml"));
          HttpContext.Current.Application.Add("objectConfigManager", cfg);
        }
      }
      // Outside a web request the configuration the program loaded first is used.
      else cfg = ConfigManager.GetInstance();

      return cfg;
    }

    /// <summary>
    /// Read by ExportXml after the user file is read, to decide whether the built-in file is merged
    /// in as well.
    /// </summary>
    public bool Inherit
    {
      get { return _Inherit; }
      set { _Inherit = value; }
    }


    /// <summary>
    /// Implemented by XSLT extension objects that need the shop core; GetXsltArgsObject sets Core
    /// before the transform runs.
    /// </summary>
    public interface IXmlFeedExtension
    {
      BusinessCore Core { get; set; }
    }
  }
}
