/*
 * A WinForms control that lists the processing reasons held by a main and an aux data holder, adds
 * a manually chosen reason to the main holder, revokes the selected reason through the owner, and
 * holds a three-state auto-assign switch. Callers set Infrastructure, Owner and the holders, then
 * call ShowData. Each add or revoke rebuilds the list and raises DataChanged.
 * AutoAssignSettingChanged fires only for user changes, because the disableEvents flag hides
 * changes made through the AutoAssignSetting setter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks.GDPR
{
    /// <summary>
    /// The processing reasons assigned to a personal data owner (its main and aux holders): a
    /// list with adding a reason by hand and revoking the selected one, and the switch whether
    /// missing reasons are assigned automatically on saving.
    /// </summary>
    public class AssignedProcessingReasonsControl : UserControl
    {
        private DesignerInfrastructure infrastructure;
        private IPersonalDataOwner owner;
        private PersonalDataHolder mainPersonalDataHolder;
        private PersonalDataHolder auxPersonalDataHolder;
        /// <summary>
        /// True only while the AutoAssignSetting setter writes the check state, so
        /// cbAutoAssign_CheckStateChanged skips that change.
        /// </summary>
        private bool disableEvents;

        private ListView lvReasons;
        private Button btnAdd;
        private Button btnRevoke;
        private CheckBox cbAutoAssign;

        public event EventHandler DataChanged;
        public event EventHandler AutoAssignSettingChanged;

        public AssignedProcessingReasonsControl()
        {
            lvReasons = new ListView();
            lvReasons.View = View.Details;
            lvReasons.FullRowSelect = true;
            lvReasons.HideSelection = false;
            lvReasons.Columns.Add("Reason", 220);
            lvReasons.Columns.Add("Data", 60);
            lvReasons.Columns.Add("Valid", 50);
            lvReasons.Columns.Add("Valid since", 110);
            lvReasons.Columns.Add("Valid to", 110);
            lvReasons.Dock = DockStyle.Fill;

            Panel pnlButtons = new Panel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 32;
            btnAdd = new Button();
            btnAdd.Text = "Add...";
            btnAdd.SetBounds(0, 4, 90, 23);
            btnAdd.Click += btnAdd_Click;
            btnRevoke = new Button();
            btnRevoke.Text = "Revoke";
            btnRevoke.SetBounds(96, 4, 90, 23);
            btnRevoke.Click += btnRevoke_Click;
            cbAutoAssign = new CheckBox();
            // With three states, the indeterminate state can stand for null in AutoAssignSetting.
            // The box starts there, so the getter returns null until it is set or clicked.
            cbAutoAssign.ThreeState = true;
            cbAutoAssign.CheckState = CheckState.Indeterminate;
            cbAutoAssign.Text = "Assign missing reasons automatically";
            cbAutoAssign.SetBounds(200, 6, 300, 20);
            cbAutoAssign.CheckStateChanged += cbAutoAssign_CheckStateChanged;
            pnlButtons.Controls.Add(btnAdd);
            pnlButtons.Controls.Add(btnRevoke);
            pnlButtons.Controls.Add(cbAutoAssign);

            // The Fill list is added before the bottom-docked panel. WinForms docks later-added
            // controls first, so the panel takes its 32-pixel strip and the list fills the rest.
            Controls.Add(lvReasons);
            Controls.Add(pnlButtons);
            Size = new System.Drawing.Size(560, 200);
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            set
            {
                infrastructure = value;
                // Texts are translated only once an infrastructure is set. Each current text is
                // the fallback when the lookup finds nothing.
                if (infrastructure != null)
                {
                    btnAdd.Text = getText("btnAdd", btnAdd.Text);
                    btnRevoke.Text = getText("btnRevoke", btnRevoke.Text);
                    cbAutoAssign.Text = getText("cbAutoAssign", cbAutoAssign.Text);
                }
            }
        }

        public IPersonalDataOwner Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        public PersonalDataHolder MainPersonalDataHolder
        {
            get { return mainPersonalDataHolder; }
            set { mainPersonalDataHolder = value; }
        }

        public PersonalDataHolder AuxPersonalDataHolder
        {
            get { return auxPersonalDataHolder; }
            set { auxPersonalDataHolder = value; }
        }

        public bool AutoAssignSettingVisible
        {
            get { return cbAutoAssign.Visible; }
            set { cbAutoAssign.Visible = value; }
        }

        /// <summary>
        /// Whether missing reasons are assigned automatically: null means ask each time.
        /// </summary>
        public bool? AutoAssignSetting
        {
            get
            {
                // CheckBox.Checked is true for the indeterminate state as well, so that state must
                // be tested first or null would read as true.
                if (cbAutoAssign.CheckState == CheckState.Indeterminate)
                    return null;
                return cbAutoAssign.Checked;
            }
            set
            {
                disableEvents = true;
                cbAutoAssign.CheckState = value == null ? CheckState.Indeterminate : (value.Value ? CheckState.Checked : CheckState.Unchecked);
                disableEvents = false;
            }
        }

        /// <summary>
        /// Lists the reasons of the holders set.
        /// </summary>
        public void ShowData()
        {
            // Suspends redrawing while the rows are rebuilt. The finally block resumes it even if
            // building a row throws.
            lvReasons.BeginUpdate();
            try
            {
                lvReasons.Items.Clear();
                // Main rows come before aux rows, and each row's Data column names its holder with
                // localized text.
                addReasons(mainPersonalDataHolder, getText("Main", "Main"));
                addReasons(auxPersonalDataHolder, getText("Aux", "Aux"));
            }
            finally
            {
                lvReasons.EndUpdate();
            }
            // Adding needs a main holder because btnAdd_Click adds to it. The revoke button is not
            // switched here.
            btnAdd.Enabled = mainPersonalDataHolder != null;
        }

        private void addReasons(PersonalDataHolder holder, string holderText)
        {
            // A missing holder or a missing reason list adds no rows.
            if (holder == null || holder.ProcessingReasons == null)
                return;
            foreach (AssignedProcessingReason reason in holder.ProcessingReasons)
            {
                // Shows the kind's name when the Kind object is present, otherwise its ID as text.
                ListViewItem item = new ListViewItem(reason.Kind != null ? reason.Kind.Name : reason.IDProcessingReasonKind.ToString());
                item.SubItems.Add(holderText);
                item.SubItems.Add(reason.IsValid ? "x" : string.Empty);
                item.SubItems.Add(formatDate(reason.ValidSince));
                item.SubItems.Add(formatDate(reason.ValidTo));
                // btnRevoke_Click reads the reason back from the item's Tag.
                item.Tag = reason;
                lvReasons.Items.Add(item);
            }
        }

        private static string formatDate(DateTime value)
        {
            // DBEngine.DATETIME_NULL_VALUE marks a missing date and shows as blank. Other dates
            // use the culture's short date and short time pattern.
            return value == DBEngine.DATETIME_NULL_VALUE ? string.Empty : value.ToString("g");
        }

        private string getText(string key, string defaultText)
        {
            // Looks up the key prefixed with "AssignedProcessingReasonsControl." in the "Normal"
            // section. A null or empty result gives defaultText. It dereferences infrastructure,
            // so ShowData needs Infrastructure set first.
            string text = infrastructure.LanguageManager.GetString("Normal", "AssignedProcessingReasonsControl." + key);
            return String.IsNullOrEmpty(text) ? defaultText : text;
        }

        private void onDataChanged()
        {
            if (DataChanged != null)
                DataChanged(this, EventArgs.Empty);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (mainPersonalDataHolder == null)
                return;
            // Opens the processing reason kind codebook for selection, owned by this control's
            // form. A null or empty result leaves the data unchanged.
            List<BaseBusinessObject> chosen = CodebookHelper.ShowCodebookForSelection(false, new ProcessingReasonKindCodebook(), infrastructure,
                infrastructure.InterModuleMethodInvoker, FindForm());
            if (chosen == null || chosen.Count == 0)
                return;
            // Only the first chosen kind is used, added to the main holder as a manual assignment
            // with an unknown input event.
            mainPersonalDataHolder.AddAssignedProcessingReason((ProcessingReasonKind)chosen[0], null, EnumAssignMean.MANUAL, DataInputEventEnum.UNKNOWN);
            ShowData();
            onDataChanged();
        }

        private void btnRevoke_Click(object sender, EventArgs e)
        {
            // Needs an owner and a selected row, and only the first selected row is revoked.
            if (owner == null || lvReasons.SelectedItems.Count == 0)
                return;
            AssignedProcessingReason reason = (AssignedProcessingReason)lvReasons.SelectedItems[0].Tag;
            // A row whose Reason is null is skipped. Otherwise consent is revoked through the
            // owner by that reason's code, not through the row's holder.
            if (reason.Reason == null)
                return;
            GDPRHelper.RevokeConsent(owner, DataInputEventEnum.UNKNOWN, reason.Reason.Code);
            ShowData();
            onDataChanged();
        }

        private void cbAutoAssign_CheckStateChanged(object sender, EventArgs e)
        {
            // Raised for clicks, but not for values written by the AutoAssignSetting setter.
            if (!disableEvents && AutoAssignSettingChanged != null)
                AutoAssignSettingChanged(this, EventArgs.Empty);
        }
    }
}
