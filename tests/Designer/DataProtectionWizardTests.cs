using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop;
using Quaretix.InShop.Designer.Modules.Settings.SettingsControls;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Designer.Modules.WizardModule.DataProtection;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using Xunit;

namespace Tests.Designer
{
    public class DataProtectionWizardTests
    {
        private static Button button(DefaultWizard wizard, string name)
        {
            return (Button)typeof(DefaultWizard).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wizard);
        }

        // Posted, so the tick ends first and the next one can close a dialog the click opens.
        private static void click(DefaultWizard wizard, string name)
        {
            wizard.BeginInvoke(new Action(button(wizard, name).PerformClick));
        }

        // As the main window after a failed login: the business core is there, its database is not.
        private static DesignerInfrastructure loadModules()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "Languages"));
            foreach (string pack in new[] { "Czech.dll", "English.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pack), Path.Combine(folder, "Languages", pack));
            LanguageManager languageManager = new LanguageManager();
            languageManager.LanguageDirectory = Path.Combine(folder, "Languages");
            languageManager.LoadLanguages();
            languageManager.SelectLanguage("cs-CZ");
            LogObject logObject = new LogObject(true, folder);
            DBEngine dbEngine = new DBEngine(Tests.Foundation.DBEngineTests.UnreachableServer(), null, logObject, null);
            Hashtable config = new Hashtable();
            config.Add("ConfigPath", folder);
            BusinessCore businessCore = new BusinessCore(dbEngine, logObject, new CacheManager("CacheEmpty", "CacheInMemoryBase", folder), config);
            DesignerInfrastructure infrastructure = new DesignerInfrastructure(dbEngine, logObject, null, null, businessCore, languageManager,
                new DesignerPaths(), null, null, null, new GlobalUtils(), new HelpProvider());
            ModuleManager manager = new ModuleManager(infrastructure, new Panel());
            manager.LoadModules();
            return infrastructure;
        }

        [Fact]
        public void OpensWhenTheStartAgendaIsShownAndFollowsThePageKeys()
        {
            DesignerInfrastructure infrastructure = loadModules();

            // The navigator's broadcast opens the wizard (modal); the timer walks it from inside, one
            // step a tick, and closes the error dialogs the pages show for the missing database.
            List<string> keys = new List<string>();
            string backupTitle = null;
            bool nextOnEncryption = true;
            int step = 0;
            Timer timer = new Timer();
            timer.Interval = 300;
            timer.Tick += delegate
            {
                DefaultWizard wizard = null;
                foreach (Form form in Application.OpenForms)
                    if (form is DefaultWizard)
                        wizard = (DefaultWizard)form;
                    else
                    {
                        form.Close();
                        return;
                    }
                if (wizard == null || step > 3)
                    return;
                keys.Add(wizard.CurrentPage.PageKey);
                switch (step++)
                {
                    case 0:
                        click(wizard, "btnNext");
                        break;
                    case 1:
                        backupTitle = ((Control)wizard.CurrentPage).Controls["lblDoBackupTitle"].Text;
                        click(wizard, "btnNext");
                        break;
                    case 2:
                        // The encryption state can't be read: the page keeps the wizard from going on.
                        nextOnEncryption = button(wizard, "btnNext").Enabled;
                        click(wizard, "btnBack");
                        break;
                    default:
                        timer.Stop();
                        click(wizard, "btnCancel");
                        break;
                }
            };
            timer.Start();
            infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("__$$ModuleBroadcast$_", "StartupAgendaShown", new object[] { });

            Assert.Equal(new[] { "WizardpageStart", "BackupPage", "EncryptionPage", "BackupPage" }, keys);
            Assert.Equal("1. Zazálohujte datový sklad", backupTitle);
            Assert.False(nextOnEncryption);
        }
    
        // eShopRychle fills the data and running pages only: Next and Back pass over the empty information page.
        [Fact]
        public void ImportWizardPassesOverThePageTheChosenShopLeavesEmpty()
        {
            // The connector reads its import schemas under the root (none are read on these pages).
            loadModules().DesignerPaths.ApplicationRoot = AppDomain.CurrentDomain.BaseDirectory;
            using (WizardExternalShop wizard = new WizardExternalShop())
            {
                wizard.Show();
                Assert.Equal("ChoiceExternalShop", wizard.CurrentPage.PageKey);
                ((RadioButton)((Control)wizard.CurrentPage).Controls.Find("eShopRychle.cz", true)[0]).Checked = true;
                button(wizard, "btnNext").PerformClick();
                Assert.Equal("GetData", wizard.CurrentPage.PageKey);
                button(wizard, "btnBack").PerformClick();
                Assert.Equal("ChoiceExternalShop", wizard.CurrentPage.PageKey);
                wizard.Close();
            }
        }

        [Fact]
        public void LegacyReasonsPageIsNotDoneWhenTheAssignmentCannotReachTheDatabase()
        {
            loadModules();
            InitLegacyReasonAssignmentPage page = new InitLegacyReasonAssignmentPage();
            Form host = new Form();
            host.Controls.Add(page);
            host.Show();
            // The settings module's dialog runs the assignment (accounts first) and closes itself
            // when the run ends.
            ((Button)page.Controls["btnRunAssignment"]).PerformClick();
            host.Close();

            Assert.False(page.Validate().Result);
        }

        // The encryption run (the page's worker) on a database it can't reach: it ends with the
        // database error as its result, also though that error can't be written to the log either.
        [Fact]
        public void EncryptionRunEndsWithTheErrorWhenTheDatabaseCannotBeReached()
        {
            loadModules();
            using (EncryptionPage page = new EncryptionPage())
            {
                object result = typeof(EncryptionPage).GetMethod("doRunEncryption", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);
                Assert.False((bool)result.GetType().GetField("Result").GetValue(result));
                Assert.IsType<SqlException>(result.GetType().GetField("Error").GetValue(result));
            }
        }
    }
}
