using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// SEO settings page (section SEOSETTINGS): friendly catalogue filters and the action rules
    /// of friendly URLs, listed per language.
    /// </summary>
    [TabID(900140)]
    public partial class SeoSettings
    {
        private GlobalSettSection SeoSettingsSection;
        private ActionDataRuleList ActionRules;
        private InShop.LayoutModule.LayoutModule layoutModule;
        private List<Language> _actionsVisibleLanguages = new List<Language>();
        private string _actionsSelectedLanguage;
        private bool _actionsShowMoreLanguages = false;
        private bool _actionRulesChanged = false;
        private bool _DataChanged = false;
        /// <summary>
        /// This is a counter rather than a flag, so nested lock/unlock pairs keep events suppressed
        /// until the outermost unlock.
        /// </summary>
        private int _eventsLock = 0;

        private CheckBox chkUseFriendlyFiltering;
        private CheckBox chkFilterManufacturers;
        private CheckBox chkFilterFlags;
        private CheckBox chkFilterPrices;
        private CheckBox chkFilterParameters;
        private CheckBox chkActionRulesEnabled;
        private ToolStrip tsActions;
        private ToolStripButton tsAddActionRule;
        private ToolStripButton tsEditActionRule;
        private ToolStripButton tsRemoveRule;
        private ToolStripButton tsBtnResetActionRules;
        private ToolStripComboBox tsBtnLanguage;
        private ListView lvActions;

        public SeoSettings()
        {
            FlowLayoutPanel pnlFilters = new FlowLayoutPanel();
            chkUseFriendlyFiltering = new CheckBox();
            chkFilterManufacturers = new CheckBox();
            chkFilterFlags = new CheckBox();
            chkFilterPrices = new CheckBox();
            chkFilterParameters = new CheckBox();
            chkActionRulesEnabled = new CheckBox();
            tsActions = new ToolStrip();
            tsAddActionRule = new ToolStripButton();
            tsEditActionRule = new ToolStripButton();
            tsRemoveRule = new ToolStripButton();
            tsBtnResetActionRules = new ToolStripButton();
            tsBtnLanguage = new ToolStripComboBox();
            lvActions = new ListView();
            SuspendLayout();
            // The order of this array is the order in which the boxes appear in the flow panel.
            foreach (CheckBox chk in new CheckBox[] { chkUseFriendlyFiltering, chkFilterManufacturers, chkFilterFlags, chkFilterPrices, chkFilterParameters, chkActionRulesEnabled })
            {
                chk.AutoSize = true;
                pnlFilters.Controls.Add(chk);
            }
            chkUseFriendlyFiltering.Name = "chkUseFriendlyFiltering";
            chkFilterManufacturers.Name = "chkFilterManufacturers";
            chkFilterFlags.Name = "chkFilterFlags";
            chkFilterPrices.Name = "chkFilterPrices";
            chkFilterParameters.Name = "chkFilterParameters";
            chkActionRulesEnabled.Name = "chkActionRulesEnabled";
            chkUseFriendlyFiltering.CheckedChanged += new EventHandler(chkUseFriendlyFiltering_CheckedChanged);
            // The four filter boxes only mark the page changed. The other two boxes have handlers
            // of their own.
            chkFilterManufacturers.CheckedChanged += new EventHandler(GenericValueChanged);
            chkFilterFlags.CheckedChanged += new EventHandler(GenericValueChanged);
            chkFilterPrices.CheckedChanged += new EventHandler(GenericValueChanged);
            chkFilterParameters.CheckedChanged += new EventHandler(GenericValueChanged);
            chkActionRulesEnabled.CheckedChanged += new EventHandler(chkActionRulesEnabled_CheckedChanged);
            pnlFilters.Dock = DockStyle.Top;
            pnlFilters.AutoSize = true;
            tsAddActionRule.Name = "tsAddActionRule";
            tsAddActionRule.Click += new EventHandler(toolStripButton1_Click);
            tsEditActionRule.Name = "tsEditActionRule";
            tsEditActionRule.Click += new EventHandler(toolStripButton3_Click);
            tsRemoveRule.Name = "tsRemoveRule";
            tsRemoveRule.Click += new EventHandler(tsRemoveRule_Click);
            tsBtnResetActionRules.Name = "tsBtnResetActionRules";
            tsBtnResetActionRules.Click += new EventHandler(tsBtnResetActionRules_Click);
            tsBtnLanguage.Name = "tsBtnLanguage";
            tsBtnLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            tsBtnLanguage.SelectedIndexChanged += new EventHandler(tsBtnLanguage_SelectedIndexChanged);
            tsActions.Items.AddRange(new ToolStripItem[] { tsAddActionRule, tsEditActionRule, tsRemoveRule, tsBtnResetActionRules, tsBtnLanguage });
            tsActions.Dock = DockStyle.Top;
            lvActions.Name = "lvActions";
            lvActions.View = View.Details;
            lvActions.CheckBoxes = true;
            lvActions.FullRowSelect = true;
            lvActions.HideSelection = false;
            lvActions.Dock = DockStyle.Fill;
            foreach (string column in new string[] { "colName", "colLanguage", "colPath", "colAction", "colParameters" })
                lvActions.Columns.Add(column, column, 150);
            lvActions.Groups.Add(new ListViewGroup("grpActions", string.Empty));
            lvActions.Groups.Add(new ListViewGroup("grpTemplates", string.Empty));
            lvActions.SelectedIndexChanged += new EventHandler(lvActions_SelectedIndexChanged);
            lvActions.ItemCheck += new ItemCheckEventHandler(lvActions_ItemCheck);
            lvActions.ItemChecked += new ItemCheckedEventHandler(lvActions_ItemChecked);
            lvActions.DoubleClick += new EventHandler(lvActions_DoubleClick);
            lvActions.KeyPress += new KeyPressEventHandler(lvActions_KeyPress);
            lvActions.KeyDown += new KeyEventHandler(lvActions_KeyDown);
            // Docked controls are laid out starting from the one added last. pnlFilters therefore
            // takes the top, tsActions goes under it, and lvActions fills what remains.
            Controls.Add(lvActions);
            Controls.Add(tsActions);
            Controls.Add(pnlFilters);
            Name = "SeoSettings";
            Size = new Size(800, 500);
            ResumeLayout(false);
            // Without the infrastructure getText cannot run, so the controls keep empty texts.
            if (InstanceInfo.Infrastructure != null)
            {
                foreach (CheckBox chk in new CheckBox[] { chkUseFriendlyFiltering, chkFilterManufacturers, chkFilterFlags, chkFilterPrices, chkFilterParameters, chkActionRulesEnabled })
                    chk.Text = getText(chk.Name);
                foreach (ToolStripItem item in tsActions.Items)
                    item.ToolTipText = getText(item.Name);
                foreach (ColumnHeader column in lvActions.Columns)
                    column.Text = getText(column.Name);
                lvActions.Groups[0].Header = getText("grpActions");
                lvActions.Groups[1].Header = getText("grpTemplates");
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
            }
        }

        public string Description
        {
            get { return getText("Description"); }
        }

        public Image Image
        {
            get { return Properties.Resources.seo_settings_32x32; }
        }

        public bool DataChanged
        {
            get { return _DataChanged; }
        }

        public IReportsChanges.DataChangedHandler ReportDataChangedHandler { get; set; }

        public bool LoadSettings()
        {
            // The lock keeps the control changes made while loading from marking the page changed
            // through GenericValueChanged. The finally block releases it even if loading throws.
            lockEvents();
            try
            {
                SeoSettingsSection = new GlobalSettSection(InstanceInfo.Infrastructure.BusinessCore, "SEOSETTINGS");
                // The layout module is created on the first load and reused on every later load.
                if (layoutModule == null)
                    layoutModule = new InShop.LayoutModule.LayoutModule(InstanceInfo.Infrastructure.DbEngine, InstanceInfo.Infrastructure.LogObject,
                        InstanceInfo.Infrastructure.CacheManager, InstanceInfo.Infrastructure.BusinessCore);
                loadFriendlyFilters();
                // Setting Checked to the value it already has raises no CheckedChanged. The
                // handler is therefore called directly, so its effect applies whatever the loaded
                // value is.
                chkUseFriendlyFiltering_CheckedChanged(this, EventArgs.Empty);
                bool isChange;
                loadFriendlyActions(out isChange);
                // A null argument is passed here to get the initial list of visible languages.
                _actionsVisibleLanguages = getActionsVisibleLanguages(null);
                fillComboLanguages();
                updateSelectedLanguage();
                // Duplicate rules disabled while loading make the page differ from what is stored.
                _actionRulesChanged = isChange;
                _DataChanged = isChange;
            }
            finally
            {
                unlockEvents();
            }
            return true;
        }

        public bool SaveSettings()
        {
            saveFriendlyFilters();
            // The action rules are written only when they changed, while the filters and the
            // section are saved every time.
            if (_actionRulesChanged)
                saveFriendlyActions();
            SeoSettingsSection.Save();
            // The flags are cleared only after every save call returns. If a save throws, the page
            // stays marked changed.
            _actionRulesChanged = false;
            _DataChanged = false;
            return true;
        }

        /// <summary>
        /// Any edit of the page: marks it changed and reports it to the host, unless the change
        /// comes from loading.
        /// </summary>
        private void GenericValueChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;
            _DataChanged = true;
            // The host may not have set a handler, in which case the change is only recorded in
            // _DataChanged.
            if (ReportDataChangedHandler != null)
                ReportDataChangedHandler(this);
        }

        private void lockEvents()
        {
            _eventsLock++;
        }

        private void unlockEvents()
        {
            // The guard means an unmatched unlock never drives the counter below zero, which would
            // leave events unlocked during a later lock.
            if (_eventsLock > 0)
                _eventsLock--;
        }

        private bool isEventsLocked()
        {
            return _eventsLock > 0;
        }
    }
}
