/*
 * First wizard page. On its first display it makes sure the SQL Browser Windows service starts
 * automatically and is running, builds the list of SQL Server instances, and then moves the wizard
 * to page 1. The instance list merges network enumeration through SMO with the instance names
 * stored in the local registry, reading the 64-bit view on a 64-bit OS. Duplicates are matched by
 * full name, and the merged list is sorted and copied into the wizard's SqlServerInstances. Wizard
 * and Infrastructure must be assigned before PageShow runs. All of this work runs on the calling
 * thread, even though two methods carry worker_ names and receive dummy event arguments.
 */
using Microsoft.Win32;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Management;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Read64bitRegistryFrom32bitApp;
using Quaretix.InShop.Designer.WaitForm;

namespace Quaretix.InShop.Designer.WizardPages
{
    public class WizardPage0 : UserControl, IWizardPage
    {
        /// <summary>
        /// Created anew each time CheckSQLBrowserService runs, and hidden and disposed in its
        /// finally block.
        /// </summary>
        WaitFormHelper waitForm = null;

        private DesignerInfrastructure infrastructure;
        private Wizard wizard;
        private ProgressBar progressBar1;
        private Label lblSearching;
        private IContainer components = null;

        public WizardPage0()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Looks up the service through WMI. If that lookup throws, for example when the service
        /// does not exist, the method returns quietly, and the finally block still closes the wait
        /// form. "Auto" and "Automatic" only start the service. "Disabled", "Manual" and any other
        /// value first reconfigure the startup type. InvalidOperationException, which
        /// ServiceController.Start throws when the service cannot start, is shown to the user;
        /// other exceptions are only logged.
        /// </summary>
        private void CheckSQLBrowserService()
        {
            try
            {
                waitForm = new WaitFormHelper(infrastructure, false);
                waitForm.SetInfoLabel(infrastructure.LanguageManager.GetString(3724));
                waitForm.progressBar = new ProgressBar();
                waitForm.Show();
                ManagementObject wmiService = new ManagementObject("Win32_Service.Name='SQLBrowser'");
                try
                {
                    wmiService.Get();
                }
                catch (Exception)
                {
                    return;
                }
                string startMode = wmiService["StartMode"].ToString();
                switch (startMode)
                {
                    case "Auto":
                        {
                            CheckAndStartService();
                            break;
                        }
                    case "Automatic":
                        {
                            CheckAndStartService();
                            break;
                        }
                    case "Disabled":
                        {
                            SetStartupType(wmiService);
                            CheckAndStartService();
                            break;
                        }
                    case "Manual":
                        {
                            SetStartupType(wmiService);
                            CheckAndStartService();
                            break;
                        }
                    default:
                        {
                            ProtocolSender.Instance.LogEvent("Neočekávaný stav wmiService[\"StartMode\"].ToString() je " + startMode);
                            SetStartupType(wmiService);
                            CheckAndStartService();
                            break;
                        }
                }
            }
            catch (InvalidOperationException ie)
            {
                StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(0), ie.Message.Replace(" . ", " "), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure, "Neni nainstalovan SQL Server nebo se nepodařilo nastartovat službu SQL Browser.");
            }
            finally
            {
                if (waitForm != null)
                {
                    waitForm.Hide();
                    waitForm.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs the sc tool against this machine to set the startup type to auto. Reading the
        /// output to the end waits until sc closes its output stream. A fresh WMI object is then
        /// created to read StartMode, and a warning dialog appears if it is not "Auto". Errors are
        /// logged and not rethrown, so the caller still goes on to start the service.
        /// </summary>
        private void SetStartupType(ManagementObject wmiService)
        {
            try
            {
                ProcessStartInfo proc = new ProcessStartInfo();
                proc.UseShellExecute = false;
                proc.RedirectStandardOutput = true;
                proc.WorkingDirectory = Environment.CurrentDirectory;
                proc.FileName = @"sc";
                proc.Verb = "runas";
                proc.Arguments = @"\\" + Environment.MachineName + @" config SQLBrowser start= auto";
                Process p = new Process();
                p.StartInfo = proc;
                p = Process.Start(proc);
                string output = p.StandardOutput.ReadToEnd();

                wmiService = new ManagementObject("Win32_Service.Name='SQLBrowser'");
                string startMode = wmiService["StartMode"].ToString();
                if (startMode != "Auto")
                {
                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(0),
                        infrastructure.LanguageManager.GetString(3618), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        /// <summary>
        /// Returns at once if the service is already running.
        /// </summary>
        private void CheckAndStartService()
        {
            System.ServiceProcess.ServiceController sc = new ServiceController("SQLBrowser");

            if (sc.Status != ServiceControllerStatus.Running)
            {
                sc.Start();
                // Polls until the service reaches Running or has stopped again after a failed start.
                sc.Refresh();
                // Stopped also ends the loop, so a start that fails does not poll forever.
                while (sc.Status != ServiceControllerStatus.Running && sc.Status != ServiceControllerStatus.Stopped)
                {
                    System.Threading.Thread.Sleep(250);
                    sc.Refresh();
                }
                // This 5 s pause happens whether the service ended up Running or Stopped.
                System.Threading.Thread.Sleep(5000);
            }
        }

        #region IWizardPage Members

        /// <summary>
        /// Later displays do nothing. The first display runs the service check and then the
        /// instance search. After that it navigates to page 1 by calling worker_RunWorkerCompleted
        /// directly with placeholder arguments. FileNotFoundException from the search is swallowed,
        /// so navigation still happens.
        /// </summary>
        public void PageShow(bool firstShow)
        {
            try
            {
                if (!firstShow)
                    return;

                wizard.UpdateWizardButtons(true, false, false);

                wizard.ReadWarehouses();

                CheckSQLBrowserService();

                try
                {
                    worker_DoWork(new object(), new DoWorkEventArgs(""));
                }
                catch (System.IO.FileNotFoundException)
                {
                }
                worker_RunWorkerCompleted(new object(), new RunWorkerCompletedEventArgs(new object(), new Exception(), true));
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
            
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Přejdu do průvodce na stránku 1
            wizard.ShowPage(1);
        }

        /// <summary>
        /// A failure in the SMO step is stored in l_exc and not rethrown, so the registry step
        /// still runs. A failure in the registry step is logged, and the wizard's list is then left
        /// unchanged.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // seznam nalezenych sql serveru
            List<SQLServerInstanceInfo> lInstances = new List<SQLServerInstanceInfo>();

            // Cteni instanci pomoci SMO interface
            DataTable sqlSources;
            SQLServerInstanceInfo item;
            Exception l_exc;
            try
            {
                // Passing false asks SMO for servers across the network, not only local ones.
                sqlSources = SmoApplication.EnumAvailableSqlServers(false);
                if (sqlSources.Rows.Count > 0)
                {
                    foreach (DataRow row in sqlSources.Rows)
                    {
                        // Each row becomes one entry, filled from the Name, Server, Instance,
                        // Version and IsLocal columns.
                        item = new SQLServerInstanceInfo();
                        if (string.Compare(row["Server"].ToString(), Environment.MachineName, true) == 0)
                        {
                            item.IsLocal = true;
                        }
                        item.FullName = row["Name"].ToString();
                        item.ServerName = row["Server"].ToString();
                        item.InstanceName = row["Instance"].ToString();
                        item.Version = row["Version"].ToString();
                        item.IsLocal = string.Compare(row["IsLocal"].ToString(), "true", true) == 0;
                        lInstances.Add(item);
                    }
                }
            }
            catch(Exception exc)
            {
                l_exc = exc;
            }

            // Cteni z registru - jen pro jistotu
            string[] lInstancesInLocalRegistry = null;
            try
            {
                lInstancesInLocalRegistry = null;
                // OS je x64
                if (CSCheckOSBitness.Is64BitOperatingSystem())
                    lInstancesInLocalRegistry = this.GetInstances64();
                else // x86
                    lInstancesInLocalRegistry = this.GetInstances32(); 

                if (lInstancesInLocalRegistry != null)
                {
                    RegistryKey lTmpKey;
                    string lVersion;
                    string lFullName;
                    bool lAlreadyListed;
                    SQLServerInstanceInfo lNewItem;
                    foreach (string lInstanceReg in lInstancesInLocalRegistry)
                    {
                        // Each registry instance contributes only when its CurrentVersion value
                        // exists. The key is closed after it is read.
                        lTmpKey = Registry.LocalMachine.OpenSubKey(string.Format("Software\\Microsoft\\Microsoft SQL Server\\{0}\\MSSQLServer\\CurrentVersion", lInstanceReg));
                        if (lTmpKey != null)
                        {
                            lVersion = (string)lTmpKey.GetValue("CurrentVersion", null);
                            if (lVersion != null)
                            {
                                lFullName = Environment.MachineName + "\\" + lInstanceReg;
                                lAlreadyListed = false;

                                // Only entries flagged as local are compared, matching
                                // "MACHINE\INSTANCE" without regard to case. A match with an empty
                                // version gets the registry version, and no duplicate entry is
                                // added.
                                for (int h = 0; h < lInstances.Count; h++)
                                {
                                    if (lInstances[h].IsLocal)
                                    {
                                        if (string.Compare(lInstances[h].FullName, lFullName, true) == 0)
                                        {
                                            lAlreadyListed = true;
                                            if(lInstances[h].Version == string.Empty)
                                                lInstances[h].Version = lVersion;
                                            break;
                                        }
                                    }
                                }

                                // Instances found only in the registry are added as local entries
                                // on this machine.
                                if (!lAlreadyListed)
                                {
                                    lNewItem = new SQLServerInstanceInfo();
                                    lNewItem.FullName = lFullName;
                                    lNewItem.InstanceName = lInstanceReg;
                                    lNewItem.ServerName = Environment.MachineName;
                                    lNewItem.Version = lVersion;
                                    lNewItem.IsLocal = true;
                                    lInstances.Add(lNewItem);
                                }
                            }
                            lTmpKey.Close();
                        }
                    }
                }

                lInstances.Sort(new SQLServerInstanceInfoComparer());

                // The wizard's list is cleared and refilled under the page's lock, so both steps
                // run as one unit for any code that takes the same lock.
                lock (this)
                {
                    wizard.SqlServerInstances.Clear();
                    wizard.SqlServerInstances.AddRange(lInstances);
                }


            }
            catch(Exception exc)
            {
                l_exc = exc;
                ProtocolSender.Instance.LogException(l_exc);
            }
            
        }

        /// <summary>
        /// Returns the InstalledInstances multi-string value, or null when the key or the value is
        /// missing. The key is closed in every case.
        /// </summary>
        private string[] GetInstances32()
        {
            string[] instances = null;
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Microsoft SQL Server");

            try
            {
                if (rk != null)
                {
                    instances = (string[])rk.GetValue("InstalledInstances", null);
                }
            }
            finally
            {
                if (rk != null)
                    rk.Close();
            }

            return instances;
        }

        /// <summary>
        /// Precte seznam nainstalovanych instanci z 64bit registru a rozdeli ho do pole.
        /// </summary>
        /// <returns></returns>
        private string[] GetInstances64()
        {
            string installedInstances = RegistryWOW6432.GetRegKey64(RegHive.HKEY_LOCAL_MACHINE, "Software\\Microsoft\\Microsoft SQL Server", "InstalledInstances");
            // The value comes back as one string with null characters between names.
            // RemoveEmptyEntries drops the empty pieces left by trailing terminators.
            return installedInstances.Split(new string[] { "\0" }, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion

        /// <summary>
        /// Replaces the designer's default label text with the localized string.
        /// </summary>
        public void UpdateGUI()
        {
            lblSearching.Text = infrastructure.LanguageManager.GetString(1673);                   
        }

        public DesignerInfrastructure Infrastructure
        {
            get
            {
                return infrastructure;
            }
            set
            {
                infrastructure = value;
            }
        }

        public Wizard Wizard
        {
            get { return wizard; }
            set { wizard = value; }
        }

        /// <summary>
        /// Always returns -1. This page leaves through wizard.ShowPage(1) in PageShow.
        /// </summary>
        public int GetNextPageIndex(bool nextBottonPressed)
        {
            return -1;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both controls dock to the top inside a 50/120/50/50 padding. Their designer locations
        /// put the label at y 120 with the marquee bar just below it at y 140.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblSearching = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.progressBar1.Location = new System.Drawing.Point(50, 140);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(253, 16);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 0;
            // 
            // lblSearching
            // 
            this.lblSearching.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSearching.Location = new System.Drawing.Point(50, 120);
            this.lblSearching.Name = "lblSearching";
            this.lblSearching.Size = new System.Drawing.Size(253, 20);
            this.lblSearching.TabIndex = 1;
            this.lblSearching.Text = "Vyhledavam SQL servery na siti. Cekejte prosim....";
            this.lblSearching.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // WizardPage0
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblSearching);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Name = "WizardPage0";
            this.Padding = new System.Windows.Forms.Padding(50, 120, 50, 50);
            this.Size = new System.Drawing.Size(353, 325);
            this.ResumeLayout(false);
        }

        #region Line sorter

        /// <summary>
        /// Orders instances by FullName without regard to case, so the list shows names grouped by
        /// server and then by instance.
        /// </summary>
        private class SQLServerInstanceInfoComparer : IComparer<SQLServerInstanceInfo>
        {
            #region IComparer<SQLServerInstanceInfo> Members

            public int Compare(SQLServerInstanceInfo x, SQLServerInstanceInfo y)
            {
                return string.Compare(x.FullName, y.FullName, true);
            }

            #endregion
        }

        #endregion

    }
}
