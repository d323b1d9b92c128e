/*
 * Edits the transfer rules of an exported object in a tree view. FillDropDownTreeView first
 * reloads the stored rule values from the database, then builds one node per property, recursing
 * into nested properties; each node carries its TransferPropertyRule in Tag and offers that
 * property's available rules as choices. SaveSchema walks the same tree, copies each picked rule
 * back into its TransferPropertyRule, and then stores the whole object through the
 * ExportSchemaSetuper. The tree filled for a rules object is remembered, so SaveSchema only works
 * for objects that were filled earlier.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// Shows the transfer rules of an exported object as a DropDownTreeView, each property with
    /// its rule to pick from its available rules; SaveSchema writes the picked rules back and
    /// stores them through the connector manager's ExportSchemaSetuper.
    /// </summary>
    public class ExportSchemaSetuperUIHelper
    {
        private LanguageManager languageManager;
        private DataConnectorManager connectorManager;
        /// <summary>
        /// Maps each rules object to the tree last filled for it; filling again for the same object
        /// replaces the entry.
        /// </summary>
        private Dictionary<ObjectOfTransferPropertyRules, DropDownTreeView> trees = new Dictionary<ObjectOfTransferPropertyRules, DropDownTreeView>();

        public ExportSchemaSetuperUIHelper(LanguageManager languageManager, DataConnectorManager connectorManager)
        {
            this.languageManager = languageManager;
            this.connectorManager = connectorManager;
        }

        public void FillDropDownTreeView(DropDownTreeView tree, ObjectOfTransferPropertyRules rules)
        {
            tree.Nodes.Clear();
            // The tree is cleared before this check, so a null rules object leaves an empty tree
            // that SaveSchema will ignore.
            if (rules == null) return;
            trees[rules] = tree;
            // Loaded before the nodes are built so each node starts with the rule stored in the
            // database.
            connectorManager.ExportSchemaSetuper.LoadSchemaValuesFromDb(rules);
            fill(tree, tree.Nodes, rules.Properties);
        }

        private void fill(DropDownTreeView tree, TreeNodeCollection nodes, List<TransferPropertyRule> properties)
        {
            foreach (TransferPropertyRule rule in properties)
            {
                // A property without a name is shown by its PropertyID.
                TreeNode node = nodes.Add(string.IsNullOrEmpty(rule.Name) ? rule.PropertyID : rule.Name);
                node.Tag = rule;
                List<UseableRules> available = TransferPropertyRule.GetAvailableRules(rule.AvailableRules);
                object[] choices = new object[available.Count];
                for (int i = 0; i < available.Count; i++) choices[i] = available[i];
                tree.SetValue(node, rule.Rule, choices);
                fill(tree, node.Nodes, rule.Properties);
            }
        }

        public void SaveSchema(ObjectOfTransferPropertyRules rules)
        {
            DropDownTreeView tree;
            // Does nothing for a rules object that was never filled, because there is no tree to
            // read the picked rules from.
            if (rules == null || !trees.TryGetValue(rules, out tree)) return;
            // The picked values must be copied into the rules before saving; otherwise the old
            // values would be stored.
            save(tree, tree.Nodes);
            connectorManager.ExportSchemaSetuper.SaveSchemaValuesToDb(rules);
        }

        private void save(DropDownTreeView tree, TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                ((TransferPropertyRule)node.Tag).Rule = (UseableRules)tree.GetValue(node);
                save(tree, node.Nodes);
            }
        }
    }
}
