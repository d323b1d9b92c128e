/*
 * Wraps the named SQL commands from the binding and fills their placeholders before use. One
 * helper substitutes the e-shop GUID into the @GUIeShop placeholder. The other applies a list of
 * key/value mappings one after another. The nested classes carry such key/value pairs and rows of
 * result items.
 */
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.SQLDataAccessProvider;
using Quaretix.InShop.MoneyS5Connectors;

namespace Quaretix.InShop.MoneySxConnectors.Utils
{
    public class MoneySxSQLAccessCommands : SQLAccessCommands
    {
        public class CommandParamMapping
        {
            public CommandParamMapping(string key, string value)
            {
                this.Key = key;
                this.Value = value;
            }

            public string Key { get; private set; }
            public string Value { get; private set; }
        }

        public class CommandResultRowItem
        {
            public CommandResultRowItem(string key, string value)
            {
                this.Key = key;
                this.Value = value;
            }

            public string Key { get; private set; }
            public string Value { get; private set; }
        }

        public class CommandResultRow
        {
            public CommandResultRow()
            {
                this.Row = new List<CommandResultRowItem>();
            }

            public List<CommandResultRowItem> Row { get; private set; }
        }

        public MoneySxSQLAccessCommands(List<SQLAccess> SQLACommands)
            : base(SQLACommands)
        {
        }

        /// <summary>
        /// There is no empty-command check here, unlike the mapping variant: the base lookup result
        /// goes straight into ApplyParamToCommand.
        /// </summary>
        public string GetCommandByNameAndApplyEshopGUI(string name, string EshopGUI)
        {
            string result = base.GetCommandByName(name);
            result = this.ApplyParamToCommand(result, "@GUIeShop", EshopGUI);
            return result;
        }

        /// <summary>
        /// Applies the mappings in list order, each to the output of the previous one. An empty
        /// command or a null list returns the base lookup result unchanged.
        /// </summary>
        public string GetCommandByNameAndApplyMapping(string name, List<CommandParamMapping> mapping)
        {
            string result = base.GetCommandByName(name);
            if (string.IsNullOrEmpty(result) == false 
                && mapping != null)
            {
                foreach (CommandParamMapping curMap in mapping)
                {
                    result = this.ApplyParamToCommand(result, curMap.Key, curMap.Value);
                }
            }
            return result;
        }
    }
}
