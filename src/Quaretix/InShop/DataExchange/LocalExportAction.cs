/*
 * Runs a local export section by section. Each child node of the exchange configuration becomes an
 * ObjectTable entry in the lazily built Table, and also an Export call on one shared Exporter
 * writing into OutputDir under the node's name. Progress is tracked through _Cursor, which is
 * advanced both by the exporter's OnInitAction handler and by skipped disabled sections. It
 * therefore stays the index of the current section's entry as long as the table and the loop walk
 * the same child nodes in the same order. The exporter's events are passed on through the base
 * action's Next and Progress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Exports every configured section from the local database into OutputDir\{section}.xml,
    /// one ObjectTable entry per section; the files are what UploadData packs and RemoteImport
    /// names. Picture infos of the exported objects are left in UserData.DBFileInfos.
    /// </summary>
    public class LocalExportAction : BaseExchangeAction
    {
        private BusinessCore _Core;
        private UserData _UserData;
        private ExchangeConfig _ExchCfg;
        private List<MainExchanger.ObjectTable> _Table;

        EnumExchangeDirect? _ForceDirection = null;
        public EnumExchangeDirect? ForceDirection
        {
            get { return _ForceDirection; }
            set { _ForceDirection = value; }
        }

        public LocalExportAction(BusinessCore core, UserData userData, ExchangeConfig exchCfg)
        {
            _Core = core;
            _UserData = userData;
            _ExchCfg = exchCfg;
        }

        public List<MainExchanger.ObjectTable> Table
        {
            get
            {
                if (_Table == null)
                    _Table = CreateObjectTable(_ExchCfg);
                return _Table;
            }
        }

        /// <summary>
        /// Each entry gets a new guid, used as _CurrentGuid while its section runs, and a
        /// Description and DescriptionID from the node's attributes, each defaulting to the node
        /// name.
        /// </summary>
        private List<MainExchanger.ObjectTable> CreateObjectTable(ExchangeConfig exchCfg)
        {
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

        protected override void Load()
        {
            if (_Table == null)
                _Table = CreateObjectTable(_ExchCfg);
            // The step count of the base action is the number of sections, disabled ones included.
            _Count = _Table.Count;
            base.Load();
        }

        protected override EnumFinishState ProcessAction()
        {
            // ForceDirection, when set, overrides the user's exchange direction for this run.
            if (_ForceDirection != null)
                _UserData.ExchangeDirect = (int)_ForceDirection;

            // A selected language id takes precedence over a language code; with neither, the core
            // keeps its active language.
            if (_UserData.IDSelectedLanguage > 0)
                _Core.ActiveLanguage = _Core.GetLanguage(_UserData.IDSelectedLanguage);
            else if (!string.IsNullOrEmpty(_UserData.LanguageCode))
                _Core.ActiveLanguage = _Core.GetLanguage(_UserData.LanguageCode);

            // One exporter serves all sections, so its PicturesInfos gathers the pictures of every
            // section. A changes-only export follows the user's emUpdate mode, with From as the
            // cut-off.
            Exporter exporter = new Exporter(_Core, _UserData);
            exporter.OnInitAction += new Exporter.InitAction(exporter_OnInitAction);
            exporter.OnExporting += new Exporter.Exporting(exporter_OnExporting);
            exporter.OnlyChanges = _UserData.ExchangeMode == EnumExchangeMode.emUpdate;
            exporter.From = _UserData.From;
            exporter.CreatePictureList = _UserData.WithPictures;

            Directory.CreateDirectory(_UserData.OutputDir);
            EnumFinishState fstate = EnumFinishState.finSuccess;
            _Cursor = -1;
            foreach (XmlNode node in _ExchCfg.Configuration)
            {
                if (Cancel) return EnumFinishState.finUserBreak;

                ExchConfig data = new ExchConfig(_ExchCfg.Configuration.OwnerDocument, node.Name);
                // A disabled section is not exported but still moves the cursor to its entry and
                // is reported as finIgnored, which keeps later entries aligned.
                if (data.IsDisabled)
                {
                    _Cursor++;
                    _CurrentGuid = _Table[_Cursor].guid;
                    RunFinishSubAction(EnumFinishState.finIgnored);
                    continue;
                }

                exporter.ActionName = node.Name;
                exporter.ExchConfig = data;
                // ExportFilesDisabled keeps this section's objects out of the picture list even
                // when pictures are wanted.
                exporter.AddToPictureListEnabled = !data.ExportFilesDisabled;
                exporter.DataFile = Path.Combine(_UserData.OutputDir, node.Name + ".xml");

                // The object type comes from the ISOBJECTTYPE attribute, or from the node name
                // when the attribute is missing.
                string objtype = (string)StaticFunctions.GetAttributeValue(node, "ISOBJECTTYPE", typeof(string), node.Name);
                EnumFinishState result = exporter.Export(objtype);
                RunFinishSubAction(result);
                // A cancelled export ends the whole run as a user break; any other non-success
                // result only lowers the final state to finWarnings, and the next section still
                // runs.
                if (result == EnumFinishState.CANCELLED) return EnumFinishState.finUserBreak;
                if (result != EnumFinishState.SUCCESS) fstate = EnumFinishState.finWarnings;
            }

            if (_UserData.WithPictures)
                _UserData.DBFileInfos = exporter.PicturesInfos;

            return fstate;
        }

        void exporter_OnInitAction(int maxprogress)
        {
            bool cancel;
            // Raised at the start of each Export, so the entry after the cursor belongs to the
            // section about to run. The previous state passed on is finExecution for the first
            // section and finSuccess afterwards. With sections A, B (disabled) and C: A moves the
            // cursor to 0 here, B moves it to 1 in the loop, and C moves it to 2 here.
            EnumFinishState prevState = _Cursor > -1 ? EnumFinishState.finSuccess : EnumFinishState.finExecution;
            Next(_Table[_Cursor + 1].ConfigName, maxprogress, out cancel, prevState);
            if (cancel) _Cancel = true;
        }

        void exporter_OnExporting(int position, out bool Cancel)
        {
            // Stores the 1-based position on the current entry before reporting progress, and
            // hands the base action's cancel answer back to the exporter.
            _Table[_Cursor].position = position;
            Progress(position, String.Empty, out Cancel);
        }

        protected override void Next(string ActionName, long Count, out bool Cancel, EnumFinishState PreviousState)
        {
            // Advances to the next entry and records its object count and guid before the base
            // action announces it.
            _Cursor++;
            _Table[_Cursor].MaxCount = Count;
            _CurrentGuid = _Table[_Cursor].guid;
            RunNext(ActionName, Count, out Cancel, PreviousState);
        }
    }
}
