/*
 * Keeps an array of XML hash nodes, each naming an item by a UniqueID or ExternalUniqueID
 * attribute, and turns each into a transformed XML node built from SQL data only when getMyNode
 * asks for its index. With item subqueries, each item is fetched by its own queries bound to an
 * @ExternalUniqueID parameter. Without them, rows are read one at a time from one shared
 * SqlDataReader and matched to hash nodes in order by UniqueID, and hash nodes the reader passes
 * over are marked NotFound. A HashItem state per index drives getMyNode and deleteMyNode, and
 * every load writes its source and transformed XML under the log service's current folder.
 * SqlProvider, SqlParametrs, SqlCommand, DataTransformator, PrecompiledTransform, TransformElement
 * and DataConnector must be set before the first getMyNode, and Release hands the reader back
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Data.SqlClient;
using System.IO;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer.SQLObjects;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Log;
using Quaretix.InShop.DataConnectors;

namespace Quaretix.InShop.DataConnectors.SQLDataAccessProvider
{
    /// <summary>
    /// The three arrays below are parallel: index i in each refers to the same hash node from the
    /// constructor's list.
    /// </summary>
    public class MyNodes
    {
        /// <summary>
        /// Casts each element lazily as it is enumerated, so an element that is not a T throws
        /// InvalidCastException only when it is reached.
        /// </summary>
        public static IEnumerable<T> Shim<T>(IEnumerable enumerable)
        {
            foreach (var item in enumerable)
            {
                yield return (T)item;
            }
        }

        /// <summary>
        /// Indexovano tak jak jsou v hashi
        /// </summary>
        private XmlNode[] _nodeArrayHash;
        /// <summary>
        /// Indexovano tak jak v hashi
        /// </summary>
        private XmlNode[] _nodeArrayOutput;
        /// <summary>
        /// Indexovano tak jak jsou v hashi
        /// </summary>
        private HashItem[] _hashItemLoadStates;

        /// <summary>
        /// Index of the hash node most recently matched to a row in reader mode;
        /// TestAndSetUniqueIDs scans for the next match from the index after it. Starts at -1 so
        /// the first scan begins at 0.
        /// </summary>
        private int _lastLoadedItem;

        private SQLDataProvider _sqlProvider;
        /// <summary>
        /// The array and the list always hold the same base parameters; the list exists so
        /// getParametersForOneItem can add one parameter for a moment without changing the array.
        /// </summary>
        private SqlParameter[] _sqlParametrs;
        private List<SqlParameter> _sqlListParametrs;
        private string _command;
        /// <summary>
        /// Shared across every getMyNode call and passed by ref to the provider, so each read
        /// continues from the row after the previous one; it stays null until the first read.
        /// </summary>
        private SqlDataReader _sqlReader;

        private DataTransformator _transformator;
        private PrecompiledDataTransformElement _precompiledTranform;

        private Mode _modeDataRead;
        private TransformElement _myTransformElement;

        public event ProgressEventHandler OnProgress;

        /// <summary>
        /// Called with a subquery's text and the input query's column; it must be set before items
        /// are loaded with subqueries, or the call throws NullReferenceException.
        /// </summary>
        public delegate string d_getFormatedQuery(string Query, string Column);
        public d_getFormatedQuery getFormatedQuery { get; set; }

        /// <summary>
        /// Stavy jak byly natazeny data z Hash schematu
        /// </summary>
        public enum HashItem : int 
        {
            /// <summary>
            /// A node moves from NotLoaded to Loaded or NotFound in getMyNode or
            /// TestAndSetUniqueIDs, and from any of those three to its matching Released state in
            /// deleteMyNode; every other transition ends in Error.
            /// </summary>
            NotLoaded = 0,
            Loaded = 1,
            LoadedAndReleased = 2,
            NotFound = 3,
            NotFoundAndReleased = 4,
            NotLoadedAndReleased = 5,
            Error = 6,
        };

        public SQLDataProvider SqlProvider
        {
            get { return _sqlProvider; }
            set { _sqlProvider = value; }
        }

        /// <summary>
        /// Assigning null throws NullReferenceException when the copy loop reads Length.
        /// </summary>
        public SqlParameter[] SqlParametrs
        {
            get { return _sqlParametrs; }
            set
            {
                _sqlParametrs = value;
                _sqlListParametrs = new List<SqlParameter>();
                for (int i = 0; i < _sqlParametrs.Length; i++)
                {
                    _sqlListParametrs.Add(_sqlParametrs[i]);
                }
            }
        }

        public string SqlCommand
        {
            get { return _command; }
            set { _command = value; }
        }

        public DataTransformator DataTransformator
        {
            set { _transformator = value; }
            get { return _transformator; }
        }

        public PrecompiledDataTransformElement PrecompiledTransform
        {
            set { _precompiledTranform = value; }
            get { return _precompiledTranform; }
        }

        public Mode ModeDataRead
        {
            set { _modeDataRead = value; }
            get { return _modeDataRead; }
        }

        public TransformElement TransformElement
        {
            set { _myTransformElement = value; }
            get { return _myTransformElement; }
        }

        public SqlDataConnector DataConnector { get; set; }

        private int _loadedCount = 0;
        private int _releasedCount = 0;
        private int _notFoundCount = 0;
        private int _cursor = 0;

        /// <summary>
        /// Every state starts at NotLoaded and every output at null, so the first getMyNode for any
        /// index goes down the loading path.
        /// </summary>
        public MyNodes(XmlNodeList nodeList)
        {
            _nodeArrayHash = Shim<XmlNode>(nodeList).ToArray();
            _nodeArrayOutput = new XmlNode[_nodeArrayHash.Length];
            _hashItemLoadStates = new HashItem[_nodeArrayHash.Length];
            _lastLoadedItem = -1;
            for (int i = 0; i<_hashItemLoadStates.Length;i++)
            {
                _hashItemLoadStates[i]= HashItem.NotLoaded;
                _nodeArrayOutput[i] = null;

            }
            _sqlReader = null;
        }
        
        public string getHashNode(int index)
        {
           return getHashNode(_nodeArrayHash[index]);
        }
        /// <summary>
        /// Returns an empty string for a null node, which is what a deleted index holds, so
        /// messages can be logged after deleteMyNode.
        /// </summary>
        public static string getHashNode(XmlNode node)
        {
            if (node != null) return node.OuterXml;
            return string.Empty;
        }

        /// <summary>
        /// Releases one index: it records the released form of its current state and drops both
        /// nodes so they can be collected. Releasing an index that is already released or in Error
        /// sets it to Error and logs an error.
        /// </summary>
        public void deleteMyNode(int index)
        {
            switch (_hashItemLoadStates[index])
            {
                case HashItem.Loaded :
                    _hashItemLoadStates[index] = HashItem.LoadedAndReleased;
                    _releasedCount++;
                    break;
                case HashItem.NotFound :
                    _hashItemLoadStates[index] = HashItem.NotFoundAndReleased;
                    break;
                case HashItem.NotLoaded:
                    _hashItemLoadStates[index] = HashItem.NotLoadedAndReleased;
                    break;
                default:
                    _hashItemLoadStates[index] = HashItem.Error;
                    LogManager.TransformMessage(MessageType.Error, "Nelze uvolnovat Item, který nebyl načten!, aktualni stav: " + _hashItemLoadStates[index].ToString());
                    break;
            }
            _nodeArrayOutput[index] = null;
            _nodeArrayHash[index] = null;
        }
 

        /// <summary>
        /// Loops until the state at index is no longer NotLoaded, then returns the node for that
        /// state. A break inside the NotLoaded case leaves only the switch, so the loop runs again,
        /// either to read the state just set or, in reader mode, to fetch the next row.
        /// </summary>
        public XmlNode getMyNode(int index)
        {
            XmlNode xmlNode = null;
            bool preload = false;
            int cntr = 0;
            do
            {
                preload = false;
                switch (_hashItemLoadStates[index])
                {
                    case HashItem.NotLoaded:
                        preload = true; // loop to get object in next iteration

                        bool cancel;
                        // cntr counts loading passes in this call only. On passes 50, 100 and so
                        // on the progress handler runs, and if it cancels, null is returned before
                        // the next row is read.
                        if (cntr % 50 == 0 && cntr > 0)
                        {
                            cancel = false;
                            RaisePreloadingProgress(out cancel);
                            if (cancel) 
                            {
                                return null; // stop connector execution
                            }
                        }
                        cntr++;

                        SQLObjectTable sqlObj = null;
                        // With subqueries the item is looked up by its ExternalUniqueID. Without
                        // them, UniqueID is the key TestAndSetUniqueIDs compares with the
                        // transformed row.
                        string by = (_myTransformElement.InputQuery.HasItemSubqueries ? "ExternalUniqueID" : "UniqueID");
                        XmlNode hashNode = _nodeArrayHash[index];
                        XmlAttribute hashNodeUID = hashNode.Attributes[by];
                        if (hashNodeUID == null)
                        {
                            LogManager.TransformMessage(MessageType.Error, string.Format("Neexistující atribut UniqueID/ExternalUniqueID: {0}", getHashNode(index)));
                            _hashItemLoadStates[index] = HashItem.NotFound;
                        }
                        else
                        {
                            if(_myTransformElement.InputQuery.HasItemSubqueries)
                            {
                                // Built once per item, so every subquery for this item gets the
                                // same parameters, including @ExternalUniqueID.
                                SqlParameter[] parameters = getParametersForOneItem(hashNodeUID.InnerText);
                                foreach(TransformElementInputSubquery subquery in _myTransformElement.InputQuery.ItemSubqueries)
                                {
                                    // Uses the query for the current ModeDataRead and falls back
                                    // to the general Query; a subquery with neither is skipped.
                                    string subSqlCommand = subquery.getQuery(ModeDataRead);
                                    if (string.IsNullOrEmpty(subSqlCommand))
                                    {
                                        subSqlCommand = subquery.Query;
                                    }
                                    if (!string.IsNullOrEmpty(subSqlCommand))
                                    {
                                        string formatedQuery;
                                        formatedQuery = getFormatedQuery(subSqlCommand, _myTransformElement.InputQuery.Column);
                                        // The same sqlObj reference is passed by ref to every
                                        // subquery call.
                                        _sqlProvider.CreateItemRowsObjTable(formatedQuery, parameters, subquery.Name, subquery.Type, ref sqlObj);
                                    }
                                }

                            }
                            else
                            {
                                if (_sqlReader == null) // very first opening
                                {
                                    ReportStatus("opening data");
                                }
                                // Reads the next single row from the shared reader. A result with
                                // no columns and no rows, while the command is not empty, marks
                                // this index NotFound.
                                sqlObj = _sqlProvider.CreateObjTableOverOneRow(_command, _sqlParametrs, ref _sqlReader);
                                if (sqlObj.Columns.Count == 0 && sqlObj.Rows.Count == 0 && !string.IsNullOrEmpty(_command))
                                {
                                    _hashItemLoadStates[index] = HashItem.NotFound;
                                    break;
                                }
                                // Counts rows read in reader mode; RaisePreloadingProgress reports
                                // it as the current position, so in subquery mode the reported
                                // position stays 0.
                                _cursor++;
                            }

                            //                                            save SourceFile
                            XmlNode sourceObject = DataTransformator.StreamToXmlNodeAndDispose(sqlObj.Save());

                            // In reader mode the item's UniqueID is known only after the
                            // transform, so the source file is saved first with the marker LAST
                            // and renamed further on.
                            string itemHash = "LAST";
                            if (_myTransformElement.InputQuery.HasItemSubqueries) itemHash = hashNodeUID.InnerText;
                            string nameSourceFile = string.Empty;
                            // The name is TransformElement.SourceDataFile + "-" + itemHash +
                            // ".xml" under SourceFiles. Any exception gives back an empty string,
                            // which makes the later File.Exists check false and skips the rename.
                            nameSourceFile = saveXmlNodeToFile(
                                sourceObject,
                                "SourceFiles",
                                "",
                                TransformElement.SourceDataFile,
                                itemHash);

                            XmlNode transDbNode = null;
                            List<System.IO.MemoryStream> transResultStream =
                                _transformator.TransformElement(true, _precompiledTranform, sourceObject as XmlElement);

                            // No transform output: with subqueries the item becomes NotFound. In
                            // reader mode the state stays NotLoaded, so the loop moves on to the
                            // next row.
                            if (transResultStream.Count == 0)
                            {
                                if (_myTransformElement.InputQuery.HasItemSubqueries)
                                {
                                    _hashItemLoadStates[index] = HashItem.NotFound;
                                }
                                break;
                            }
                            try
                            {
                                transDbNode = DataTransformator.StreamToXmlNodeAndDispose(transResultStream[0]);
                                transResultStream.Clear();
                                // A root element named empty is only logged as info; it is still
                                // saved and matched like any other node.
                                if (transDbNode.Name == "empty")
                                {
                                    LogManager.TransformMessage(MessageType.Info, "Transformace uzlu nevrací xml uzel: " + transDbNode.InnerXml);  
                                }
                            }
                            catch (Exception)
                            {
                                LogManager.TransformMessage(MessageType.Error, "Transformace uzlu nevrací xml uzel.");
                                throw;
                            }
                            // Not wrapped in try, unlike the source save, so a failure writing the
                            // transformed file propagates out of getMyNode.
                            string file = saveXmlInshopNodeToFile(
                                transDbNode,
                                "TargetFiles",
                                "Transformed-");

                            if (_myTransformElement.InputQuery.HasItemSubqueries)
                            {
                                _hashItemLoadStates[index] = HashItem.Loaded;
                                _nodeArrayOutput[index] = transDbNode;
                            }
                            else
                            {
                                string uniqueID = getUniqueID(transDbNode);

                                //change Source file name to UniqueId
                                if (System.IO.File.Exists(nameSourceFile) && !string.IsNullOrEmpty(uniqueID))
                                {
                                    // For example, ...\SourceFiles\Src-LAST.xml becomes
                                    // Src-42.xml; if that exists, Src-42#1.xml, then Src-42#2.xml,
                                    // and so on. cnt above 1 means at least one name clashed,
                                    // which is logged as a duplicate item.
                                    string newNameSourceFile = nameSourceFile.Replace("-LAST.", "-" + uniqueID + ".");
                                    string unique = newNameSourceFile;

                                    int cnt = 1;


                                    string filename = System.IO.Path.GetFileNameWithoutExtension(newNameSourceFile);
                                    string extension = System.IO.Path.GetExtension(newNameSourceFile);
                                    string path = System.IO.Path.GetDirectoryName(newNameSourceFile);

                                    while (System.IO.File.Exists(unique))
                                    {
                                        unique = filename + "#" + cnt + extension;
                                        unique = System.IO.Path.Combine(path, unique);
                                        cnt += 1;
                                    }
                                    if (cnt > 1) LogManager.DataProviderMessage(MessageType.Warning,
                                        string.Format("Položka {0} je ve zdroji duplicitně.", uniqueID));

                                    System.IO.File.Move(nameSourceFile, unique);
                                }

                                // Reader mode can return rows that belong to later hash nodes;
                                // this matches the row to its hash node and may mark the ones in
                                // between NotFound.
                                TestAndSetUniqueIDs(index, hashNodeUID.Value, transDbNode);
                            }
                        }
                        
                        break;
                    // Returns the original hash node from _nodeArrayHash, which is null only after
                    // deleteMyNode.
                    case HashItem.NotFound:// if not Found then null is returned
                        xmlNode = _nodeArrayHash[index];
                        break;
                    case HashItem.Loaded:
                        xmlNode = _nodeArrayOutput[index];
                        break;
                    // Released and Error states give null and stop the loop.
                    case HashItem.LoadedAndReleased:
                    case HashItem.NotFoundAndReleased:
                    case HashItem.NotLoadedAndReleased:
                        xmlNode = null;
                        break;
                    case HashItem.Error: xmlNode = null;
                        break;
                }
            } while (preload);
            return xmlNode;
        }

        /// <summary>
        /// Reports _cursor against the number of hash nodes; a handler that sets Cancel on the
        /// event args makes getMyNode return null.
        /// </summary>
        private void RaisePreloadingProgress(out bool cancel)
        {
            cancel = false;
            if (OnProgress != null)
            {
                var evt = new ProgressEventArgs(_cursor, _hashItemLoadStates.Length, "MSX: preloading");
                OnProgress(this, evt);
                cancel = evt.Cancel; 
            }
        }

        /// <summary>
        /// Sends -1 and 0 as position and total, with the status text prefixed by MSX.
        /// </summary>
        private void ReportStatus(string status)
        {
            if (OnProgress != null)
            {
                var evt = new ProgressEventArgs(-1, 0, "MSX: " + status);
                OnProgress(this, evt);
            }
        }


        private SqlParameter[] getParametersForOneItem(string hashUniqueID)
        {
            SqlParameter uniqueID = new SqlParameter("@ExternalUniqueID", hashUniqueID);
            _sqlListParametrs.Add(uniqueID);
            SqlParameter[] newParms = _sqlListParametrs.ToArray();
            _sqlListParametrs.Remove(uniqueID);
            return newParms;
        }

        /// <summary>
        /// Reads the UniqueID attribute by XPath and trims it; a node without the attribute gives
        /// an empty string, which then appears in file names as Name-.xml.
        /// </summary>
        private static string getUniqueID(XmlNode node)
        {
            string boundValue = string.Empty;
            XmlNode attrs = node.SelectSingleNode("@UniqueID");
            if (attrs != null) boundValue = attrs.InnerText.Trim();
            return boundValue;
        }

        private string saveXmlNodeToFile(MemoryStream stream, string dir, string namePrefix, string name, int index, string uniqueID)
        {
            try
            {
                if (namePrefix == null) namePrefix = string.Empty;
                string fname = namePrefix + name + "-" + index.ToString() + "-" + uniqueID + ".xml";
                string fullname = Path.Combine(Path.Combine(this.DataConnector.Configuration.LogService.CurrentFolder, dir), fname);
                string fnamePath = Path.GetDirectoryName(fullname);
                if (!Directory.Exists(fnamePath)) Directory.CreateDirectory(fnamePath);
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(stream);
                xdoc.Save(fullname);
                return fullname;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Deletes any existing file of the same name first, so a repeated ID overwrites the file.
        /// On any exception it returns an empty string and does not throw.
        /// </summary>
        private string saveXmlNodeToFile(XmlNode node, string dir, string namePrefix, string name, string uniqueID)
        {
            try
            {
                if (namePrefix == null) namePrefix = string.Empty;
                string fname = namePrefix + name + "-" + uniqueID + ".xml";
                string fullname = Path.Combine(Path.Combine(this.DataConnector.Configuration.LogService.CurrentFolder, dir), fname);
                string fnamePath = Path.GetDirectoryName(fullname);
                if (!Directory.Exists(fnamePath)) Directory.CreateDirectory(fnamePath);

                if (File.Exists(fullname)) File.Delete(fullname);
                using (var file = new StreamWriter(fullname, false))
					file.Write(node.OuterXml);
                return fullname;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes to TargetFiles/ + prefix + element name + "-" + UniqueID + ".xml", overwriting
        /// earlier output with the same element name and ID.
        /// </summary>
        private string saveXmlInshopNodeToFile(XmlNode node, string dir, string namePrefix)
        {
            if (namePrefix == null) namePrefix = string.Empty;
            string elementName = node.Name;
            string uniqueID = getUniqueID(node);
            string fname = namePrefix + elementName + "-" + uniqueID + ".xml";
            string fullname = Path.Combine(Path.Combine(this.DataConnector.Configuration.LogService.CurrentFolder, dir), fname);
            string fnamePath = Path.GetDirectoryName(fullname);
            if (!Directory.Exists(fnamePath)) Directory.CreateDirectory(fnamePath);
            if (File.Exists(fullname)) File.Delete(fullname);

            using (var file = new StreamWriter(fullname, false))
                file.Write(node.OuterXml);

            return fullname;
        }

        /// <summary>
        /// Compares the row's UniqueID with the requested hash ID. A row without UniqueID is only
        /// logged, which leaves the index NotLoaded so another row is read.
        /// </summary>
        public void TestAndSetUniqueIDs(int indexHashID, string hashID, XmlNode transDbNode)
        {
            XmlAttribute uniqueIDatr = transDbNode.Attributes["UniqueID"];
            if (uniqueIDatr == null)
            {
                LogManager.TransformMessage(MessageType.Info, string.Format("Neexistující atribut UniqueID: {0}", getHashNode(transDbNode)));
            }
            else
            {
                // Exact, case-sensitive match: the requested index becomes Loaded and
                // _lastLoadedItem moves forward by one, which assumes the requested index directly
                // follows the previous match.
                if (String.Compare(hashID, uniqueIDatr.Value) == 0)
                {
                    _hashItemLoadStates[indexHashID] = HashItem.Loaded;
                    _nodeArrayOutput[indexHashID] = transDbNode;
                    _lastLoadedItem++;
                    _loadedCount++;
                }
                else
                {
                    // Example: hash IDs A, B, C, the previous match at index 0, and a request for
                    // index 1 while the row read is C. The scan sees B at 1 with no match and C at
                    // 2, so index 2 becomes Loaded, index 1 becomes NotFound, and the next loop
                    // pass returns hash node B.
                    for (int index = _lastLoadedItem + 1; index < _hashItemLoadStates.Length; index++)
                    {
                        XmlNode nextNode = _nodeArrayHash[index];
                        if (nextNode == null)
                        {
                            LogManager.TransformMessage(MessageType.Warning,
                                string.Format("Hash node je null na indexu {0}, hledany index {1}, hledany UniqueID={2}",
                                              index, indexHashID, uniqueIDatr.Value));
                        }
                        else
                        {
                            XmlAttribute nextNodeUID = nextNode.Attributes["UniqueID"];
                            if (nextNodeUID == null)
                            {
                                LogManager.TransformMessage(MessageType.Info, string.Format("Neexistující atribut UniqueID: {0}", getHashNode(index)));
                                _hashItemLoadStates[index] = HashItem.NotFound;
                            }
                            else if (String.Compare(uniqueIDatr.Value, nextNodeUID.Value) == 0)
                            {
                                _hashItemLoadStates[index] = HashItem.Loaded;
                                _nodeArrayOutput[index] = transDbNode;
                                _lastLoadedItem = index;
                                _loadedCount++;

                                // If the match lies before indexHashID this marks nothing, and the
                                // requested index stays NotLoaded.
                                for (int notFoundIndex = indexHashID; notFoundIndex < index; notFoundIndex++)
                                {
                                    _hashItemLoadStates[notFoundIndex] = HashItem.NotFound;
                                }
                                return;
                            }
                        }
                    }
                    _notFoundCount++;
                }
            }
        }

        /// <summary>
        /// Passes the shared reader to the provider; it is still null if no row was ever read in
        /// reader mode.
        /// </summary>
        public void Release()
        {
            _sqlProvider.ReleaseReader(_sqlReader);
        }
    }
}
