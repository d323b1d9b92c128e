/*
 * Imports the records of an XML exchange file for one configured object type into stored business
 * objects, and reports progress and per-type record counts. Import resolves the object type and
 * its counter, loads the document (from a connector's reader or from DataFile, optionally run
 * through an XSL transform), settles the mode and insert/delete flags, runs an optional pre-import
 * method and picks an object reader by mode and record count. ImportData then walks the stored
 * objects, matches each one by lower-cased external ID against the XML records, and edits, ignores
 * or deletes it. It then adds the XML records left unmatched and retries the saves it put aside.
 * Events report each phase, and a handler that sets Cancel stops the run and makes later Import
 * calls on the same instance return SKIPPED. The BusinessCore passed to the constructor is shared
 * state: the importer switches its caches, ExchangeAllMode, tracer and, when UserData asks for it,
 * its encryption settings.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using System.Xml;
using System.Xml.XPath;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using System.IO;
using System.Web.Configuration;
using System.Xml.Xsl;
using Quaretix.InShop.Misc.Cache;
using System.Data.SqlClient;
using System.Data;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Carries a position reported while a reader reads identities. The importer subscribes
    /// CatchReadIdentities only for the duration of ReadObjectInfo and forwards each call to
    /// OnReadIdentities.
    /// </summary>
    public delegate void ReadIdentities (int position);

    /// <summary>
    /// Keeps per-run state in fields (mode, flags, loaded document, counters, object type).
    /// DataFile, ActionName and, for most paths, ExchConfig must be set before Import, and the
    /// cancelled flag persists across calls on the same instance.
    /// </summary>
    public class Importer
    {
        /// <summary>
        /// Handlers of the delegates below are called synchronously from Import and ImportData, on
        /// the caller's thread.
        /// </summary>
        public delegate void InitAction(int maxprogress);      
        /// <summary>
        /// Delegates with an out bool Cancel let a handler stop the run. ImportData returns
        /// CANCELLED after OnInitCompare, after each main-loop OnComparing and after each OnInitAdd
        /// or OnAdding call that sets it.
        /// </summary>
        public delegate void InitCompare(int count, out bool Cancel);
        /// <summary>
        /// position receives the running processed count, compared receives the loop index plus
        /// one, and counters receives the child RecordCounts of the current run, typed as object.
        /// </summary>
        public delegate void Comparing (int position, int compared, string identity, object counters, out bool Cancel);
        public delegate void FinishCompare (int count);
        public delegate void InitAdd(int count, out bool Cancel);    
        public delegate void Adding(int position, int inserted, string identity, object counters, out bool Cancel);
        /// <summary>
        /// Raised from XmlReader_OnProgress while a document holder loads, with a percentage, a
        /// maximum count and an optional status text.
        /// </summary>
        public delegate void Preloading(int position, int maxCount, string status, out bool Cancel);
        public delegate void FinishAdd(int count);
        /// <summary>
        /// Receives the final EnumFinishState cast to int, after the retried saves are done.
        /// </summary>
        public delegate void FinishAction(int FinishState);

        /// <summary>
        /// ForcedImportType values are cast straight to this enum, so 0 to 3 map to ALL, CHANGES,
        /// BIND and BIND_CHANGES. SetDocumentMode never produces Unknown: a forced value must be
        /// above -1, and the attribute switch defaults to CHANGES.
        /// </summary>
        public enum EnumImportMode
        {
            Unknown = -1,
            ALL = 0,
            CHANGES = 1,
            BIND = 2,
            BIND_CHANGES = 3
        }

        /// <summary>
        /// Default threshold for GetChangeReaderLimitCount. A CHANGES or BIND_CHANGES file with at
        /// least this many records uses a bulk reader instead of ChangeItemReader.
        /// </summary>
        private const int BULHAR_MAX_BORDER_CHANGEMODE = 1000;   

        private bool _cancelled = false;
        /// <summary>
        /// Reaches only all-items readers that are not bind readers. In ImportData, paging makes
        /// deletes wait in lists that are processed after the main loop.
        /// </summary>
        private bool _PagingEnabled = false;

        #region Vstupni_parametry
        private BusinessCore _BusinessCore;
        private UserData _UserData;
        /// <summary>
        /// The counter used by the last Import. It comes from UserData's per-type counts when those
        /// exist, so totals build up across several imports of the same type.
        /// </summary>
        private RecordCounts _RecordCounts;
        private string _ExportConfig;
        /// <summary>
        /// Overwritten by SetDocumentMode on every Import, and Import may later change BIND_CHANGES
        /// to CHANGES for small files.
        /// </summary>
        private EnumImportMode _Mode = EnumImportMode.CHANGES;

        private bool _OnlyInsert = false;
        /// <summary>
        /// Backs the InsertDisabled property. When true, objects whose save state is Add are
        /// skipped in both the matching loop and the adding pass.
        /// </summary>
        private bool _ImportDisabled = false;
        private bool _DeleteDisabled = false;
        /// <summary>
        /// -1 means no forced type. Any value above -1 overrides the document's Mode attribute and
        /// stops the ImportType attribute from being read.
        /// </summary>
        private int _ForcedImportType = -1;

        /// <summary>
        /// Holds either an XmlDocumentHolder or a plain XmlDataDocument, so helpers test the
        /// runtime type before reading the root or counting records.
        /// </summary>
        private XmlDocument _Data;
        private string _DataFile;


        /// <summary>
        /// Set by Import from the config name. WriteImportError reads its PrimaryKey, so errors can
        /// only be written once Import has resolved it.
        /// </summary>
        private ISObjectType isobjecttype;
        private string _ConfigName;
        private bool _Bind;

        private string _ActionName;
        private ExchConfig _config;
        /// <summary>
        /// Used only together with DeleteDisabled. A stored object with no XML record then has its
        /// collections cleared instead of being deleted. The ImportType value "onlyupdateandclear"
        /// sets it.
        /// </summary>
        private bool _ClearCollections = false;

        /// <summary>
        /// Empty means no transform. Any other value makes loadDataDocument use an XmlDataDocument
        /// and makes Import run TransformXml after loading.
        /// </summary>
        private string _XslTransformFile = string.Empty;
       

        private EnumLocalImportVersionRule _LocalRule ;
        private EnumServerImportVersionRule _ServerRule;


        /// <summary>
        /// Filled by InsertPictureInfo under a lock. Import does not clear it, so entries build up
        /// across imports on the same instance.
        /// </summary>
        private List<PictureInfo> _PicturesInfos = new List<PictureInfo>();
        private bool _CreatePictureList = false;
        /// <summary>
        /// InsertPictureInfo is called only when both this flag and CreatePictureList are true.
        /// </summary>
        private bool _AddToPictureListEnabled = false;

        /// <summary>
        /// When non-empty, InsertPictureInfo makes each imported object rewrite its file paths with
        /// this directory.
        /// </summary>
        private string _FileDirectory = null;       
        #endregion

        #region Constructors and decrementor

        /// <summary>
        /// Without UserData there is no data connector, no action parameters and no shared record
        /// counts, so each Import starts a fresh counter and never offers deletes to a connector.
        /// </summary>
        public Importer(BusinessCore inBusinessCore)
        {
            this._BusinessCore = inBusinessCore;
        }

        public Importer(BusinessCore inBusinessCore, UserData userData)
        {
            this._BusinessCore = inBusinessCore;
            this._UserData = userData;
            // Turning on exchange encryption here changes the shared BusinessCore, not just this
            // importer.
            if (_UserData!=null && _UserData.IsExchangeEncryption)
            {
                _BusinessCore.IsExchangeEncryption = true;
                _BusinessCore.ExchangeEncryptionKey = _UserData.ExchangeEncryptionKey;                          
            }
            
        }

        /// <summary>
        /// True only when UserData has a connector that is an IContinuousDataAccessProvider and
        /// that reports ImplementXmlReaderElementOperations. It is false with no user data or no
        /// connector.
        /// </summary>
        public bool IsXMLReaderInDataConnectorEmulated()
        {
            if (_UserData != null && _UserData.DataConnector!=null && _UserData.DataConnector is IContinuousDataAccessProvider)
            {
                 if ((_UserData.DataConnector as IContinuousDataAccessProvider).ImplementXmlReaderElementOperations) return true; 
            }
            return false;
        }       

        #endregion

        #region Vstupni properties
        public string ExportConfig
        {
            get
            {
                return _ExportConfig;
            }
            set
            {
                _ExportConfig = value;
            }
        }

        /// <summary>
        /// Null until loadDataDocument runs inside Import. The getter returns whichever document
        /// type was loaded.
        /// </summary>
        public XmlDocument Data
        {
            get
            {                
                return _Data;
            }
        }

        public RecordCounts RecordCounts
        {
            get
            {
                return _RecordCounts;
            }
        }

        /// <summary>
        /// Path that loadDataDocument loads on every Import, including when a connector reader
        /// supplied the document, so it must be set before Import.
        /// </summary>
        public string DataFile
        {
            get
            {
                return _DataFile;
            }
            set
            {
                _DataFile = value;
            }
        }

        public bool PagingEnabled
        {
            get
            {
                return _PagingEnabled;
            }
            set
            {
                _PagingEnabled = value;
            }
        }

        /// <summary>
        /// Read-only. It shows the mode chosen by the last Import, including the
        /// BIND_CHANGES-to-CHANGES switch for small files.
        /// </summary>
        public EnumImportMode Mode
        {
            get { return _Mode; }
        }

        /// <summary>
        /// When true, matched existing objects are not edited and stored objects missing from the
        /// XML are not deleted, while new objects are still loaded.
        /// </summary>
        public bool OnlyInsert
        {
            get
            {
                return _OnlyInsert;
            }
            set
            {
                _OnlyInsert = value;
            }
        }

        public bool ClearCollections
        {
            get
            {
                return _ClearCollections;
            }
            set
            {
                _ClearCollections = value;
            }
        }

        /// <summary>
        /// Document attributes "importdisabled", "update", "onlyupdate" and "onlyupdateandclear"
        /// set this to true.
        /// </summary>
        public bool InsertDisabled
        {
            get
            {
                return _ImportDisabled;
            }
            set
            {
                _ImportDisabled = value;
            }
        }

        /// <summary>
        /// SetDocumentMode resets this to false at its start, so a value set by the caller before
        /// Import is lost unless the document's ImportType sets it again.
        /// </summary>
        public bool DeleteDisabled
        {
            get
            {
                return _DeleteDisabled;
            }
            set
            {
                _DeleteDisabled = value;
            }
        }

        /// <summary>
        /// Write-only. It is read once per Import by SetDocumentMode.
        /// </summary>
        public int ForcedImportType
        {
            set
            {
                _ForcedImportType = value;
            }
        }
        #endregion

        #region PreImport methods

        /// <summary>
        /// Loads the configured assembly by name, creates the class (name looked up ignoring case)
        /// and calls the named method with no arguments. Any failure comes out wrapped in
        /// EPreImportMethodFailed.
        /// </summary>
        private void LoadPreImportMethod(ExchConfig cfg)
        {
            bool Cancel = false;
            try
            {
                if (cfg.PreImport)
                {
                    System.Reflection.Assembly asm = System.Reflection.Assembly.Load(cfg.PreImportAssembly);
                    if (asm != null)
                    {
                        // With throwOnError false and ignoreCase true, a missing class gives null
                        // here, which leads to the class-not-found error below.
                        Type t = asm.GetType(cfg.PreImportClass, false, true);
                        if (t != null)
                        {
                            // Creates the instance through the public parameterless constructor,
                            // matching the class name without regard to case as in the lookup
                            // above.
                            object obj = asm.CreateInstance(cfg.PreImportClass, true);
                            // GetMethod with only a name finds public methods, static or instance.
                            // The method is invoked with no arguments and its return value is
                            // discarded.
                            System.Reflection.MethodInfo m = t.GetMethod(cfg.PreImportMethod);
                            if (m != null)
                                m.Invoke(obj, null);
                            else
                                throw new EPreImportMethodFailed (string.Format("Method {0} not found!", cfg.PreImportMethod));
                        }
                        else
                            throw new EPreImportMethodFailed(string.Format("Class {0} not found!", cfg.PreImportClass));
                    }
                    else
                        throw new EPreImportMethodFailed(string.Format("Assemblz {0} not found!", cfg.PreImportAssembly));
                    

                }
            }
            catch ( Exception E)
            {                
                // Every failure, including the not-found exceptions thrown above, is wrapped once
                // more here. The caller always sees EPreImportMethodFailed with the first
                // exception as its inner exception.
                throw new EPreImportMethodFailed(E.Message,E);                         
            }
        }

 
        /// <summary>
        /// The holder type exposes its own root, and a plain document uses DocumentElement.
        /// SetDocumentMode reads the Mode and ImportType attributes through this.
        /// </summary>
        private XmlNode getDataDocumentElement()
        {
            if (Data is XmlDocumentHolder)
                return (Data as XmlDocumentHolder).DocumentElement;
            else
                return Data.DocumentElement;
        }

        /// <summary>
        /// The forced import type wins over the document's Mode attribute, and with Bind set it
        /// turns ALL into BIND and CHANGES into BIND_CHANGES. The ImportType attribute is only read
        /// when no type is forced.
        /// </summary>
        private void SetDocumentMode()
        {
            // Both branches start from deletes enabled. Only the ImportType values below can turn
            // deleting off again.
            DeleteDisabled = false;
            if (_ForcedImportType > -1)
            {
                // Example: ForcedImportType 1 with Bind set gives CHANGES, then BIND_CHANGES. A
                // forced 2 or 3 is kept as it is, and Bind has no effect when no type is forced.
                _Mode = (EnumImportMode)_ForcedImportType;

                if (Bind && _Mode == EnumImportMode.ALL)
                {
                    _Mode = EnumImportMode.BIND;
                }
                else
                    if (Bind && _Mode == EnumImportMode.CHANGES)
                    {
                        _Mode = EnumImportMode.BIND_CHANGES;
                    }

            }
            else
            {
                // The value is lower-cased before matching, so "Bind_Changes" selects
                // BIND_CHANGES. A missing attribute comes back as the empty default and falls
                // through to CHANGES.
                string m = StaticFunctions.GetAttributeValue(getDataDocumentElement(), "Mode", string.Empty);
                switch (m.ToLower())
                {
                    case "all":
                        _Mode = EnumImportMode.ALL;
                        break;
                    case "changes":
                        _Mode = EnumImportMode.CHANGES;
                        break;
                    case "bind":
                        _Mode = EnumImportMode.BIND;
                        break;
                    case "bind_changes":
                        _Mode = EnumImportMode.BIND_CHANGES;
                        break;
                    // A missing or unknown Mode attribute falls back to CHANGES.
                    default:
                        _Mode = EnumImportMode.CHANGES;
                        break;
                }

                // A missing or unrecognised ImportType leaves the caller's OnlyInsert,
                // InsertDisabled and ClearCollections values as they were. Only DeleteDisabled has
                // already been reset.
                m = StaticFunctions.GetAttributeValue(getDataDocumentElement(), "ImportType", string.Empty);
                switch (m.ToLower())
                {
                    // Sets only OnlyInsert. InsertDisabled keeps whatever value the caller gave
                    // it.
                    case "onlyinsert":
                        OnlyInsert = true;
                        break;
                    case "importdisabled":
                    case "update":
                        InsertDisabled = true;
                        DeleteDisabled = false;
                        break;

                    case "normal":
                        InsertDisabled = false;
                        OnlyInsert = false;
                        DeleteDisabled = false;
                        break;
                    case "onlyupdate":
                        DeleteDisabled = true;
                        InsertDisabled = true;
                        OnlyInsert = false;
                        break;
                    case "onlyupdateandclear":
                        DeleteDisabled = true;
                        InsertDisabled = true;
                        OnlyInsert = false;
                        _ClearCollections = true;
                        break;
                    // Leaves OnlyInsert unchanged, so a caller's OnlyInsert setting still applies
                    // with this value.
                    case "insertandupdate":
                        DeleteDisabled = true;
                        InsertDisabled = false;
                        break;
                }

            }
        }       
        #endregion

        #region Import
        /// <summary>
        /// Read only by SetDocumentMode, and only when a forced import type is set.
        /// </summary>
        public bool Bind
        {
            get
            {
                return _Bind;
            }
            set
            {
                _Bind = value;
            }
        }

        

        /// <summary>
        /// The holder counts its record nodes. A plain document counts every child node of the
        /// root, whatever its node type. Import compares this count with the change-reader limit.
        /// </summary>
        private int getChildNodesCount()
        {
            if (Data is XmlDocumentHolder)
                return (Data as XmlDocumentHolder).RecordNodes.Count;
            else
                return Data.DocumentElement.ChildNodes.Count;
           
        }

      
        
        /// <summary>
        /// Passes the document holder's loading progress on as OnPreloading. A handler that sets
        /// Cancel writes it straight into the event args.
        /// </summary>
        private void XmlReader_OnProgress(object sender, ProgressEventArgs e)
        {
            // With no OnPreloading handler, progress is dropped and e.Cancel is left as the holder
            // set it.
            if (OnPreloading != null)
            {
                string status = null;
                if (e.UserState is string)
                {
                    status = e.UserState as string;
                }
                OnPreloading(e.ProgressPercentage, e.MaxCount, status, out e.Cancel);
            }
        }

        

        private void loadDataDocument()
        {
            // Clearing first lets the checks below tell whether a connector reader supplied the
            // document.
            _Data = null;

            #region Direct XML reader

            // A continuous-access connector may supply a reader, which is wrapped in a holder that
            // reports load progress through XmlReader_OnProgress.
            if (_UserData != null && _UserData.DataConnector != null && _UserData.DataConnector is IContinuousDataAccessProvider)
            {
                IXmlInshopDocumentReader reader =
                    (_UserData.DataConnector as IContinuousDataAccessProvider).GetXmlReader();
                if (reader != null)
                {
                    _Data = new XmlDocumentHolder(reader, this._BusinessCore.ServerMode);

                    (_Data as XmlDocumentHolder).OnProgress += new ProgressEventHandler(XmlReader_OnProgress);

                }
            }

            #endregion

            // When an XSL transform is set, the file is loaded into a plain XmlDataDocument,
            // because the holder cannot be transformed.
            bool IsXsltEmptyOrApplicableOnDataFile = true;
            if (_XslTransformFile!=string.Empty)
                IsXsltEmptyOrApplicableOnDataFile = false;

            if (_Data == null && IsXsltEmptyOrApplicableOnDataFile)
            {


                #region Quick check on broken XML

                //Rychla kontrola naprosto rozboreneho xml
                //pokud transformuji, tak kontrolu xml nechci delat
                {
                    // Reading the root node once makes a badly broken file fail here, before the
                    // full load starts.
                    XmlDocumentHolder d = new XmlDocumentHolder(DataFile, true, _BusinessCore.ServerMode);
                    XmlNode nn = d.RootNode;
                }

                #endregion
            }


            // Three outcomes: a connector holder is kept; with no transform a file holder is
            // created; with a transform a plain XmlDataDocument is created so TransformXml can run
            // on it.
            if (_Data == null && IsXsltEmptyOrApplicableOnDataFile)
                _Data = new XmlDocumentHolder(DataFile, true, this._BusinessCore.ServerMode);
            else
            {
                if (_Data == null)
                {
                    _Data = new XmlDataDocument();
                }
            
            }
            // This loads the file even when a direct connector reader already supplied the
            // document.
            Data.Load(DataFile);

        }

        //ReleaseNode
        public void releaseDataDocument()
        {

            // Only the holder type has resources to release here. A plain XmlDataDocument is left
            // as it is. Import calls this after ImportData returns normally.
            if (_Data != null && _Data is XmlDocumentHolder)
            {
                 (_Data as XmlDocumentHolder).Release();  
            }
        }

      


        /// <summary>
        /// Chooses the record count at or above which CHANGES and BIND_CHANGES stop using the
        /// change reader. The default is 1000, then the ImportChangeLimitCount action parameter if
        /// it is an int, and the app setting wins over both when it parses as an int.
        /// </summary>
        private int GetChangeReaderLimitCount(UserData userData)
        {           
            int result = BULHAR_MAX_BORDER_CHANGEMODE;




            // The action parameter must already be a boxed int. A string such as "500" is ignored
            // and the default stays.
            if (userData != null
                && userData.ActionParams != null
                && userData.ActionParams.ContainsKey("ImportChangeLimitCount")
                && userData.ActionParams["ImportChangeLimitCount"] is int
                )
                result = (int)userData.ActionParams["ImportChangeLimitCount"];

            // Example: action parameter 500 and app setting "2000" give 2000. App setting "abc"
            // fails TryParse and leaves 500. Any exception while reading configuration is
            // swallowed, keeping the value reached so far.
            if (WebConfigurationManager.AppSettings != null)
            {
                try
                {
                    string settingsValue = WebConfigurationManager.AppSettings["Importer.ImportChangeLimitCount"];
                    if (!string.IsNullOrEmpty(settingsValue)) 
                    {
                        int value;
                        if (int.TryParse(settingsValue, out value))
                            result = value;
                    }
                }
                catch (Exception)
                { }
            }




        
             return result;
        }



        /// <summary>
        /// Order of steps: find the object type, load and optionally transform the data, read the
        /// mode from the document, run the pre-import method, build the reader, read identities,
        /// then import. Once an import has been cancelled, later calls return SKIPPED.
        /// </summary>
        public EnumFinishState Import(string ConfigName)
        {

            // The manufacturer cache stays off for the whole run. The end of Import clears it and
            // switches it off again.
            _BusinessCore.CanUseManufacturerCache = false;

            _ConfigName = ConfigName;
            // _cancelled is only set from the result of an earlier import, so one cancellation
            // skips every later import on this instance.
            if (_cancelled) return EnumFinishState.SKIPPED;

#region zavolani uvodni udalosti

            // Called with -1 before any count is known. ImportData later sends the real maximum
            // through OnInitActionCount.
            if (OnInitAction != null) OnInitAction(-1);
#endregion

            List<DefaultProps> props = null;
            // props is filled by the lookup and later passed to the readers and set as the
            // reader's DefaultProps.
            isobjecttype = StaticFuncs.GetIsObjectType(_BusinessCore, ConfigName, out props);

            // An unknown config name throws here, before any data is loaded or any state of the
            // shared BusinessCore apart from the manufacturer cache flag is changed.
            if (isobjecttype == null) throw new EISObjectTypeNotExists(ConfigName);

#region ziskani ISObjectType a RecordCountu dle nej

            RecordCounts recordCounts;
            if (_UserData != null && _UserData.RecordCounts != null)
            {
                // EnsureObjectType creates the entry for this type if needed, so the indexer below
                // finds a counter.
                _UserData.RecordCounts.EnsureObjectType(isobjecttype.IDISObjectType);
                recordCounts = _UserData.RecordCounts[isobjecttype.IDISObjectType];
            }
            else 
                recordCounts = new RecordCounts();

            _RecordCounts = recordCounts;
#endregion

            // Loading comes before the transform because TransformXml reads and then replaces
            // _Data.
            loadDataDocument();
            if (_XslTransformFile != string.Empty) TransformXml();


#region Ulozeni vychozich hodnot z XML dat

            // Runs after the transform, so the Mode and ImportType attributes are read from the
            // transformed root.
            SetDocumentMode();
            

#endregion

            // The pre-import method runs after the data is loaded but before any reader reads
            // stored objects.
            if (ExchConfig != null && ExchConfig.PreImport) LoadPreImportMethod(ExchConfig);


#region Vytvoreni instance ObjectReaderu
            //ReadIdentities
            IObjectReader obj = null;
            // Counted once before the reader is chosen. Both change modes compare this with the
            // limit from GetChangeReaderLimitCount.
            int childnodesCount = this.getChildNodesCount();
            switch (Mode)
            {
                // Only ALL and the small-file change paths set ExchangeAllMode. The large-file and
                // bind paths leave the shared flag as an earlier run left it.
                case EnumImportMode.ALL:

                    _BusinessCore.ExchangeAllMode = true;
                    obj = new AllItemsReaderForImport(isobjecttype.PrimaryKey, this._BusinessCore, Data, props);
                    break;
                case EnumImportMode.CHANGES:
                    // Files smaller than the limit are compared record by record. From the limit
                    // upward the stored objects are read in bulk, for example 1000 records with
                    // the default limit.
                    if (childnodesCount < GetChangeReaderLimitCount(_UserData))
                    {
                        obj = new ChangeItemReader(isobjecttype.PrimaryKey, this._BusinessCore, Data);
                        _BusinessCore.ExchangeAllMode = false;
                    }
                    else
                    {
                        //bulhar test
                        if (isobjecttype.IDISObjectType == (int)ISObjectTypeEnum.ORDER)
                        {
                            obj = new PartialItemsReaderForImport(isobjecttype.PrimaryKey, this._BusinessCore, Data, props);
                        }
                        //end bulhar
                        else
                            obj = new AllItemsReaderForImport(isobjecttype.PrimaryKey, this._BusinessCore, Data, props);
                    }
                    break;
                // Bind readers get ExchConfig, whose RootItem is also needed later by every
                // LoadFromXml call.
                case EnumImportMode.BIND:
                    
                    obj = new BindItemsReaderForImport(isobjecttype.PrimaryKey, this._BusinessCore, Data, ExchConfig);
                    break;
                case EnumImportMode.BIND_CHANGES:
                    if (childnodesCount < GetChangeReaderLimitCount(_UserData))
                    {
                        obj = new ChangeItemReader(isobjecttype.PrimaryKey, this._BusinessCore, Data);
                        // A small BIND_CHANGES file becomes plain CHANGES, so from here on the
                        // loops take the non-bind paths.
                        _Mode = EnumImportMode.CHANGES;
                        _BusinessCore.ExchangeAllMode = false;
                    }
                    else
                    {
                        obj = new BindItemsReaderForImport(isobjecttype.PrimaryKey, this._BusinessCore, Data, ExchConfig);
                    }
                    break;
            }

#endregion

            // Paging applies only to the all-items reader, not to its bind subclass. Either the
            // action parameter or the PagingEnabled property can switch it on.
            if (obj is AllItemsReaderForImport && !(obj is BindItemsReaderForImport))
            {
                if (_UserData != null
                    && _UserData.ActionParams != null
                    && _UserData.ActionParams.ContainsKey("ImportPagingEnabled")
                    && _UserData.ActionParams["ImportPagingEnabled"] is bool
                    )
                {
                    bool pagingActionParamsEnabled = (bool)_UserData.ActionParams["ImportPagingEnabled"];
                    if (pagingActionParamsEnabled)
                        (obj as AllItemsReaderForImport).PagingEnabled = true;
                }

                if (_PagingEnabled)
                    (obj as AllItemsReaderForImport).PagingEnabled = true;
            }
            
            // DefaultProps and paging are set before ReadObjectInfo, which reads the stored
            // objects and the XML identities that ImportData works on.
            obj.DefaultProps = props;
            (obj as IImportItems).OnReadIdentities += new Quaretix.InShop.DataExchange.ReadIdentities(CatchReadIdentities);
            (obj as IImportItems).ReadObjectInfo();
            (obj as IImportItems).OnReadIdentities -= new Quaretix.InShop.DataExchange.ReadIdentities(CatchReadIdentities);

            // Throws when ActionName was never set, so callers must set it before Import.
            _BusinessCore.ISObjectCachingEnabled = (_ActionName.ToUpper() == "PRODUCTPROPERTIES");

            // Resetting the counters first makes the get and hit figures logged below cover this
            // run only.
            _BusinessCore.ResetContainerCounter();

            // ImportData handles all the records. Whatever it returns, the document is released
            // and the object cache and manufacturer cache are cleared afterwards, except when it
            // throws.
            EnumFinishState Result = ImportData(obj, recordCounts);
            if (Result == EnumFinishState.CANCELLED) this._cancelled = true;

            releaseDataDocument();


            // Caching is enabled above only for the PRODUCTPROPERTIES action, so the ratio is
            // logged only for that action.
            if (_BusinessCore.ISObjectCachingEnabled)
            {
                double gets = 0.0;
                // The hit ratio is a percentage, for example 30 hits out of 120 gets gives 25.0%.
                // With zero gets it stays 0.
                if (_BusinessCore.ContainerGetCount > 0)
                    gets = 100.0 * _BusinessCore.ContainerHitCount / _BusinessCore.ContainerGetCount;
                DebugLog(
                    string.Format("ISObjectCaching - count of get: {0}, count of hit: {1}, success ratio: {2:f1}%", 
                    _BusinessCore.ContainerGetCount,
                    _BusinessCore.ContainerHitCount,
                    gets)
                    );
            }

            // These lines put the shared BusinessCore back: object caching off, container emptied,
            // manufacturer cache cleared and disabled.
            _BusinessCore.ISObjectCachingEnabled = false;
            _BusinessCore.ClearContainer();

            _BusinessCore.ClearManufacturerCache();
            _BusinessCore.CanUseManufacturerCache = false;
            
            return Result;
            
        }

        /// <summary>
        /// Set before Import. A non-empty value changes how loadDataDocument builds the document.
        /// </summary>
        public string XslTransformFile
        {
            get
            {
                return _XslTransformFile;
            }
            set
            {
                _XslTransformFile = value;
            }
        }

        /// <summary>
        /// The transform output goes into a memory stream and is loaded back into the same
        /// document, replacing the original data.
        /// </summary>
        private void TransformXml()
        {
            // The stylesheet is loaded from the given path on every transform.
            XslCompiledTransform tr = new XslCompiledTransform();
            tr.Load(_XslTransformFile);
            System.IO.MemoryStream s = new MemoryStream();
            // With a null encoding the writer writes UTF-8 into the memory stream.
            XmlTextWriter x = new XmlTextWriter(s, null);            

            tr.Transform(_Data, x);
            x.Flush();
            // Rewinding is needed because the writer left the position at the end, and loading
            // from there would read nothing.
            s.Position = 0;
            // BaseStream is the same memory stream s, now holding the transform output from the
            // start.
            _Data.Load(x.BaseStream);

            x.Close();
        }

        /// <summary>
        /// Also used in tracer entries, debug logs and every import error row as the action name.
        /// </summary>
        public string ActionName
        {
            get
            {
                return this._ActionName;
            }
            set
            {
                this._ActionName = value;
            }
        }

        public ExchConfig ExchConfig
        {
            get
            {
                return _config;
            }
            set
            {
                _config = value;
            }
        }

        public EnumLocalImportVersionRule localRule
        {
            get
            {
                return _LocalRule;
            }
            set
            {
                _LocalRule = value;
            }
        }

        public EnumServerImportVersionRule ServerRule
        {
            get
            {
                return _ServerRule;
            }
            set
            {
                _ServerRule = value;
            }
        }

        /// <summary>
        /// Returns the live list, so callers see entries added by later imports on this instance.
        /// </summary>
        public List<PictureInfo> PicturesInfos
        {
            get
            {
                return _PicturesInfos;
            }
        }

        public bool CreatePictureList
        {
            get
            {
                return _CreatePictureList;
            }
            set
            {
                _CreatePictureList = value;
            }
        }

        public bool AddToPictureListEnabled
        {
            get
            {
                return _AddToPictureListEnabled;
            }
            set
            {
                _AddToPictureListEnabled = value;
            }
        }

        /// <summary>
        /// Adds the object's picture entries to the shared list, taking the lock on the list
        /// itself, and skips entries whose Path is empty.
        /// </summary>
        private void InsertPictureInfo(BaseBusinessObject busObject)
        {
            // The entries are read before the file paths are rewritten below.
            PictureInfo[] pInfos = busObject.GetPictureInfos();

            //jeste doplnim cestu na jinou desku
            if (!string.IsNullOrEmpty(_FileDirectory))
                busObject.ReUpdateFilePaths(_FileDirectory);

            if (pInfos != null)
            {
                lock (_PicturesInfos)
                {
                    foreach (PictureInfo pInfo in pInfos)
                    {
                        if (pInfo.Path != string.Empty)
                        {
                            _PicturesInfos.Add(pInfo);                        
                        }                    
                    }
                }
            }
        }

        public string FileDirectory
        {
            get
            {
                return _FileDirectory;
            }
            set
            {
                _FileDirectory = value;
            }
        }

        /// <summary>
        /// Writes nothing when the BusinessCore has no logger. The overload below passes the
        /// exception to LogError.
        /// </summary>
        private void DebugLog(string line)
        {
            if (_BusinessCore.Logger != null)
                _BusinessCore.Logger.Write(line);
        }

        private void DebugLog(string line, Exception e)
        {
            if (_BusinessCore.Logger != null)
                _BusinessCore.Logger.LogError(line, e);
        }

        /// <summary>
        /// Walks the matched objects first (edit, ignore or delete), then queued deletes, then the
        /// XML records no stored object matched (add), then the objects put aside for a later save.
        /// Returns CANCELLED as soon as a handler sets Cancel, WITHERRORS if any record failed,
        /// otherwise SUCCESS.
        /// </summary>
        private EnumFinishState ImportData(IObjectReader dataReader, RecordCounts recordCounts)
        {
            // Stays UNDEFINED unless an error sets WITHERRORS. At the end UNDEFINED becomes
            // SUCCESS.
            EnumFinishState result = EnumFinishState.UNDEFINED;

            BaseBusinessObject bbo;
            BaseObjectInfo bo = null;
            XmlElement element;
            bool Cancel = false;
            int processed = 0;
            // Keys are lower-cased external IDs of the XML records. Values are BaseObjectInfo
            // entries whose Node holds the record element.
            Hashtable identities = (dataReader as IImportItems).IDs;

            if (_BusinessCore.Cache.Enabled)
            {
                // The object cache is swapped for an empty, disabled one for the rest of the run,
                // so objects are not served stale while the import changes them.
                _BusinessCore.Cache = new CacheManager("CacheEmpty", "CacheEmpty");
                _BusinessCore.Cache.Enabled = false;
            }

            DebugLog(
                string.Format("ImportData START: Action={0}, dataReader.count={1}, identities.Count={2}"
                    , ActionName
                    , dataReader.Count
                    , identities.Count
                    )
                );

            // The maximum reported progress is the number of stored objects plus the number of XML
            // records.
            if (OnInitActionCount != null) OnInitActionCount(dataReader.Count + identities.Count);

            // OnInitCompare receives the number of stored objects, which is the length of the main
            // loop below.
            if (OnInitCompare != null) OnInitCompare(dataReader.Count, out Cancel);
            if (Cancel) return EnumFinishState.CANCELLED;
            DateTime importStart = System.DateTime.Now;
            RecordCounts currentCounts;
            // A null counter becomes both the global and the current counter. Otherwise a fresh
            // child counter collects this run's figures and is removed at the end.
            if (recordCounts == null)
            {
                recordCounts = new RecordCounts();
                currentCounts = recordCounts;
            }
            else
            {
                recordCounts.ChildCounter = new RecordCounts();
                currentCounts = recordCounts.ChildCounter;
            }
            recordCounts.ResetCurrent();
            
            

            //existujici v databazi aktivni objekty co zbybaji
            int counter = identities.Count;
            int objectCount = dataReader.Count;
           
            
            bool firstimport = false;
            // Totals are only filled in on the first import into this counter; later calls keep
            // the first values and count into the child counter.
            if (recordCounts.TotalCountInFile == 0)
            {
                recordCounts.TotalCountInFile = identities.Count;
                recordCounts.OriginalCountInDB = objectCount;

                firstimport = true;
            }
            bool isPaging = false;
            // Paging can only be on for readers deriving from AllItemsReader. All other readers
            // run with isPaging false.
            if (dataReader is AllItemsReader)
            {
                 isPaging = (dataReader as AllItemsReader).PagingEnabled;
            }

            int compared = 0;
            int added = 0;

            DateTime perfTimer = System.DateTime.Now;

            List<BaseObjectDataInfo> DeleteList = null;
            List<ISObjectBase> addToSignAsDeletedList= null;
            // The delete lists exist only while paging. They stay null otherwise, and the loops
            // after the main loop test for that.
            if (isPaging)                
            {
                DeleteList = new List<BaseObjectDataInfo>();
                addToSignAsDeletedList = new List<ISObjectBase>();                                
            }

            // Objects whose save failed with one of the known ordering conflicts are kept here and
            // saved again after the adding pass.
            List<BaseBusinessObject> saveLater = new List<BaseBusinessObject>();

            #region part for debugMessages

            // Kept only for the diagnostic message thrown when the reader returns a null object.
            string lastUsedQuery = string.Empty;
            if (dataReader is AllItemsReader)
            {
                AllItemsReader reader = (dataReader as AllItemsReader);
                lastUsedQuery = reader.Collection.UsedQuery;
            }
            #endregion

            // Each pass handles one stored object. processed goes up once for the object and again
            // when an XML record is matched to it, so a matched pair adds two.
            for (int i = 0; i < dataReader.Count; i++)
            {
                // Each WriteTracer is paired with FinishTracer in the finally block below, so the
                // tracer is closed even on a cancel return or an exception.
                _BusinessCore.WriteTracer("ImportData", ActionName, i.ToString());
                processed++;
                try 
                {
                    // zpracovani dat
                    bbo = dataReader.GetObject(i);
                    if (bbo == null)
                    {

                        #region Bonus - hleda operchantu X
                             
                         string lastUsedQuery2 = string.Empty;
                        if (dataReader is AllItemsReader)
                        {
                            AllItemsReader reader = (dataReader as AllItemsReader);
                            lastUsedQuery2 = reader.Collection.UsedQuery;
                        }

                        int deleteListCount = -1;
                        if (DeleteList != null)
                            deleteListCount = DeleteList.Count;
                        
                        // This throw is outside the per-record catch, so a null object ends the
                        // whole import, with the loop index and the query texts in the message.
                        throw new NullReferenceException(
                                "Objekt vraceny DataReaderem je NULL. " +
                                "isPaging=" + isPaging.ToString() +
                                ", Count=" + dataReader.Count.ToString() +
                                ", Index=" + i.ToString() +
                                ", Deleted count=" + recordCounts.DeletedCount.ToString() +
                                ", DeleteList.Count=" + deleteListCount.ToString() +
                                "\n  - CountQuery: " + lastUsedQuery + 
                                "\n\n  - Last used query: " + lastUsedQuery2 +
                                "\n");
                        #endregion
                    }

                    EnumSaveState recordAction = EnumSaveState.NoChanges;
                    bool wasAlreadyEditer = false;

                    // PrepareForUpdate and the config's initial properties are applied before the
                    // external ID is read and before any XML is loaded.
                    bbo.PrepareForUpdate();
                    if (bbo is ISObjectBase)
                        StaticFuncs.SetInitProps(this._BusinessCore, this._ConfigName, bbo as ISObjectBase);
                    string identity;
                    // In the bind modes the reader may hand back the ISObject itself; otherwise
                    // the object wraps an ISObject and the ID comes from there.
                    if (Mode == EnumImportMode.BIND || Mode == EnumImportMode.BIND_CHANGES)
                    {
                        if (bbo is ISObject)
                            identity = (bbo as ISObject).ExternalID;
                        else
                            identity = (bbo as ISObjectBase).ISObject.ExternalID;
                    }
                    else
                        identity = (bbo as ISObjectBase).ISObject.ExternalID;

                    // The identities table is keyed by lower-cased external ID, so every lookup
                    // below has to use this lower-cased form.
                    string identityLower = identity.ToLower();

                    DebugLog("- importing object uid=" + identity);
                    // With inserts disabled, a new object found by external ID is skipped and is
                    // not created by the adding pass either.
                    if (InsertDisabled && bbo.GetTotalSaveState() == EnumSaveState.Add)
                    {
                        #region kontrola jestli ignorovat pridavani
                        // When a stored object matches this XML record, its node is set to null so
                        // that the adding pass skips it and does not create it a second time.
                        if (identities.ContainsKey(identityLower))
                        {
                            // This adds a second increment for the matched XML record, as in the
                            // normal matched path.
                            processed++;                            
                            (identities[identityLower] as BaseObjectInfo).Node = null;
                        }
                        DebugLog("  adding disabled, ignoring");
                        IncIgnoredNewCounter(recordCounts, currentCounts, firstimport, EnumSaveState.Add, bbo);
                        // The skipped new object is counted as compared, not added.
                        compared++;
                        
                        #endregion
                    }
                    else
                    {
                    try
                    {
                        if (identities.ContainsKey(identityLower))
                        {
                            #region prepise objekt z xml do nactenyho ISObjectu
                            // counter starts at identities.Count and loses one for each match, so
                            // after this loop it holds the number of XML records left for the
                            // adding pass that OnInitAdd reports.
                            counter--;
                            processed++;
                            DebugLog("  externalid found in xml");
                            // Objects whose save state is Add are new to the store, so only the
                            // others are counted as existing.
                            if (!(bbo.GetTotalSaveState() == EnumSaveState.Add))
                            {
                                IncExistingCounter(recordCounts, currentCounts, firstimport);
                            }

                            wasAlreadyEditer = false;
                            if (bbo.GetTotalSaveState() == EnumSaveState.Add)
                                recordAction = EnumSaveState.Add;
                            else
                            {
                                recordAction = EnumSaveState.Edit;
                                // Compares timestamps with DateImportStart of the whole exchange,
                                // not with importStart of this run, so an object touched by an
                                // earlier import step is detected.
                                wasAlreadyEditer = getWasObjectAlreadyEdited(bbo);

                            }
                            // OnlyInsert still lets new objects through but skips edits of
                            // existing ones.
                            if (!OnlyInsert || bbo.GetTotalSaveState() == EnumSaveState.Add)
                            {
                                // Bind modes load the XML record into the object without creating
                                // or prefilling anything.
                                if (Mode == EnumImportMode.BIND || Mode == EnumImportMode.BIND_CHANGES)
                                {
                                    bo = (BaseObjectInfo)identities[identityLower];
                                    if (bbo is ISObject)
                                    {
                                        (bbo as ISObject).LoadFromXml((XmlElement)bo.Node, this.ExchConfig.RootItem);
                                        
                                     
                                        IncUpdateCounter(recordCounts, currentCounts, bbo, importStart, firstimport, wasAlreadyEditer, recordAction);
                                    }
                                    else
                                    {                                        
                                        // A non-ISObject in bind mode is only loaded when it
                                        // already exists. A new one is counted as an ignored new
                                        // object and nothing is loaded.
                                        if (!(bbo as ISObjectBase).GetTotalSaveState().Equals(EnumSaveState.Add))
                                        {
                                            recordAction = EnumSaveState.Edit;
                                            (bbo as ISObjectBase).LoadFromXml((XmlElement)bo.Node, this.ExchConfig.RootItem);
                                            if (CreatePictureList && AddToPictureListEnabled)
                                                InsertPictureInfo(bbo);

                                            IncUpdateCounter(recordCounts, currentCounts, bbo, importStart, firstimport, wasAlreadyEditer, recordAction);
                                        }
                                        else
                                        {
                                            // Only the global counter is used here; it is not
                                            // split by first import the way IncIgnoredNewCounter
                                            // does it.
                                            recordCounts.IncIgnoredNewCount();
                                        }
                                    }

                                    // The node is released whether or not anything was loaded from
                                    // it.
                                    bo.releaseNode();

                                    if (recordAction == EnumSaveState.Add)
                                        added++;
                                    else
                                        compared++;
                                }
                                else
                                {
                                    bool allowLoadFromXml = false;
                                    bo = (BaseObjectInfo)identities[identityLower];
                                    if (bbo.GetTotalSaveState() == EnumSaveState.Add)
                                    {
                                        DebugLog("  adding new record: " + identity);
                                        // New objects get their default values before the XML is
                                        // loaded over them, as in the adding pass.
                                        bbo.PrefillValues();
                                        allowLoadFromXml = true;
                                        recordAction = EnumSaveState.Add;
                                    }
                                    else 
                                    {
                                        DebugLog("  editing record: " + identity);
                                        recordAction = EnumSaveState.Edit;              
                                    }

                                    if (Mode != EnumImportMode.BIND && Mode != EnumImportMode.BIND_CHANGES)
                                    // -> insert, edit, delete
                                    {

                                        //default version, predpokladam, ze je v poradku
                                        allowLoadFromXml = true;


                                        #region extended version for isPaging - chci pouze delete listy
                                        // With paging in CHANGES mode, a record marked Deleted is
                                        // not loaded into the object. It is queued in DeleteList
                                        // and deleted after the main loop.
                                        if (isPaging && Mode==EnumImportMode.CHANGES)
                                        {
                                            if (bo.Node.Attributes["Deleted"] != null)
                                            {
                                                // BoolFromString parses the Deleted attribute. A
                                                // record marked deleted is queued only when the
                                                // object is an ISObjectBase.
                                                if (StaticFunctions.BoolFromString(bo.Node.Attributes["Deleted"].Value)
                                                    && bbo is ISObjectBase
                                                    )
                                                {
                                                    allowLoadFromXml = false;
                                                        lock (DeleteList)
                                                        {
                                                            DeleteList.Add(new BaseObjectDataInfo(bo, bbo as ISObjectBase));
                                                        }

                                                }

                                            }
                                            
                                        }
                                        #endregion


                                        if (allowLoadFromXml)
                                        {
                                            DebugLog("  calling LoadFromXml");
                                            bbo.LoadFromXml((XmlElement)bo.Node, this.ExchConfig.RootItem);
                                            DebugLog("  SUCCESS LoadFromXml");
                                            if (CreatePictureList && AddToPictureListEnabled)
                                                InsertPictureInfo(bbo);    
                                        }



                                    }


                                    bo.releaseNode();

                                    if (recordAction == EnumSaveState.Add)
                                        added++;
                                    else
                                        compared++;

                                    // Runs even for records queued for deletion. At this point
                                    // their objects are not yet marked deleted, so
                                    // IncUpdateCounter counts them like any other edit or add.
                                    IncUpdateCounter(recordCounts, currentCounts, bbo, importStart, firstimport, wasAlreadyEditer, recordAction);
                                }
                            }
                            else
                            {
                                // OnlyInsert stops the edit. The node is still released, so the
                                // record is not handled again.
                                recordCounts.IncIgnoredEditingCount();
                                DebugLog("  editing disabled, record ignored: " + identity);
                                bo = (BaseObjectInfo)identities[identityLower];
                                bo.releaseNode();
                            }
                            #endregion
                        }
                        else
                        {
                            #region externalid neexistuje -> smazat
                            // There is no XML record for this stored object, so it is a candidate
                            // for deletion. It is only deleted in ALL mode, when deleting is
                            // allowed, when the data connector agrees and when it is not built in.
                            recordAction = EnumSaveState.Delete;
                            bool deleted = false;
                            bool addedToSignAsDeletedList = false;
                            // With deletes disabled and ClearCollections set, a missing record
                            // only empties the object's collections.
                            if (DeleteDisabled && ClearCollections)
                            {
                                if (bbo.ClearCollections(ExchConfig.RootItem))
                                    recordCounts.IncClearedCount();
                            }
                            else
                                if (!OnlyInsert && !DeleteDisabled)
                                {
                                    bool CanDeleteItem = true;

                                    // The connector can veto each delete. It receives the object,
                                    // the config name, the root item and the mode as an int.
                                    if (_UserData != null && _UserData.DataConnector!=null) 
                                        CanDeleteItem = _UserData.DataConnector.GetCanDeleteItem(bbo, this._ConfigName, this.ExchConfig.RootItem, (int)_Mode);

                                    if (CanDeleteItem)
                                    {
                                        // In CHANGES and bind modes a stored object with no XML
                                        // record is never deleted here. It is counted as an
                                        // ignored delete.
                                        if (_Mode == EnumImportMode.ALL)
                                        {

                                            #region Reseni problemu s vicenasobnym delete - builtin records
                                            bool isBuiltIn = false;
                                            if (bbo is ISObjectBase) isBuiltIn = (bbo as ISObjectBase).ISObject.BuiltIn;
                                            // The ISObject test comes second and decides for
                                            // objects that are ISObjects themselves.
                                            if (bbo is ISObject) isBuiltIn = (bbo as ISObject).BuiltIn;

                                            #endregion
                                            if (!isBuiltIn)
                                            {
                                                CanDeleteItem = true;
                                                // While paging, ISObjectBase deletes are put off
                                                // until the main loop has ended, and the
                                                // addedToSignAsDeletedList flag keeps them out of
                                                // the ignored-delete count for now.
                                                if (isPaging && bbo is ISObjectBase)
                                                {
                                                    CanDeleteItem = false;
                                                    addedToSignAsDeletedList = true;
                                                    lock (addToSignAsDeletedList)
                                                    {
                                                        addToSignAsDeletedList.Add(bbo as ISObjectBase);
                                                    }
                                                }

                                                
                                                if (CanDeleteItem)
                                                {
                                                    //umazani objektu 
                                                    bbo.SignedAsDeleted(false);                                                   
                                                    bbo.Save();
                                                    deleted = true;


                                                }
                                                    
                                            }                                               
                                            
                                           // compared is counted in ALL mode whether the delete
                                           // happened, was put off, or was skipped because the
                                           // object is built in.
                                           compared++;

                                           
                                        }


                                    }
                                }

                            // Only real deletes count as deleted. A delete put off for paging is
                            // counted later, in its own loop.
                            if (deleted)
                            { 
                                recordCounts.IncDeletedCount();
                            }
                            else
                                if (!addedToSignAsDeletedList)
                                {
                                    recordCounts.IncIgnoredDeletingCount();
                                }

                            #endregion
                        }
                    }
                    catch (Exception excep)
                    {
                        // The catch sees failures of loading, saving or deleting this record.
                        // Known ordering conflicts are retried later; any other error is written
                        // to the import error table.
                        DebugLog("ERROR saving record " + identity + ": ", excep);
                        // Saving failed because the last department, the last categorization or
                        // the catalogue number was still taken. The object is queued in saveLater
                        // and saved again after the add pass, by which time other records may have
                        // cleared the conflict.
                        if (StaticFunctions.ExceptionDeepSearch(excep,
                            "EDELETELASTDEPARTMENT",
                            false,
                            true,
                            false, false, false, false, null
                            )
                            ) //Neni mozne vymazat posledni oddeleni v kategorizaci u produktu
                        {
                            lock (saveLater)
                            {
                                saveLater.Add(bbo);
                            }
                        }
                        else

                        if (StaticFunctions.ExceptionDeepSearch(excep,
                            "EDELETELASTCATEGORIZATION"
                            ,false
                            , true
                            , false, false, false, false, null
                            ) //Neni mozne odstranit posledni kategorizaci u produktu - na konci uloz
                        )
                        {
                            lock (saveLater)
                            {
                                saveLater.Add(bbo);
                            }
                        }
                        else
                        if (StaticFunctions.ExceptionDeepSearch(excep, "DUPLICATECATALOGUENUMBER"
                            , false
                            , true
                            , false, false, false, false, null
                            ) //Katalogove cislo je jiz pouzito pro jine zbozi drive v databazi
                        )
                        {
                            lock (saveLater)
                            {
                                saveLater.Add(bbo);
                            }
                        }
                        else
                        {
                            // A reader error marked breakOnError ends the whole import; any other
                            // error is logged and the loop moves on.
                            if (excep is EXmlInshopDocumentReader && (excep as EXmlInshopDocumentReader).breakOnError)
                            {
                                throw;
                            }
                            

                            // One failed record marks the whole run WITHERRORS, but the loop goes
                            // on to the next object.
                            result = EnumFinishState.WITHERRORS;
                            string _ProtocolIdentity = string.Empty;
                            try
                            {
                                // Building the identity text for the protocol must not hide the
                                // first error, so any failure here is swallowed.
                                _ProtocolIdentity = bbo is ISObjectBase ? (bbo as ISObjectBase).ProtocolIdentity : identity;
                                    
                                if (bbo is Order  
                                    && !string.IsNullOrEmpty((bbo as Order).DocumentNumber))
                                {
                                    _ProtocolIdentity += ", DocNum='" + (bbo as Order).DocumentNumber + "'";
                                }
                            }
                            catch{}

                            try 
                            { 
                                // For duplicate catalogue numbers on products, the number is added
                                // to the protocol text, for example "..., CatNum='A100'".
                                if (StaticFunctions.ExceptionDeepSearch(excep, "DUPLICATECATALOGUENUMBER"
                                    , false
                                    , true
                                    , false, false, false, false, null
                                    )
                                    )
                                {
                                    if (bbo is Product)
                                    {
                                        if (string.IsNullOrEmpty(_ProtocolIdentity))
                                            _ProtocolIdentity = string.Empty;
                                        else
                                            _ProtocolIdentity += ", ";

                                        _ProtocolIdentity += "CatNum='" + (bbo as Product).CatalogueNumber + "'";
                                    }

                                }
                                else
                                    if (StaticFunctions.ExceptionDeepSearch(excep,
                                    "EACCOUNTALREADYEXISTS"
                                        ,false
                                        ,true
                                        , false, false, false, false, null
                                    )
                                )
                                    {
                                        // For an existing account the login is added to the
                                        // protocol text, so the row shows which user name clashed.
                                        if (bbo is Account)
                                        {
                                            if (string.IsNullOrEmpty(_ProtocolIdentity))

                                                _ProtocolIdentity = string.Empty;
                                            else
                                                _ProtocolIdentity += ", ";

                                            _ProtocolIdentity += "Login='" + (bbo as Account).Username + "'";
                                        }
                                    }
                            }
                            catch { }

                            // The external ID, action name and protocol text go into the import
                            // error table before the node is released and the failure counted.
                            WriteImportError(excep, identity, ActionName, _ProtocolIdentity);
                            if (bo != null)
                            {                                
                                bo.releaseNode();                                

                            }
                            // The failure is counted by recordAction. A failure before any action
                            // was chosen leaves NoChanges, which no case of IncFailedCounter
                            // counts.
                            IncFailedCounter(recordCounts, recordAction);
                        }
                    }
                    // Pending changes are written every 10 records, so they do not pile up in
                    // memory for the whole run.
                    if (i % 10 == 0)
                        _BusinessCore.WriteChangeObjects();
                    // This and the write above sit inside the else branch, so they run only for
                    // records not skipped as disabled inserts.
                    dataReader.ClearItemFromMemory(i);
                    }

                    // Progress is reported every 50 records, on the last record, or when more than
                    // 500 ms have passed since the last report. With 1000 records that gives at
                    // least 20 reports.
                    if (OnComparing != null && (i % 50 ==0 || i>= objectCount-1 || perfTimer.AddMilliseconds(500) < System.DateTime.Now))
                    {
                        // processed is the running count of handled objects and records, and i + 1
                        // is the number of stored objects walked so far.
                        OnComparing(processed, i + 1, identity, currentCounts, out Cancel);
                        perfTimer = System.DateTime.Now;
                    }
                    // A cancel here returns at once, so the queued deletes, the adding pass, the
                    // retried saves, OnFinishAction and the removal of the child counter are all
                    // skipped.
                    if (Cancel) return EnumFinishState.CANCELLED;
                }
                finally
                {                    
                    _BusinessCore.FinishTracer();
                }



                // The tracer is flushed after every stored object.
                _BusinessCore.FlushTracer();
                
            }

           

            //Tady musim mazat v databazovych procedrurach, proto musim mit samostatnou fci
            if (DeleteList != null && DeleteList.Count>0)
            {
                // Deletes queued from records marked Deleted while paging are saved one by one. A
                // failure is logged, counted as a failed delete and marks the run WITHERRORS.
                for (int i = 0; i < DeleteList.Count ;i++)
                {
                    BaseObjectDataInfo boTmp = DeleteList[i];
                    // An entry with no node or no object is passed over without saving, and then
                    // it is not nulled either.
                    if (boTmp != null && boTmp.Node!=null && boTmp.ISObjectBase != null)
                    {
                        try
                        {

                            boTmp.ISObjectBase.SignedAsDeleted(false);
                            boTmp.ISObjectBase.Save();

                            if (recordCounts != null)
                                recordCounts.IncDeletedCount();

                        }
                        catch (Exception E)
                        { 
                            
                            result = EnumFinishState.WITHERRORS;
                            // The protocol identity is the object's unique ID, replaced by the
                            // catalogue number for products.
                            string _ProtocolIdentity = boTmp.ISObjectBase.UniqueID;

                            if (boTmp.ISObjectBase is Product)
                                _ProtocolIdentity = (boTmp.ISObjectBase as Product).CatalogueNumber;

                            WriteImportError(E, boTmp.ExternalID, ActionName, _ProtocolIdentity);

                            if (recordCounts != null)
                                recordCounts.IncFailedDeleteCount();
                        }
                        finally
                        {
                            //returnNode
                            boTmp.releaseNode();
                            // The entry is set to null once handled, so each queued delete is
                            // processed only once and its node can be freed.
                            DeleteList[i] = null;
                        }
                    }
                    // Progress goes out every 100 entries. A Cancel set by these calls is not
                    // tested inside this loop.
                    if (OnComparing != null && i > 0 && i % 100 == 0)
                        OnComparing(processed, i + 1, string.Empty, currentCounts, out Cancel);
                }

                // A last report with processed as both position and count marks the end of this
                // phase.
                if (OnComparing != null)
                    OnComparing(processed, processed, string.Empty, currentCounts, out Cancel);
            
            }

            // Objects from ALL mode with no XML record were put off while paging and are now
            // marked deleted and saved. Their errors are logged under the unique ID.
            if (addToSignAsDeletedList != null && addToSignAsDeletedList.Count>0)
            {
                for (int i = 0; i < addToSignAsDeletedList.Count; i++)
                {

                    ISObjectBase boTmp = addToSignAsDeletedList[i];
                    if (boTmp != null)
                    {
                        try
                        {

                            boTmp.SignedAsDeleted(false);
                            boTmp.Save();

                            if (recordCounts != null)
                                recordCounts.IncDeletedCount();
                        }

                        catch (Exception E)
                        { 
                            result = EnumFinishState.WITHERRORS;
                            string _ProtocolIdentity = boTmp.UniqueID;

                            if (boTmp is Product)
                                _ProtocolIdentity = (boTmp as Product).CatalogueNumber;

                            WriteImportError(E, boTmp.UniqueID, ActionName, _ProtocolIdentity);

                            if (recordCounts != null)
                                recordCounts.IncFailedDeleteCount();
                        }                                                
                    }
                    if (OnComparing != null && i > 0 && i % 100 == 0)
                        OnComparing(processed, i + 1, string.Empty, currentCounts, out Cancel);
                }

                if (OnComparing != null)
                    OnComparing(processed, processed, string.Empty, currentCounts, out Cancel);
            }
            



            // Pending changes are written once more before the compare phase is reported finished.
            _BusinessCore.WriteChangeObjects();

            #region Zaverecna udalost pro compare
            if (OnFinishCompare != null) OnFinishCompare(compared);
            ISObjectBase boTmp2 = null;
            #endregion

            #region Udalost pred startem pridavani - zjisteni countu z readeru
            int totalAdded = 0;
            // counter is the number of XML records no stored object matched, so it is the expected
            // size of the adding pass.
            if (OnInitAdd != null) OnInitAdd(counter, out Cancel);            
                #endregion

            if (Cancel) return EnumFinishState.CANCELLED;
            
            // totalP counts every record, matched or not, while totalAdded counts only records
            // still holding a node. The two are equal only when no record was matched, so
            // otherwise the 50-step and 500 ms rules drive OnAdding.
            int totalP = 0;
                    

                   
                    //Zacatek pridavani       
                    totalP = (dataReader as IImportItems).BaseObjectInfos.Count;
                    // Only XML records with no matching stored object still have a Node at this
                    // point, so they are the ones added.
                    foreach (BaseObjectInfo xmlInfo in (dataReader as IImportItems).BaseObjectInfos)
                    {
              
                        // Each record opens a tracer entry that is closed by the FinishTracer
                        // after the node test. Records with a node open a second entry, closed in
                        // the inner finally.
                        _BusinessCore.WriteTracer("ImportData", ActionName, xmlInfo.ExternalID);
              
                        if (xmlInfo.Node != null)
                        {

                            // New records are counted before the attempt, so the count includes
                            // records that later fail or are ignored.
                            recordCounts.IncNewCount();
                            _BusinessCore.WriteTracer("InsertData", ActionName, xmlInfo.ExternalID);

                            DebugLog("- adding record: " + xmlInfo.ExternalID);
                            processed++;
                            try
                            {
                            
                                #region Ukladani objektu pridany
                                try
                                {
                                    if (Mode == EnumImportMode.BIND || Mode == EnumImportMode.BIND_CHANGES)
                                    {
                                        bool canLoad = false;
                                        // A bind record with no child elements, or with one empty
                                        // child, counts as unchanged and nothing is loaded from
                                        // it.
                                        if (xmlInfo.Node.ChildNodes.Count == 0 || (xmlInfo.Node.ChildNodes.Count == 1 && xmlInfo.Node.ChildNodes[0].ChildNodes.Count == 0))
                                        {
                                            DebugLog("  count bind record is empty" + xmlInfo.ExternalID);
                                            canLoad = true;
                                        }
                                        else
                                        {
                                            // Bind never creates objects. It only loads XML into
                                            // an existing object found by its external ID.
                                            boTmp2 = _BusinessCore.GetISObjectByExternalID(isobjecttype, xmlInfo.ExternalID);
                                            // If the lookup gives an object that does not exist
                                            // yet, nothing is loaded and the record is counted as
                                            // unchanged.
                                            if (!(boTmp2.GetTotalSaveState() == EnumSaveState.Add))
                                            {
                                                DebugLog("  loading new bind record " + xmlInfo.ExternalID);
                                                boTmp2.PrepareForUpdate();
                                                boTmp2.LoadFromXml((XmlElement)xmlInfo.Node, true, this.ExchConfig.RootItem);
                                                recordCounts.IncAddedCount();
                                                
                                                if (CreatePictureList && AddToPictureListEnabled)
                                                    InsertPictureInfo(boTmp2);    
                                            }
                                            else
                                            {
                                                canLoad = true;
                                            }
                                        }
                                        if (canLoad)
                                        {
                                            if (firstimport)
                                                recordCounts.IncUnchangedCount();
                                            else
                                                currentCounts.IncUnchangedCount();
                                        }
                                    }
                                    else
                                    {
                                        // Outside the bind modes each unmatched record gets an
                                        // object created or found by its external ID.
                                        boTmp2 = _BusinessCore.CreateISObjectByExternalID(isobjecttype, xmlInfo.ExternalID);
                                        // The second check catches records that would create a new
                                        // object while inserts are disabled. They are counted as
                                        // ignored and nothing is loaded.
                                        if (InsertDisabled && boTmp2.GetTotalSaveState() == EnumSaveState.Add)
                                        {
                                             DebugLog("  adding disabled, ignoring record " + xmlInfo.ExternalID);
                                             recordCounts.IncIgnoredNewCount();
                                        }
                                        else
                                        {
                                            DebugLog("  loading new record " + xmlInfo.ExternalID);
                                            boTmp2.PrefillValues();
                                            // Defaults come first and the config's initial
                                            // properties next, so the XML is loaded last onto the
                                            // new object.
                                            StaticFuncs.SetInitProps(_BusinessCore, _ConfigName, boTmp2);

                                            boTmp2.LoadFromXml((XmlElement)xmlInfo.Node, this.ExchConfig.RootItem);
                                            recordCounts.IncAddedCount();

                                            if (CreatePictureList && AddToPictureListEnabled)
                                                InsertPictureInfo(boTmp2);    
                                        }

                                    }


                                    // added goes up for every record that did not throw, including
                                    // ignored inserts and unchanged bind records.
                                    added++;
                                }
                                catch (Exception excep)
                                {
                                    DebugLog("ERROR loading and saving record " + xmlInfo.ExternalID + ": ", excep);
                                    result = EnumFinishState.WITHERRORS;
                                    string pi = string.Empty;

                                    if (boTmp2 is Product)
                                    {
                                        pi = (boTmp2 as Product).CatalogueNumber;
                                        if (!string.IsNullOrEmpty(pi))
                                            pi = ",CN=" + pi;
                                        else
                                            pi = string.Empty;
                                    }

                                    // Example: a product with catalogue number A100 and ID p7
                                    // gives the protocol text "uid=p7,CN=A100". Other objects give
                                    // just "uid=p7".
                                    WriteImportError(excep, xmlInfo.ExternalID, ActionName, string.Format("{0}={1}" + pi, "uid", xmlInfo.ExternalID));

                                    recordCounts.IncFailedAddCount();
                                }
                                #endregion
                                // totalAdded is counted before the modulo test, so pending changes
                                // are written after every 50th add.
                                if ((++totalAdded) % 50 == 0)
                                { 
                                    //pri ukladani produktu se tady uklada -cache resi koncistenci pri delsim behu, kdy zaznamy budou mazany
                                    //bylo by to lepsi udelat, aby se to mazalo a pridavalo v jenom kroku
                                    _BusinessCore.WriteChangeObjects(); 
                                }
                                
                                

                                // totalAdded + 1 is sent as the inserted count, so each report
                                // runs one ahead of the records counted so far.
                                if (OnAdding != null && (totalAdded % 50 == 0 || totalAdded == totalP || perfTimer.AddMilliseconds(500) < System.DateTime.Now))
                                {
                                    OnAdding(processed, totalAdded+1, xmlInfo.ExternalID, currentCounts, out Cancel);
                                    perfTimer = System.DateTime.Now;
                                }
                                if (Cancel) return EnumFinishState.CANCELLED;                                
                            }

                            finally
                            {
                                _BusinessCore.FinishTracer();
                            }
                        }
                        _BusinessCore.FinishTracer(); 
                        _BusinessCore.FlushTracer();
                        
                        // bo is whatever was left from the main loop; its node is only released if
                        // it is still attached to a parent.
                        if (bo != null && bo.Node!=null && bo.Node.ParentNode != null) //tady doslo k jednomu chybovemu zakmitu
                        {
                            bo.releaseNode();
                        }
                    }
                    
                 //Konec pridavani
                

            if (OnAdding != null)
			{
				// A last adding report with processed as both position and count. The Cancel it
				// returns is not tested.
				OnAdding(processed, processed, string.Empty, currentCounts, out Cancel);
			}

            #region Pri oznacenim k pozdejsimu ulozeni - ulozim
            {
                // Counts retried edits and deletes that saved, so the second OnFinishCompare below
                // includes them.
                int ldSaveLater = 0;
                for (int i = 0; i < saveLater.Count;i++ )
                {
                    EnumSaveState eSaveState;
                    // The save state is read before Save, which may change it, so the counts
                    // follow what the object was meant to do.
                    eSaveState = saveLater[i].GetTotalSaveState();
                    try
                    {
                        saveLater[i].Save();
                        switch (eSaveState)
                        {
                            case EnumSaveState.Add:
                                added++;
                                recordCounts.IncAddedCount();
                                break;
                            case EnumSaveState.Edit:
                                // A retried edit is counted as edited only if its timestamps are
                                // at or after importStart; otherwise it is counted as unchanged.
                                ldSaveLater++;
                                // An edit is counted as edited only if its timestamps are on or
                                // after importStart; otherwise it is counted as unchanged.
                                if (getIsObjectEditedNow(saveLater[i], importStart))
                                    recordCounts.IncEditedCount();
                                else
                                    if (firstimport)
                                        recordCounts.IncUnchangedCount();
                                    else
                                        currentCounts.IncUnchangedCount();

                                break;
                            case EnumSaveState.Delete:
                                recordCounts.IncDeletedCount();
                                ldSaveLater++;
                                break;
                        }
                    }
                    catch (Exception E)
                    {
                        DebugLog("Error while saving problematic object: ", E);
                        result = EnumFinishState.WITHERRORS;
                        ISObjectBase iso = saveLater[i] as ISObjectBase;
                        string pi = string.Empty;

                        try
                        {
                            if (iso != null)
                                pi = iso.ProtocolIdentity;

                            // For products, the catalogue number is added to the protocol text
                            // when a duplicate number caused the failure.
                            if (iso is Product && StaticFunctions.ExceptionDeepSearch(E, "DUPLICATECATALOGUENUMBER", false, true, false, false, false, false, null))
                            {
                                // The catalogue number is added only if ProtocolIdentity does not
                                // already start with it.
                                if (!iso.ProtocolIdentity.ToLower().StartsWith("cn="))
                                {
                                    if (string.IsNullOrEmpty(pi))
                                        pi = string.Empty;
                                    else
                                        pi += ", ";

                                    pi += "cn=" + (iso as Product).CatalogueNumber;
                                }

                            }

                            // For an empty catalogue number the EAN is shown, or else the name, so
                            // the product can still be found.
                            if (iso is Product && StaticFunctions.ExceptionDeepSearch(E, "EMPTYCATALOGUENUMBER", false, true, false, false, false, false, null))
                            {
                                if (string.IsNullOrEmpty(pi))
                                    pi = string.Empty;
                                else
                                    pi += ", ";

                                string ean = (iso as Product).EAN;
                                if (!string.IsNullOrEmpty(ean))
                                    pi += "EAN=" + ean;
                                else
                                {
                                    string name = (iso as Product).Name;
                                    if (!string.IsNullOrEmpty(name))
                                        pi += "name=" + name;
                                }
                            }

                        }
                        catch
                        { }


                        // The object's primary key is passed where an external ID is expected,
                        // since the XML identity is no longer at hand here.
                        WriteImportError(E, saveLater[i].PrimaryKey.ToString(), ActionName, pi);
                        IncFailedCounter(recordCounts, eSaveState);
                    }
                   
                }

				if (OnComparing != null)
				{
					OnComparing(processed, processed, string.Empty, currentCounts, out Cancel);
				}

                _BusinessCore.WriteChangeObjects();
                // The collection store is cleared only after the final write of pending changes.
                _BusinessCore.ClearCollectionStore();

                // The compare total is sent again only when some retried edits or deletes
                // succeeded, for example 40 compared plus 3 retried gives 43.
                if (ldSaveLater > 0 && OnFinishCompare != null) OnFinishCompare(compared + ldSaveLater);
            }
            #endregion

            #region Pri pridani provest potreby a akce a zprava o tom

            // added covers matched new objects, added records and successful retried adds.
            if (OnFinishAdd != null) OnFinishAdd(added);

            #endregion
            if (result == EnumFinishState.UNDEFINED)
                result = EnumFinishState.SUCCESS;

            #region Export na konci

            if (OnFinishAction != null)
                OnFinishAction((int)result);
            #endregion

            // The child counter lives only for one run, so it is removed before returning.
            recordCounts.ChildCounter = null;
            return result;
        }

        /// <summary>
        /// Matches the failure to the action tried on the record. NoChanges and any other state are
        /// not counted.
        /// </summary>
        private static void IncFailedCounter(RecordCounts recordCounts, EnumSaveState recordAction)
        {
            switch (recordAction)
            {
                case EnumSaveState.Add:
                    recordCounts.IncFailedAddCount();
                    break;
                case EnumSaveState.Edit:
                    recordCounts.IncFailedEditCount();

                    break;
                case EnumSaveState.Delete:
                    recordCounts.IncFailedDeleteCount();
                    break;
            }
        }

        /// <summary>
        /// An object that ends up deleted counts as deleted. An object already edited earlier in
        /// this exchange is counted only in the current child counter, so it is not counted twice
        /// in the global totals.
        /// </summary>
        private void IncUpdateCounter(RecordCounts globalCounter, RecordCounts currentCounter, BaseBusinessObject o, DateTime importStart, bool isFirstImport, bool editedBefore, EnumSaveState action)
        {
            // A deleted object counts as deleted first, so a record that marked its object deleted
            // is never counted as edited or added.
            bool isDeleted = false;
            if (o is ISObject)
                isDeleted = (o as ISObject).IsDeleted;
            else
                if (o is ISObjectBase)
                    isDeleted = (o as ISObjectBase).ISObject.IsDeleted;
            if (isDeleted)
            {
                 globalCounter.IncDeletedCount();
            }
            else                    
            {
                
                bool edited = editedBefore;
                
                if (!edited)
                {
                    // An Add always counts as added. An edit counts as edited only when the
                    // object's timestamps are at or after importStart.
                    if (action == EnumSaveState.Add || getIsObjectEditedNow(o, importStart))
                    {
                        if (action == EnumSaveState.Add)
                            globalCounter.IncAddedCount();
                        else
                            globalCounter.IncEditedCount();    
                    }
                    else
                    {
                        // On a first import unchanged objects go into the global totals; later
                        // imports put them only into this run's child counter.
                        if (isFirstImport)
                        {
                            globalCounter.IncUnchangedCount();
                        }
                        else
                            currentCounter.IncUnchangedCount();
                    }
                }
                else
                {
                    // An object already touched earlier in the exchange is counted only in the
                    // current counter, as edited or unchanged.
                    if (getIsObjectEditedNow(o, importStart))
                    {
                        currentCounter.IncEditedCount();
                    }
                    else
                        currentCounter.IncUnchangedCount();
                }
                
            }
        }

        /// <summary>
        /// A first import counts existing objects in the global totals; later imports count them
        /// only in this run's child counter.
        /// </summary>
        private static void IncExistingCounter(RecordCounts globalCounter, RecordCounts currentCounter, bool isFirstImport )
        {
            if (isFirstImport)
                globalCounter.IncExistingCount();
            else
                currentCounter.IncExistingCount();
        }

        /// <summary>
        /// Counts an ignored new object globally on the first import and in the current counter
        /// otherwise.
        /// </summary>
        private static void IncIgnoredNewCounter(RecordCounts globalCounter, RecordCounts currentCounter, bool isFirstImport, EnumSaveState state, BaseBusinessObject o ) 
        {
            if (isFirstImport)
                globalCounter.IncIgnoredNewCount();
            else
                currentCounter.IncIgnoredNewCount();        
        }

        /// <summary>
        /// True when the object was created or changed at or after the start of the whole exchange,
        /// which means an earlier import step already touched it. Any exception gives false.
        /// </summary>
        private bool getWasObjectAlreadyEdited(BaseBusinessObject o)
        {
            try
            {
                if (o is ISObjectBase && (o as ISObjectBase).ISObject != null)
                {
                    ISObjectBase b = (o as ISObjectBase);
                    // CompareTo returning 0 or more means the same time or later. For example,
                    // DateImportStart 10:00 and ChangedOn 10:05 give true, as does a CreatedOn of
                    // exactly 10:00.
                    if (b.ISObject.CreatedOn.CompareTo(_BusinessCore.DateImportStart) >= 0 ||
                        b.ChangedOn.CompareTo(_BusinessCore.DateImportStart) >= 0)
                        return true;
                    else
                        return false;
                }
                else
                    if (o is ISObject)
                    {
                        ISObject b = (o as ISObject);
                        if (b.CreatedOn.CompareTo(_BusinessCore.DateImportStart) >= 0 ||
                            b.ChangedOn.CompareTo(_BusinessCore.DateImportStart) >= 0)
                            return true;
                        else
                            return false;
                    }
                    // An object that is neither kind, or an ISObjectBase without an ISObject,
                    // counts as not edited before.
                    return false;
            }
            catch
            { 
                return false;
            }


        }

        /// <summary>
        /// When the type cannot be decided or an exception is raised, this returns true, so such
        /// objects are counted as edited rather than unchanged.
        /// </summary>
        private bool getIsObjectEditedNow(BaseBusinessObject o, DateTime importStart )
        {
            try
            {
                if (o is ISObjectBase && (o as ISObjectBase).ISObject != null)
                {
                    ISObjectBase b = (o as ISObjectBase);
                    // Compares with importStart of the current ImportData run, not with the start
                    // of the whole exchange.
                    if (b.ISObject.CreatedOn.CompareTo(importStart) >= 0 ||
                        b.ChangedOn.CompareTo(importStart) >= 0)
                        return true;
                    else
                        return false;
                }
                else
                    if (o is ISObject)
                    {
                        ISObject b = (o as ISObject);
                        if (b.CreatedOn.CompareTo(importStart) >= 0 ||
                            b.ChangedOn.CompareTo(importStart) >= 0)
                            return true;
                        else
                            return false;
                    }

                // Any other object counts as edited now.
                return true;
            }
            catch
            {
                return true;
            }
        }



      

        /// <summary>
        /// Builds "TypeName: message" and then the stack trace, appended with no separator between
        /// them.
        /// </summary>
        private string GetExceptionMessage(Exception E)
        {
            StringBuilder S = new StringBuilder();
            S.Append(E.GetType().Name);
            S.Append(": ");
            S.Append(E.Message);
            S.Append(E.StackTrace);
            return S.ToString();
        }

       

        /// <summary>
        /// Writes one import error row through a stored procedure, using the object type resolved
        /// by Import and the exchange ID of the shared BusinessCore.
        /// </summary>
        private void WriteImportError(Exception e, string externalid, string Action, string ProtocolIdentity)
        {

            // The description is the exception text produced by ExceptionsToString, while
            // @strError holds only the exception type name.
            string errorDescription = StaticFunctions.ExceptionsToString(e, true, true, true);

            SqlParameter[] param = new SqlParameter[8];
            param[0] = new SqlParameter("@strExternalID", externalid);
            param[1] = new SqlParameter("@intISObjectType", isobjecttype.PrimaryKey);
            // importstate is always -1 for rows written here.
            param[2] = new SqlParameter("@importstate", -1);
            param[3] = new SqlParameter("@strError", e.GetType().Name);
            // Quotes are doubled even though the values go in as parameters, so the stored text
            // has doubled quotes unless the procedure collapses them again.
            param[4] = new SqlParameter("@strErrorDescription", errorDescription.Replace("'", "''"));
            param[5] = new SqlParameter("@strAction", Action);

            // The exchange ID lets all error rows of one exchange be read together.
            param[6] = new SqlParameter("@ExchangeID", _BusinessCore.ExchangeID);
            // A null protocol identity is stored as an empty string.
            if (ProtocolIdentity == null)
                ProtocolIdentity = string.Empty;
            param[7] = new SqlParameter("@ProtocolIdentity", ProtocolIdentity.Replace("'", "''"));


          
            // Server mode and client mode write to different stored procedures, which both take
            // the same eight parameters.
            if (_BusinessCore.ServerMode)
                _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "sp_insert_import_error", param);
            else
                _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "sp_insert_import_error_client", param);
        }

        #endregion


        #region Events

        public event ReadIdentities OnReadIdentities;

        /// <summary>
        /// Public so that it can be subscribed to a reader's OnReadIdentities. It forwards each
        /// position to this importer's own event when that event has handlers.
        /// </summary>
        public void CatchReadIdentities(int position)
        {
            if (OnReadIdentities != null)
                OnReadIdentities(position);
        }

        /// <summary>
        /// Raised once at the start of each Import that was not skipped, with -1 as the maximum.
        /// </summary>
        public event InitAction OnInitAction;

        /// <summary>
        /// Raised by ImportData with the number of stored objects plus the number of XML records.
        /// </summary>
        public event InitAction OnInitActionCount;

        public event InitCompare OnInitCompare;

        /// <summary>
        /// Raised during the main loop, during the delete-list loops and after the retried saves,
        /// each time with the current child counter.
        /// </summary>
        public event Comparing OnComparing;

        public event FinishCompare OnFinishCompare;

        /// <summary>
        /// Its Cancel is tested right after the call, before the adding pass starts.
        /// </summary>
        public event InitAdd OnInitAdd;

		public event Adding OnAdding;

		public event Preloading OnPreloading;

		public event FinishAdd OnFinishAdd;

        /// <summary>
        /// Raised only when ImportData reaches its end, not when it returns early on a cancel.
        /// </summary>
        public event FinishAction OnFinishAction;       
        #endregion
    }

}
