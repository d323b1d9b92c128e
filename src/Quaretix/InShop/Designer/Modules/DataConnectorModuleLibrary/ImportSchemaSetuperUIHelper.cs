/*
 * Lets the user mark entities of an import schema XML file as not allowed to insert new items.
 * FillDropDownTreeView loads the file, keeps the parsed document, and adds one node per direct
 * child element of the root, each with the choices empty and "insertdisabled". SaveSchema writes
 * each node's choice back onto its element as the LocalImportType attribute and overwrites the
 * file at the same path. Both the document and the tree are keyed by path, so SaveSchema only acts
 * on a path whose file was loaded by an earlier fill.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// Shows the entities of an import schema file in a DropDownTreeView and lets the user choose
    /// for each whether the import may insert new items (attribute LocalImportType, which the
    /// local import honours); SaveSchema writes the choices back into the file.
    /// </summary>
    public class ImportSchemaSetuperUIHelper
    {
        private const string LocalImportTypeAttribute = "LocalImportType";
        private const string InsertDisabled = "insertdisabled";

        private LanguageManager languageManager;
        private DataConnectorManager connectorManager;
        /// <summary>
        /// Parsed documents by file path; a path whose file is missing has no entry, which makes
        /// SaveSchema skip it.
        /// </summary>
        private Dictionary<string, XmlDocument> schemas = new Dictionary<string, XmlDocument>();
        private Dictionary<string, DropDownTreeView> trees = new Dictionary<string, DropDownTreeView>();

        public ImportSchemaSetuperUIHelper(LanguageManager languageManager, DataConnectorManager connectorManager)
        {
            this.languageManager = languageManager;
            this.connectorManager = connectorManager;
        }

        public void FillDropDownTreeView(DropDownTreeView tree, string schemaPath)
        {
            tree.Nodes.Clear();
            trees[schemaPath] = tree;
            // The old document is dropped before the existence check, so a file that has since
            // disappeared cannot be saved back from stale contents.
            schemas.Remove(schemaPath);
            if (string.IsNullOrEmpty(schemaPath) || !File.Exists(schemaPath)) return;

            XmlDocument schema = new XmlDocument();
            schema.Load(schemaPath);
            schemas[schemaPath] = schema;
            if (schema.DocumentElement == null) return;

            object[] choices = new object[] { string.Empty, InsertDisabled };
            // Only direct children of the root become nodes; text, comments and deeper elements
            // are not listed.
            foreach (XmlNode node in schema.DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null) continue;
                TreeNode treeNode = tree.Nodes.Add(element.Name);
                treeNode.Tag = element;
                // GetAttribute gives an empty string when the attribute is absent. Any casing of
                // the value counts, e.g. "InsertDisabled" becomes "insertdisabled"; every other
                // value shows as the empty choice.
                string value = element.GetAttribute(LocalImportTypeAttribute).ToLower() == InsertDisabled ? InsertDisabled : string.Empty;
                tree.SetValue(treeNode, value, choices);
            }
        }

        public void SaveSchema(string schemaPath)
        {
            XmlDocument schema;
            DropDownTreeView tree;
            if (!schemas.TryGetValue(schemaPath, out schema) || !trees.TryGetValue(schemaPath, out tree)) return;

            foreach (TreeNode treeNode in tree.Nodes)
            {
                XmlElement element = (XmlElement)treeNode.Tag;
                // Clearing the choice removes the attribute, so a LocalImportType value other than
                // "insertdisabled" read from the file is not written back.
                if ((string)tree.GetValue(treeNode) == InsertDisabled)
                    element.SetAttribute(LocalImportTypeAttribute, InsertDisabled);
                else
                    element.RemoveAttribute(LocalImportTypeAttribute);
            }
            schema.Save(schemaPath);
        }
    }
}
