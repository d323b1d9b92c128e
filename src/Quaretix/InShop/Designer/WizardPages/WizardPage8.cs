using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Configuration;

namespace Quaretix.InShop.Designer.WizardPages
{
    /// <summary>
    /// Last page of both paths: writes the warehouse into config.xml (the section
    /// "Shop.DatabaseLayer.ConnectionString.N" that FullWarehouseInfo reads), then waits for the
    /// server through InshopInstaller, which reads the warehouse from that file: a database without
    /// APP_Version is installed (RunInstall), an older one upgraded. The internal parameters come
    /// from the page before (ServerName, DatabaseName, UID, PWD, StoreName; StatusMessage, Attempts,
    /// ReturnIndex). When the server does not answer the error is shown; Back returns to ReturnIndex,
    /// Next ends the wizard with the warehouse written (the Designer goes on to log in to it).
    /// </summary>
    public class WizardPage8 : UserControl, IWizardPage
    {
        private const string CONNECTION_STRING = "Data Source=%SQLSERVER%;Initial Catalog=%DATABASENAME%;User ID=%UID%;Password=%PWD%;Connect Timeout=5";
        private const string DEFAULT_DATABASE_NAME = "InShop";

        private DesignerInfrastructure infrastructure;
        private Wizard wizard;
        private Label lblStatus;
        private ProgressBar progressBar1;

        public WizardPage8()
        {
            this.lblStatus = new Label();
            this.progressBar1 = new ProgressBar();
            this.lblStatus.Dock = DockStyle.Top;
            this.lblStatus.Height = 120;
            this.progressBar1.Dock = DockStyle.Top;
            this.progressBar1.Height = 16;
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblStatus);
            this.Font = new Font("Tahoma", 8.25F);
            this.Padding = new Padding(50, 80, 50, 50);
            this.Name = "WizardPage8";
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            set { infrastructure = value; }
        }

        public Wizard Wizard
        {
            get { return wizard; }
            set { wizard = value; }
        }

        public void UpdateGUI()
        {
        }

        public void PageShow(bool firstShow)
        {
            wizard.UpdateWizardButtons(false, false, false);
            lblStatus.Text = wizard.GetInternalParameter("StatusMessage");
            progressBar1.Visible = true;
            Application.DoEvents();
            try
            {
                string configFileName = Path.Combine(Path.Combine(infrastructure.DesignerPaths.Config, "Config"), "config.xml");
                int sectionID = writeWarehouse(configFileName);
                int attempts;
                if (!int.TryParse(wizard.GetInternalParameter("Attempts"), out attempts) || attempts < 1)
                    attempts = 1;
                for (int i = 1; ; i++)
                {
                    try
                    {
                        installDatabase(configFileName, sectionID);
                        break;
                    }
                    catch (System.Data.SqlClient.SqlException)
                    {
                        if (i >= attempts)
                            throw;
                        Thread.Sleep(1000);
                        Application.DoEvents();
                    }
                }
                lblStatus.Text = wizard.GetInternalParameter("StoreName") + ": " + wizard.GetInternalParameter("ServerName") + "\\" + wizard.GetInternalParameter("DatabaseName");
                wizard.UpdateWizardButtons(true, false, true);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
                lblStatus.Text = exc.Message;
                wizard.UpdateWizardButtons(true, true, true);
            }
            progressBar1.Visible = false;
        }

        /// <summary>
        /// A new section after the configured ones (CSCount); going back and forth rewrites the same one.
        /// </summary>
        private int writeWarehouse(string configFileName)
        {
            ConfigManager config = infrastructure.ConfigManager;
            int sectionID;
            if (!int.TryParse(wizard.GetInternalParameter("SectionID"), out sectionID))
            {
                int.TryParse(config.ReadValue("Shop.DatabaseLayer.Config", "CSCount"), out sectionID);
                wizard.AddToInternalParameters("SectionID", sectionID);
            }
            if (String.IsNullOrEmpty(wizard.GetInternalParameter("DatabaseName")))
                wizard.AddToInternalParameters("DatabaseName", DEFAULT_DATABASE_NAME);
            string section = FullWarehouseInfo.SECTION_PREFIX + sectionID.ToString();
            config.WriteValue("Shop.DatabaseLayer.Config", "CSCount", (sectionID + 1).ToString());
            config.WriteValue(section, "CS", CONNECTION_STRING);
            config.WriteValue(section, "SQLSERVER", wizard.GetInternalParameter("ServerName"));
            config.WriteValue(section, "DATABASENAME", wizard.GetInternalParameter("DatabaseName"));
            config.WriteValue(section, "UID", wizard.GetInternalParameter("UID"));
            config.WriteValue(section, "PWD", wizard.GetInternalParameter("PWD"));
            config.WriteValue(section, "ShopName", wizard.GetInternalParameter("StoreName"));
            config.WriteValue(section, "WAREHOUSENAME", wizard.GetInternalParameter("StoreName"));
            config.WriteValue(section, "UserPassword", String.Empty);
            config.SaveConfig(configFileName);
            return sectionID;
        }

        /// <summary>
        /// The database version is compared with the program's: a new database is installed, an
        /// older one upgraded.
        /// </summary>
        private void installDatabase(string configFileName, int sectionID)
        {
            Version version = typeof(InshopInstaller).Assembly.GetName().Version;
            InshopInstaller installer = new InshopInstaller(configFileName, sectionID.ToString(), wizard.GetInternalParameter("UID"), wizard.GetInternalParameter("PWD"));
            InshopInstaller.VersionInfo dbVersion;
            switch (installer.CheckVersion(version.Major, version.Minor, version.Build, out dbVersion))
            {
                case EnumVersionStatus.CLEAN:
                    installer.RunInstall(wizard.GetInternalParameter("UID"), wizard.GetInternalParameter("PWD"), version.Major, version.Minor, version.Build);
                    break;
                case EnumVersionStatus.OLDDB:
                    installer.Upgrade(wizard.GetInternalParameter("UID"), wizard.GetInternalParameter("PWD"), version.Major, version.Minor, version.Build);
                    break;
            }
        }

        /// <summary>
        /// Next ends the wizard, Back returns to the page that set the parameters.
        /// </summary>
        public int GetNextPageIndex(bool nextBottonPressed)
        {
            if (nextBottonPressed)
                return -1;
            int index;
            return int.TryParse(wizard.GetInternalParameter("ReturnIndex"), out index) ? index : 1;
        }
    }
}
