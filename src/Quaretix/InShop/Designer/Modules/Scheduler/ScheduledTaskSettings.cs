/*
 * Holds three application-scoped string settings for the scheduled task module. Each property
 * reads and writes the ApplicationSettingsBase indexer under its own name, and values are
 * persisted through DBEngine.SqlSettingsProvider, the provider named in the class attribute, under
 * the group Modules.ScheduledTaskModule.
 */
using System.Configuration;
using Quaretix.InShop.DatabaseLayer;


namespace Quaretix.InShop.Designer.Modules.Scheduler
{
    [SettingsGroupName("Modules.ScheduledTaskModule")]
    [SettingsProvider(typeof(DBEngine.SqlSettingsProvider))]
    public class ScheduledTaskSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Repeats the string given in the SettingsGroupName attribute, so the two must be kept
        /// equal.
        /// </summary>
        public const string SettingsGroupName = "Modules.ScheduledTaskModule";

        [ApplicationScopedSetting()]
        public string Email_recipient
        {
            get { return (string)(this["Email_recipient"]); }
            set { this["Email_recipient"] = value; }
        }

        [ApplicationScopedSetting()]
        public string Email_sender
        {
            get { return (string)(this["Email_sender"]); }
            set { this["Email_sender"] = value; }
        }

        [ApplicationScopedSetting()]
        public string Report_recipient
        {
            get { return (string)(this["Report_recipient"]); }
            set { this["Report_recipient"] = value; }
        }
    }
}
