/*
 * Reads a protocol XML file into a tree view. Setting FileName clears the tree and reloads it at
 * once. The root's Version and Date attributes become the first two nodes, and AddNode then walks
 * the root's children recursively, choosing a caption by element name. Captions come from
 * LanguageManager through getText, and the built-in Czech text is used when no manager is set or
 * it has no string for the key.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Shows an exchange protocol (the PROTOCOL file of ProtocolWriter): its actions and their
    /// steps with counts, results, errors and notes.
    /// </summary>
    public class ExchangeProtocolControl : UserControl
    {
        private TreeView _tree;
        private string _FileName;

        public ExchangeProtocolControl()
        {
            _tree = new TreeView();
            _tree.Dock = DockStyle.Fill;
            Controls.Add(_tree);
        }

        public LanguageManager LanguageManager { get; set; }

        public string FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
                LoadProtocol();
            }
        }

        /// <summary>
        /// Looks the key up in the Exchanges section with an "ExchangeProtocol." prefix; a null or
        /// empty translation falls back to def, so the control also works with no LanguageManager
        /// at all.
        /// </summary>
        private string getText(string key, string def)
        {
            if (LanguageManager == null) return def;
            string result = LanguageManager.GetString("Exchanges", "ExchangeProtocol." + key);
            return string.IsNullOrEmpty(result) ? def : result;
        }

        private void LoadProtocol()
        {
            // BeginUpdate is matched in the finally block, so the early returns for an empty file
            // name or an unreadable file still end the update.
            _tree.BeginUpdate();
            try
            {
                _tree.Nodes.Clear();
                if (string.IsNullOrEmpty(_FileName)) return;
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.Load(_FileName);
                }
                catch (Exception e)
                {
                    // A file that cannot be loaded leaves a single node with the reason instead of
                    // throwing.
                    _tree.Nodes.Add(getText("ProtocolCannotBeLoaded", "Protokol nelze načíst: ") + e.Message);
                    return;
                }
                XmlElement root = doc.DocumentElement;
                _tree.Nodes.Add(getText("CaptionManagerVersion", "Verze Manageru") + ": " + root.GetAttribute("Version"));
                _tree.Nodes.Add(getText("captionStartTime", "Začátek") + ": " + root.GetAttribute("Date"));
                foreach (XmlNode node in root.ChildNodes)
                    AddNode(_tree.Nodes, node);
                _tree.ExpandAll();
            }
            finally
            {
                _tree.EndUpdate();
            }
        }

        private void AddNode(TreeNodeCollection parent, XmlNode node)
        {
            // Non-element nodes are skipped; only elements become tree nodes.
            if (!(node is XmlElement)) return;
            XmlElement element = (XmlElement)node;
            TreeNode treeNode;
            switch (element.Name)
            {
                case "ACTION":
                    // The localized title is looked up under ActionTitle. plus the upper-cased
                    // Name attribute, falling back to Name itself, and the start time follows in
                    // brackets.
                    treeNode = parent.Add(getText("ActionTitle." + element.GetAttribute("Name").ToUpper(), element.GetAttribute("Name")) + "  (" + element.GetAttribute("Start") + ")");
                    break;
                case "SUBACTION":
                    treeNode = parent.Add(getText("captionSection", "Sekce") + " " + element.GetAttribute("Name") + "  " + getText("actionCountTotal", "Celkem:") + " " + element.GetAttribute("MaxValue"));
                    break;
                case "ERROR":
                case "EXCEPTION":
                    // Errors and exceptions end the recursion: the node shows the Name attribute
                    // if there is one, and the Message child's text if there is one, else the
                    // whole inner text, in red. An EXCEPTION from ProtocolWriter carries Type
                    // rather than Name, so it shows as EXCEPTION: and its message, and nested
                    // inner exceptions get no nodes of their own.
                    treeNode = parent.Add(element.Name + ": " + (element.HasAttribute("Name") ? element.GetAttribute("Name") + " " : string.Empty) + (element["Message"] != null ? element["Message"].InnerText : element.InnerText));
                    treeNode.ForeColor = Color.Red;
                    return;
                default:
                    // A leaf element, or one starting with text such as RESULT or a NOTE, becomes
                    // one "name: text" line. DecodeName turns names escaped by
                    // XmlConvert.EncodeLocalName back, e.g. Items_x0020_done into Items done.
                    // Other elements, such as NOTES, become a captioned node with their children
                    // added below.
                    if (!element.HasChildNodes || element.FirstChild is XmlText)
                    {
                        parent.Add(XmlConvert.DecodeName(element.Name) + ": " + element.InnerText);
                        return;
                    }
                    treeNode = parent.Add(element.Name);
                    break;
            }
            foreach (XmlNode child in element.ChildNodes)
                AddNode(treeNode.Nodes, child);
        }
    }
}
