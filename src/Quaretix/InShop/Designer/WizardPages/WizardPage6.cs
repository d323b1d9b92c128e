/*
 * Prepares and runs an unattended SQL Server Express installation as one page of the setup wizard.
 * When the page is shown, CheckMinimumRequirements tests the browser version, memory, CPU, free
 * disk space and Windows Installer 4.5. It also makes sure the bitness-matching SQL setup
 * executable exists under the application root, and downloads it when absent. If those checks
 * pass, a BackgroundWorker runs the setup with the instance name and password taken from the
 * wizard's internal parameters, and on completion CheckInstallationResult2008R2 parses the setup
 * summary log. The outcome is written back into the wizard's internal parameters, and the wizard
 * moves to page 8 on success or to page 2 otherwise.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Warehouses;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using System.Net;
using System.IO;
using Quaretix.InShop.Designer.Exceptions;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.WaitForm;
using System.Text;
using Quaretix.Utils;

namespace Quaretix.InShop.Designer.WizardPages
{
    public partial class WizardPage6 : UserControl, IWizardPage
    {
        /// <summary>
        /// Must be set through the Infrastructure and Wizard properties before PageShow, since
        /// every method here uses them directly.
        /// </summary>
        DesignerInfrastructure infrastructure;
        Wizard wizard;

        private const string SETUP_INSHOP_PAGE = "http://www.shop-software.example/podpora/ke-stazeni";
        /// <summary>
        /// Size in bytes of each chunk DownloadFile reads from the response stream and writes to
        /// disk.
        /// </summary>
        private static readonly int DEF_PACKET_LENGTH = 2048; 

        private const string EXEC_STRING = "cmd.exe /wait /c \"{0}\"";
        /// <summary>
        /// {0} takes the instance name and {1} the SQL authentication password. Both go through
        /// EscapeArgument first because they sit inside double quotes. The switches ask for a quiet
        /// install of the database engine and connectivity components, with SQL authentication and
        /// the Browser service starting automatically.
        /// </summary>
        private const string SQL_INSTALL_STRING = " /ACTION=Install /QS /FEATURES=SQLEngine,Conn /InstanceName=\"{0}\"   /SECURITYMODE=SQL /SQLSVCACCOUNT=\"NT AUTHORITY\\SYSTEM\" /SAPWD=\"{1}\" /IACCEPTSQLSERVERLICENSETERMS /BROWSERSVCSTARTUPTYPE=Automatic /HIDECONSOLE";
        private const string SQL_SETUP = @"prereq\sql\SQLEXPR.EXE";
        /// <summary>
        /// Paths are relative to the application root. GetSetupFile and CheckMinimumRequirements
        /// both pick the x86 or x64 file by operating system bitness, so the file that is checked
        /// or downloaded is the same file that is later run.
        /// </summary>
        private const string SQL_SETUP_X86 = @"prereq\sql\SQLEXPR_x86_ENU.exe";
        private const string SQL_SETUP_X64 = @"prereq\sql\SQLEXPR_x64_ENU.exe";


        /// <summary>
        /// The summary log written by setup. On 64-bit Windows, %ProgramW6432% resolves to the
        /// native Program Files folder even when this process runs as 32-bit, which %ProgramFiles%
        /// would not.
        /// </summary>
        private const string SQL_RESULT_FILE_X64 = @"%ProgramW6432%\Microsoft SQL Server\100\Setup Bootstrap\LOG\Summary.txt";
        private const string SQL_RESULT_FILE_X32 = @"%ProgramFiles%\Microsoft SQL Server\100\Setup Bootstrap\LOG\Summary.txt";

        /// <summary>
        /// Line prefixes matched with StartsWith in the summary log. The padding spaces must match
        /// the log's own alignment exactly, or no line will match.
        /// </summary>
        private const string RESULT_FILE_PARSE_PHRASE_INSTALL_RESULT = "Final result:";
        private const string RESULT_FILE_PARSE_PHRASE_LOGFILE_NAME = "Log File        :";
        private const string RESULT_FILE_PARSE_PHRASE_EXITCODE = "Exit code (Decimal):";
        private const string RESULT_FILE_PARSE_PHRASE_EXITMESSAGE = "Exit message:";
        private const string RESULT_FILE_PARSE_PHRASE_ERROR = "Error String    :";
        /// <summary>
        /// Section markers: parsing starts only after the line that begins with one of these, so
        /// earlier per-product lines with the same prefixes are ignored. CheckInstallationResult
        /// uses RESULT_PRODUCT and CheckInstallationResult2008R2 uses RESULT_OVERALL.
        /// </summary>
        private const string RESULT_PRODUCT = "Product         : Microsoft SQL Server 2008 Express Edition";
        private const string RESULT_OVERALL = "Overall summary";

        public WizardPage6()
        {
            InitializeComponent();
        }

        private ProgressBar progressBar1;
        /// <summary>
        /// Shows the current step to the user; its text is set from localized strings before each
        /// phase.
        /// </summary>
        private Label lblInstalling;
        #region IWizardPage Members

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

        /// <summary>
        /// Returns false to stop the install, after showing the reason, and true when every check
        /// passes or when the exception handling lets the install go ahead. It runs on the UI
        /// thread and blocks it, including during any download.
        /// </summary>
        private bool CheckMinimumRequirements()
        {
            try
            {

                lblInstalling.Text = infrastructure.LanguageManager.GetString(1716);
                // Forces the label to repaint before the blocking checks start.
                Application.DoEvents();


                // Expects a four-part version string; if the split yields any other count, none of
                // the checks inside run and the method returns true.
                string[] ieVer = SystemInfo.IEVersion.Split(new char[]{'.'}, StringSplitOptions.RemoveEmptyEntries);
                if (ieVer.Length == 4)
                {
                    int v1 = int.Parse(ieVer[0]);
                    int v2 = int.Parse(ieVer[1]);
                    int v3 = int.Parse(ieVer[2]);
                    int v4 = int.Parse(ieVer[3]);
                    bool IeRequirement = false;
                    // A major version above 6 passes on its own. For major 6, each later part must
                    // meet its own threshold, so 6.0.2800.1106 passes.
                    if (v1 > 6)
                        IeRequirement = true;
                    else if (v1 == 6)
                        if (v2 >= 0)
                            if (v3 >= 2800)
                                if (v4 >= 1106)
                                    IeRequirement = true;

                    if (!IeRequirement)
                    {
                        MessageBox.Show(infrastructure.LanguageManager.GetString(1711),
                            infrastructure.LanguageManager.GetString(1710), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    // Compared against 192 * 1000 = 192000, in whatever unit
                    // SystemInfo.PhysicalMemory reports.
                    if (SystemInfo.PhysicalMemory < 192 * 1000)
                    {
                        MessageBox.Show(infrastructure.LanguageManager.GetString(1712),
                            infrastructure.LanguageManager.GetString(1710), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    string cpu = SystemInfo.CPU;
                    uint cpuFreq = SystemInfo.CPUSpeed;

                    // An Intel CPU below 500 gets a Yes/No warning with No as the default button,
                    // and the user may continue. Any other CPU below 1000 is refused outright.
                    if (cpu.ToLower().IndexOf("intel") > -1)
                    {
                        if (cpuFreq < 500)
                        {
                            DialogResult dr = MessageBox.Show(infrastructure.LanguageManager.GetString(1713),
                    infrastructure.LanguageManager.GetString(1710), MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2);
                            if (dr == DialogResult.No)
                                return false;
                        }
                    }
                    else
                    {
                        if (cpuFreq < 1000)
                        {
                            MessageBox.Show(infrastructure.LanguageManager.GetString(1714),
                    infrastructure.LanguageManager.GetString(1710), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }

                    // 600L*1024L*1024L = 629145600; the long literals keep the product in 64-bit
                    // arithmetic. The check is made on the drive of the first local user path.
                    if (SystemInfo.FreeSpace(infrastructure.DesignerPaths.LocalUser[0]) < 600L*1024L*1024L)
                    {
                        MessageBox.Show(infrastructure.LanguageManager.GetString(1715),
                            infrastructure.LanguageManager.GetString(1710), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }


                    // Without Windows Installer 4.5 the method returns false whatever the user
                    // answers. Yes only opens the installer address through Process.Start, and any
                    // failure to start it is ignored.
                    if (!IsWindowsInstaller45Installed())
                    {
                        string filePath = GetInstallerFile();
                       
                            // show info
                            if (Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(1710), infrastructure.LanguageManager.GetString(4496), System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                Process p = new Process();
                                try
                                {
                                    p.StartInfo.FileName = filePath;
                                    p.Start();
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                            return false;
                    }


                    // Chooses the same bitness-specific setup file as GetSetupFile, so the
                    // existence check and the download cover the file that worker_DoWork later
                    // executes.
                    string setupFile = infrastructure.DesignerPaths.ApplicationRoot;
                    if( CSCheckOSBitness.Is64BitOperatingSystem())  
                        setupFile = Path.Combine(setupFile, SQL_SETUP_X64);
                    else
                        setupFile = Path.Combine(setupFile, SQL_SETUP_X86);

                    // The remote file name is taken from the local target, so the server must host
                    // files named exactly like SQL_SETUP_X86 and SQL_SETUP_X64.
                    string url =  "https://www.shop-software.example/update/v4/sql/" + Path.GetFileName(setupFile);

                    if (!File.Exists(setupFile))
                    {
                        Process p = new Process();
                        try
                        {
                            // The method returns whatever DownloadFile returns, so a completed
                            // download ends the checks with true. Exceptions thrown before
                            // DownloadFile's own try block, such as a failed request, are logged
                            // here and give false.
                            return DownloadFile(url, setupFile);
                        }
                        catch (Exception ex)
                        {
                            Quaretix.InShop.Designer.Codebooks.ProtocolSender.Instance.LogException(ex, infrastructure);
                        }
                        return false;
                    }

                }
            }
            catch (UnauthorizedAccessException)
            {
                // Raised when a check or the download is denied access. A non-admin user who may
                // elevate is offered a restart with elevated rights, and on success this thread
                // exits; every path in this branch returns false.
                if (!OSSecurity.IsAdmin() && OSSecurity.RightsElevationAllowed)
                {
                    DialogResult promptDlg = MessageBox.Show(infrastructure.LanguageManager.GetString(3566),
                        infrastructure.LanguageManager.GetString(0), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (promptDlg == DialogResult.Yes)
                    {
                        if (OSSecurity.RestartElevated())
                        {
                            Application.ExitThread();
                            return false;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                {
                    // An admin, or a user who cannot elevate, is warned. Choosing Yes falls
                    // through to return true and the install proceeds.
                    DialogResult promptDlg = MessageBox.Show(infrastructure.LanguageManager.GetString(3567),
                        infrastructure.LanguageManager.GetString(0), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (promptDlg == DialogResult.No)
                        return false;
                }
            }
            catch (Exception ex)
            {
                // Any other exception is logged and does not stop the install; the method still
                // returns true.
                Quaretix.InShop.Designer.Codebooks.ProtocolSender.Instance.LogException(ex, infrastructure);
            }
            return true;
        }

        /// <summary>
        /// Disables all wizard buttons. Navigation away from this page happens only through
        /// wizard.ShowPage calls, either on a failed check or after the result is parsed.
        /// </summary>
        public void PageShow(bool firstShow)
        {
            wizard.UpdateWizardButtons(false, false, false);

            if (!CheckMinimumRequirements())
            {
                // Failed checks send the wizard back to page 2.
                wizard.ShowPage(2);
                return;
            }


            lblInstalling.Text = infrastructure.LanguageManager.GetString(1699);
            // Runs setup off the UI thread. Because the worker is started from the UI thread, the
            // completed handler is raised back on it, which lets CheckInstallationResult2008R2
            // update the wizard and show dialogs.
            BackgroundWorker worker = new BackgroundWorker();
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread and blocks until setup exits. The process exit code is not
        /// read here; the result comes from the summary log instead.
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = GetSetupFile();
            startInfo.Arguments = GetExecString();
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Process p = Process.Start(startInfo);
            p.WaitForExit();
        }

        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //2008R2 vyhodnotit jinak
            CheckInstallationResult2008R2();
        }

        /// <summary>
        /// Reads the summary log that setup leaves behind and routes the wizard. Lines are trimmed,
        /// and parsing starts only after the line beginning with "Overall summary". Reading stops
        /// once an "Exit message:" line in that section has been read, or at end of file. Success
        /// depends only on the exit code, which starts at -1 and stays -1 if the file is absent or
        /// the line is missing.
        /// </summary>
        private void CheckInstallationResult2008R2()
        {
            string resultFile = string.Empty;
            if (CSCheckOSBitness.Is64BitOperatingSystem())
                resultFile = Environment.ExpandEnvironmentVariables(SQL_RESULT_FILE_X64);
            else
                resultFile = Environment.ExpandEnvironmentVariables(SQL_RESULT_FILE_X32);
            string sqlInstallResult = string.Empty;
            bool resultFound = false;
            string sqlInstallLogFileName = string.Empty;
            bool logFileNameFound = false;
            decimal exitCode = -1;
            bool exitCodeFound = false;
            string exitMessage = string.Empty;
            bool exitMessageFound = false;

            bool isSummaryOfProducts = true;

            if (File.Exists(resultFile))
            {
                string fileContent = string.Empty;
                using (StreamReader sr = new StreamReader(resultFile))
                {
                    while (((!resultFound && logFileNameFound) || !exitMessageFound) && !sr.EndOfStream)
                    {
                        string strLine = sr.ReadLine().Trim();

                        if (strLine.StartsWith(RESULT_OVERALL))
                        {
                            isSummaryOfProducts = false;
                            continue;
                        }

                        if (!isSummaryOfProducts)
                        {
                            if (strLine.StartsWith(RESULT_FILE_PARSE_PHRASE_INSTALL_RESULT))
                            {
                                sqlInstallResult = strLine.Substring(RESULT_FILE_PARSE_PHRASE_INSTALL_RESULT.Length).Trim();
                                resultFound = true;
                            }

                            if (strLine.StartsWith(RESULT_FILE_PARSE_PHRASE_EXITCODE))
                            {
                                string exitCodeStr = strLine.Substring(RESULT_FILE_PARSE_PHRASE_EXITCODE.Length).Trim();
                                // For example, "Exit code (Decimal):           0" yields 0 and
                                // takes the success branch; a value that fails to parse gives -1.
                                if (!Decimal.TryParse(exitCodeStr, out exitCode))
                                    exitCode = -1;
                                exitCodeFound = true;
                            }

                            if (strLine.StartsWith(RESULT_FILE_PARSE_PHRASE_EXITMESSAGE))
                            {  
                                exitMessage = strLine.Substring(RESULT_FILE_PARSE_PHRASE_EXITMESSAGE.Length).Trim();
                                exitMessageFound = true;
                            }
                            


                        }
                    }
                }
            }

            // Stored for later pages whether or not the run succeeded; both values stay empty when
            // the log was not found.
            wizard.AddToInternalParameters("InstallResult", sqlInstallResult);
            wizard.AddToInternalParameters("InstallMessage", exitMessage);
            if (exitCode == 0)
            {
                // Parameters for page 8: the page to go to on success, the page to return to, how
                // many attempts it gets, and the status text. This path allows 20 attempts,
                // against 1 when page 9 connects an existing warehouse.
                wizard.AddToInternalParameters("OkayIndex", 8);
                wizard.AddToInternalParameters("ReturnIndex", 2);
                wizard.AddToInternalParameters("Attempts", 20);
                wizard.AddToInternalParameters("StatusMessage", infrastructure.LanguageManager.GetString(1708));
                wizard.ShowPage(8);
            }
            else
            {
                // Passes the exit message, or, when it is empty, a fallback naming the summary log
                // path, as the {0} argument of localized string 1701.
                StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(1700),
                    string.Format(infrastructure.LanguageManager.GetString(1701),
                    string.IsNullOrEmpty(exitMessage) ? string.Format("SQL Server Setup failed. For more information, review the Setup log file in {0}.", resultFile) : exitMessage),
                  MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
                wizard.ShowPage(2);
            }
        }

        /// <summary>
        /// Picks the Windows Installer 4.5 package for the running system. Major version 6 or above
        /// gets the .msu update and 5.2 gets the 5.2 package, each matching the system's bitness;
        /// anything else, such as 5.1, gets the x86 XP package. The returned address is opened
        /// directly by the caller and is not downloaded by this code.
        /// </summary>
        public string GetInstallerFile()
        {
            /*
            Windows Vista or Windows Server 2008 : Window Installer 4.5 for Windows6.0-KB942288-v2
            Link to website (32 bit version) :
            http://www.microsoft.com/downloads/en/confirmation.aspx?familyID=72a44a9f-8793-4622-9166-e60754085d8f

            Link to website (64 bit version) :
            http://www.microsoft.com/downloads/en/confirmation.aspx?familyID=d09c8ac0-043c-4137-9a41-5cff341a13fc

            Windows 2003 Server : Window Installer 4.5 for WindowsServer2003-KB942288-v4
            Link to website(32 bit version) :
            http://www.microsoft.com/downloads/en/confirmation.aspx?familyID=ebf48f0e-4c1d-448c-bd0b-9c6c2aaa1e71

            Link to website (64 bit version) :
            http://www.microsoft.com/downloads/en/confirmation.aspx?familyID=ebf48f0e-4c1d-448c-bd0b-9c6c2aaa1e71

            Windows XP Pro : Window Installer 4.5 for WindowsXP-KB942288-v3
            Link to website :
            http://www.microsoft.com/downloads/en/confirmation.aspx?familyID=5a58b56f-60b6-4412-95b9-54d056d6f9f4
            */

            string info = string.Empty;

            if (Environment.OSVersion.Version.Major >= 6)
                info = CSCheckOSBitness.Is64BitOperatingSystem()
                    ? "https://download.microsoft.com/download/2/6/1/261fca42-22c0-4f91-9451-0e0f2e08356d/Windows6.0-KB942288-v2-x64.msu"
                    : "https://download.microsoft.com/download/2/6/1/261fca42-22c0-4f91-9451-0e0f2e08356d/Windows6.0-KB942288-v2-x86.msu";
            else if (Environment.OSVersion.Version.Major >= 5 && Environment.OSVersion.Version.Minor >= 2)
                info = CSCheckOSBitness.Is64BitOperatingSystem()
                    ? "https://download.microsoft.com/download/2/6/1/261fca42-22c0-4f91-9451-0e0f2e08356d/WindowsServer2003-KB942288-v4-x64.exe"
                    : "https://download.microsoft.com/download/2/6/1/261fca42-22c0-4f91-9451-0e0f2e08356d/WindowsServer2003-KB942288-v4-x86.exe";
            else
                info = "https://download.microsoft.com/download/2/6/1/261fca42-22c0-4f91-9451-0e0f2e08356d/WindowsXP-KB942288-v3-x86.exe";

            return info;
        }

        /// <summary>
        /// Reads the file version of msi.dll in the system directory. For example, 4.5.x and 5.0.x
        /// return true, while 3.1.x returns false. A missing file also returns false; other
        /// exceptions from the version lookup propagate to the caller.
        /// </summary>
        public bool IsWindowsInstaller45Installed()
        {
            string path = Path.Combine(Environment.SystemDirectory, "msi.dll");
            FileVersionInfo fv;
            try
            {
                fv = FileVersionInfo.GetVersionInfo(path);

            }
            catch (FileNotFoundException)
            {
                // installer not exists
                return false;
            }

            if (fv.FileMajorPart > 4 || (fv.FileMajorPart == 4 && fv.FileMinorPart >= 5))
                return true;

            return false;     // version < 4.5
        }

        /// <summary>
        /// Parses the same summary log by a different rule. It starts after the line beginning with
        /// the product line and matches untrimmed lines against the "Final result:", "Log File" and
        /// "Error String" prefixes. Reading stops once all three have been read, or at end of file.
        /// The routing afterwards matches CheckInstallationResult2008R2.
        /// </summary>
        private void CheckInstallationResult()
        {
            string resultFile = string.Empty;
            if ( CSCheckOSBitness.Is64BitOperatingSystem() )
                resultFile = Environment.ExpandEnvironmentVariables(SQL_RESULT_FILE_X64);
            else
                resultFile = Environment.ExpandEnvironmentVariables(SQL_RESULT_FILE_X32);
            string sqlInstallResult = string.Empty;
            bool resultFound = false;
            string sqlInstallLogFileName = string.Empty;
            bool logFileNameFound = false;
            string sqlInstallErrorString = string.Empty;
            bool errorStringFound = false;

            bool isSummaryOfProducts = true;
            
            if (File.Exists(resultFile))
            {
                string fileContent = string.Empty;
                using (StreamReader sr = new StreamReader(resultFile))
			    {
                    while ( ( !(resultFound && logFileNameFound) || !errorStringFound ) && !sr.EndOfStream)
			        {
                        string strLine = sr.ReadLine();
                        if (strLine.StartsWith(RESULT_PRODUCT))
                        {
                            isSummaryOfProducts = false;
                            continue;
                        }

                        if (!isSummaryOfProducts)
                        {
                            if (strLine.StartsWith(RESULT_FILE_PARSE_PHRASE_INSTALL_RESULT))
                            {
                                sqlInstallResult = strLine.Substring(RESULT_FILE_PARSE_PHRASE_INSTALL_RESULT.Length).Trim();
                                resultFound = true;
                            }

                            if (strLine.StartsWith(RESULT_FILE_PARSE_PHRASE_LOGFILE_NAME))
                            {
                                sqlInstallLogFileName = strLine.Substring(RESULT_FILE_PARSE_PHRASE_LOGFILE_NAME.Length).Trim();
                                logFileNameFound = true;
                            }

                            if (strLine.StartsWith(RESULT_FILE_PARSE_PHRASE_ERROR))
                            {
                                sqlInstallErrorString = strLine.Substring(RESULT_FILE_PARSE_PHRASE_ERROR.Length).Trim();
                                errorStringFound = true;
                            }
                        }
			        }
                }
            }

            wizard.AddToInternalParameters("InstallResult", sqlInstallResult);
            wizard.AddToInternalParameters("InstallMessage", sqlInstallErrorString);
            // Success means the final result equals "successful" ignoring case, so "Successful"
            // passes; any other text, or an empty result, shows the error dialog.
            if (string.Compare(sqlInstallResult, "successful", true) == 0)
            {
                wizard.AddToInternalParameters("OkayIndex", 8);
                wizard.AddToInternalParameters("ReturnIndex", 2);
                wizard.AddToInternalParameters("Attempts", 20);
                wizard.AddToInternalParameters("StatusMessage", infrastructure.LanguageManager.GetString(1708));
                wizard.ShowPage(8);
            }
            else
            {
                StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(1700),
                    string.Format(infrastructure.LanguageManager.GetString(1701), 
                    string.IsNullOrEmpty(sqlInstallErrorString) ? string.Format("SQL Server Setup failed. For more information, review the Setup log file in {0}.", resultFile) : sqlInstallErrorString),
                  MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
                wizard.ShowPage(2);
            }
        }



        /// <summary>
        /// Resets the label to the same text PageShow sets while setup runs.
        /// </summary>
        public void UpdateGUI()
        {
            lblInstalling.Text = infrastructure.LanguageManager.GetString(1699);
        }

        /// <summary>
        /// Always -1; this page navigates by calling wizard.ShowPage from its own handlers.
        /// </summary>
        public int GetNextPageIndex(bool nextBottonPressed)
        {
            return -1;
        }

        private string GetSetupFile()
        {
            string exeFile = SQL_SETUP;
            if (CSCheckOSBitness.Is64BitOperatingSystem())
                exeFile = SQL_SETUP_X64;
            else
                exeFile = SQL_SETUP_X86;

            // Returns an absolute path under the application root, matching the file
            // CheckMinimumRequirements checked or downloaded.
            return Path.Combine(infrastructure.DesignerPaths.ApplicationRoot, exeFile);
        }

        private string GetExecString ()
        {
            // The wizard parameters arrive as objects; EscapeArgument turns a null into an empty
            // string through Convert.ToString.
            return string.Format(SQL_INSTALL_STRING, EscapeArgument(wizard.GetInternalParameter("InstanceName")), EscapeArgument(wizard.GetInternalParameter("PWD")));
        }

        /// <summary>
        /// Escapes a value for placement between double quotes on a Windows command line, where
        /// backslashes are literal unless they precede a quote. Runs of backslashes are counted and
        /// written only once the next character is known. Before a quote they are doubled plus one,
        /// so the quote stays literal; before any other character they are written unchanged.
        /// Example: a\"b becomes a\\\"b.
        /// </summary>
        private static string EscapeArgument(object value)
        {
            string text = Convert.ToString(value);
            StringBuilder sb = new StringBuilder();
            int backslashes = 0;
            foreach (char c in text)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            // Trailing backslashes are doubled because the placeholder's closing quote follows.
            // For example, C:\dir\ becomes C:\dir\\, so that final quote still ends the argument.
            sb.Append('\\', backslashes * 2);
            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// Streams the file at url into outFile while showing a progress wait form, and returns
        /// true when the copy finishes. Errors during the copy are logged and give false, and the
        /// partial file is then deleted in the finally block. Errors while creating the request or
        /// getting the response happen before the try block and reach the caller.
        /// </summary>
        private bool DownloadFile(string url, string outFile)
        {
            bool bResult = false;

            WaitFormHelper waitForm = new WaitFormHelper(infrastructure, false);

            WebRequest req = WebRequest.Create(url);
            HttpWebResponse response = req.GetResponse() as HttpWebResponse;
            Stream stream = response.GetResponseStream();

            if (!Directory.Exists(Path.GetDirectoryName(outFile)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(outFile));
            }

            // FileMode.Create truncates any existing file at the target.
            FileStream fs = new FileStream(outFile, FileMode.Create);
            try
            {
                long len = response.ContentLength;

                // The progress bar maximum is the response length in bytes; each chunk moves the
                // bar to the file position before that chunk is written.
                waitForm.SetProgressBarMaxValue((int)response.ContentLength);
                waitForm.SetInfoLabel( infrastructure.LanguageManager.GetString(1243));
                waitForm.Show();

                byte[] buffer = new byte[DEF_PACKET_LENGTH];
                int bytes;
                bool cancel = false;

                // Reads up to DEF_PACKET_LENGTH bytes at a time, until Read returns 0 at the end
                // of the stream.
                while ((bytes = stream.Read(buffer, 0, buffer.Length)) > 0 && cancel == false)
                {
                    waitForm.SetProgressBarValue((int)fs.Position);
                    if (cancel)
                    {
                        break;
                    }
                    fs.Write(buffer, 0, bytes);
                }
                bResult = true;
            }
            catch (Exception ex)
            {
                Quaretix.InShop.Designer.Codebooks.ProtocolSender.Instance.LogException(ex, infrastructure);
            }
            finally
            {
                // Cleanup runs on both success and failure. The file stream is closed before the
                // delete so that the file is no longer held open.
                waitForm.Hide();
                waitForm.Dispose();

                stream.Close();
                response.Close();
                fs.Close(); 
                fs.Dispose();
                if (!bResult && File.Exists(outFile))
                    File.Delete(outFile);
            }
            return bResult;
        }
    }
}
