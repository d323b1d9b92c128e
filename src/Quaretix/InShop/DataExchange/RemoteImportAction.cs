/*
 * Runs a remote data import by sending one web request per configuration node and tracking each
 * node's progress in a table. Load and the Table property lazily build one entry per configuration
 * child, in configuration order, so a table index matches a node's position in ProcessAction's
 * loop. ProcessAction sends the requests, and the handler subscribed to the transporter copies
 * reported XML counts into the entries and reports progress. A final status request supplies the
 * error dataset that decides the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quaretix.InShop.DataTransfer;
using System.Xml;
using Quaretix.InShop.Misc.General;
using System.Data;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Akce, ktera importuje data do E-Shopu.
    /// </summary>
    internal class RemoteImportAction : BaseExchangeAction
    {
        private UserData _Data;
        private ExchangeConfig _ExchCfg;
        private DataTransporter _Transfer;
        /// <summary>
        /// One entry per configuration node, in configuration order; built on first use by Load or
        /// Table and then kept.
        /// </summary>
        private List<MainExchanger.ImportObjectTable> _Table;
        /// <summary>
        /// Status dataset from the final status request; null until ProcessAction reaches its end.
        /// </summary>
        private DataSet _Errors;
        /// <summary>
        /// Set once the handler has called Next for the current node, and reset before each node,
        /// so Next is called at most once between resets.
        /// </summary>
        private bool initRequest = false;

        #region Constructors

        /// <summary>
        /// Konstruktor pro import dat
        /// </summary>
        /// <param name="Transfer">Objekt pro prenos dat</param>
        /// <param name="data">Systemova data</param>
        /// <param name="exchCfg">Nactena konfigurace importu dat</param>
        public RemoteImportAction(DataTransporter Transfer, UserData data, ExchangeConfig exchCfg)
        {
            _Transfer = Transfer;
            _Data = data;
            _ExchCfg = exchCfg;

            // The handler stays subscribed for every request this transporter sends, and it
            // ignores calls while _IsRunning is false.
            _Transfer.OnProcessingWWWRequest += new DataTransporter.ProcessingWWWRequest(_Transfer_OnProcessingWWWRequest);
        }

        #endregion

        protected override void Load()
        {
            // Counts every configuration child, disabled ones included, because they are all
            // looped over in ProcessAction.
            _Count = (_ExchCfg.Configuration.ChildNodes.Count);
            // Built only once, so a later Load keeps the existing entries and their counters.
            if (_Table == null)
                _Table = CreateImportObjectTable(_ExchCfg);

            base.Load();
        }

        public List<MainExchanger.ImportObjectTable> Table
        {
            get
            {
                if (_Table == null)
                    _Table = CreateImportObjectTable(_ExchCfg);
                return _Table;
            }
        }

        /// <summary>
        /// Pomocna funkce, ktera slouzi k vytvoreni objektu, ktery obsahuje informace o akcich importu.
        /// </summary>
        /// <param name="exchCfg">Konfigurace Exchanger</param>
        /// <returns>List objektu</returns>
        List<MainExchanger.ImportObjectTable> CreateImportObjectTable(ExchangeConfig exchCfg)
        {
            List<MainExchanger.ImportObjectTable> imTableObjData = new List<MainExchanger.ImportObjectTable>(exchCfg.Configuration.ChildNodes.Count);

            foreach (XmlNode node in exchCfg.Configuration)
            {
                MainExchanger.ImportObjectTable itemData = new MainExchanger.ImportObjectTable(node.Name);
                // A missing Description attribute falls back to the node name.
                itemData.Description = (StaticFunctions.GetAttributeValue(node, "Description", typeof(string), node.Name)).ToString();
                imTableObjData.Add(itemData);
            }

            return imTableObjData;
        }

        public System.Data.DataSet Errors
        {
            get
            {
                return _Errors;
            }
        }
        protected override EnumFinishState ProcessAction()
        {
            string sobjType = "";

            Hashtable requestData = new Hashtable();
            bool isEnabled;
            foreach (XmlNode node in _ExchCfg.Configuration)
            {
                // Cancellation is checked only between nodes, never during a request that has
                // already been sent.
                if (Cancel) return EnumFinishState.Cancel;
                
                initRequest = false;

                // Holds the node's IsDisabled attribute, false when absent; only nodes whose value
                // is false get a request.
                isEnabled = (bool)(StaticFunctions.GetAttributeValue(node, "IsDisabled", typeof(bool), false));
                if (false == isEnabled)
                {
                    // The object type sent defaults to the node name when ISOBJECTTYPE is absent.
                    sobjType = (StaticFunctions.GetAttributeValue(node, "ISOBJECTTYPE", typeof(string), node.Name)).ToString();

                    // The same Hashtable is cleared and refilled for each node, so it describes
                    // only the current request; for a node named Products, DataFile becomes
                    // Products.xml.
                    requestData.Clear();
                    requestData.Add("ISObjectType", sobjType);
                    requestData.Add("ActionName", node.Name);
                    requestData.Add("DataFile", node.Name + ".xml");
                    requestData.Add("Config", node);

                    _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.IMPORTDATA, requestData);
                    // A cursor of -1 is treated as no current entry, so no finish state is
                    // reported; otherwise the current entry's last STATE value is passed on.
                    if (_Cursor > -1)
                        RunFinishSubAction((EnumFinishState)_Table[_Cursor].State);
                }
                else
                    _Cursor++;
            }

            // One status request after the loop fills ImportStatus for all nodes.
            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.GETIMPORTDTATUS, null);
            _Errors = _Transfer.ImportStatus;

            _Data.ResultData = _Errors;

            // Table index 1 of the status dataset is taken as the error table.
            _Data.ErrorTable = _Errors.Tables[1];

            // Zero error rows gives NoException; one or more rows gives WithException.
            if (_Errors.Tables[1].Rows.Count == 0)
                return EnumFinishState.NoException;
            else
                return EnumFinishState.WithException;
        }

        /// <summary>
        /// Copies reported counts into matching table entries and, on the first suitable report for
        /// a node, starts the next entry before reporting progress.
        /// </summary>
        public void _Transfer_OnProcessingWWWRequest(XmlNode UserData)
        {
            if (_IsRunning)
            {
                if (UserData != null)
                {
                    foreach (XmlNode child in UserData.ChildNodes)
                    {
                        // Names are compared case-insensitively, only the first matching entry is
                        // updated, and children with no match are ignored.
                        for (int j = 0; j < _Table.Count; j++)
                        {
                            if (String.Compare(child.Name, _Table[j].ConfigName, true) == 0)
                            {
                                // Each counter keeps its current value when its attribute is
                                // missing, so a partial report changes only the values it carries.
                                _Table[j].CountForInsert = (int)(StaticFunctions.GetAttributeValue(child, "INSERTCOUNT", typeof(int), _Table[j].CountForInsert));
                                _Table[j].CountForUpdate = (int)(StaticFunctions.GetAttributeValue(child, "UPDATECOUNT", typeof(int), _Table[j].CountForUpdate));
                                _Table[j].SuccessInserted = (int)(StaticFunctions.GetAttributeValue(child, "INSERTSUCCESS", typeof(int), _Table[j].SuccessInserted));
                                _Table[j].SuccessUpdate = (int)(StaticFunctions.GetAttributeValue(child, "UPDATESUCCESS", typeof(int), _Table[j].SuccessUpdate));
                                _Table[j].UnSuccessInserted = (int)(StaticFunctions.GetAttributeValue(child, "INSERTUNSUCCESS", typeof(int), _Table[j].UnSuccessInserted));
                                _Table[j].UnSuccessUpdate = (int)(StaticFunctions.GetAttributeValue(child, "UPDATEUNSUCCESS", typeof(int), _Table[j].UnSuccessUpdate));
                                _Table[j].Inserted = (int)(StaticFunctions.GetAttributeValue(child, "INSERTED", typeof(int), _Table[j].Inserted));
                                _Table[j].Updated = (int)(StaticFunctions.GetAttributeValue(child, "UPDATED", typeof(int), _Table[j].Updated));
                                // Unlike the counters, a report without MAXPROGRESS resets it to
                                // int.MinValue, which the check below treats as not started, and a
                                // missing STATE becomes 0.
                                _Table[j].MaxProgress = (int)(StaticFunctions.GetAttributeValue(child, "MAXPROGRESS", typeof(int), int.MinValue));
                                _Table[j].Position = (int)(StaticFunctions.GetAttributeValue(child, "POSITION", typeof(int), _Table[j].Position));
                                _Table[j].State = (int)(StaticFunctions.GetAttributeValue(child, "STATE", typeof(int), 0));

                                break;
                            }
                        }
                    }

                    // Runs only until Next has been called for the current node; later reports for
                    // the same node just update progress.
                    if (!initRequest)
                    {
                        // Cursor + 1 is the entry expected to start next, and it starts only after
                        // a report carrying its MAXPROGRESS.
                        if (_Table[Cursor + 1].MaxProgress != int.MinValue)
                        {
                            CurrentGuid = _Table[Cursor + 1].Guid;

                            // Finish state of the previous entry: the default when Cursor is -1,
                            // otherwise NoException only if both unsuccessful counts are 0; for
                            // example UnSuccessInserted 0 and UnSuccessUpdate 3 gives
                            // WithException.
                            EnumFinishState state = default(EnumFinishState);
                            if (Cursor > -1)
                                if (_Table[Cursor].UnSuccessInserted == 0 &&
                                    _Table[Cursor].UnSuccessUpdate == 0)
                                    state = EnumFinishState.NoException;
                                else
                                    state = EnumFinishState.WithException;

                            // Passes the next entry's name, its maximum progress and the previous
                            // entry's state; _Cancel is written by Next.
                            Next(_Table[Cursor + 1].ConfigName, _Table[Cursor + 1].MaxProgress, out _Cancel, state);
                            initRequest = true;
                        }
                    }

                    if(initRequest)
                        Progress((long)_Table[_Cursor].Position, String.Empty, out _Cancel);
                }
            }
        }
    }
}
