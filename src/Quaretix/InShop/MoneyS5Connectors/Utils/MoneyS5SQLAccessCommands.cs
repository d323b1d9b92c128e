/*
 * Adds to the shared SQL command store a single call that looks up a named command and applies the
 * given e-shop value as its @GUIeShop parameter.
 */
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.SQLDataAccessProvider;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.MoneyS5Connectors.Utils
{
    public class MoneyS5SQLAccessCommands : SQLAccessCommands
    {
        public MoneyS5SQLAccessCommands(List<SQLAccess> SQLACommands) : base(SQLACommands)
        {
        }
        public string GetCommandByNameAndApplyEshopGUI(string name, string EshopGUI)
        {
            string s = base.GetCommandByName(name);
            // The lookup must run first, because the parameter is applied to the command text it
            // returns.
            s = base.ApplyParamToCommand(s, "@GUIeShop", EshopGUI);
            return s;
        }
    }
}
