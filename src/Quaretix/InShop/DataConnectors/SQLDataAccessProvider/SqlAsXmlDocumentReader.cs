/*
 * Reads one import file's data from SQL, runs it through the configured transform and hands the
 * resulting XML record nodes to a document-reader consumer. Load maps the file name to a transform
 * entity and a read mode, opens the import element on the connector, records transfer start times,
 * resolves the input query and the precompiled transform, and then asks the subclass for its SQL
 * parameters. DocumentElement builds the root element with the Mode and ImportType attributes.
 * RecordNodes runs the list query once, keeps the source and transformed XML in the log folder and
 * builds MyNodes, which getNode and releaseNode then use by index. Load must come first, and
 * Release closes the import element with the accumulated state.
 */
using System;
using System.Collections;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Log;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer.SQLObjects;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.DataConnectors.SQLDataAccessProvider
{
    /// <summary>
    /// Abstract base reader; each subclass decides how a query is formatted, which SQL parameters
    /// exist and how they are rendered into log text.
    /// </summary>
    public abstract class SqlAsXmlDocumentReader : IXmlInshopDocumentReader
    {
        /// <summary>
        /// Chooses the "bind" variants in getOuterMode. Load assigns it only for some file names,
        /// so for the other names the value from an earlier Load on the same instance stays.
        /// </summary>
        private bool _isBind = false;
        /// <summary>
        ///  nastavuje zdali ma data reader explicitni oznacit deklaraci export vystupu 'changes'
        /// </summary>
        private bool _outerStateIsChange = false;
        /// <summary>
        /// Column count of the list table, used by the progress adapter as the total when a
        /// transform event carries no MaxCount.
        /// </summary>
        private int _hashCountForTransform = 0;

        private DBEngine _dbManager;
        private SqlDataConnector _connector;
        private ExchangeEntity _entityTransfer;
        private Channel _myChannel;
        private States _state;
        private string _filename;
        private XmlDocument _xmlDoc;
        private Mode _modeDataRead;
        private XmlElement _documentElement;
        private MyXmlNodeList _myNodelist;
        private XmlNodeList _nodeList;
        private MyNodes _myNodes;
        private TransformElement _myTransformElement;
        private SqlParameter[] _sqlParametrs;
        /// <summary>
        /// When non-empty, it is written to the root element as the ImportType attribute.
        /// </summary>
        private String _importType = String.Empty;
        
        private PrecompiledDataTransformElement _precompiledTranform;
        private SQLDataProvider _sqlProvider;

        /// <summary>
        /// Starts in state Success with mode None. The SQL provider is fetched once here and later
        /// shared with MyNodes.
        /// </summary>
        public SqlAsXmlDocumentReader(SqlDataConnector connector)
        {
            _connector = connector;
            _entityTransfer = null;
            _myChannel = null;
            _state = States.Success;
            _filename = String.Empty;
            _xmlDoc = new XmlDocument();
            _modeDataRead = Mode.None;
            _documentElement = null;
            _myNodelist = null;
            _nodeList = null;
            _myNodes = null;
            _myTransformElement = null;
            _sqlParametrs = null;

            _sqlProvider = _connector.GetSqlDataProvider();
        }

        //virtual methods

        public abstract string getFormatedQuery(String Query, String Column);
        /// <summary>
        /// Called as the last step of a successful Load and is expected to fill SqlParametrs, which
        /// RecordNodes and MyNodes then pass to every query.
        /// </summary>
        public abstract void CreateSqlParameters();
        /// <summary>
        /// Used only to build the Declare line in the logged command text of the list table.
        /// </summary>
        public abstract String getLastTransferParameterValue();
        /// <summary>
        /// Text placed between the Declare line and the query in the logged command text.
        /// </summary>
        public abstract String getSqlParametrToLog();
        
        /// <summary>
        /// Read when RecordNodes runs and copied into MyNodes at that point, so later changes do
        /// not reach MyNodes.
        /// </summary>
        public SqlParameter[] SqlParametrs
        {
            get { return _sqlParametrs; }
            set { _sqlParametrs = value; }
        }

        /// <summary>
        /// Null when Load found no entity for the file name or failed while preparing it.
        /// </summary>
        public ExchangeEntity CurrentTransferEntity
        {
            get { return _entityTransfer; }
        }

        private ProgressEventHandler _onProgress;

        /// <summary>
        /// Explicit accessors over a private delegate; ReportStatus, the transform adapter and the
        /// MyNodes forwarder all raise it with this reader as sender.
        /// </summary>
        public event ProgressEventHandler OnProgress
        {
            add { _onProgress += value; }
            remove { _onProgress -= value; }
        }

        public void Load(String file)
        {
            // The name is the text between the last backslash and the last dot, e.g.
            // "C:\in\PRODUCT.xml" gives "PRODUCT", so the file must have a dot after its last
            // backslash.
            int start = file.LastIndexOf('\\') + 1;
            int end = file.LastIndexOf('.');
            _filename = file.Substring(start, end - start);
            //nastavuje se na true chovani jako v importu zakazniku
            _outerStateIsChange = false;
            _importType = String.Empty;

            string nameOfTransform = string.Empty;

            // A name not listed here leaves nameOfTransform empty, so findEntity returns null and
            // Load does nothing further.
            switch (_filename)
            {
                case "CUSTOMER":
                    nameOfTransform = "ImportCustomer";
                    _modeDataRead = _connector.ImportCustomer;

                    _outerStateIsChange = true; // Customer export based on exchanged query; then explicitly set state to changes.
                    _isBind = false;
                    break;
                case "ORDER":
                    nameOfTransform = "ImportOrder";
                    _modeDataRead = _connector.ImportOrder;

                    _outerStateIsChange = true; // EXID: PR2_1-5792
                    _importType = "importdisabled";
                    break;
                case "PRODUCT":
                    nameOfTransform = "ImportCatalogue";
                    _modeDataRead = _connector.ImportProduct;
                    break;

                case "PRODUCTFILES":
                case "PRODUCTIMAGES":

                    _outerStateIsChange = true;

                    _modeDataRead = _connector.ImportProduct;
                    nameOfTransform = "ImportCatalogue"; _isBind = true;
                    _importType = "importdisabled";
                    break;
                case "INLEVELS":
                case "PRODUCTPROPERTYREFINEMENTS":
                case "PRODUCTTEXTS":
                case "PRICES":
                    _modeDataRead = _connector.ImportProduct;
                    nameOfTransform = "ImportCatalogue"; _isBind = true;
                    _importType = "importdisabled";
                    break;
                case "COUPLEDPRODUCT":
                case "COMPGROUPSFORPRODUCT":
                case "COMPONENTS":
                    nameOfTransform = "ImportCatalogue";
                    _modeDataRead = _connector.ImportProduct;
                    _isBind = true;
                    _importType = "importdisabled";
                    break;
                case "COMPONENTGROUP":
                    nameOfTransform = "ImportCatalogue";
                    _modeDataRead = _connector.ImportProduct;
                    _isBind = false;
                    break;

                case "STORESTATE":
                case "STORESTATES":

                    nameOfTransform = "ImportStoreState";
                    _outerStateIsChange = true;

                    // Store state is always read as differences, whatever the connector setting.
                    _modeDataRead = Mode.OnlyChange; //tato entita vzdy jen rozdily

                    _importType = "importdisabled";
                    break;

                case "PROPERTY":
                case "PROPERTYTEXTVALUE":
                    nameOfTransform = "ImportCatalogue";
                    _modeDataRead = _connector.ImportProduct;
                    break;

                case "LEVELS":
                    nameOfTransform = "ImportCategory";
                    _outerStateIsChange = true;
                    _modeDataRead = _connector.ImportProduct;
                    break;

                case "CONVERT_CUSTOMER":
                case "CONVERT_PRODUCT":
                case "CONVERT_ORDER":
                    nameOfTransform = "Convert";
                    // Conversion files are always read in full.
                    _modeDataRead = Mode.All;
                    break;

                case "PRICELIST":
                    nameOfTransform = "ImportPriceList";
                    _modeDataRead = Mode.OnlyChange;
                    break;
            }

            //Prace s entity
            _entityTransfer = findEntity(nameOfTransform);
            if (_entityTransfer != null)
            {
                //inicializace casu behu exchange
                _myChannel = new Channel();
                _myChannel.Entites.Add(_entityTransfer);
                // True when this connector has not transferred any entity yet, which Begin
                // receives as the start flag.
                bool isStart = (_connector.LastTransferEntitiesName == null);
                _state = _connector.ExecuteImportElementBegin(_myChannel, isStart);

                LogManager.LogMessage(MessageType.Info,
                    String.Format("TransformEntity: \"{0}\", ModeDataRead={1}", nameOfTransform, _modeDataRead));
                try
                {
                    // Start time and LastTransfer are set only when the entity differs from the
                    // previous Load, so files of one entity in a row (e.g. PRODUCT then PRICES,
                    // both ImportCatalogue) share one start time and one LastTransfer.
                    if (_connector.LastTransferEntitiesName == null || _connector.LastTransferEntitiesName != _entityTransfer.Name)
                    {
                        _connector.LastTransferEntitiesName = _entityTransfer.Name;
                        _connector.LastTransferNow = DateTime.Now;
                        _connector.SetTransferStart(_connector.LastTransferEntitiesName, _connector.LastTransferNow);

                        // For a mode whose name contains "WithFiles", a second start record is
                        // kept under the entity name plus "WF".
                        if ((_modeDataRead + "").Contains("WithFiles"))
                            _connector.SetTransferStart(_connector.LastTransferEntitiesName + "WF", _connector.LastTransferNow);


                        // Change modes take the stored time of the last transfer (under the "WF"
                        // name for file modes) so that only newer rows are read; every other mode
                        // uses the minimum SQL date and so reads everything.
                        if (_modeDataRead == Mode.OnlyChange ||
                            _modeDataRead == Mode.OnlyChangeMirror ||
                            _modeDataRead == Mode.OnlyChangeWithFiles ||
                            _modeDataRead == Mode.OnlyChangeWithFilesMirror)
                        {
                            //jen hledame zmeny
                            if ((_modeDataRead + "").Contains("WithFiles"))
                                _connector.LastTransfer = _connector.getLastTransfer(_connector.GetDbEngine(), _connector, _connector.LastTransferEntitiesName + "WF");
                            else
                                _connector.LastTransfer = _connector.getLastTransfer(_connector.GetDbEngine(), _connector, _connector.LastTransferEntitiesName);
                        }
                        //nemame posledni cas - budeme stahovat vsechno
                        else
                        {
                            _connector.LastTransfer = SqlDateTime.MinValue;
                        }
                    }

                    // Assigned on every Load, including when the timing block above was skipped.
                    _entityTransfer.Mode = _modeDataRead;

                    //prace s querou nad daty
                    _connector.DataTransformator.PrepareTransformElement(_entityTransfer, _connector.Configuration.Channels.Import.Locations);
                    _myTransformElement = findInputTranformQuery();
                    _precompiledTranform = _connector.DataTransformator.GeneratePreCompiledTranform(_myTransformElement);

                    //vytvoreni parametru pro sql select dotaz
                    CreateSqlParameters();

                }
                catch (Exception e)
                {
                    // With the entity cleared, RecordNodes returns an empty list and Release does
                    // not end the element. A SqlException is reported as a select failure and any
                    // other exception as a transform failure.
                    _entityTransfer = null;
                    _state = States.Failed;

                    ActionsIdentifier actionIdentifier = ActionsIdentifier.TransformData;
                    if (e is SqlException)
                        actionIdentifier = ActionsIdentifier.DataProviderSelectData;

                    _connector.ExecuteImportElementFailed(actionIdentifier, _myChannel, e);
                }
            }
        }

        /// <summary>
        /// Returns the first import entity whose name matches exactly, case included; an empty or
        /// null name gives null.
        /// </summary>
        private ExchangeEntity findEntity(String EntitesName)
        {
            if (!String.IsNullOrEmpty(EntitesName))
            {
                foreach (ExchangeEntity entity in _connector.Configuration.Channels.Import.Entites)
                {
                    if (String.Compare(entity.Name, EntitesName) == 0)
                    {
                        return entity;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Built once and cached, so the root name and attributes reflect the Load that ran before
        /// the first read.
        /// </summary>
        public XmlElement DocumentElement
        {
            get
            {
                if (_documentElement == null)
                {
                    _documentElement = _xmlDoc.CreateElement(_filename);
                    XmlAttribute xmlAttribute = _xmlDoc.CreateAttribute("Mode");
                    String attributeValue = this.getOuterMode();
                    xmlAttribute.Value = attributeValue;
                    _documentElement.Attributes.Append(xmlAttribute);

                    if (!String.IsNullOrEmpty(_importType))
                    {
                        XmlAttribute xmlImportType = _xmlDoc.CreateAttribute("ImportType");
                        xmlImportType.Value = _importType; // eg _importType = "importdisabled" for Orders
                        _documentElement.Attributes.Append(xmlImportType);
                    }
                }
                return _documentElement;
            }
        }

        /// <summary>
        /// Maps read mode and flags to the Mode attribute. For example, PRODUCTIMAGES with
        /// ImportProduct set to All has bind and change both true and gives "bind_changes". Mirror
        /// modes ignore the change flag, and the default branch gives "changes" or an empty string.
        /// </summary>
        private String getOuterMode()
        {
            string attributeValue = string.Empty;
            switch (_modeDataRead)
            {
                case Mode.All:
                case Mode.AllWithFiles:
                    if (_isBind)
                    {
                        attributeValue = "bind";
                        if (_outerStateIsChange)
                            attributeValue = "bind_changes";
                    }
                    else
                    {
                        attributeValue = "all";
                        if (_outerStateIsChange)
                            attributeValue = "changes";
                    }
                    break;

                case Mode.AllMirror:
                case Mode.AllWithFilesMirror:
                    if (_isBind)
                    {
                        attributeValue = "bind";
                    }
                    else
                    {
                        attributeValue = "all";
                    }
                    break;

                case Mode.OnlyChange:
                case Mode.OnlyChangeWithFiles:
                case Mode.OnlyChangeMirror:
                case Mode.OnlyChangeWithFilesMirror:
                    if (_isBind)
                        attributeValue = "bind_changes";
                    else
                        attributeValue = "changes";
                    break;
                default:
                    attributeValue = "";
                    if (_outerStateIsChange)
                        attributeValue = "changes";
                    break;
            }
            return attributeValue;
        }

        /// <summary>
        /// Picks the first transfer element whose SourceDataFile equals the loaded file name
        /// exactly and whose input query has both a column table and a query. Otherwise it returns
        /// null.
        /// </summary>
        private TransformElement findInputTranformQuery()
        {
            TransformElement transformElementResult = null;
            if (_entityTransfer != null && _entityTransfer.TransferElements != null)
            {
                foreach (TransformElement transformElement in _entityTransfer.TransferElements)
                {
                    if (!String.IsNullOrEmpty(transformElement.SourceDataFile) &&
                        String.Compare(transformElement.SourceDataFile, _filename) == 0)
                    {
                        if (transformElement.InputQuery != null &&
                            transformElement.InputQuery.ColumnHashTable != null &&
                            transformElement.InputQuery.Query != null)
                        {
                            transformElementResult = transformElement;
                            break;
                        }
                    }
                }

            }
            return transformElementResult;
        }

        /// <summary>
        /// reporting on import progress
        /// </summary>
        /// <param name="status"></param>
        private void ReportStatus(string status)
        {
            if (_onProgress != null) {
                ProgressEventArgs e = new ProgressEventArgs(-1, 0, "MSX: " + status);
                _onProgress(this, e);
            }
        }

        /// <summary>
        /// prace s jednotlivymi nody
        /// </summary>
        public XmlNodeList RecordNodes
        {
            // The list is built on the first call only; later calls return the cached result
            // without querying again.
            get
            {
                if (_myNodelist == null)
                {
                    try
                    {
                        _myNodelist = new MyXmlNodeList();
                        if (_entityTransfer != null)
                        {

                            if (_myTransformElement != null)
                            {
                                // A mode-specific query is used when one exists; otherwise the
                                // plain Query.
                                string querySel = _myTransformElement.InputQuery.getQuery(_modeDataRead);
                                if (string.IsNullOrEmpty(querySel))
                                    querySel = _myTransformElement.InputQuery.Query;

                                // The list query is formatted with the column table, while the
                                // per-row query in createMyNodes uses Column.
                                string queryAppliedSQLParam = getFormatedQuery(querySel, _myTransformElement.InputQuery.ColumnHashTable);

                                ReportStatus("opening list");

                                SQLObjectTable table = _sqlProvider.CreateObjTableAsArrayOfOneArgument(queryAppliedSQLParam, _sqlParametrs);
                                // A non-empty query that gives no columns is logged as a warning
                                // only for full-read modes of PRODUCT or CUSTOMER, and as info
                                // otherwise; the else belongs to the inner if.
                                if (table.Columns.Count == 0 && !string.IsNullOrEmpty(queryAppliedSQLParam))
                                    if ((_modeDataRead == Mode.All || _modeDataRead == Mode.AllMirror || _modeDataRead == Mode.AllWithFiles
                                        || _modeDataRead == Mode.AllWithFilesMirror) && 
                                        (_myTransformElement.SourceDataFile.ToUpper() == "PRODUCT" || _myTransformElement.SourceDataFile.ToUpper() == "CUSTOMER"))
                                    LogManager.LogMessage(MessageType.Warning, string.Format("Dotaz na {0} nevrací žádná data.", _myTransformElement.SourceDataFile));
                                else
                                        LogManager.LogMessage(MessageType.Info, string.Format("Dotaz na {0} nevrací žádná data.", _myTransformElement.SourceDataFile));

                                String lastTransferParameterValue = getLastTransferParameterValue();
                                // The command text stored with the table is replaced by a readable
                                // script with the parameter declarations, so the saved source file
                                // shows what was run.
                                table.CommandText = "Declare @LastTransfer='" + lastTransferParameterValue + "';\n" +
                                          getSqlParametrToLog() + "\n" + queryAppliedSQLParam;

                                MemoryStream sourceStream = table.Save();

                                // Kept under SourceFiles as "List-" plus the source file name; a
                                // failed save returns an empty string and does not stop the read.
                                String storedSourceFilename = saveXmlNodeToFile(sourceStream, "SourceFiles",
                                    "List-", _myTransformElement.SourceDataFile, 0, null);

                                MemoryStream stream = null;

                                ReportStatus("starting transform list");

                                // The handler is attached only for this transform and removed in
                                // finally, so repeated use of the transformator does not stack
                                // handlers even when the transform throws.
                                _connector.DataTransformator.TransformProgress += new ProgressEventHandler(DataTransformator_TransformProgress);

                                try
                                {
                                    // Set before the transform starts, so the progress adapter
                                    // already has the fallback total.
                                    _hashCountForTransform = table.Columns.Count;
                                    stream = _connector.DataTransformator.TransformStream(true,
                                        sourceStream, _myTransformElement, _myTransformElement.InputQuery.Route, true);
                                }
                                finally
                                {
                                    _connector.DataTransformator.TransformProgress -= DataTransformator_TransformProgress;
                                }

                                // A null transform result leaves _nodeList null and MyNodes unset,
                                // so the empty list is returned and getNode yields null.
                                if (stream != null)
                                {
                                    String storedTarget = saveXmlNodeToFile(stream, "TargetFiles",
                                        "List-", _myTransformElement.SourceDataFile, 0, null);
                                    //create list of nodes for reader
                                    _nodeList = getNodeListFromStream(stream);
                                    // Needs the node list just read, because MyNodes works per
                                    // index on it.
                                    createMyNodes(_nodeList, _myTransformElement);

                                    ReportStatus("data prepared");

                                    // Columns exist but the transform produced no nodes; the same
                                    // warning or info split as above applies.
                                    if (table.Columns.Count > 0 && _nodeList.Count == 0)
                                        if ((_modeDataRead == Mode.All || _modeDataRead == Mode.AllMirror || _modeDataRead == Mode.AllWithFiles
                                                || _modeDataRead == Mode.AllWithFilesMirror) &&
                                            (_myTransformElement.SourceDataFile.ToUpper() == "PRODUCT" || _myTransformElement.SourceDataFile.ToUpper() == "CUSTOMER"))
                                            LogManager.LogMessage(MessageType.Warning, string.Format("Dotaz na {0} vrací {1} záznamů, ale po transformaci je seznam prázdný.", _myTransformElement.SourceDataFile, table.Columns.Count.ToString()));
                                        else
                                            LogManager.LogMessage(MessageType.Info, string.Format("Dotaz na {0} vrací {1} záznamů, ale po transformaci je seznam prázdný.", _myTransformElement.SourceDataFile, table.Columns.Count.ToString()));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure is reported, the import element is ended as Failed and the
                        // exception is rethrown. Because the empty list was assigned before the
                        // failure, later calls return it without trying again.
                        _state = States.Failed;
                        ActionsIdentifier actionIdentifier = ActionsIdentifier.TransformData;
                        if (ex is SqlException)
                        {
                            actionIdentifier = ActionsIdentifier.DataProviderSelectData;
                        }
                        _connector.ExecuteImportElementFailed(actionIdentifier, _myChannel, ex);
                        bool breakOnError = true;
                        if (breakOnError)
                        {
                            _connector.ExecuteImportElementEnd(_myChannel, States.Failed);
                            throw;
                        }
                        _myNodelist = new MyXmlNodeList();
                    }

                }
                // The transformed nodes take precedence; the empty list is returned only when no
                // transform output exists.
                if (_nodeList != null)
                    return _nodeList;
                else
                    return _myNodelist;
            }
        }

        /// <summary>
        /// adapter over progress event behind MSX adapter
        /// </summary>
        void DataTransformator_TransformProgress(object sender, ProgressEventArgs e) {
            // Rewraps transformator progress with this reader as sender. For example, an event
            // with MaxCount 0 and a 12-column list table is reported with total 12; a string
            // UserState replaces the default label.
            if (_onProgress != null) {

                int pos = e.ProgressPercentage;
                int total = e.MaxCount;

                // pokud neni stream row based, tak lze explicitni count ziskat jen tudy. pro sql xml source streamy to nefunguje
                if (total <= 0) total = _hashCountForTransform;

                string state = "MSX: transform list";

                if (e.UserState is string)
                    state = (e.UserState as string);

                ProgressEventArgs ne = new ProgressEventArgs(pos, total, state);
                _onProgress(this, ne);
            }
        }

        /// <summary>
        /// read node from nodes list
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public XmlNode getNode(int index) {
            // Returns null until RecordNodes has created MyNodes.
            XmlNode node = null;
            if (_myNodes != null) {
                    
                SQLObjectTable tbl = null;
                try {
                    node = _myNodes.getMyNode(index);

                } catch (Exception e) {

                    if (tbl != null) {

                        MemoryStream stream = tbl.Save();
                        stream.Seek(0, SeekOrigin.Begin);

                        var srdr = new StreamReader(stream);
                        LogManager.TransformMessage(MessageType.Error, string.Format("Input SqlObj: {0}", srdr.ReadToEnd()));

                    } else {
                        // Logs the hash node for the index that failed to load.
                        LogManager.TransformMessage(MessageType.Error, string.Format("Failed to load HashNode: {0}", _myNodes.getHashNode(index)));
                    }

                    ActionsIdentifier actionIdentifier = ActionsIdentifier.TransformData;
                    if (e is SqlException) {
                        actionIdentifier = ActionsIdentifier.DataProviderSelectData;
                    }
                    _state = States.Failed;
                    _connector.ExecuteImportElementFailed(actionIdentifier, _myChannel, e);
                    // The failure is always reported and rethrown, but the import element is ended
                    // only when the exception is an EXmlInshopDocumentReader that requests a
                    // break.
                    bool breakOnError = false;
                    if (e is EXmlInshopDocumentReader && (e as EXmlInshopDocumentReader).breakOnError) {
                        breakOnError = true;
                    }
                    if (breakOnError) {
                        _connector.ExecuteImportElementEnd(_myChannel, States.Failed);
                    }

                    throw;
                }
            }
            return node;
        }

        /// <summary>
        /// releasing list
        /// </summary>
        /// <param name="index"></param>
        public void releaseNode(int index) {
            // Lets MyNodes free the entry for this index; does nothing before RecordNodes has
            // created the nodes.
            if (_myNodes != null) {
                _myNodes.deleteMyNode(index);
            }
        }

        /// <summary>
        /// zaajisteni uvolneni instanci
        /// </summary>
        public void Release()
        {
            // Ends the import element with whatever state reading left, after MyNodes has released
            // its resources; skipped when Load produced no entity.
            if (_entityTransfer != null)
            {
                if (_myNodes != null)
                {
                    _myNodes.Release();
                }
                _connector.ExecuteImportElementEnd(_myChannel, _state);
            }
        }

        /// <summary>
        /// Save transformed XML document from MSX to file system (for debug purposes)
        /// </summary>
        private String saveXmlNodeToFile(MemoryStream stream, String dir, String namePrefix, String name, int index, String uniqueID)
        {
            // The path is built from the log service's current folder, the subfolder and the name.
            // For example, prefix "List-", name "PRODUCT", index 3 and ID "a" give
            // List-PRODUCT-3-a.xml, while index 0 and a null ID give List-PRODUCT.xml. An existing
            // file is overwritten, and any exception returns an empty string.
            try
            {
                if (namePrefix == null)
                    namePrefix = string.Empty;

                String nameFile = namePrefix + name;

                if (index != 0)
                    nameFile = nameFile + "-" + index;

                if (!String.IsNullOrEmpty(uniqueID))
                    nameFile = nameFile + "-" + uniqueID;

                nameFile = nameFile + ".xml";
                string fileToStoreIn = Path.Combine(
                    Path.Combine(_connector.Configuration.LogService.CurrentFolder, dir),
                    nameFile);

                String dirName = Path.GetDirectoryName(fileToStoreIn);

                if (!Directory.Exists(dirName))
                    Directory.CreateDirectory(dirName);

                byte[] buffer = new byte[256];
                // The stream is rewound before copying and left at its end afterwards, so readers
                // of the same stream must seek again.
                stream.Seek(0L, SeekOrigin.Begin);

                using (FileStream writeStream = new FileStream(fileToStoreIn, FileMode.Create))
                {
                    int offset = 0;
                    const int maxBuffer = 256;

                    // Read from stream MSX stream and write to the file stream
                    int n;
                    // Copies in 256-byte chunks and always writes from the start of the buffer,
                    // since offset stays 0.
                    while ((n = stream.Read(buffer, offset, maxBuffer)) > 0)
                    {
                        writeStream.Write(buffer, 0, n);
                    }
                }
                return fileToStoreIn;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private void createMyNodes(XmlNodeList nodeList, TransformElement transformElement)
        {
            // Hands MyNodes everything a per-row read needs: the shared provider and parameters,
            // the transformator and precompiled transform, the mode, the connector and a callback
            // to the subclass formatter.
            _myNodes = new MyNodes(nodeList);
            _myNodes.OnProgress += this._myNodes_OnProgress;
            _myNodes.SqlProvider = _sqlProvider;
            _myNodes.SqlParametrs = _sqlParametrs;
            _myNodes.DataTransformator = _connector.DataTransformator;
            _myNodes.PrecompiledTransform = _precompiledTranform;
            _myNodes.ModeDataRead = _modeDataRead;
            _myNodes.TransformElement = transformElement;
            _myNodes.DataConnector = _connector;
            _myNodes.getFormatedQuery = new MyNodes.d_getFormatedQuery(getFormatedQuery);

            String queryRow = transformElement.InputQuery.getQuery(_modeDataRead);
            if (string.IsNullOrEmpty(queryRow))
                queryRow = transformElement.InputQuery.Query;

            // The row query falls back to Query like the list query, but is formatted with Column
            // instead of the column table.
            _myNodes.SqlCommand = getFormatedQuery(queryRow, transformElement.InputQuery.Column);
        }

        private void _myNodes_OnProgress(object sender, ProgressEventArgs e)
        {
            // Passes MyNodes progress on with this reader as the sender.
            if (_onProgress != null)
            {
                _onProgress(this, e);
            }
        }

        private XmlNodeList getNodeListFromStream(MemoryStream stream)
        {
            // Rewinds first because the save above leaves the stream at its end.
            stream.Seek(0, SeekOrigin.Begin);
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(stream);
            // The records are the direct children of the transformed document's root element.
            return xmlDocument.DocumentElement.ChildNodes;
        }
    }

    /// <summary>
    /// XmlNodeList backed by a List, used as the empty fallback result of RecordNodes.
    /// </summary>
    public class MyXmlNodeList : XmlNodeList
    {
        private List<XmlNode> _list;

        public MyXmlNodeList()
        {
            _list = new List<XmlNode>();
        }

        public override int Count
        {
            get { return _list.Count; }
        }

        public override IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public override XmlNode Item(int index)
        {
            // Uses the List indexer, so an index outside the list throws
            // ArgumentOutOfRangeException.
            return _list[index];
        }

        /// <summary>
        /// Exposes the backing list itself; changes to it, or replacing it, change Count, Item and
        /// enumeration.
        /// </summary>
        public List<XmlNode> MyXmlList
        {
            get { return _list; }
            set { _list = value; }
        }
    }
}
