/*
 * Runs a local import driven by a configuration: each child node of the exchange configuration
 * becomes one ImportObjectTable entry and one import step in ProcessAction. For each step,
 * ProcessAction finds the source XML file, may run an XSL transformation, reorders level data so
 * parents come before children, and hands the file to an Importer. Importer events write progress,
 * insert and update counts and per-entry finish states back into the entry at the shared cursor.
 * The cursor starts at -1 and moves only through Next or the skip branch, so table entries and
 * configuration nodes must stay in the same order. Entries whose version or import tag rules them
 * out are marked skipped when the table is built, and the tags of entries that ran are stored only
 * after a run in which every import returned success.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataTransfer;
using System.Collections;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer;
using static Quaretix.InShop.DataExchange.MainExchanger;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.DataExchange
{
    public class LocalImportAction : BaseExchangeAction
    {
        private UserData _Data;
        private ExchangeConfig _ExchCfg;
        private BusinessCore _Core;
        private ImportErrorTable _ErrorTable;
        /// <summary>
        /// Separator used to split the multi-valued transformation settings (extension object
        /// types, namespaces and parameter parts) into lists.
        /// </summary>
        private static readonly char[] SplitCharacters = new char[] { ';' };

        /// <summary>
        /// One entry per configuration child node, in document order, so index i matches the i-th
        /// node ProcessAction visits; built lazily by Table or Load.
        /// </summary>
        private List<ImportObjectTable> _Table = null;
        /// <summary>
        /// Result accumulated across ProcessAction: it stays finExecution until an import returns
        /// something other than finSuccess, and then holds the last such result.
        /// </summary>
        private EnumFinishState fstate = EnumFinishState.finExecution;

        /// <summary>
        /// Resets the record counters on the user data and copies the exchange encryption settings
        /// into the core; turning encryption on without a key throws ArgumentNullException before
        /// any import starts.
        /// </summary>
        public LocalImportAction(UserData data, ExchangeConfig exchCfg, BusinessCore Core, ImportErrorTable ErrorTable)
            : base()
        {
            _Core = Core;
            _Data = data;
            _ExchCfg = exchCfg;
            _ErrorTable = ErrorTable;
            _Data.RecordCounts = new RecordCountsByObjectType();

            if (data != null && data.IsExchangeEncryption)
            {
                _Core.IsExchangeEncryption = true;
                if (data.ExchangeEncryptionKey == null) throw new ArgumentNullException("ExchangeEncryptionKey");
                _Core.ExchangeEncryptionKey = data.ExchangeEncryptionKey;
            }
        }

        /// <summary>
        /// Builds the entry list on first access, so reading Table before Load gives the same list
        /// that Load and ProcessAction later use.
        /// </summary>
        public List<ImportObjectTable> Table
        {
            get
            {
                if (_Table == null) _Table = CreateImportObjectTable(_ExchCfg);
                return _Table;
            }
        }

        /// <summary>
        /// Makes one entry per configuration node with a fresh Guid, its node name and its
        /// Description attribute, which falls back to the node name. The version and onlyonce rules
        /// decide the entry's Skip flag and its UniqueImportTag.
        /// </summary>
        private List<ImportObjectTable> CreateImportObjectTable(ExchangeConfig exchCfg)
        {
            // Enumerating the configuration node below walks the same ChildNodes, so this capacity
            // matches the final count.
            List<ImportObjectTable> table = new List<ImportObjectTable>(exchCfg.Configuration.ChildNodes.Count);
            foreach (XmlNode node in exchCfg.Configuration)
            {
                string configForVersion = (string)StaticFunctions.GetAttributeValue(node, "forversion", typeof(string), string.Empty);
                bool onlyOnce = (bool)StaticFunctions.GetAttributeValue(node, "onlyonce", typeof(bool), false);

                // In this method skipTask stays true while the entry is to run; setting it to
                // false is what marks the entry as skipped.
                bool skipTask = true;
                // An empty forversion means the entry applies to every database version; otherwise
                // it runs only when forversion equals DBVersion. For example, forversion "5"
                // against DBVersion "6" gives Compare != 0, so the entry is skipped.
                if (!String.IsNullOrEmpty(configForVersion))
                {
                    if (string.Compare(configForVersion, _Data.DBVersion) != 0)
                    {
                        skipTask = false;
                    }
                }

                // Stays null unless the entry is runnable, onlyonce, carries a non-empty importtag
                // and has not been recorded yet; only then does ProcessAction register the tag
                // after the run.
                String uniqueImportTag = null;
                //one import only for version
                if (skipTask && onlyOnce)
                {
                    // With onlyonce set but no importtag, nothing is looked up and the entry runs
                    // every time.
                    String impTag = (string)StaticFunctions.GetAttributeValue(node, "importtag", typeof(string), string.Empty);
                    if (!String.IsNullOrEmpty(impTag))
                    {
                        // pokud provadime importni change pravidlo jednim ze sta pousteni
                        // a to pravidlo zmeny uz bylo jednou pouzito
                        // nebudeme ho pouzivat

                        var alreadyImported = getImportTagAlreadyImported(impTag);
                        // A tag already stored as "1" in SVR_Garbage skips the entry; any other
                        // stored value, or no row, lets it run and remembers the tag.
                        if (alreadyImported)
                            skipTask = false;
                        else
                        {
                            uniqueImportTag = impTag;
                        }
                    }
                }

                ImportObjectTable table_item = new ImportObjectTable(node.Name);
                table_item.Description = (string)StaticFunctions.GetAttributeValue(node, "Description", typeof(string), node.Name);
                table_item.Guid = Guid.NewGuid();
                table_item.UniqueImportTag = uniqueImportTag;

                if (!skipTask)
                    table_item.Skip = true;

                table.Add(table_item);

            }
            return table;
        }

        /// <summary>
        /// Fixes the step count to the number of configuration nodes and prepares the error table
        /// before the base class starts processing.
        /// </summary>
        protected override void Load()
        {
            if (_Table == null) _Table = CreateImportObjectTable(_ExchCfg);
            _Count = _Table.Count;
            _ErrorTable.Create();
            base.Load();
        }

        /// <summary>
        /// Resolves the transform input file against LocalInDir and the XSL schema against the
        /// installation's ExchangeClient folder, and throws ETransformDataFailed if either is empty
        /// or missing. It then builds the optional extension objects and parameters and runs a
        /// single transformation whose import file is the importer's data file.
        /// </summary>
        private void TransformData(string TransformFile, string TransformSchema, string importfile, string Assembly, string ExtensionObjectType, string ExtensionObjectNamespace, string ParameterName, string ParameterNamespace, string ParameterValue, string ParameterType)
        {
            if (string.IsNullOrEmpty(TransformFile))
                throw new ETransformDataFailed("Transform File not defined!");
            TransformFile = Path.Combine(_Data.LocalInDir, TransformFile);
            if (!File.Exists(TransformFile))
                throw new ETransformDataFailed(string.Format("Transform File {0} not exists!", TransformFile));

            if (string.IsNullOrEmpty(TransformSchema))
                throw new ETransformDataFailed("Transform File not defined!");

            string importDir = Path.Combine(InshopInstaller.GetRoot(), "ExchangeClient");

            TransformSchema = Path.Combine(importDir, TransformSchema);
            if (!File.Exists(TransformSchema))
                throw new ETransformDataFailed(string.Format("Transform File {0} not exists!", TransformSchema));

            XsltExtensionObjectsList extensionObjects = null;
            try
            {
                // Extension objects are built only when a type or a namespace is given; with both
                // empty, the transformation runs without them.
                if (!(string.IsNullOrEmpty(ExtensionObjectType) && string.IsNullOrEmpty(ExtensionObjectNamespace)))
                {
                    extensionObjects = XsltExtensionObjectsList.Create(Assembly,
                    ExtensionObjectType, ExtensionObjectNamespace, SplitCharacters);
                }
            }
            catch (Exception ex)
            {

                throw new ETransformDataFailed("Instantiation of extension objects for XSL trasformation failed.", ex);
            }
            XsltParamsList xslParams = null;
            try
            {
                // Parameters are built only if at least one of the four parameter settings is
                // non-empty; each one is split on ';' into a list.
                if (!(string.IsNullOrEmpty(ParameterName) && string.IsNullOrEmpty(ParameterNamespace) && string.IsNullOrEmpty(ParameterValue) && string.IsNullOrEmpty(ParameterType)))
                {
                    xslParams = XsltParamsList.Create(
                    ParameterName, ParameterNamespace, ParameterValue, ParameterType, SplitCharacters);
                }
            }
            catch (Exception ex)
            {
                throw new ETransformDataFailed("Instantiation of input parameters for XSL trasformation failed.", ex);
            }



            // The generic name is kept only if getting the schema's file name throws
            // ArgumentException; otherwise the label uses that file name.
            string TransformationName = "XSL transformace"; ;
            try
            {
                TransformationName = "Transformace " + Path.GetFileName(TransformSchema);
            }
            catch (ArgumentException) { }

            var transformData = new XslTransformationData(TransformationName, null,
                TransformFile, TransformSchema, importfile, xslParams, extensionObjects);

            XslTransformationList transformList = new XslTransformationList();
            transformList.Add(transformData);

            XslTransformWorker transformWorker = new XslTransformWorker();
            transformWorker.AllowLongPathNames = _Data.AllowLongPathNames;
            // Every result other than Succeeded aborts the transformation and with it the whole
            // ProcessAction.
            EnumFinishState fstate = transformWorker.ProcessTransformations(transformList);
            if (fstate != EnumFinishState.Succeeded)
                throw new ETransformDataFailed("XSL transformation failed with result " + fstate.ToString(), transformWorker.Error);
        }

        /// <summary>
        /// Builds a time-stamped log file path under the common application data folder, creating
        /// the Logs directory if needed, and returns null on any failure. For example, "import.xml"
        /// becomes "import-&lt;yyyy-MM-dd-HH-mm-ss&gt;.xml" in that folder.
        /// </summary>
        private String getLogFile(String fileName)
        {
            try
            {
                String ext = Path.GetExtension(fileName);
                // Path.GetExtension returns an empty string for a name without an extension, so
                // "readme" ends up with a bare trailing dot after the stamp.
                if (!ext.StartsWith(".")) ext = "." + ext;
                String file = Path.GetFileNameWithoutExtension(fileName);
                file = file + "-" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ext;

                var path = string.Format("{0}\\InShop4\\Datové konektory",
                    System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));

                path = Path.Combine(path, "Logs");

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                file = Path.Combine(path, file);
                return file;
            }
            catch { return null; }
        }

        /// <summary>
        /// Runs one import step per configuration node, in the same order as _Table, and returns
        /// the combined finish state. The cursor starts at -1; during Importer.Import it is
        /// advanced by the OnInitAction handler through Next, and skipped nodes advance it
        /// directly, so _Table[_Cursor] always refers to the current node.
        /// </summary>
        protected override EnumFinishState ProcessAction()
        {
            Importer importer = new Importer(_Core, _Data);
            Dictionary<String, bool> uniqueImportTagDict = null;
            List<String> uniqueImportTagsList = null;


            // priznak, ze importujeme presne data ze zadanych CSV souboru, all as insert
            _Core.BuiltImportMode = _Data.BuiltMode; 

            EnumFinishState result = EnumFinishState.finExecution;

            // These handlers copy the Importer's progress and counters into the current table
            // entry; OnInitAction is the one that moves the cursor to the next entry.
            importer.OnInitAction += new Importer.InitAction(importer_OnInitAction);
            importer.OnInitActionCount += new Importer.InitAction(importer_OnInitActionCount);
            importer.OnAdding += new Importer.Adding(importer_OnAdding);
            importer.OnPreloading += new Importer.Preloading(importer_OnPreloading);
            importer.OnComparing += new Importer.Comparing(importer_OnComparing);
            importer.OnFinishCompare += new Importer.FinishCompare(importer_OnFinishCompare);
            importer.OnInitCompare += new Importer.InitCompare(importer_OnInitCompare);
            importer.OnInitAdd += new Importer.InitAdd(importer_OnInitAdd);
            importer.OnFinishAdd += new Importer.FinishAdd(importer_OnFinishAdd);
            importer.CreatePictureList = _Data.CreateImportFileList;
            importer.FileDirectory = _Data.ImportFileRootDir;

            // A positive language ID takes priority over the language code; with neither, the
            // core's active language is left as it is.
            if (_Data.IDSelectedLanguage > 0)
                _Core.ActiveLanguage = _Core.GetLanguage(_Data.IDSelectedLanguage);
            else if (!string.IsNullOrEmpty(_Data.LanguageCode))
                _Core.ActiveLanguage = _Core.GetLanguage(_Data.LanguageCode);


            importer.ForcedImportType = _Data.ForcedImportType;
            importer.InsertDisabled = _Data.InsertDisabled;
            string objtype = string.Empty;
            // -1 means no entry is current yet; the first OnInitAction or skip moves it to index
            // 0.
            _Cursor = -1;
            // The core cache is turned off for the whole run and is not switched back on here.
            _Core.Cache.Enabled = false;

            _Core.SpecialPriceImportConds = null; //make sure

            _Core.DateImportStart = DateTime.Now;

            // The price-list and currency lookups repeat on every pass until
            // SpecialPriceImportConds is set, which happens only once both keys resolve to values
            // greater than zero.
            foreach (XmlNode node in _ExchCfg.Configuration.ChildNodes)
            {
                //přiřazení specialních import pravidel pro ceník a měnu, pokud nejsou předané, je default dohledání z všech položek
                if (_Data.SpecialImportData != null && _Core.SpecialPriceImportConds == null)
                {
                    if (!string.IsNullOrEmpty(_Data.SpecialImportData.PriceListTextID))
                    {
                        PriceList plist = _Core.GetPriceListByExternalID(_Data.SpecialImportData.PriceListTextID);
                        if (plist != null)
                            _Data.SpecialImportData.PriceListForPriceImport = plist.PrimaryKey;
                    }
                    if (!string.IsNullOrEmpty(_Data.SpecialImportData.CurrencyCode))
                    {
                        Currency curr = _Core.GetCurrency(_Data.SpecialImportData.CurrencyCode);
                        if (curr != null)
                            _Data.SpecialImportData.CurrencyForPriceImport = curr.PrimaryKey;
                    }
                }
                // Special price conditions are created at most once per run, and only when both
                // the price list and the currency are known; otherwise imports fall back to
                // looking them up from all items.
                if (_Data.SpecialImportData != null && _Core.SpecialPriceImportConds == null && _Data.SpecialImportData.PriceListForPriceImport > 0 && _Data.SpecialImportData.CurrencyForPriceImport > 0)
                {
                    _Core.SpecialPriceImportConds = new SpecialPriceImportCond();
                    _Core.SpecialPriceImportConds.ImportedCurrency = _Core.GetCurrency(_Data.SpecialImportData.CurrencyForPriceImport);
                    _Core.SpecialPriceImportConds.ImportedPriceList = _Core.GetPriceList(_Data.SpecialImportData.PriceListForPriceImport);
                }

                // Cancel is checked only between nodes; a cancel during an import is reported
                // through the progress handlers' Cancel outputs.
                if (Cancel) return EnumFinishState.finUserBreak;

                ExchConfig data = new ExchConfig(_ExchCfg.Configuration.OwnerDocument, node.Name);

                // Reset on every node so that ONLYNEW on one node does not carry over to the next.
                importer.OnlyInsert = false;

                string AbsoluteTransformFilePath = Path.Combine(_Data.LocalInDir, data.TransformationFile);

                importer.Bind = data.Bind;

                if (data.ImportModeEnum == ExchConfigItem.EnumItemImportMode.ONLYNEW)
                {
                    importer.OnlyInsert = true;
                }

                // The data file always takes the base name of the configured XmlFile with an
                // ".xml" extension in LocalInDir, whatever extension the configuration uses.
                importer.DataFile = Path.Combine(_Data.LocalInDir, Path.GetFileNameWithoutExtension(data.XmlFile) + ".xml");

                // When a transformation is configured, its input file decides whether the source
                // is present, because the data file is produced by the transformation.
                string fExistsPath = data.Transformation ? AbsoluteTransformFilePath : importer.DataFile;
                bool skipPresent = data.SkipIfSourceFileMissing && !File.Exists(fExistsPath);

                // _Cursor + 1 is this node's entry, since the cursor still points at the previous
                // node until Import raises OnInitAction; this applies version and onlyonce skips
                // from CreateImportObjectTable.
                if (!skipPresent && _Table[_Cursor + 1].Skip) skipPresent = true;

                if (data.IsDisabled || data.ImportModeEnum == ExchConfigItem.EnumItemImportMode.NONE || skipPresent)
                {
                    // Skipped nodes never reach Import, so the cursor is advanced here to keep it
                    // aligned with the node, and the entry is finished as finIgnored.
                    _Cursor++;
                    _CurrentGuid = _Table[_Cursor].Guid;
                    RunFinishSubAction(EnumFinishState.finIgnored);
                    continue;
                }

                // Runs before Import; any failure throws ETransformDataFailed and leaves
                // ProcessAction without running the remaining nodes.
                if (data.Transformation)
                    TransformData(data.TransformationFile, data.TransformationSchema, importer.DataFile,
                        data.TransformationAssembly, data.TransformationExtensionObjectType,
                        data.TransformationExtensionObjectNamespace, data.TransformationParameterName,
                        data.TransformationParameterNamespace, data.TransformationParameterValue,
                        data.TransformationParameterType);

                importer.ActionName = node.Name;

                // ISObjectType falls back to the node name when the attribute is absent.
                objtype = (string)StaticFunctions.GetAttributeValue(node, "ISObjectType", typeof(string), node.Name);

                // Special product import settings apply only to the node whose object type matches
                // LevelImportFile, ignoring case, and only when at least one special option is
                // set; every other node clears them from the core.
                if (_Data.SpecialImportData != null && (_Data.SpecialImportData.Properties != null || _Data.SpecialImportData.SpecialWay != 0 ||
                    !string.IsNullOrEmpty(_Data.SpecialImportData.SupplierTextID) || _Data.SpecialImportData.PreserveEndPrices || _Data.SpecialImportData.PreserveLanguages != null)
                    && _Data.SpecialImportData.LevelImportFile.ToUpper() == objtype.ToUpper())
                {
                    CreateSpecialImportlevels();
                }
                else
                {
                    _Core.SpecialProductImport = null;
                }

                importer.ExchConfig = data;

                importer.AddToPictureListEnabled = !data.ExportFilesDisabled;

                bool importOrdered = false;
                List<DefaultProps> defaultProps;
                ISObjectType isobjectType = StaticFuncs.GetIsObjectType(_Core, objtype, out defaultProps);
                // Level data is reordered so that parents come before children, unless the
                // importer reports an emulated data connector reader.
                if (isobjectType.ConfigName.ToLower() == "level" && !importer.IsXMLReaderInDataConnectorEmulated())
                {
                    // If the reordered document could not be written back over the original,
                    // OrderLevels returns a temporary file; importOrdered records this so the
                    // temporary file is deleted after the import.
                    string orgDataFile = importer.DataFile;
                    importer.DataFile = OrderLevels(importer.DataFile);
                    importOrdered = orgDataFile != importer.DataFile;
                }
                // Only the value "insertdisabled", ignoring case, has an effect; any other value
                // leaves InsertDisabled as it was set for the previous node.
                if (node.Attributes["LocalImportType"] != null)
                {
                    string localImportType = node.Attributes["LocalImportType"].Value;
                    switch (localImportType.ToLower())
                    {
                        case "insertdisabled": importer.InsertDisabled = true; break;
                    }
                }
                else
                    importer.InsertDisabled = _Data.InsertDisabled;

                // Import raises OnInitAction, which advances the cursor, so from here on
                // _Table[_Cursor] is this node's entry.
                result = importer.Import(objtype);
                RunFinishSubAction(result);

                // Any non-success overwrites fstate, so with several failing nodes the last
                // failure's state is returned.
                if (result != EnumFinishState.finSuccess)
                    fstate = result;

                //nastaveni importni priznaku u pouzitych unikatnich importnich tagu
                var uTag = _Table[_Cursor].UniqueImportTag;
                // The dictionary only stops the same tag from being added twice to the ordered
                // list; tags are collected even when this node's import failed.
                if (!string.IsNullOrEmpty(uTag))
                {
                    if (uniqueImportTagDict == null)
                        uniqueImportTagDict = new Dictionary<string, bool>();
                    if (uniqueImportTagsList == null)
                        uniqueImportTagsList = new List<string>();

                    if (!uniqueImportTagDict.ContainsKey(uTag))
                    {
                        uniqueImportTagDict.Add(uTag, true);
                        uniqueImportTagsList.Add(uTag);
                    }
                }

                if (importOrdered)
                {
                    try
                    { // jesli mame vlastni opravneni, tak muzeme smazat a nemusime se zatezovat
                        File.Delete(importer.DataFile);
                    }
                    catch (Exception) { }
                }
            }

            // Written once after all nodes, from the picture information the importer gathered
            // across every node.
            if (_Data.CreateImportFileList)
                CreatePicureInfoList(importer.PicturesInfos, _Data.ImportFileInfoPath);

            // No import reported a non-success, so the run counts as successful.
            if (fstate == EnumFinishState.finExecution)
                fstate = EnumFinishState.finSuccess;

            // onlyonce tags are stored only after a fully successful run, so a failed run repeats
            // those entries next time.
            if (fstate == EnumFinishState.finSuccess)
            {
                if (uniqueImportTagsList != null)
                {
                    registerUniqueImportTags(uniqueImportTagsList);
                }
            }

            return fstate;
        }

        /// <summary>
        /// True only when SVR_Garbage holds exactly "1" under "UniqueImport-" plus the tag; a
        /// missing row, DB null or any other value counts as not imported.
        /// </summary>
        private bool getImportTagAlreadyImported(String tag)
        {
            string garbage = getSVRGarbage("UniqueImport-" + tag); // SVR_Garbage

            if (string.IsNullOrEmpty(garbage) || garbage != "1")
                return false;

            return true;
        }

        /// <summary>
        /// Marks each tag as imported by writing "1" under its "UniqueImport-" key, which is what
        /// getImportTagAlreadyImported checks for.
        /// </summary>
        private void registerUniqueImportTags(List<String> tags)
        {
            foreach (string s in tags)
            {
                addToSVRGarbage("UniqueImport-" + s, "1");
            }

        }

        /// <summary>
        /// Calls the SVR_Insert_Garbage stored procedure, passing the key and value as positional
        /// arguments through the module's database engine.
        /// </summary>
        private void addToSVRGarbage(String key, string value)
        {
            string sp = "SVR_Insert_Garbage";

            DBEngine eng = _Core.DBEngineMod;

            eng.ExecuteScalar(sp,
                new object[] { key, value });
        }

        /// <summary>
        /// Reads the stored value for a key with a parameterized query and returns null when there
        /// is no row or the column is DB null.
        /// </summary>
        private string getSVRGarbage(String key)
        {
            string s = "Select strValue from SVR_Garbage where strKey=@key";

            object cnt = _Core.DBEngineMod.ExecuteScalar(CommandType.Text, s, new SqlParameter[] { new SqlParameter("@key", key) });
            if (cnt != null && cnt != DBNull.Value)
                return cnt.ToString();
            return null;
        }
        /// <summary>
        /// Records preloading progress on the current entry only when there is one (cursor &gt;= 0)
        /// and the position is valid, then forwards to ProgressPreloading; a null status is passed
        /// on as an empty string.
        /// </summary>
        private void importer_OnPreloading(int position, int maxCount, string status, out bool Cancel)
        {
            Cancel = false;

            if (Cursor >= 0 && position >= 0)
            {
                _Table[Cursor].PreloadingPosition = position;
                _Table[Cursor].PreloadingMaxCount = maxCount;
            }

            if (status == null) status = string.Empty;

            ProgressPreloading(position, maxCount, status, out Cancel);
        }

        /// <summary>
        /// Builds the core's SpecialProductImport from the user's special import data. SpecialWay 1
        /// sets separate department and categorization levels, SpecialWay 2 uses one level for
        /// both, and any other value leaves the levels unset. Each level is found by external text
        /// ID when one is given, otherwise by its numeric key.
        /// </summary>
        private void CreateSpecialImportlevels()
        {
            _Core.SpecialProductImport = new SpecialProductImport();

            _Core.SpecialProductImport.AssignOnlyNew = _Data.SpecialImportData.OnlyNew;
            _Core.SpecialProductImport.DropOldInLevels = _Data.SpecialImportData.DropInLevels;
            _Core.SpecialProductImport.ImportedProperties = _Data.SpecialImportData.Properties;

            if (_Data.SpecialImportData.SpecialWay == 1)
            {

                if (string.IsNullOrEmpty(_Data.SpecialImportData.DepartmentTextID))
                {
                    _Core.SpecialProductImport.MainLevel = _Core.GetLevel(_Data.SpecialImportData.Department, false);
                }
                else
                {
                    _Core.SpecialProductImport.MainLevel = (Level)_Core.GetISObjectByExternalID(_Core.GetISObjectType((int)ISObjectTypeEnum.LEVEL), _Data.SpecialImportData.DepartmentTextID);
                }

                if (string.IsNullOrEmpty(_Data.SpecialImportData.CategorizationTextID))
                {
                    _Core.SpecialProductImport.MainLevelForCategories = _Core.GetLevel(_Data.SpecialImportData.Categorization, false);
                }
                else
                {
                    _Core.SpecialProductImport.MainLevelForCategories = (Level)_Core.GetISObjectByExternalID(_Core.GetISObjectType((int)ISObjectTypeEnum.LEVEL), _Data.SpecialImportData.CategorizationTextID);
                }
            }
            else if (_Data.SpecialImportData.SpecialWay == 2)
            {
                if (string.IsNullOrEmpty(_Data.SpecialImportData.LevelTextID))
                {
                    _Core.SpecialProductImport.MainLevel = _Core.GetLevel(_Data.SpecialImportData.Category, false);
                    _Core.SpecialProductImport.MainLevelForCategories = _Core.SpecialProductImport.MainLevel;
                }
                else
                {
                    _Core.SpecialProductImport.MainLevel = (Level)_Core.GetISObjectByExternalID(_Core.GetISObjectType((int)ISObjectTypeEnum.LEVEL), _Data.SpecialImportData.LevelTextID);
                    _Core.SpecialProductImport.MainLevelForCategories = (Level)_Core.GetISObjectByExternalID(_Core.GetISObjectType((int)ISObjectTypeEnum.LEVEL), _Data.SpecialImportData.LevelTextID);
                }
            }

            // The supplier is set only when a supplier text ID is given; WriteSupplier comes from
            // the user data only in that case.
            if (!string.IsNullOrEmpty(_Data.SpecialImportData.SupplierTextID))
            {
                _Core.SpecialProductImport.Supplier = (Supplier)_Core.GetISObjectByExternalID(_Core.GetISObjectType((int)ISObjectTypeEnum.SUPPLIER), _Data.SpecialImportData.SupplierTextID, true);
                _Core.SpecialProductImport.WriteSupplier = _Data.SpecialImportData.WriteSupplierToProduct;
            }

            _Core.SpecialProductImport.PreserveEndPrices = _Data.SpecialImportData.PreserveEndPrices;
            _Core.SpecialProductImport.PreserveLanguages = _Data.SpecialImportData.PreserveLanguages;
            _Core.SpecialProductImport.DropWay = (SpecialProductImport.EnumDropWay)_Data.SpecialImportData.DropWay;

        }

        /// <summary>
        /// One level record for OrderLevels: its lower-cased UniqueID, the lower-cased UniqueID of
        /// its parent, whether that parent is in the set, its children and its node imported into
        /// the new document.
        /// </summary>
        private class LevelNode
        {
            public String UniqueID;
            public String ParentNode = null;
            public bool ParentExist = false;
            public List<LevelNode> ChildNodes = new List<LevelNode>();
            public XmlNode Node;
            /// <summary>
            /// Links this level under its parent when the parent's key is in the table; a level
            /// with no parent, or whose parent is not among the loaded levels, keeps ParentExist
            /// false and is written as a top-level node.
            /// </summary>
            public void FindParent(Hashtable table)
            {
                if (ParentNode != null && ParentNode != string.Empty)
                {
                    ParentExist = table.ContainsKey(ParentNode);
                    if (ParentExist)
                    {
                        ((LevelNode)table[ParentNode]).ChildNodes.Add(this);
                    }
                }
            }

            //Add item in table only without parent or without wrong parent for xml doc, then recursive call WriteNode for all childnodes
            public void WriteNode(XmlDocument doc)
            {
                // Each parent is appended before its subtree, so a depth-first walk from the
                // top-level nodes always puts a parent before its children.
                doc.DocumentElement.AppendChild(Node);
                for (int i = 0; i < ChildNodes.Count; i++)
                {
                    ChildNodes[i].WriteNode(doc);
                }
            }

        }

        /// <summary>
        /// Rewrites a level XML file so that every level appears after its parent, and returns the
        /// path of the reordered file. The root element is copied without its children, each level
        /// is keyed by its lower-cased UniqueID, and levels are then written out starting from
        /// those with no parent found. For example, source order B (parent A), A becomes A, B. The
        /// file is saved over the original, or to a temporary file if that is denied.
        /// </summary>
        private string OrderLevels(String xml)
        {
            XmlDocument orgDoc = new XmlDocument();
            XmlDocument newDoc = new XmlDocument();
            orgDoc.Load(xml);
            newDoc.AppendChild(newDoc.ImportNode(orgDoc.DocumentElement, false));

            Hashtable levelsCollection = new Hashtable();
            foreach (XmlNode tmpNode in orgDoc.DocumentElement.ChildNodes)
            {
                XmlNode iNode = newDoc.ImportNode(tmpNode, true);
                LevelNode iData = new LevelNode();
                String uniqueID = StaticFunctions.GetAttributeValue(tmpNode, "UniqueID");
                // Keys are compared in lower case, so a later level whose UniqueID differs only in
                // case from an earlier one is dropped from the output.
                if (!levelsCollection.ContainsKey(uniqueID.ToString().ToLower()))
                {
                    iData.UniqueID = uniqueID.ToLower();
                    iData.Node = iNode;
                    XmlNode tmpUniqueID = StaticFunctions.GetNode(tmpNode, "ParentLevel");
                    if (tmpUniqueID != null)
                    {
                        String ownUniqueId = StaticFunctions.GetAttributeValue(tmpUniqueID, "UniqueID");
                        if (ownUniqueId != null && ownUniqueId.ToString() != string.Empty)
                        {
                            iData.ParentNode = ownUniqueId.ToLower();
                        }
                    }
                    levelsCollection.Add(iData.UniqueID, iData);
                }
            }

            foreach (String k in levelsCollection.Keys)
            {
                (levelsCollection[k] as LevelNode).FindParent(levelsCollection);
            }

            // Hashtable enumeration order is unspecified, so top-level levels and siblings are not
            // guaranteed to keep their order from the source file.
            foreach (string k in levelsCollection.Keys)
            {
                if (!(levelsCollection[k] as LevelNode).ParentExist)
                    (levelsCollection[k] as LevelNode).WriteNode(newDoc);
            }
            try
            {
                newDoc.Save(xml);
                return xml;
            }
            catch (UnauthorizedAccessException)
            {
                // The caller tells this case apart by the changed path and deletes the temporary
                // file after the import.
                string tempXmlFile = Path.GetTempFileName();
                newDoc.Save(tempXmlFile);
                return tempXmlFile;
            }
        }

        private bool IsWebRef(String Path)
        {
            return Path.StartsWith("http://") ? true : false;
        }
        /// <summary>
        /// Writes a FILES document with one FILE element (Path, Name, ExternalID, ISObjectType,
        /// Property) for each picture entry whose path is non-empty and not a web reference,
        /// creating the target directory first. For example, ObjectDef "Product", Property "Image"
        /// and Path "a.jpg" give Path "Product\Image\a.jpg" when the prefix applies, otherwise just
        /// "a.jpg".
        /// </summary>
        private void CreatePicureInfoList(List<PictureInfo> pictureInfos, String XmlPath)
        {
            XmlDocument destXml = new XmlDocument();
            destXml.AppendChild(destXml.CreateElement("FILES"));

            String fileName;
            XmlNode newNode;
            XmlNode innerNode;
            int pictureInd = 0;
            while (pictureInd < pictureInfos.Count)
            {
                if (pictureInfos[pictureInd].Path != String.Empty && !IsWebRef(pictureInfos[pictureInd].Path))
                {
                    fileName = string.Empty;
                    if (_Data.FilePathWithObjectDef)
                    {
                        // The object definition and property folders are prefixed only when
                        // fileinfos.xml exists in the folder of XmlPath.
                        if (File.Exists(Path.Combine(Path.GetDirectoryName(XmlPath), "fileinfos.xml")))
                        {
                            fileName = Path.Combine(fileName, pictureInfos[pictureInd].ObjectDef);
                            fileName = Path.Combine(fileName, pictureInfos[pictureInd].Property);
                        }
                    }

                    // Combining with an empty fileName returns the picture path unchanged.
                    fileName = Path.Combine(fileName, pictureInfos[pictureInd].Path);

                    newNode = destXml.CreateElement("FILE");
                    innerNode = destXml.CreateElement("Path");
                    innerNode.InnerText = fileName;
                    newNode.AppendChild(innerNode);

                    innerNode = destXml.CreateElement("Name");
                    innerNode.InnerText = pictureInfos[pictureInd].Path;
                    newNode.AppendChild(innerNode);

                    innerNode = destXml.CreateElement("ExternalID");
                    innerNode.InnerText = pictureInfos[pictureInd].ExternalID;
                    newNode.AppendChild(innerNode);

                    innerNode = destXml.CreateElement("ISObjectType");
                    innerNode.InnerText = pictureInfos[pictureInd].IDISObjectType.ToString();
                    newNode.AppendChild(innerNode);

                    innerNode = destXml.CreateElement("Property");
                    innerNode.InnerText = pictureInfos[pictureInd].Property;
                    newNode.AppendChild(innerNode);

                    destXml.DocumentElement.AppendChild(newNode);
                }

                pictureInd++;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(XmlPath));
            destXml.Save(XmlPath);
        }

        /// <summary>
        /// Moves the cursor to the next entry, sets its maximum progress (truncated to int) and
        /// reports the step to the base class under the entry's configuration name.
        /// </summary>
        protected override void Next(string ActionName, long Count, out bool Cancel, EnumFinishState PreviousState)
        {
            Cancel = false;
            _Cursor++;
            _Table[_Cursor].MaxProgress = (int)Count;
            RunNext(_Table[_Cursor].ConfigName, Count, out Cancel, PreviousState);
        }

        /// <summary>
        /// Updates the maximum progress of the current entry without moving the cursor, then lets
        /// the base class report it.
        /// </summary>
        protected override void SetCount(string ActionName, long Count, out bool Cancel, EnumFinishState PreviousState)
        {
            Cancel = false;
            _Table[_Cursor].MaxProgress = (int)Count;
            base.SetCount(ActionName, Count, out Cancel, PreviousState);
        }

        /// <summary>
        /// Returns finWarnings as soon as any entry has a failed update or insert, otherwise
        /// finSuccess.
        /// </summary>
        private EnumFinishState InterpretResult()
        {
            for (int i = 0; i < _Table.Count; i++)
            {
                if (Table[i].UnSuccessUpdate > 0 || _Table[i].UnSuccessInserted > 0) return EnumFinishState.finWarnings;
            }
            return EnumFinishState.finSuccess;
        }

        /// <summary>
        /// Stores the current position and the number of compared records on the current entry and
        /// forwards progress, which sets Cancel.
        /// </summary>
        private void importer_OnComparing(int position, int compared, string identity, object counters, out bool Cancel)
        {
            Cancel = false;
            _Table[Cursor].Position = position;
            _Table[Cursor].Updated = compared;
            Progress(position, String.Empty, counters, out Cancel);
        }

        /// <summary>
        /// Records how many records the importer will try to insert; OnFinishAdd subtracts the
        /// successful inserts from this number.
        /// </summary>
        public void importer_OnInitAdd(int count, out bool Cancel)
        {
            Cancel = false;
            _Table[Cursor].CountForInsert = count;
        }

        /// <summary>
        /// Records how many records the importer will try to update; OnFinishCompare subtracts the
        /// successful updates from this number.
        /// </summary>
        public void importer_OnInitCompare(int count, out bool Cancel)
        {
            Cancel = false;
            _Table[Cursor].CountForUpdate = count;
        }

        /// <summary>
        /// Stores the current position and the number of inserted records on the current entry and
        /// forwards progress, which sets Cancel.
        /// </summary>
        public void importer_OnAdding(int position, int inserted, string identity, object counters, out bool Cancel)
        {
            Cancel = false;
            _Table[Cursor].Position = position;
            _Table[Cursor].Inserted = inserted;
            Progress(position, String.Empty, counters, out Cancel);
        }

        /// <summary>
        /// Failed inserts are the expected count minus the successful ones; for example, 10
        /// expected and 8 succeeded give 2 unsuccessful.
        /// </summary>
        void importer_OnFinishAdd(int count)
        {
            _Table[Cursor].SuccessInserted = count;
            _Table[Cursor].UnSuccessInserted = _Table[Cursor].CountForInsert - _Table[Cursor].SuccessInserted;
        }

        /// <summary>
        /// Failed updates are the expected count minus the successful ones; for example, 5 expected
        /// and 5 succeeded give 0 unsuccessful.
        /// </summary>
        void importer_OnFinishCompare(int count)
        {
            _Table[Cursor].SuccessUpdate = count;
            _Table[Cursor].UnSuccessUpdate = _Table[Cursor].CountForUpdate - _Table[Cursor].SuccessUpdate;
        }

        /// <summary>
        /// Called when the importer starts a node. It gives the previous entry finSuccess when it
        /// had no failed inserts or updates, finWarnings otherwise, or finExecution before the
        /// first entry, then moves to the next entry through Next. The Cancel returned by Next is
        /// dropped here.
        /// </summary>
        void importer_OnInitAction(int maxprogress)
        {
            bool Cancel = false;
            EnumFinishState prevState = EnumFinishState.finExecution;
            if (_Cursor > -1)
            {
                if (_Table[Cursor].UnSuccessInserted <= 0 && _Table[Cursor].UnSuccessUpdate <= 0)
                    prevState = EnumFinishState.finSuccess;
                else
                    prevState = EnumFinishState.finWarnings;
            }

            Next(Table[_Cursor + 1].ConfigName, maxprogress, out Cancel, prevState);
        }

        /// <summary>
        /// Resets the maximum progress of the current entry without moving the cursor and reports
        /// the previous state as finExecution.
        /// </summary>
        void importer_OnInitActionCount(int maxprogress)
        {
            bool Cancel = false;
            EnumFinishState prevState = EnumFinishState.finExecution;
            SetCount(Table[_Cursor].ConfigName, maxprogress, out Cancel, prevState);
        }
    }
}
