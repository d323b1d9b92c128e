/*
 * Saves and restores the rule chosen for each transfer property of an export object, using an
 * SQL-backed configuration store. Both public methods take a section name from the object's ID.
 * They then walk the property tree recursively and build dotted keys from the PropertyIDs, parent
 * to child, so nested properties get separate entries. On load, a rule keeps its current value if
 * the stored value is missing or is not a defined UseableRules name.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.DataExchange.DataConnectors
{
    public class ExportSchemaSetuper
    {
        private SQLConfig sqlConfig;

        public ExportSchemaSetuper(SQLConfig sqlConfig)
        {
            this.sqlConfig = sqlConfig;
        }

        public void SaveSchemaValuesToDb(ObjectOfTransferPropertyRules objectOfTransferPropertyRules)
        {
            SaveSchema(GetSectionName(objectOfTransferPropertyRules), string.Empty, objectOfTransferPropertyRules.Properties);
        }

        public void LoadSchemaValuesFromDb(ObjectOfTransferPropertyRules objectOfTransferPropertyRules)
        {
            LoadSchema(GetSectionName(objectOfTransferPropertyRules), string.Empty, objectOfTransferPropertyRules.Properties);
        }
        
        private void SaveSchema(string section, string key, IEnumerable<TransferPropertyRule> properties)
        {
            string keyName;
            foreach (TransferPropertyRule transferPropertyRule in properties)
            {
                // The key is the parent key, a dot, then PropertyID; at the root the key is empty,
                // so there is no leading dot; e.g. parent "Address" and child "City" give
                // "Address.City".
                keyName = string.Format("{0}{1}{2}", key,  key.Length > 0 ? "." : "", transferPropertyRule.PropertyID);
                sqlConfig.WriteValue(section,  keyName, transferPropertyRule.Rule.ToString());

                SaveSchema(section, keyName, transferPropertyRule.Properties);
            }
        }

        private void LoadSchema(string section, string key, IEnumerable<TransferPropertyRule> properties)
        {
            string keyName, value;
            foreach (TransferPropertyRule transferPropertyRule in properties)
            {
                keyName = string.Format("{0}{1}{2}", key, key.Length > 0 ? "." : "", transferPropertyRule.PropertyID);
                value = sqlConfig.ReadString(section, keyName);
                // Enum.IsDefined is case-sensitive, so only exact member names get past this
                // check, even though Parse ignores case.
                if (!string.IsNullOrEmpty(value) && Enum.IsDefined(typeof (UseableRules), value))
                    transferPropertyRule.Rule = (UseableRules) Enum.Parse(typeof (UseableRules), value, true);

                LoadSchema(section, keyName, transferPropertyRule.Properties);
            }
        }

        private string GetSectionName(ObjectOfTransferPropertyRules objectOfTransferPropertyRules)
        {
            // Each object ID gets its own section, so the same property path under different
            // objects does not collide.
            return string.Format("ExportSchemaSetuper.{0}", objectOfTransferPropertyRules.ObjectID);
        }
    }
}
