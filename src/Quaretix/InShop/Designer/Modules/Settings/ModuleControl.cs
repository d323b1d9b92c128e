/*
 * Hosts settings pages in one panel and swaps them as tree items are picked. ShowSettingsTab
 * creates a page once, by scanning this assembly for a matching control, and caches it in _pages.
 * Later calls only bring the cached page to the front. The save button tracks the page in
 * _current: pages report edits through a callback that enables it, and a successful save disables
 * it again. Before leaving a page with unsaved changes, the user is asked whether to save it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules.Settings
{
    /// <summary>
    /// Client area of the settings module. It shows one settings page at a time: the control of
    /// this assembly implementing ISettingsInterface whose TabID is the selected tree item.
    /// </summary>
    public class ModuleControl : UserControl
    {
        private ToolStrip toolStrip;
        private ToolStripButton btnSaveChanges;
        private Panel pnlHeader;
        private PictureBox pbImage;
        private Label lblDescription;
        private Panel pnlPage;
        /// <summary>
        /// Pages are kept here after their first display, so unsaved edits survive switching to
        /// another tab and back.
        /// </summary>
        private Dictionary<int, Control> _pages = new Dictionary<int, Control>();
        /// <summary>
        /// Stays null until the first page is shown successfully.
        /// </summary>
        private ISettingsInterface _current;

        public ModuleControl()
        {
            toolStrip = new ToolStrip();
            btnSaveChanges = new ToolStripButton();
            pnlHeader = new Panel();
            pbImage = new PictureBox();
            lblDescription = new Label();
            pnlPage = new Panel();
            SuspendLayout();
            btnSaveChanges.Image = Properties.Resources.save;
            btnSaveChanges.Enabled = false;
            btnSaveChanges.Click += new EventHandler(btnSaveChanges_Click);
            toolStrip.Items.Add(btnSaveChanges);
            pbImage.SetBounds(4, 4, 32, 32);
            lblDescription.SetBounds(44, 4, 600, 32);
            lblDescription.TextAlign = ContentAlignment.MiddleLeft;
            lblDescription.Font = new Font(lblDescription.Font, FontStyle.Bold);
            pnlHeader.Height = 40;
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Controls.AddRange(new Control[] { pbImage, lblDescription });
            pnlPage.Dock = DockStyle.Fill;
            pnlPage.AutoScroll = true;
            // The Fill panel is added before the docked-top controls so it takes only the space
            // they leave.
            Controls.Add(pnlPage);
            Controls.Add(pnlHeader);
            Controls.Add(toolStrip);
            btnSaveChanges.Text = btnSaveChanges.ToolTipText = InstanceInfo.Infrastructure.LanguageManager.GetString(3125);
            ResumeLayout(false);
            ThemeColorManager.ThemeForm(this);
        }

        /// <summary>
        /// Shows the page of the given tree item; unsaved changes of the page shown so far are
        /// offered for saving first.
        /// </summary>
        public void ShowSettingsTab(int tabID)
        {
            Control page;
            if (!_pages.TryGetValue(tabID, out page))
            {
                // LoadSettings runs only here, on first creation; a cached page is not reloaded on
                // later visits.
                page = createPage(tabID);
                if (page == null)
                    return;
                _pages.Add(tabID, page);
                ((ISettingsInterface)page).LoadSettings();
                ((IReportsChanges)page).ReportDataChangedHandler = page_DataChanged;
                // Only this page type gets a saved callback; other pages clear the button only
                // through SaveSettings.
                if (page is SettingsControls.GlobalSetSectionSettings)
                    ((SettingsControls.GlobalSetSectionSettings)page).SaveTextEvent += page_Saved;
                page.Dock = DockStyle.Fill;
                pnlPage.Controls.Add(page);
            }
            // The new page is already built and loaded before the previous one is offered for
            // saving.
            if (_current != null && _current != page)
                SaveSettings(false);
            _current = (ISettingsInterface)page;
            pbImage.Image = _current.Image;
            lblDescription.Text = _current.Description;
            // All cached pages fill pnlPage, so bringing one to the front is what makes it
            // visible.
            page.BringToFront();
            // The button takes the new page's own dirty state instead of keeping the previous
            // page's.
            btnSaveChanges.Enabled = _current.DataChanged;
        }

        private Control createPage(int tabID)
        {
            foreach (Type t in GetType().Assembly.GetTypes())
            {
                // A page must be a concrete Control that implements ISettingsInterface.
                if (t.IsAbstract || !typeof(ISettingsInterface).IsAssignableFrom(t) || !typeof(Control).IsAssignableFrom(t))
                    continue;
                TabIDAttribute[] attrs = (TabIDAttribute[])t.GetCustomAttributes(typeof(TabIDAttribute), false);
                // Only the first TabIDAttribute declared on the type itself is checked; inherited
                // attributes are ignored.
                if (attrs.Length > 0 && attrs[0].TabID == tabID)
                    return (Control)Activator.CreateInstance(t);
            }
            return null;
        }

        private void page_DataChanged(object sender)
        {
            // The sender is ignored, so a report from any cached page enables the button.
            btnSaveChanges.Enabled = true;
        }

        private void page_Saved(object sender)
        {
            btnSaveChanges.Enabled = false;
        }

        /// <summary>
        /// Saves the page shown; without force the user is asked first, and only when it has
        /// unsaved changes.
        /// </summary>
        public void SaveSettings(bool force)
        {
            // An enabled button also counts as unsaved changes, even when the page's DataChanged
            // is false.
            if (_current == null || (!force && !_current.DataChanged && !btnSaveChanges.Enabled))
                return;
            // Answering No keeps the page's edits unsaved.
            if (!force && MessageBox.Show(InstanceInfo.Infrastructure.LanguageManager.GetString("Settings", "msgQuerySaveChanges"),
                _current.Description, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // The button is cleared only when the page reports success; a failed save leaves it
            // enabled.
            if (_current.SaveSettings())
                btnSaveChanges.Enabled = false;
        }

        private void btnSaveChanges_Click(object sender, EventArgs e)
        {
            try
            {
                SaveSettings(true);
            }
            catch (Exception ex)
            {
                // Exceptions from saving are logged, not shown, and the button keeps its state.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }
    }
}
