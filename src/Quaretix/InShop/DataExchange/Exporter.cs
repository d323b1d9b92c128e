/*
 * Exports one object type per call. Export resolves the type by name, and CreateReader picks a
 * reader of all objects or of changes since From, bound to ExchConfig when it has Bind set.
 * WriteRecord then turns each object into a record element. Records go to the data connector's XML
 * writer when the user's connector supplies one; otherwise they go into DataFile under a DATA root
 * whose Mode is derived from the settings. OnInitAction reports the count once per Export, and
 * OnExporting reports each processed position and can cancel; PicturesInfos keeps growing across
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.DataConnectors;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Writes the objects of one configured object type into an XML data file that the Importer
    /// reads back: a DATA root with the Mode attribute and one element per object, named after the
    /// configuration node, filled by the object's own ToXml.
    /// </summary>
    public partial class Exporter
    {
        public delegate void InitAction(int maxprogress);
        public delegate void Exporting(int position, out bool Cancel);

        public event InitAction OnInitAction;
        public event Exporting OnExporting;

        private BusinessCore _BusinessCore;
        private UserData _UserData;
        private List<PictureInfo> _PicturesInfos = new List<PictureInfo>();

        /// <summary>
        /// When the user data asks for encrypted exchange, the flag and key are set on the
        /// BusinessCore itself rather than kept in this class.
        /// </summary>
        public Exporter(BusinessCore inBusinessCore, UserData userData)
        {
            _BusinessCore = inBusinessCore;
            _UserData = userData;
            if (_UserData != null && _UserData.IsExchangeEncryption)
            {
                _BusinessCore.IsExchangeEncryption = true;
                _BusinessCore.ExchangeEncryptionKey = _UserData.ExchangeEncryptionKey;
            }
        }

        public string DataFile { get; set; }
        public string ActionName { get; set; }
        public ExchConfig ExchConfig { get; set; }
        /// <summary>Only objects changed since From are written (Mode "changes").</summary>
        public bool OnlyChanges { get; set; }
        public DateTime From { get; set; }
        public bool CreatePictureList { get; set; }
        public bool AddToPictureListEnabled { get; set; }

        public List<PictureInfo> PicturesInfos
        {
            get { return _PicturesInfos; }
        }

        private IObjectReader CreateReader(ISObjectType objType, List<DefaultProps> props)
        {
            // There are four reader variants: ChangeReader when OnlyChanges is set, AllItemsReader
            // otherwise, each given the ExchConfig only when it exists and has Bind set; props
            // from the type lookup are passed on unchanged.
            bool bind = ExchConfig != null && ExchConfig.Bind;
            if (OnlyChanges)
                return bind ? new ChangeReader(ExchConfig, _BusinessCore, From, objType.PrimaryKey, props)
                    : new ChangeReader(_BusinessCore, From, objType.PrimaryKey, props);
            return bind ? new AllItemsReader(objType.PrimaryKey, ExchConfig, _BusinessCore, props)
                : new AllItemsReader(objType.PrimaryKey, _BusinessCore, props);
        }

        /// <summary>
        /// The header is written before the object's data, both at level 1 of ExchConfig.RootItem,
        /// so ExchConfig must be set before any export. Picture infos with a non-empty path are
        /// gathered only when both CreatePictureList and AddToPictureListEnabled are set.
        /// </summary>
        private void WriteRecord(BaseBusinessObject bbo, XmlElement element)
        {
            // The record header (UniqueID, VersionID, Deleted) comes from the object's ISObject.
            if (bbo is ISObjectBase && !(bbo is ISObject))
                (bbo as ISObjectBase).ISObject.ToXml(element, ExchConfig.RootItem, 1, true);
            bbo.ToXml(element, ExchConfig.RootItem, 1);
            if (CreatePictureList && AddToPictureListEnabled)
            {
                PictureInfo[] pInfos = bbo.GetPictureInfos();
                if (pInfos != null)
                    foreach (PictureInfo pInfo in pInfos)
                        if (!string.IsNullOrEmpty(pInfo.Path)) _PicturesInfos.Add(pInfo);
            }
        }

        /// <summary>
        /// The records go to the data connector's writer (an SQL database) instead of a file.
        /// </summary>
        private EnumFinishState ExportToConnector(IXmlInshopDocumentWriter writer, IObjectReader reader, int count, string recordName, string mode, bool appliedFilter, string objectTypeConfig)
        {
            EnumFinishState result = EnumFinishState.SUCCESS;
            // The mode string is turned back into flags for the connector: "bind_changes" gives
            // changes and bind both true, and "all" gives neither. appliedFilter is whether the
            // type lookup returned default props.
            writer.StartWriteWithMode(mode.Contains("changes"), mode.StartsWith("bind"), appliedFilter, objectTypeConfig, ExchConfig);
            bool cancel = false;
            // The loop stops after the position at which a handler cancels. The root is still
            // closed and saved, and CANCELLED then takes precedence over WITHERRORS.
            for (int i = 0; i < count && !cancel; i++)
            {
                BaseBusinessObject bbo = reader.GetObject(i);
                if (bbo != null)
                {
                    XmlElement element = writer.CreateElement(recordName);
                    WriteRecord(bbo, element);
                    // A record the connector refuses marks the result WITHERRORS, but the export
                    // goes on.
                    if (!writer.InsertElement(element)) result = EnumFinishState.WITHERRORS;
                }
                // Each position is released and reported even when the reader has no object there,
                // so progress reaches count.
                reader.ClearItemFromMemory(i);
                if (OnExporting != null) OnExporting(i + 1, out cancel);
            }
            writer.CloseRootElement();
            writer.Save();
            return cancel ? EnumFinishState.CANCELLED : result;
        }

        /// <summary>
        /// Exports the objects of the object type named by ConfigName into DataFile. Returns
        /// CANCELLED when a handler cancels, WITHERRORS when some objects could not be written.
        /// </summary>
        public EnumFinishState Export(string ConfigName)
        {
            List<DefaultProps> props;
            // Looks the object type up by configuration name, together with the default props that
            // CreateReader and the connector's appliedFilter use.
            ISObjectType objType = StaticFuncs.GetIsObjectType(_BusinessCore, ConfigName, out props);
            if (objType == null) throw new EISObjectTypeNotExists(ConfigName);

            IObjectReader reader = CreateReader(objType, props);
            int count = reader.Count;
            if (OnInitAction != null) OnInitAction(count);

            // Mode is "changes" for a changes-only export or a user in Fixed exchange mode, else
            // "all". A bound configuration prefixes it: Fixed mode with Bind set gives
            // "bind_changes", and a full export with Bind gives "bind".
            string mode = OnlyChanges || (_UserData != null && _UserData.ExchangeMode == EnumExchangeMode.Fixed) ? "changes" : "all";
            if (ExchConfig != null && ExchConfig.Bind) mode = "bind" + (mode == "changes" ? "_changes" : string.Empty);

            // Records are named after the upper-cased action name, or the config name when no
            // action name is set; a section products gives PRODUCTS elements.
            string recordName = (ActionName ?? ConfigName).ToUpper();
            IXmlInshopDocumentWriter connectorWriter = null;
            // A data connector that supplies an XML writer takes the records instead of the file,
            // and DataFile is then not touched.
            if (_UserData != null && _UserData.DataConnector is IContinuousDataAccessProvider)
                connectorWriter = (_UserData.DataConnector as IContinuousDataAccessProvider).GetXmlWriter();
            if (connectorWriter != null)
                return ExportToConnector(connectorWriter, reader, count, recordName, mode, props != null, ConfigName.ToUpper());

            string dir = Path.GetDirectoryName(DataFile);
            // The target folder is created when missing; a bare file name has no folder part and
            // is written relative to the current directory.
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);

            EnumFinishState result = EnumFinishState.SUCCESS;
            using (XmlTextWriter writer = new XmlTextWriter(DataFile, Encoding.UTF8))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("DATA");
                writer.WriteAttributeString("Mode", mode);
                // Records are built in a scratch XmlDocument and written raw, one per line with a
                // two-space indent, so the file grows object by object rather than being built as
                // one document.
                writer.WriteRaw("\r\n");
                XmlDocument doc = new XmlDocument();
                bool cancel = false;
                for (int i = 0; i < count; i++)
                {
                    BaseBusinessObject bbo = reader.GetObject(i);
                    if (bbo != null)
                    {
                        try
                        {
                            XmlElement element = doc.CreateElement(recordName);
                            WriteRecord(bbo, element);
                            writer.WriteRaw("  " + element.OuterXml + "\r\n");
                            if (CreatePictureList && AddToPictureListEnabled)
                            {
                                PictureInfo[] pInfos = bbo.GetPictureInfos();
                                if (pInfos != null)
                                    foreach (PictureInfo pInfo in pInfos)
                                        if (!string.IsNullOrEmpty(pInfo.Path)) _PicturesInfos.Add(pInfo);
                            }
                        }
                        catch (Exception e)
                        {
                            // A failing object is logged when a logger exists and turns the result
                            // into WITHERRORS; the remaining objects are still exported.
                            result = EnumFinishState.WITHERRORS;
                            if (_BusinessCore.Logger != null)
                                _BusinessCore.Logger.LogError("Export " + ConfigName + " failed for item " + i.ToString(), e);
                        }
                    }
                    reader.ClearItemFromMemory(i);
                    if (OnExporting != null) OnExporting(i + 1, out cancel);
                    // Cancel is checked after the position is reported, so the record at that
                    // position is already in the file. Breaking out still closes DATA below,
                    // leaving a well-formed file with the records written so far.
                    if (cancel)
                    {
                        result = EnumFinishState.CANCELLED;
                        break;
                    }
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return result;
        }
    }
}
