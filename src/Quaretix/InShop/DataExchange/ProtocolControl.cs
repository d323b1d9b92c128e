/*
 * Shows a protocol file in an inner ExchangeProtocolControl and lets the user either copy that
 * file elsewhere or send its text to a hotline web service. ViewDocument (or the FileName
 * property) must set the file first, because SaveProtocol and SendProtocol both work from
 * _FileName. SendProtocol fills connection settings through LoadSettings, which reads the
 * configuration section picked by WarehouseIndex, so CfgMan and WarehouseIndex should be set
 * before sending. Message text comes from the language manager, with built-in defaults when none
 * is set or no translation exists.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Designer.Languages;
using System.IO;

namespace Quaretix.InShop.DataExchange
{
    public partial class ProtocolControl : UserControl
    {
        /// <summary>
        /// Value keys inside a warehouse's "Shop.Connection.&lt;index&gt;" configuration section.
        /// </summary>
        private const string FTP_SERVER_ADDRESS = "FtpAddress";
        private const string FTP_SERVER_UID = "FtpUser";
        private const string FTP_SERVER_PWD = "FtpPassword";
        private const string WWW_ADDRESS = "WWWAddress";
        private const string FTP_ENABLED = "FtpIsEnabled";
        private const string SERVER_UID = "ServerUser";
        private const string SERVER_PWD = "ServerPassword";

        private Quaretix.InShop.Misc.Configuration.ConfigManager _CfgMan = null;
        /// <summary>
        /// Stays -1 until set; left at that, LoadSettings looks for the section
        /// "Shop.Connection.-1".
        /// </summary>
        private int _WarehouseIndex = -1;

        private ExchangeProtocolControl _innerControl;
        private LanguageManager _LanguageManager;
        private string _FileName;
        
        public ProtocolControl(LanguageManager langManager)
        {
            InitializeComponent();
            _LanguageManager = langManager;
            
            _innerControl = new ExchangeProtocolControl();
            _innerControl.LanguageManager = _LanguageManager;
            // The inner control starts at the origin with this control's client size and is
            // anchored to all four edges, so it resizes along with this control.
            _innerControl.Size = this.ClientSize;
            _innerControl.Left = 0;
            _innerControl.Top = 0;
            this.Controls.Add(_innerControl);
            _innerControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        public void ViewDocument(string FileName)
        {
            // Kept both here and on the inner control; this copy is the one that saving and
            // sending read.
            _FileName = FileName;
            _innerControl.FileName = FileName;
            _innerControl.Visible = true;
        }

        public void SaveProtocol()
        {
            try {
                // If the file does not exist, nothing happens and no dialog is shown.
                if (File.Exists(_FileName))
                {
                    DialogResult res = saveFileDialog.ShowDialog();
                    if (res == DialogResult.OK)
                    {
                        // Overwrite is true, so a file already at the chosen path is replaced.
                        File.Copy(_FileName, saveFileDialog.FileName, true);
                    }
                }
            } catch (UnauthorizedAccessException e) {
                #region exception handling
                // Admins only see the error. Other users are offered an elevated restart, and the
                // current UI thread exits only when RestartElevated returns true.
                if (Quaretix.InShop.Designer.Warehouses.OSSecurity.IsAdmin()) {
                    MessageBox.Show(e.Message, "Nelze uložit protokol.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                } else {
                    DialogResult dr = MessageBox.Show(getText("msgLowPrivileges", "Níže uvedená vyjímka byla pravděpodobně způsobena nízkým oprávněním aplikace.  \nChcete restartovat program jako admin? (Doporučeno)") + "\n" + e.Source + "\n" + e.Message, "Quaretix InShop Manager 4", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                    if (dr == DialogResult.Yes) {
                        if (Quaretix.InShop.Designer.Warehouses.OSSecurity.RestartElevated(false, false))
                            System.Windows.Forms.Application.ExitThread();
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Looks up "ProtocolControl." + key in the "Exchanges" section. It returns def when no
        /// manager is set or the lookup gives null or empty; for example,
        /// getText("msgLowPrivileges", d) with no manager returns d.
        /// </summary>
        private string getText(string key, string def) { 
            if (_LanguageManager == null) return def;
            string result = _LanguageManager.GetString("Exchanges", "ProtocolControl." + key);
            if (string.IsNullOrEmpty(result)) return def;
            return result;
        }

        public Quaretix.InShop.Misc.Configuration.ConfigManager CfgMan
        {
            get { return _CfgMan; }
            set { _CfgMan = value; }
        }

        public int WarehouseIndex
        {
            get
            {
                return _WarehouseIndex;
            }
            set
            {
                _WarehouseIndex = value;
            }
        }

        public void LoadSettings(Quaretix.InShop.DataExchange.cz.inshop.www.DataExchnageSettings des)
        {
            const string SHOP_CONNECTION = "Shop.Connection.";
            // For example, WarehouseIndex 2 gives "Shop.Connection.2".
            string warehouseSection = SHOP_CONNECTION + _WarehouseIndex;
            if ((_CfgMan != null) && (_CfgMan.SectionExists(warehouseSection)))
            {
                des.FTPServer = _CfgMan.ReadValue(warehouseSection, FTP_SERVER_ADDRESS);
                des.LoginName = _CfgMan.ReadValue(warehouseSection, FTP_SERVER_UID);
                des.WWWAddress = _CfgMan.ReadValue(warehouseSection, WWW_ADDRESS);
                des.ExchangeLoginName = _CfgMan.ReadValue(warehouseSection, SERVER_UID);
            }
            else
            {
                // With no manager or no matching section, all four fields are cleared to empty
                // instead of keeping earlier values.
                des.FTPServer =  des.LoginName = des.WWWAddress = des.ExchangeLoginName = String.Empty;
            }
        }

        public bool SendProtocol()
        {
            Quaretix.InShop.DataExchange.cz.inshop.www.SendProtocolService sendProtocolService = new Quaretix.InShop.DataExchange.cz.inshop.www.SendProtocolService();
            var settings = new Quaretix.InShop.DataExchange.cz.inshop.www.DataExchnageSettings();
            // Settings are read at call time, before the dialog, so they reflect the current
            // CfgMan and WarehouseIndex.
            LoadSettings(settings);
            SendProtocolForm sendForm = new SendProtocolForm();
            if (sendForm.ShowDialog(this) == DialogResult.OK)
            {
                // The file is read only after the user confirms the dialog; a missing or
                // unreadable file throws here, and this method does not catch it.
                string protocol = File.ReadAllText(_FileName);
                Quaretix.InShop.DataExchange.cz.inshop.www.ProtocolSendingError psError = sendProtocolService.SendProtocolToHotline(protocol, String.Empty, sendForm.Email, sendForm.Subject, sendForm.Note, settings, String.Empty, "<service-password>");
                // Returns true only when the service reports OK. Any other ProtocolSendingError is
                // shown by name inside message 2391 and returns false.
                if (psError == Quaretix.InShop.DataExchange.cz.inshop.www.ProtocolSendingError.OK)
                {
                    Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(this.Text, ExchangeClientControl.InstanceInfo.LangManager.GetString(2390), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return true;
                }
                else
                {
                    Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(this.Text, String.Format(ExchangeClientControl.InstanceInfo.LangManager.GetString(2391), psError.ToString()), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            // Reached when the dialog is cancelled, so the service is never called.
            return false;
        }

        #region Designer Generated Code

        private System.ComponentModel.IContainer components = null;
        private SaveFileDialog saveFileDialog;

        #endregion

    }
}
