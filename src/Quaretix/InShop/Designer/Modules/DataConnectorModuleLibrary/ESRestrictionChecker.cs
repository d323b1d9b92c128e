using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Global;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// Licence gate of an external-system connector: the licence data must enable it
    /// ("&lt;es&gt;_enabled" true) and hold no violated restriction of it; otherwise the user is told
    /// and the action does not run.
    /// </summary>
    public static class ESRestrictionChecker
    {
        public static bool CheckRestrictions(DesignerInfrastructure infrastructure, string esName, bool client)
        {
            string key = esName + "_enabled";
            MSRestrictions.Instance.TryLoadData();
            MSRestrictionProxy proxy = MSRestrictions.FindRestrictionProxy(key);
            string caption = infrastructure.LanguageManager.GetString(0);
            if (proxy == null || !(proxy.Value is bool) || !(bool)proxy.Value)
            {
                StandardHTMLDialog.Show(caption, String.Format(infrastructure.LanguageManager.GetString("ESRestrictionChecker.NotLicensed"), esName),
                    MessageBoxButtons.OK, MessageBoxIcon.Information, infrastructure.LanguageManager);
                return false;
            }
            foreach (RestrictionChecker.RestrictionValidityInfo info in RestrictionChecker.CheckRestrictions(infrastructure.DbEngine, client, null).InvalidRestrictions)
            {
                if (String.Equals(info.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    StandardHTMLDialog.Show(caption, info.GetViolationRemark(), MessageBoxButtons.OK, MessageBoxIcon.Information, infrastructure.LanguageManager);
                    return false;
                }
            }
            return true;
        }
    }
}
