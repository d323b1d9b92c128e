/*
 * Editor for the user texts of one text group. A list of texts sits on the left; for the selected
 * text the right side shows its read-only default, the switch to use the shop's own text, and that
 * text. An edit goes from textEdited to updateText, either at once or through the update button,
 * and applyText copies the controls into the UserText and records it in changedTexts. SaveSettings
 * saves that list and clears it. The loading flag keeps the filling done by LoadTexts and showText
 * from being taken as a user edit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Designer.Modules.LayoutModule
{
    /// <summary>
    /// Edits the user texts of one text group (for the active language): the list of texts, the
    /// default text, and the shop's own wording with the switch to use it. Modules put it on a tab.
    /// </summary>
    public class TextGroupControl : UserControl
    {
        public delegate void DataChangedEventHandler(object sender);
        public delegate void SaveTextEventHandler(object sender);

        public event DataChangedEventHandler DataChangedEvent;
        public event SaveTextEventHandler SaveTextEvent;

        private TextGroup textGroup;
        private string textGroupID;
        private bool autoUpdate;
        private bool saveImmediatelly = true;
        /// <summary>
        /// True while the controls are filled from data; textEdited ignores events then.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Texts applied but not yet saved, each held at most once.
        /// </summary>
        private List<UserText> changedTexts = new List<UserText>();

        private ListBox lbTexts = new ListBox();
        private Label lblDefText = new Label();
        private TextBox tbDefText = new TextBox();
        private CheckBox cbUseText = new CheckBox();
        private TextBox tbText = new TextBox();
        private Button btnUpdate = new Button();

        public TextGroupControl()
        {
            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            lbTexts.Dock = DockStyle.Fill;
            // Choosing another text refills the editors and disables the update button, so an edit
            // not yet applied is dropped.
            lbTexts.SelectedIndexChanged += delegate { showText(); };
            split.Panel1.Controls.Add(lbTexts);

            lblDefText.Dock = DockStyle.Top;
            tbDefText.Dock = DockStyle.Top;
            tbDefText.Multiline = true;
            tbDefText.Height = 80;
            tbDefText.ReadOnly = true;
            cbUseText.Dock = DockStyle.Top;
            tbText.Dock = DockStyle.Fill;
            tbText.Multiline = true;
            tbText.ScrollBars = ScrollBars.Vertical;
            btnUpdate.Dock = DockStyle.Bottom;
            btnUpdate.Enabled = false;
            cbUseText.CheckedChanged += delegate { textEdited(); };
            tbText.TextChanged += delegate { textEdited(); };
            btnUpdate.Click += delegate { updateText(); };
            // The order of AddRange sets the docking. btnUpdate, last in the collection, docks
            // first at the bottom; then lblDefText, tbDefText and cbUseText stack from the top in
            // that order, and tbText fills the rest.
            split.Panel2.Controls.AddRange(new Control[] { tbText, cbUseText, tbDefText, lblDefText, btnUpdate });
            Controls.Add(split);

            // Without Infrastructure the label, check box and button keep empty texts.
            if (InstanceInfo.Infrastructure != null)
            {
                lblDefText.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1132);
                cbUseText.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1133);
                btnUpdate.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1126);
            }
        }

        /// <summary>
        /// Loads the text group with this external ID.
        /// </summary>
        public TextGroupControl(string textGroupID) : this()
        {
            this.textGroupID = textGroupID;
            Reload();
        }

        public TextGroupControl(string textGroupID, TextGroup textGroup) : this()
        {
            this.textGroupID = textGroupID;
            // The given group is used, and the ID is kept only for later Reload calls.
            LoadTexts(textGroup);
        }

        public string TextGroupID
        {
            get { return textGroupID; }
            set { textGroupID = value; }
        }

        /// <summary>
        /// Edits go to the text at once; otherwise the update button applies them.
        /// </summary>
        public bool AutoUpdate
        {
            get { return autoUpdate; }
            set { autoUpdate = value; }
        }

        /// <summary>
        /// An applied text is saved at once (and SaveTextEvent raised); otherwise SaveSettings
        /// saves the changed texts.
        /// </summary>
        public bool SaveImmediatelly
        {
            get { return saveImmediatelly; }
            set { saveImmediatelly = value; }
        }

        public void LoadTexts(TextGroup textGroup)
        {
            this.textGroup = textGroup;
            // Loading a group drops any applied but unsaved changes.
            changedTexts.Clear();
            loading = true;
            try
            {
                lbTexts.Items.Clear();
                if (textGroup != null)
                    foreach (UserText userText in textGroup.AllUserTexts)
                        lbTexts.Items.Add(new TextItem(userText));
                // The refilled list has no selection, so showText clears the editors and disables
                // them.
                showText();
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Reads the group again by its ID (or the group given last when no ID is set).
        /// </summary>
        public void Reload()
        {
            // Without an ID, the group given last is loaded again from the same object. With an
            // ID, the group is read anew through a LayoutModule built from the infrastructure's
            // services.
            TextGroup group = textGroup;
            if (!string.IsNullOrEmpty(textGroupID))
            {
                Quaretix.InShop.LayoutModule.LayoutModule layoutModule = new Quaretix.InShop.LayoutModule.LayoutModule(
                    InstanceInfo.Infrastructure.DbEngine, InstanceInfo.Infrastructure.LogObject,
                    InstanceInfo.Infrastructure.CacheManager, InstanceInfo.Infrastructure.BusinessCore);
                group = layoutModule.GetTextGroup(textGroupID);
            }
            LoadTexts(group);
        }

        /// <summary>
        /// Applies a pending edit and saves every changed text.
        /// </summary>
        public void SaveSettings()
        {
            // An enabled update button means the controls hold an edit that has not been applied
            // yet.
            if (btnUpdate.Enabled)
                applyText();
            foreach (UserText userText in changedTexts)
                userText.Save(false);
            changedTexts.Clear();
        }

        private UserText currentText
        {
            // Null when nothing is selected.
            get { return lbTexts.SelectedItem == null ? null : ((TextItem)lbTexts.SelectedItem).UserText; }
        }

        private void showText()
        {
            UserText userText = currentText;
            // The previous flag is restored rather than cleared, because LoadTexts calls this
            // while it is already loading.
            bool oldLoading = loading;
            loading = true;
            try
            {
                // A text with no UserLanguageText shows empty boxes and an unchecked switch;
                // applying an edit creates it.
                tbDefText.Text = userText != null && userText.UserLanguageText != null ? userText.UserLanguageText.DefaultText : string.Empty;
                tbText.Text = userText != null && userText.UserLanguageText != null ? userText.UserLanguageText.Text : string.Empty;
                cbUseText.Checked = userText != null && userText.UserLanguageText != null && userText.UserLanguageText.UseUserText;
                tbText.Enabled = cbUseText.Enabled = userText != null;
                btnUpdate.Enabled = false;
            }
            finally
            {
                loading = oldLoading;
            }
        }

        private void textEdited()
        {
            if (loading || currentText == null)
                return;
            // With AutoUpdate each change, even a single keystroke, is applied at once, and with
            // SaveImmediatelly it is also saved each time.
            if (autoUpdate)
                updateText();
            else
                btnUpdate.Enabled = true;
        }

        private void updateText()
        {
            applyText();
            if (saveImmediatelly)
            {
                // SaveSettings saves every changed text, not only the current one, before
                // SaveTextEvent is raised.
                SaveSettings();
                if (SaveTextEvent != null)
                    SaveTextEvent(this);
            }
        }

        private void applyText()
        {
            UserText userText = currentText;
            // The button is disabled before anything else, so the SaveSettings call in updateText
            // does not apply the same edit a second time.
            btnUpdate.Enabled = false;
            if (userText == null)
                return;
            // PrepareForUpdate comes before the language text is created or changed.
            userText.PrepareForUpdate();
            if (userText.UserLanguageText == null)
                userText.CreateUserLanguageText();
            userText.UserLanguageText.UseUserText = cbUseText.Checked;
            userText.UserLanguageText.Text = tbText.Text;
            if (!changedTexts.Contains(userText))
                changedTexts.Add(userText);
            if (DataChangedEvent != null)
                DataChangedEvent(this);
        }

        private class TextItem
        {
            public readonly UserText UserText;

            public TextItem(UserText userText)
            {
                UserText = userText;
            }

            public override string ToString()
            {
                // The list shows each text by its TextID.
                return UserText.ISObject.TextID;
            }
        }
    }
}
