/*
 * Runs a remote export as one sub-action per child node of the exchange configuration.
 * ProcessAction logs in and, in update mode, fetches the last successful export time. It then
 * sends an EXPORTDATA request for each enabled node and marks disabled nodes as skipped. Responses
 * arrive through the transporter event: the handler copies COUNT and POSITION into the matching
 * table entries and drives Next and Progress. Load must build the table before responses arrive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.DataExchange
{
    public class RemoteExportAction : BaseExchangeAction
    {
        /// <summary>
        /// ProcessAction resets this before each node's request; it is set once the first response
        /// with a known count starts that node's sub-action.
        /// </summary>
        private bool initRequest = false;
        EnumExchangeDirect? _ForceDirection = null;
        public EnumExchangeDirect? ForceDirection
        {
            get { return _ForceDirection; }
            set { _ForceDirection = value; }
        }
        private ExchangeConfig _ExchCfg;
        private DataTransporter _Transfer;
        private UserData _UserData;
        private List<MainExchanger.ObjectTable> _Table;
        public List<MainExchanger.ObjectTable> Table
        {
            get {
                // Built lazily; Load fills the same field, so both paths share one list.
                if (_Table == null)
                    _Table = CreateObjectTable(_ExchCfg);
                return _Table; 
            }
        }
        

        public RemoteExportAction(UserData userData, DataTransporter transfer, ExchangeConfig ExchCfg)
        {
            _UserData = userData;
            _Transfer = transfer;
            // The handler stays subscribed and ignores events while the action is not running.
            _Transfer.OnProcessingWWWRequest += new DataTransporter.ProcessingWWWRequest(_Transfer_OnProcessingWWWRequest);
            _ExchCfg = ExchCfg;
        }

        public void _Transfer_OnProcessingWWWRequest(XmlNode UserData)
        {
            if (_IsRunning)
            {
                if (UserData != null)
                {
                    foreach (XmlNode node in UserData.ChildNodes)
                    {
                        // Response child nodes are matched to entries by name, ignoring case, and
                        // only the first matching entry is updated.
                        for (int i = 0; i < _Table.Count; i++)
                            if (string.Compare(node.Name, _Table[i].ConfigName, true) == 0)
                            {
                                // A missing COUNT resets MaxCount to int.MinValue, which marks the
                                // count as unknown. A missing POSITION keeps the previous
                                // position.
                                _Table[i].MaxCount = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "COUNT", typeof(int), int.MinValue);
                                _Table[i].position = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "POSITION", typeof(int), _Table[i].position);
                                break;
                            }
                    }

                    if (!initRequest)
                    {
                        // The entry at Cursor + 1 starts its sub-action only after the server has
                        // reported a count for it.
                        if (_Table[Cursor + 1].MaxCount != int.MinValue)
                        {
                            initRequest = true;
                            EnumFinishState actionstate = EnumFinishState.efsNone;
                            // At -1 there is no earlier entry. Otherwise the earlier entry ends
                            // cleanly only if its position reached its count: 50 of 50 gives
                            // efsNext, while 48 of 50 gives efsError.
                            if (Cursor>-1)
                            {
                            if (_Table[Cursor].MaxCount == _Table[Cursor].position)
                                actionstate = EnumFinishState.efsNext;
                            else
                                actionstate = EnumFinishState.efsError;
                            }
                            Next(_Table[Cursor + 1].ConfigName, _Table[Cursor + 1].MaxCount, out _Cancel, actionstate);
                            Progress(_Table[Cursor].position, string.Empty, out _Cancel);
                        }
                    }
                    else
                        Progress(_Table[Cursor].position, string.Empty, out _Cancel);
                }
            }
        }

        protected override void Load()
        {
            if (_Table == null)
                _Table = CreateObjectTable(_ExchCfg);
            _Count = _Table.Count;
            base.Load();
        }

        private List<MainExchanger.ObjectTable> CreateObjectTable(ExchangeConfig exchCfg)
        {
            // Enumerating the configuration walks its child nodes and makes one entry per node.
            // Each entry gets a new Guid, and its descriptions default to the node name.
            List<MainExchanger.ObjectTable> names = new List<MainExchanger.ObjectTable>(exchCfg.Configuration.ChildNodes.Count);

            foreach (XmlNode node in exchCfg.Configuration)
            {
                MainExchanger.ObjectTable table = new MainExchanger.ObjectTable(node.Name);
                table.guid = Guid.NewGuid();
                table.Description = (string)StaticFunctions.GetAttributeValue(node, "Description", typeof(string), node.Name);
                table.DescriptionID = (string)StaticFunctions.GetAttributeValue(node, "DescriptionID", typeof(string), node.Name);
                names.Add(table);
            }
            return names;
        }

        protected override EnumFinishState ProcessAction()
        {
            // A forced direction overrides the user's setting and is left in the user data after
            // the run.
            if (_ForceDirection != null)
                _UserData.ExchangeDirect = (int)_ForceDirection;
            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.SHOPLOGIN, null);

            object Result = null;
            if (_UserData.ExchangeMode == EnumExchangeMode.emUpdate)
            {
                //Timestamp z Cliganta
                _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.GETLASTSUCCESSEXPORT, null, out Result);
                _UserData.From = Convert.ToDateTime(Result);
            }

            _Cursor = 0;
            Hashtable _props = new Hashtable();

            int i = 0;
            // Starting at -1 makes the handler's Cursor + 1 point at the first entry.
            _Cursor = -1;
            foreach (XmlNode node in _ExchCfg.Configuration)
            {
                if (Cancel) return EnumFinishState.efsUserInterapt;
                initRequest = false;
                _props.Clear();
                _props.Add("ISObjectType", (string)StaticFunctions.GetAttributeValue(node, "ISOBJECTTYPE", typeof(string), node.Name));
                _props.Add("ExportFilesDisabled", (bool)StaticFunctions.GetAttributeValue(node, "ExportFilesDisabled", typeof(bool), false));

                _props.Add("Config", node);

                bool disabled = (bool)StaticFunctions.GetAttributeValue(node, "IsDisabled", typeof(bool), false);

                if (!disabled)
                {
                    _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.EXPORTDATA, _props);

                    RunFinishSubAction(EnumFinishState.efsNext);
                }
                else
                {
                    // Disabled nodes send no request, so the cursor is advanced here and the
                    // entry's Guid is set before the skip is reported.
                    _Cursor++;
                    _CurrentGuid = _Table[_Cursor].guid;
                    RunFinishSubAction(EnumFinishState.efsSkipped);
                }
            }
            return EnumFinishState.efsNext;
        }
    }
}
