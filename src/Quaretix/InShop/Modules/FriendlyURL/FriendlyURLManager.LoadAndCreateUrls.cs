using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections;
using System.Collections.Generic;
using System.Web.Caching;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.General;

using Quaretix.InShop.Modules.FriendlyURL.Collections;
using Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule;
using Quaretix.InShop.Modules.FriendlyURL.URLActionScriptRule;
using Quaretix.InShop.Modules.FriendlyURL.ContinuityURL;


namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// Obsluhuje vše okolo kategorií, obsahuje struktury pro jejich uchování a zpřístupňuje metody k překladu mezi přirozeným a pěkným URL.
    /// </summary>
    public partial class FriendlyURLManager : IFriendlyURLManager, IDisposable
    {

        #region Privátní metody

        /// <summary>
        /// Načte seznam pěkných názvů z databáze.
        /// </summary>
        private void LoadFriendlyNamesTree()
        {
            // Every load, settings reload and settings-for-generation reload locks this same
            // object, so a catalogue is never rebuilt while settings are being replaced, and two
            // concurrent loads run one after the other.
            lock (SyncObjectForInitialization)
            {
                // The settings decide how the tree handles letter case, which queries run and how
                // the wrapper nodes are built, so nothing can be loaded before them.
                if (!Settings.IsLoaded) { DebugLog.Write("ERROR! Nelze nacist pekne URL, pokud neni nacteno nastaveni.", LoggingPriority.HIGH); return; }
                // This check sits inside the lock. A thread that waited while another thread
                // finished loading returns here instead of building the whole catalogue a second
                // time.
                if (IsLoaded) { DebugLog.Write("Pěkné názvy už jsou načteny (pravděpodobně pokus o načtení z více vláken zároveň), končím načítání.", LoggingPriority.HIGH); return; }
                DBEngine DBEngine = null;
                System.DateTime start = System.DateTime.Now;
                bool Successed = true;
                try
                {
                    DebugLog.Write("Načítám seznam pěkných názvů (LoadFriendlyNamesTree)....", LoggingPriority.NORMAL);
                    // A new tree replaces the old one on each load. The letter-case redirect
                    // setting is passed in only here, so changing it takes effect only on the next
                    // load.
                    _FriendlyNamesCatalogue = new ItemsTree(Settings.RedirectInvalidLetterCase);

                    LevelsParentsInfoCollection LevelsParentsInfo = new LevelsParentsInfoCollection();
                    ProductsInlevelsList ProductsInLevelsCollection = new ProductsInlevelsList();

                    // The level parent data is kept after loading only when a preferred or
                    // non-preferred level for product URLs is configured. In every other case it
                    // is dropped once the tree is built.
                    if (Settings.NonpreferredLevelIdForProductInURL != null || Settings.PreferredLevelIdForProductInURL != null) // lze predpokládat, že taková hierarchie se využije 
                    {    
                        _LevelsParentsInfo = LevelsParentsInfo; // tu je dobré zachovat, je to velmi malý dílek itnormace, která se jinak běžně nezachovává - potřebuje se to při runtime zjišťování, do jaké hierarchie výrobek patří, viz FriendlyUrlGenerate.GetProductPathInfo(....)
                    }
                    //DB -> Kontejner vytážených informací
                    Collections.NumberedItemsLookupTable DBDataContainer = new Collections.NumberedItemsLookupTable();
                    // These containers, with the level-parent and product-placement collections,
                    // are passed to every read below, so the results of each query stay available
                    // to the queries that follow.
                    Dictionary<int, string> CatalogueNumbersList = new Dictionary<int, string>();
                    Dictionary<int, int> ProductIDList = new Dictionary<int, int>();
                    
                    // A single connection is shared by all the queries and by the action
                    // initialisation and generator reload further down. It is closed in the
                    // finally block.
                    DBEngine = new DBEngine(ConnectionString);

                    //*************************************************************
                    DebugLog.Write("Jazyky...", LoggingPriority.LOW);
                    String SQL = @"
                        SELECT DISTINCT
                                L.intIDLanguage,
                                I.strExternalID,
                                L.bitIsDefault
                        FROM 
        	                Language AS L
                        INNER JOIN
        	                ISObject AS I
                        ON
        	                L.intIDISObject=I.intIDISObject AND I.bitIsDeleted=0
                        INNER JOIN
							LAY_ProfileLanguage AS PL
                        ON
							L.intIDLanguage=PL.intIDLanguage
                        WHERE
                             I.strExternalID IS NOT NULL
                        ORDER BY
                            L.intIDLanguage";
                    DebugLog.Write(SQL, LoggingPriority.DETAILED_DEBUG);

                    // When a read fails, the load is marked unsuccessful but the remaining queries
                    // still run. The tree is still built from whatever was read, yet _IsLoaded
                    // ends false.
                    if (!ReadDataFromDatabase(DBEngine, SQL, ReadItemsType.Language, LevelsParentsInfo, ProductsInLevelsCollection, DBDataContainer, CatalogueNumbersList, ProductIDList))
                    {
                        Successed = false;
                    }

                    //*************************************************************
                    DebugLog.Write("LevelsParents...", LoggingPriority.LOW);
                    // The query maps a null parent to Constants.ALLLEVELS_PARENT_ID, so every
                    // top-level category has the same known parent. GetAllLevelsID below relies on
                    // this common parent.
                    SQL = @"
                        SELECT
                            Level.intIDLevel,
                            case WHEN Level.intIDParentLevel IS NULL THEN " + Constants.ALLLEVELS_PARENT_ID + @" ELSE Level.intIDParentLevel END AS intIDParentLevel,
                            Level.intType
                        FROM
	                        Level /*WITH(NOLOCK)*/
                        INNER JOIN
	                        ISObject /*WITH(NOLOCK)*/
                        ON
                            Level.intIDISObject=ISObject.intIDIsObject
                        WHERE
	                        ISObject.bitIsDeleted=0
                        ";
                    DebugLog.Write(SQL, LoggingPriority.DETAILED_DEBUG);
                    if (!ReadDataFromDatabase(DBEngine, SQL, ReadItemsType.LevelsParents, LevelsParentsInfo, ProductsInLevelsCollection, DBDataContainer, CatalogueNumbersList, ProductIDList))
                    {
                        Successed = false;
                    }
                    // This must run after the LevelsParents read, because it takes its value from
                    // the parent data just collected.
                    _AllStoreID = LevelsParentsInfo.GetAllLevelsID();

                    //*************************************************************
                    DebugLog.Write("Kategorie...", LoggingPriority.LOW);
                    // This text is placed straight into the WHERE clause of the category query.
                    // With a single space the query has no extra condition.
                    String NeverShowedLevelsConstrain = " ";
                    SQL = @"
                        SELECT
                            LevelLangAttrs.intIDLevel,
	                        LevelLangAttrs.intIDLanguage,
	                        LevelLangAttrs.strAutoFriendlyName,
	                        LevelLangAttrs.strFriendlyName
                        FROM
                            LevelLangAttrs
                        INNER JOIN
                            Level
                        ON
	                        Level.intIDLevel=LevelLangAttrs.intIDLevel
                        INNER JOIN
	                        ISObject
                        ON
                            Level.intIDISObject=ISObject.intIDIsObject
                        WHERE
	                        ISObject.bitIsDeleted=0 " + NeverShowedLevelsConstrain + @"
                        ORDER BY
                            LevelLangAttrs.intIDLevel
                        ";
                    DebugLog.Write(SQL, LoggingPriority.DETAILED_DEBUG);
                    if (!ReadDataFromDatabase(DBEngine, SQL, ReadItemsType.Level, LevelsParentsInfo, ProductsInLevelsCollection, DBDataContainer, CatalogueNumbersList, ProductIDList))
                    {
                        Successed = false;
                    }


                    //*************************************************************
                    if ((Settings.ProductIDFormat == ItemIDInUrlType.PrefixToFriendlyName) ||
                        (Settings.ProductIDFormat == ItemIDInUrlType.AppendToFriendlyName))
                    {
                        // Catalogue numbers are read only when the product ID format puts them
                        // before or after the friendly name. For any other format the
                        // catalogue-number container stays empty.
                        DebugLog.Write("Katalogová čísla výrobků...", LoggingPriority.LOW);
                        SQL = @"
                        SELECT
                    	    Product.intIDProduct,
    					    ProductBase.strCatalogueNumber
                        FROM
        	                ProductBase
                        INNER JOIN           
        	                Product
                        ON
    	                    Product.intIDProductBase=ProductBase.intIDProductBase
                        INNER JOIN
        	                ISObject
                        ON
        	                Product.intIDISObject=ISObject.intIDIsObject
                        WHERE
    	                    ISObject.bitIsDeleted=0 /*AND IsNull(ProductBase.strCatalogueNumber, '') <> ''*/
                        ORDER BY
                            Product.intIDProduct
                        ";
                        DebugLog.Write(SQL, LoggingPriority.DETAILED_DEBUG);
                        if (!ReadDataFromDatabase(DBEngine, SQL, ReadItemsType.CatalogueNumbers, LevelsParentsInfo, ProductsInLevelsCollection, DBDataContainer, CatalogueNumbersList, ProductIDList))
                        {
                            Successed = false;
                        }
                    }

                    //*************************************************************
                    DebugLog.Write("Zařazení výrobků...", LoggingPriority.LOW);
                    // Only direct placements are read (bitInherited=0), with their hidden flag. A
                    // product listed in a subcategory only by inheritance does not produce a path
                    // of its own.
                    SQL = @"
                        SELECT
                    	    Inlevels.intIDProduct,
	                        Inlevels.intIDLevel,
                            Inlevels.bitHidden
                        FROM
        	                Product
                        INNER JOIN
        	                Inlevels
                        ON
        	                Product.intIDProduct=Inlevels.intIDProduct AND Inlevels.bitInherited=0
                        INNER JOIN           
        	                ISObject
                        ON
        	                Product.intIDISObject=ISObject.intIDIsObject AND ISObject.bitIsDeleted=0
                        ORDER BY
                            Product.intIDProduct
                        ";
                    DebugLog.Write(SQL, LoggingPriority.DETAILED_DEBUG);
                    if (!ReadDataFromDatabase(DBEngine, SQL, ReadItemsType.ProductInLevels, LevelsParentsInfo, ProductsInLevelsCollection, DBDataContainer, CatalogueNumbersList, ProductIDList))
                    {
                        Successed = false;
                    }

                    //*************************************************************
                    DebugLog.Write("Výrobky...", LoggingPriority.LOW);
                    // Product names come last, after catalogue numbers and placements, so those
                    // are already in the containers when the names are added.
                    SQL = @"
                        SELECT
                    	    Product.intIDProduct,
	                        ProductBaseLangAttrs.intIDLanguage,
	                        ProductBaseLangAttrs.strAutoFriendlyName,
	                        ProductBaseLangAttrs.strFriendlyName
                        FROM
        	                Product
                        INNER JOIN
        	                ProductBaseLangAttrs
                        ON
        	                Product.intIDProductBase=ProductBaseLangAttrs.intIDProductBase
                        INNER JOIN           
        	                ISObject
                        ON
        	                Product.intIDISObject=ISObject.intIDIsObject
                        WHERE
    	                    ISObject.bitIsDeleted=0 
                        ORDER BY
                            Product.intIDProduct
                        ";
                    DebugLog.Write(SQL, LoggingPriority.DETAILED_DEBUG);
                    if (!ReadDataFromDatabase(DBEngine, SQL, ReadItemsType.Product, LevelsParentsInfo, ProductsInLevelsCollection, DBDataContainer, CatalogueNumbersList, ProductIDList))
                    {
                        Successed = false;
                    }

                    //************************

                    // nastavuji kořenový uzel všech pěkných názvů na použitelnou hodnotu - od této chvíle je to Ultimate root uzel
                    _UltimateRootParentID = Constants.DEPARTMENTS_PARENT_ID;




                    //do stromečku se pak nemusí zařazovat elementy jazyka jako podřízené nějaké konkrétní kategorii,
                    //protože by se to up stocku promítlo do všech podřízených kategorií - jazyk by se musel zařazovat 
                    //ke všem podřízeným katetoriím, což je velice pomalá operace a ne úplně praktická. Technicky to
                    //totiž znamená to, že by se ten strom zařazoval jazyk, a dál. ... bylo by třeba ho potom znova hledát
                    //jako podřízený nebo nadřízený prvek kvůli rozhodnutí, jestli existuje daný název a další zbytečné procesy.
                    // proto jsou jazykové mutace  (stejně tak jako aplikační adresář) zařazeny o un úroveň výše jako "obalovací uzly"
                    // takže se vše zařazuje do obou jazykových uzlů, a zbytek šablony tvoří už opravdové stromy kategorií
                    // aplikační dir je za jazykem proto, že jazykový uzel je obalovací uzel pro int* adresář v URL
                    //*************************************************************
                    // přidání uzlu jazyka (je I_jazyk, takže i když je to obalovací uzel, tak ho sem třeba zařadit) - je tu jednouniverzanlní cyklus, kterém se zařazují všechny
                    if (Settings.LanguageInFriendlyUrl == UseLanguageInUrl.Always)
                    {
                        if (Settings.LanguageFormat == LanguageInUrlType.LanguageAsRootLevel)
                        {
                            InLevelsList List1 = new InLevelsList();
                            // Wrapper nodes do not exist in the database, so each one is given a
                            // virtual parent one below the current root ID. For example, if
                            // DEPARTMENTS_PARENT_ID were 0, every language node would get ID 0
                            // with parent -1.
                            List1.Add(_UltimateRootParentID - 1); // It has to be in SOMETHING, so virtual structure speciality which is actualy not listed in dabatabase is form

                            // Each language gets one wrapper node under the same ID. A language
                            // node never belongs to one particular category, so it is not repeated
                            // under every subcategory.
                            foreach (LanguageItem LanguageInstance in _LanguagesCatalogue)
                            {
                                LanguageItem Language = LanguageInstance;

                                ItemsTreeValue NameObject;
                                _FriendlyNamesCatalogue.AddItem(NormalizeName(Language.LanguageText, Settings), ItemTypes.Language, _UltimateRootParentID, false, Language.LanguageID, List1, out NameObject);

                                // The integer comparison limits this per-node log line to the most
                                // detailed priorities. It is checked before the message is built,
                                // so the string work is skipped when nothing would be written.
                                if ((int)_DebugLogCurrentLoggingPriority <= 50)
                                    DebugLog.Write("Přidána kategorie \"" + NormalizeName(Language.LanguageText, Settings) + "\", ID=" + _UltimateRootParentID + ", ParentID=" + (_UltimateRootParentID - 1) + ", LanguageID=" + Language.LanguageID);
                            }

                            // The root ID moves down only when language nodes were actually added.
                            // Without them the application-directory nodes start at
                            // DEPARTMENTS_PARENT_ID.
                            _UltimateRootParentID--;
                        }
                    }
                    // tyto jsou v databázi, takže není co zahazovatm zatímco struktury výše byly virtuální a používají se je pro sestavení textového zatoupení cesty v pěkné URL.
                    LevelsParentsInfo = null;
                    ProductsInLevelsCollection = null;
                    //*************************************************************
                    // přidání názvu aplikačního adresáře

                    string FullPath = "";
                    // The virtual server path and the friendly application directory are joined
                    // and then split into single path parts. Each part becomes one wrapper level.
                    FullPath += _VirtualServerPath;
                    FullPath += Settings.FriendlyApplicationDir;

                    // The loop runs from the last part to the first, so the first part ends up
                    // outermost with the lowest ID. For example, with parts "a","b" and no
                    // language nodes: "b" gets ID P with parent P-1, and "a" gets P-1 with parent
                    // P-2.
                    string[] Paths = Quaretix.InShop.Misc.General.StringUtils.SeparatePathParts(FullPath);
                    // generování stromů s úrovněmi specifickými pro inShop (jazyk a další)
                    for (int i = Paths.GetLength(0) - 1; i >= 0; i--)
                    {
                        string ApplicationDir = Paths[i];

                        InLevelsList List1 = new InLevelsList();
                        // The parent is again one below the current root. Each path part is added
                        // once per language, so every language wrapper contains the same directory
                        // chain.
                        List1.Add(_UltimateRootParentID - 1); // It has to be in SOMETHING, so virtual structure speciality which is actualy not listed in dabatabase is form

                        bool OneTreeAdded = false;

                        foreach (LanguageItem LanguageInstance in _LanguagesCatalogue)
                        {
                            
                            ItemsTreeValue TreeValue;
                            LanguageItem Language = LanguageInstance;
                            _FriendlyNamesCatalogue.AddItem(NormalizeName(ApplicationDir, Settings), ItemTypes.ApplicationDir, _UltimateRootParentID, false, Language.LanguageID, List1, out TreeValue);


                            OneTreeAdded = true;
                            if ((int)_DebugLogCurrentLoggingPriority <= 50)
                                DebugLog.Write("Přidána kategorie \"" + NormalizeName(ApplicationDir, Settings) + "\", ID=" + _UltimateRootParentID + ", ParentID=" + (_UltimateRootParentID - 1) + ", LanguageID=" + Language.LanguageID);
                        }
                        // After each path part the root moves one level down. When the loop ends,
                        // _UltimateRootParentID holds the outermost wrapper's ID.
                        _UltimateRootParentID--;
                    }

                    // The action and script rules, the continuity URLs and the URL generator are
                    // all rebuilt from the tree and the languages just loaded, so they have to
                    // come after the tree is complete.
                    _friendlyURLActions.Initialize(_LanguagesCatalogue, DBEngine);
                    
                    // The continuity URLs are built with the lowest thread priority, based on the
                    // catalogue that was just built.
                    _continuityURL.CreateContinuityURL(_FriendlyNamesCatalogue, System.Threading.ThreadPriority.Lowest);



                    FriendlyUrlGenerate.FriendlyUrlManagerReloaded(DBEngine);
                    
                    // The load counter is increased even when some of the reads failed. Only
                    // _IsLoaded tells a full load from a partial one.
                    GlobalStats._Stats.FriendlyURLLoadingOccurrances.Inc();
                    _IsLoaded = Successed;
                }
                catch (Exception e)
                {
                    // After an exception, every catalogue and cache is emptied. This keeps a
                    // half-built tree or stale paths from an earlier load from being used while
                    // _IsLoaded is false.
                    _IsLoaded = false;
                    DebugLog.Write("ERROR! Při načítání dat pro FriendlyURLManager nastala výjimka: " + e.ToString(), LoggingPriority.ERROR);
                    GlobalStats._Stats.ErrorQueue.Add("ERROR! Při načítání dat pro FriendlyURLManager nastala výjimka: " + e.Message);
                    if (_FriendlyNamesCatalogue != null) _FriendlyNamesCatalogue.Clear();
                    if (_LevelsFriendlyPathCache != null) _LevelsFriendlyPathCache.Clear();
                    if (_ProductFriendlyPathCache != null) _ProductFriendlyPathCache.Clear();
                    if (_CatalogueNumbersCatalogue != null) _CatalogueNumbersCatalogue.Clear();
                    if (_ProductIDCatalogue != null) _ProductIDCatalogue.Clear();                    
                    if (_LanguagesCatalogue != null) _LanguagesCatalogue.Clear();
                    if (_RenamedLevels != null) _RenamedLevels.Clear();
                    if (_RenamedProducts != null) _RenamedProducts.Clear();
                    
                }
                finally
                {
                    // The connection is closed whether the load succeeded, failed or threw an
                    // exception.
                    DBEngine.DisposeConnection();
                }

                // Timing, the statistics value and the catalogue dump are recorded only for a load
                // in which every read succeeded.
                if (_IsLoaded)
                {
                    //zapisování katalogu pro debug účely.
                    if ((int)DebugLog.MinPriority <= 0)
                    {
                        // The dump file is placed in the debug log's folder. If the log file name
                        // has no backslash, LastIndexOf returns -1, the substring is empty, and
                        // only the bare file name is used.
                        string CatalogueFilePath = DebugLog.FileName.Substring(0, DebugLog.FileName.LastIndexOf( @"\") + 1) + @"FriendlyNameCatalogue.txt";
                        DebugLog.Write("FriendlyNamesCatalogue byl generován do souboru \"" + CatalogueFilePath + "\"", LoggingPriority.ALL);
                        // The whole catalogue is written to a file only when the log minimum
                        // priority is 0 or lower.
                        _FriendlyNamesCatalogue.FlushToFile(CatalogueFilePath);
                    }

                    DebugLog.Write("Načítání pěkných názvů z databáze bylo dokončeno.", LoggingPriority.NORMAL);
                    TimeSpan Time = System.DateTime.Now - start;
                    DebugLog.Write("Doba načítání pěkných URL z DB do paměti: " + Time.TotalSeconds + " s", LoggingPriority.NORMAL);
                    GlobalStats._Stats.FriendlyURLLoadingTime.Value = Time;
                }
                else
                {
                    DebugLog.Write("WARNING! Načítání pěkných názvů skončilo neúspěšně!.", LoggingPriority.NORMAL);
                }
            }
        }

        /// <summary>
        /// Vynuceni spusteni zajistovace odpadku v pameti - zajisti ze se dockaji vsechny objekty ktere se dockat maji a zbytek smaze, pak totalni zroj zdroju
        /// </summary>
        /// <param name="ForceTotalMemory"> Zda se ma po cyklu zjistovat celkove pouziti pameti </param>
        /// <returns>celkove pouziti pameti</returns>
        internal Int64 ForceGarbageCollection(bool ForceTotalMemory)
        {
            // This collects, waits for finalizers, then collects again. Objects freed only once
            // their finalizer has run are reclaimed in the second pass, so the memory figure
            // reflects that.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            // When ForceTotalMemory is true, GC.GetTotalMemory may run further collections before
            // returning, which makes the reported figure more accurate but the call slower.
            Int64 TotalMemory = GC.GetTotalMemory(ForceTotalMemory);
            DebugLog.Write("GC.Collect() finished.", LoggingPriority.NORMAL);
            DebugLog.Write("TotalMemory = " + TotalMemory.ToString(), LoggingPriority.NORMAL);
            return TotalMemory;
        }

        /// <summary>
        /// Nacte nastaveni tohoto objektu.
        /// </summary>
        private void LoadSettings()
        {
            DebugLog.Write("LoadSettings()", LoggingPriority.NORMAL);
            lock (SyncObjectForInitialization)
            {
                // With a null engine, LoadSettingsFromDB opens and closes a connection of its own.
                // IsUpdate is false, so if the settings are already loaded this call does nothing.
                LoadSettingsFromDB(Settings, null, true, true, false);
            }
        }
        
        /// <summary>
        /// Nacte nastaveni tohoto objektu.
        /// </summary>
        /// <param name="DBEngine">objekt implementující přístup do databáze</param>
        private void LoadSettings(DBEngine DBEngine, bool LoadGlobalSettings, bool LoadConfigParams, bool IsUpdate)
        {
            DebugLog.Write("LoadSettings()", LoggingPriority.NORMAL);
            lock (SyncObjectForInitialization)
            {
                // A passed-in engine is used as is and left open. Closing it is up to the caller.
                LoadSettingsFromDB(Settings, DBEngine, LoadGlobalSettings, LoadConfigParams, IsUpdate);
            }
        }


        /// <summary>
        /// Verze načítání, která reloadne prázdné nastavení pro generování názvů.
        /// </summary>
        /// <returns>true pokud se načtení podařilo</returns>
        public bool ReloadSettingsForFriendlyNameGenerating()
        {
            DebugLog.Write("ReloadSettingsForFriendlyNameGenerating()", LoggingPriority.NORMAL);
            lock (SyncObjectForInitialization)
            {
                // A fresh settings object is used here, so the "already loaded" check in
                // LoadSettingsFromDB always passes. The settings used for translation are not
                // touched.
                _FriendlyNamesGenerationSettings = new FriendlyURLSettings();
                LoadSettingsFromDB(_FriendlyNamesGenerationSettings, null, true, true, false);
                // The result reflects only the generation settings. A failure there is logged but
                // does not throw.
                return _FriendlyNamesGenerationSettings.IsLoaded;
            }
        }

        /// <summary>
        /// Nacte nastaveni tohoto objektu.
        /// </summary>
        /// <param name="DBEngine">objekt implementujici pristup do databaze</param>
        /// <param name="LoadGlobalSettings">If true, load global settings. Else LoadConfigParams must be entered True.</param>
        /// <param name="LoadConfigParams">If true, load friendlyurl config params.</param>
        /// <param name="IsUpdate">If true, skip beginning check.</param>
        private void LoadSettingsFromDB(FriendlyURLSettings LoadingSettings, DBEngine DBEngine, bool LoadGlobalSettings, bool LoadConfigParams, bool IsUpdate)
        {
            DebugLog.Write("Načítám nastavení z databáze...", LoggingPriority.NORMAL);
            // Unless IsUpdate is set, settings that are already loaded are never loaded again.
            // Reloading on purpose requires IsUpdate set to true.
            if (!IsUpdate && LoadingSettings.IsLoaded)
            {
                DebugLog.Write("WARNING! Pokus o načtení nastavení několikrát najednou. Přeskakuji.", LoggingPriority.HIGH);
                return;
            }

            try
            {
                // pokud se nezadalo pripojeni do DB, bude se pouzivat lokalni
                bool IsDBEngineEntered;
                DBEngine db;
                // An engine created here belongs to this method and is closed in the finally
                // block. A passed-in engine belongs to the caller.
                if (DBEngine == null)
                {
                    db = new DBEngine(ConnectionString);
                    IsDBEngineEntered = false;
                }
                else
                {
                    db = DBEngine;
                    IsDBEngineEntered = true;
                }

                try
                {
                    // How LoadGlobalSettings and LoadConfigParams combine is decided inside
                    // LoadFromDatabase. A false result is only logged, and the IsLoaded value is
                    // left to the settings object.
                    if (LoadingSettings.LoadFromDatabase(db, LoadGlobalSettings, LoadConfigParams))
                    {
                        DebugLog.Write("Nastavení bylo úspěšně načteno: " + LoadingSettings.ToString(), LoggingPriority.NORMAL);
                    }
                    else DebugLog.Write("ERROR! Nastavení se nepodařilo načíst.", LoggingPriority.ERROR);
                }
                finally
                {
                    // Only the connection created by this method is closed. Closing a caller's
                    // engine would break the caller's later queries on it.
                    if (IsDBEngineEntered == false)
                        db.DisposeConnection();
                }
            }
            catch (Exception e)
            {
                // Exceptions stop here and are only logged. Callers find out about a failure only
                // through LoadingSettings.IsLoaded.
                DebugLog.Write("ERROR! Při načítání nastavení nastala výjimka:");
                DebugLog.Write(e, LoggingPriority.HIGH);
            }
        }
        #endregion



        #region Veřejné metdoy - překlad AddressType

        /// <summary>
        /// Create friendly URL for object.
        /// </summary>
        /// <param name="TranslatedObject"></param>
        /// <param name="AbsoluteURL"></param>
        /// <param name="QueryStringParams"></param>
        /// <param name="LanguageID"></param>
        /// <param name="Infrastructure">Infrastructure object must be in a case of different threads (service), when static Current is not enough.</param>
        /// <param name="URLEncodeResult">If True, generated URL will encoded</param>
        /// <param name="FriendlyURL"></param>
        /// <returns></returns>
        public bool CreateFriendlyURLForObject(ISObjectBase TranslatedObject, bool AbsoluteURL, Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, out string FriendlyURL)
        {
            // Host is passed as null and RequireFriendlyUrl as false, so if the friendly URL
            // cannot be built, a plain URL is returned instead.
            return CreateFriendlyURLForObject(TranslatedObject, AbsoluteURL, QueryStringParams, LanguageID, Infrastructure, URLEncodeResult, null, false, out FriendlyURL);
        }
        public bool CreateFriendlyURLForObject(ISObjectBase TranslatedObject, bool AbsoluteURL, Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, out string FriendlyURL, bool RequireCanonicalUrl)
        {
            // This overload also passes a null Host and RequireFriendlyUrl false, so a plain URL
            // is the fallback here too.
            return CreateFriendlyURLForObject(TranslatedObject, AbsoluteURL, QueryStringParams, LanguageID, Infrastructure, URLEncodeResult, null, false, out FriendlyURL, RequireCanonicalUrl);
        }

        public bool CreateFriendlyURLForObject(ISObjectBase TranslatedObject, bool AbsoluteURL, Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, bool RequireFriendlyUrl, out string FriendlyURL)
        {
            // With a null Host, the host of the current request is used.
            return CreateFriendlyURLForObject(TranslatedObject, AbsoluteURL, QueryStringParams, LanguageID, Infrastructure, URLEncodeResult, null, RequireFriendlyUrl, out FriendlyURL);
        }

        public bool CreateFriendlyURLForObject(ISObjectBase TranslatedObject, bool AbsoluteURL, Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, bool RequireFriendlyUrl, out string FriendlyURL, bool RequireCanonicalUrl)
        {
            return CreateFriendlyURLForObjectInternal(TranslatedObject, AbsoluteURL, QueryStringParams, LanguageID, Infrastructure, URLEncodeResult, null, RequireFriendlyUrl, out FriendlyURL, RequireCanonicalUrl);
        }

        public bool CreateFriendlyURLForObject(ISObjectBase TranslatedObject, bool AbsoluteURL, Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, string Host, bool RequireFriendlyUrl, out string FriendlyURL)
        {
            return CreateFriendlyURLForObjectInternal(TranslatedObject, AbsoluteURL, QueryStringParams, LanguageID, Infrastructure, URLEncodeResult, Host, RequireFriendlyUrl, out FriendlyURL, false);
        }

        public bool CreateFriendlyURLForAction(int ActionRuleID, bool AbsoluteURL, Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, bool RequireFriendlyUrl, out string FriendlyURL)
        {
            FriendlyURL = string.Empty;

            ActionDataRule action = null;
            if (_friendlyURLActions.FindAction(ActionRuleID, out action))
            {
                // The action changes the caller's QueryStringParams table in place, before the URL
                // is built from it.
                action.UpdateQueryParamsToActionQueryParams(QueryStringParams);

                // The rule is wrapped, so the internal method sees it as the Action reference
                // type.
                return CreateFriendlyURLForObjectInternal(new URLData_ActionOrScriptRule(action, null), AbsoluteURL, QueryStringParams, LanguageID, Infrastructure, URLEncodeResult, null, RequireFriendlyUrl, out FriendlyURL, false);
            }

            // An unknown rule ID returns false with an empty string and does not fall back to a
            // plain URL, even when RequireFriendlyUrl is false.
            return false;
        }

        public bool CreateFriendlyURLForScript(int ScriptRuleID, bool AbsoluteURL, Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, bool RequireFriendlyUrl, out string FriendlyURL)
        {
            FriendlyURL = string.Empty;

            ScriptDataRule script = null;
            if (_friendlyURLActions.FindScript(ScriptRuleID, out script))
            {
                // The script is wrapped the same way as an action, but its query parameters are
                // not changed first.
                return CreateFriendlyURLForObjectInternal(new URLData_ActionOrScriptRule(script), AbsoluteURL, QueryStringParams, LanguageID, Infrastructure, URLEncodeResult, null, RequireFriendlyUrl, out FriendlyURL, false);
            }

            // An unknown script ID returns false with an empty string and does not fall back to a
            // plain URL.
            return false;
        }

        /// <summary>
        /// Creates a friendly url for an object.
        /// </summary>
        /// <param name="AbsoluteURL">Create absolute url instead of relative url.</param>
        /// <param name="QueryStringParams">Parameters should be included in the url as a querystring.</param>
        /// <param name="LanguageID">Language identifier included in the url.</param>
        /// <param name="Host">The host URL used instead of manager.GetDataFromUrl(HttpContext.Current.Request.Url).Hostname.</param>
        /// <param name="URLEncodeResult"></param>
        public bool CreateFriendlyURLForObject(ISObjectBase TranslatedObject, bool AbsoluteURL, Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, string Host, bool RequireFriendlyUrl, out string FriendlyURL, bool RequireCanonicalUrl)
        {
            return CreateFriendlyURLForObjectInternal(TranslatedObject, AbsoluteURL, QueryStringParams, LanguageID, Infrastructure, URLEncodeResult, Host, RequireFriendlyUrl, out FriendlyURL, RequireCanonicalUrl);
        }

        /// <summary>
        /// Creates a friendly url for an object or returns generated URL.
        /// </summary>
        /// <param name="AbsoluteURL">Create absolute url instead of relative url.</param>
        /// <param name="QueryStringParams">Parameters should be included in the url as a querystring.</param>
        /// <param name="LanguageID">Language identifier included in the url.</param>
        /// <param name="Host">The host URL used instead of manager.GetDataFromUrl(HttpContext.Current.Request.Url).Hostname.</param>
        /// <param name="URLEncodeResult">If True, generated URL will encoded</param>
        private bool CreateFriendlyURLForObjectInternal(object TranslatedObject, bool AbsoluteURL, Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, string Host, bool RequireFriendlyUrl, out string FriendlyURL, bool RequireCanonicalUrl)
        {
            bool ForcedDebugLog = false;
            // Setting the query parameter ForcedDebugLog to "1" makes every log call below write
            // even when its priority is below the current log level.
            if((QueryStringParams != null) && (QueryStringParams["ForcedDebugLog"] as string) == "1")
                ForcedDebugLog = true;

            // Infrastructure - spravne by melo byt ziskano v Register, pokud muze byt predano jinak (vlakno), predava se to zde
            // je to kvuli modulu staticky registrovanemu v ISObjectFactory, je ustaven jako singleton pro pouziti v ostrance, modul se vytvari v URL Rewritu, coz muze byt odkudkoliv a nemusi se to provadet v main vetvi s prozkumavanou infrastrukturou
            // nos dokud intrastruktura neobsahuje framework ustaven pro gui layer, tak je nutne aby Infrastructure bylo predano z tohoto gui layeru
            InShopModuleInfrastructure infrastructure;
            // The "as" cast returns null for an object that is not an InShopModuleInfrastructure.
            // That case then takes the same path as a missing infrastructure.
            if (Infrastructure != null)
                infrastructure = Infrastructure as InShopModuleInfrastructure;
            else
            {
                // this is a fallback
                infrastructure = GetInfrastructure();
            }

            if (infrastructure == null)
            {
                GlobalStats._Stats.FriendlyURLCreationFailed.Inc();
                // RequireFriendlyUrl turns every fallback to a plain URL into a failure with a
                // null result.
                if (RequireFriendlyUrl) { FriendlyURL = null; return false; } 
                return CreateNativeURLForObject(TranslatedObject, AbsoluteURL, QueryStringParams, LanguageID, URLEncodeResult, Host, out FriendlyURL, ForcedDebugLog);
            }

            // A null object is checked only after the infrastructure. When there is no
            // infrastructure, a null object reaches CreateNativeURLForObject, where its exception
            // is caught and false is returned.
            if (TranslatedObject == null)
            {
                DebugLog.Write("WARNING! Translated object is null", LoggingPriority.NORMAL, ForcedDebugLog);
                FriendlyURL = null;
                GlobalStats._Stats.FriendlyURLCreationFailed.Inc();
                return false;
            }

            #region Language
            if (LanguageID == null)
            {
                // When no language is given, the active language is tried first, then the default
                // language.
                var language = infrastructure.BusinessCore.ActiveLanguage ?? infrastructure.BusinessCore.GetDefaultLanguage();
                if (language != null)
                    LanguageID = language.IDLanguage;
            }

            if (LanguageID == null)
            {
                DebugLog.Write("WARNING! LanguageID se nepodarilo zjistit.", LoggingPriority.HIGH, ForcedDebugLog);
                GlobalStats._Stats.ErrorQueue.Add("NativeURLToFriendlyURL: WARNING! LanguageID se nepodarilo zjistit.");
                FriendlyURL = null;
                GlobalStats._Stats.FriendlyURLCreationFailed.Inc();
                return false;
            }
            #endregion


            // CheckIsInitialized runs first so that a load can be started. Until the catalogue is
            // ready, plain URLs are returned, or false when a friendly URL is required.
            CheckIsInitialized();
            if (IsPreparedForTranslating == false)
            {
                if (RequireFriendlyUrl) { FriendlyURL = null; return false; }
                return CreateNativeURLForObject(TranslatedObject, AbsoluteURL, QueryStringParams, LanguageID, URLEncodeResult, Host, out FriendlyURL, ForcedDebugLog);
            }

            //Get URLData from Url
            if (System.Web.HttpContext.Current == null)
            {
                GlobalStats._Stats.FriendlyURLCreationFailed.Inc();
                if (RequireFriendlyUrl) { FriendlyURL = null; return false; }
                return CreateNativeURLForObject(TranslatedObject, AbsoluteURL, QueryStringParams, LanguageID, URLEncodeResult, Host, out FriendlyURL, ForcedDebugLog);
            }
            URLData_Ex URLData = GetDataFromUrl(System.Web.HttpContext.Current.Request.Url, Host);
            URLData.QueryStringParams = GetQueryStringParams(QueryStringParams);
            URLData.RelativeAddress = !AbsoluteURL;

            // The reference type decides below whether the URL carries the object or a rule.
            // Action and Script rules always have ID 0, because a rule has no database ID.
            URLData.RefersTo = GetObjectReferenceType(TranslatedObject);

            switch (URLData.RefersTo ?? ReferenceType.Unknown)
            {
                case ReferenceType.Level:
                    URLData.Object = (ISObjectBase)TranslatedObject;
                    break;
                case ReferenceType.Product:
                    URLData.Object = (ISObjectBase)TranslatedObject;
                    break;
                case ReferenceType.Action:
                case ReferenceType.Script:
                    URLData.ID = 0;
                    URLData.UrlRule = (TranslatedObject as URLData_ActionOrScriptRule);
                    break;
            }

            // A canonical URL is only ever switched on here. When RequireCanonicalUrl is false,
            // whatever GetDataFromUrl set is left as it is.
            if (RequireCanonicalUrl)
                URLData.IsCanonical = true;

            // podmínka načítana výš, ale lze ji testnout i takto - struktura se detekuje i z parametru typu Page
            if (URLData.RefersTo == ReferenceType.Unknown)
            {
                DebugLog.Write("WARNING! Neznamy typ objektu: " + TranslatedObject.GetType().FullName, LoggingPriority.HIGH, ForcedDebugLog); // zbytecne vypisovat WARNING do logu, protoze pritom mohla selhat rewrite priprava (IsApplicationPath = false)
                FriendlyURL = null;
                return false;
            }

            URLData.LanguageID = LanguageID;

            URLParser RewritedUrl;
            // Settings are passed in explicitly, so translation always uses the settings loaded
            // for translating and never the separate generation settings.
            if (URLDataToFriendlyURL(URLData, infrastructure, URLEncodeResult, Settings, out RewritedUrl, ForcedDebugLog))
            {
                GlobalStats._Stats.FriendlyURLCreated.Inc();
                FriendlyURL = RewritedUrl.ToString();
                return true;
            }

            FriendlyURL = null;
            GlobalStats._Stats.FriendlyURLCreationFailed.Inc();
            // The ID of a failed product or category goes into the error queue. For other types,
            // only a log line is written.
            if (TranslatedObject is Product)
            {
                if (((int)_DebugLogCurrentLoggingPriority <= 100) || ForcedDebugLog)
                    DebugLog.Write("Nepodařilo se vytvořit pěknou URL pro výrobek ID=" + (TranslatedObject as Product).IDProduct + ".", ForcedDebugLog);
                GlobalStats._Stats.ErrorQueue.Add("CreateFriendlyURLForObject: Product, ID=" + (TranslatedObject as Product).IDProduct);
            }
            else if (TranslatedObject is Level)
            {
                if (((int)_DebugLogCurrentLoggingPriority <= 100) || ForcedDebugLog)
                    DebugLog.Write("Nepodařilo se vytvořit pěknou URL pro kategorii ID=" + (TranslatedObject as Level).IDLevel + ".", ForcedDebugLog);
                GlobalStats._Stats.ErrorQueue.Add("CreateFriendlyURLForObject: Level, ID=" + (TranslatedObject as Level).IDLevel);
            }
            else DebugLog.Write("Nepodařilo se vytvořit pěknou URL.", LoggingPriority.NORMAL, ForcedDebugLog);

            // The failure has already been counted above. The plain URL that may be returned after
            // it is not counted as a friendly URL.
            if (RequireFriendlyUrl) { FriendlyURL = null; return false; } 
            return CreateNativeURLForObject(TranslatedObject, AbsoluteURL, QueryStringParams, LanguageID, URLEncodeResult, Host, out FriendlyURL, ForcedDebugLog);
        }
        #endregion



        #region Veřejné metdoy - překlad NativeType

        /// <summary>
        /// Creates a native url for a object.
        /// </summary>
        /// <param name="AbsoluteURL">Create absolute url instead of relative url.</param>
        /// <param name="QueryStringParams">Parameters should be included in the url as a querystring.</param>
        /// <param name="LanguageID">Language identifier included in the url.</param>
        /// <param name="Host">The host URL used instead of manager.GetDataFromUrl(HttpContext.Current.Request.Url).Hostname.</param>
        /// <param name="URLEncodeResult">If True, generated URL will encoded</param>
        private bool CreateNativeURLForObject(object TranslatedObject, bool AbsoluteURL, Hashtable QueryStringParams, System.Nullable<int> LanguageID, bool URLEncodeResult, string Host, out string NativeURL, bool ForcedDebugLog)
        {
            try
            {
                // Any exception in this method, including one from a missing current request, is
                // caught at the end and results in false with a null URL.
                URLData_Ex URLData = GetDataFromUrl(System.Web.HttpContext.Current.Request.Url, Host);
                URLData.QueryStringParams = GetQueryStringParams(QueryStringParams);
                URLData.RelativeAddress = !AbsoluteURL;
                URLData.LanguageID = LanguageID;
                // The object is not checked for null here. A null object makes the type-name
                // lookup below throw, and that exception is caught by the handler at the end of
                // the method.
                URLData.RefersTo = GetObjectReferenceType(TranslatedObject);
                if (URLData.RefersTo == ReferenceType.Unknown)
                {
                    DebugLog.Write("WARNING! Neznamy typ objektu: " + TranslatedObject.GetType().FullName, LoggingPriority.HIGH, ForcedDebugLog);
                    NativeURL = null;
                    return false;
                }

                // A plain URL carries only the numeric ID of a category or product. Action and
                // script rules carry the rule itself with ID 0.
                switch (URLData.RefersTo ?? ReferenceType.Unknown)
                {
                    case ReferenceType.Level:
                        URLData.ID = (TranslatedObject as Level).IDLevel;
                        break;
                    
                    case ReferenceType.Product:
                        URLData.ID = (TranslatedObject as Product).IDProduct;
                        break;

                    case ReferenceType.Action:
                    case ReferenceType.Script:
                        URLData.ID = 0;
                        URLData.UrlRule = (TranslatedObject as URLData_ActionOrScriptRule);
                        break;
                }

                URLParser RewritedUrl;
                if (URLDataToNativeURL(URLData, Settings, out RewritedUrl))
                {
                    NativeURL = RewritedUrl.ToString();
                    if (URLEncodeResult)
                    {
                        // EscapeUriString leaves "+" unescaped, and a "+" in a query is read as a
                        // space. Encoding it as %2B keeps the literal plus sign.
                        NativeURL = System.Uri.EscapeUriString(NativeURL);
                        NativeURL = NativeURL.Replace("+", "%2B");
                    }
                    return true;
                }

                DebugLog.Write("WARNING! Nepodarilo se vytvorit NativeURL.", LoggingPriority.HIGH, ForcedDebugLog);
                NativeURL = null;
                return false;
            }
            catch (Exception Error)
            {
                DebugLog.Write(Error, LoggingPriority.NORMAL, ForcedDebugLog);
                NativeURL = null;
                return false;
            }
        }

        #endregion

    }
}
