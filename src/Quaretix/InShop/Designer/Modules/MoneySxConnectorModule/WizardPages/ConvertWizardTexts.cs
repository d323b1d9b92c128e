namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.WizardPages
{
    /// <summary>
    /// Texts of the conversion wizard pages from the "Exchanges" table, with the given text where
    /// the table has none.
    /// </summary>
    internal static class ConvertWizardTexts
    {
        public static string Get(string key, string def)
        {
            if (InstanceInfo.Infrastructure == null || InstanceInfo.Infrastructure.LanguageManager == null)
                return def;
            string res = InstanceInfo.Infrastructure.LanguageManager.GetString("Exchanges", "DataConvertorWizard." + key);
            return string.IsNullOrEmpty(res) ? def : res;
        }
    }
}
