/*
 * Defines the contracts between an item editor form, the editor control it hosts, integrated
 * editor tabs and printable codebooks, and implements MasterEditForm. A caller sets Codebook,
 * DataCollection and Index, then ClientUserControl, which links the control to the form and shows
 * the item at Index in Edit mode or a new item from CreateNewItem in the other modes. The editor
 * reports edits through DataChanged, which enables Apply. Apply, OK, Previous, Next and closing
 * save through the editor's UpdateObject, then raise ObjectUpdatedEvent and refresh the codebook
 * grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Mode of an item editor; the several names callers use for one mode share its value.
    /// </summary>
    public enum EditorModes
    {
        Edit,
        New,
        /// <summary>
        /// CloneItem has its own value, so the form treats it as not Edit: it creates a new item
        /// and hides navigation.
        /// </summary>
        CloneItem,
        /// <summary>
        /// The aliases equal Edit or New, so a check against EditorModes.Edit also matches
        /// emPreview and the other Edit names, and a switch cannot list two names with the same
        /// value.
        /// </summary>
        EDIT = Edit,
        emEdit = Edit,
        emShowEdit = Edit,
        emPreview = Edit,
        NEW = New,
        Add = New,
        AddNewItem = New,
        NewItem = New,
        Insert = New,
        emAdd = New,
        emInsertNew = New
    }

    public delegate void ObjectUpdatedDelegate(BaseBusinessObject businessObject);

    public class DataSyncEventArgs : EventArgs
    {
        public string SyncType;
        public bool All;
        public int ExchangeMethod;
    }

    /// <summary>
    /// The form an item editor (IMasterEditControl) is shown in.
    /// </summary>
    public interface IMasterEditForm
    {
        string HeaderText { get; set; }
        string TaskBarTextFormat { get; }
        object objCodebook { get; }
        /// <summary>
        /// MasterEditForm answers by enabling Apply.
        /// </summary>
        void DataChanged();
        void RefreshActualItem();
    }

    /// <summary>
    /// An item editor shown in a MasterEditForm.
    /// </summary>
    public interface IMasterEditControl
    {
        BaseBusinessObject ActualItem { get; set; }
        UserControl ClientUserControl { get; }
        EditorModes EditorMode { set; }
        IMasterEditForm MasterEditForm { set; }
        string CurrentWindowText { get; }
        /// <summary>
        /// confirmLeave reads this again after UpdateObject: if it is still true, the save
        /// notifications are skipped.
        /// </summary>
        bool IsDataChanged { get; }
        BaseBusinessObject CreateNewItem();
        /// <summary>
        /// Gets the item about to be shown and returns the object that becomes ActualItem, so an
        /// editor may substitute another.
        /// </summary>
        BaseBusinessObject OnActualItemChanging(BaseBusinessObject item);
        void IndexChanged();
        void DataChanged();
        /// <summary>
        /// MasterEditForm passes showMessage false for Apply and OK and true when leaving an item,
        /// and checkVersion true each time; false keeps the user on the item.
        /// </summary>
        bool UpdateObject(bool showMessage, bool checkVersion);
        void FocusDefaultControl();
        bool RefreshItemInCollection(int index, SortedCollection dataCollection);
        void ActiveLanguageChanged();
        void DefaultCurrencyChanged();
        /// <summary>
        /// BeforeMasterFormClosing runs on every close attempt, including one that is then
        /// cancelled; MasterFormClosing only when the close goes ahead.
        /// </summary>
        void BeforeMasterFormClosing();
        void MasterFormClosing();
    }

    /// <summary>
    /// An item editor that takes editor tabs of other modules (see ModulesIntegrator).
    /// </summary>
    public interface IAcceptIntegratedModuleEditor : IMasterEditControl
    {
        event EventHandler OnItemChanged;
    }

    /// <summary>
    /// An editor tab a module adds to another module's item editor.
    /// </summary>
    public interface IIntegrableEditControl : IMasterEditControl
    {
        event EventHandler OnDataChanged;
        IMasterEditControl Owner { set; }
        DesignerInfrastructure Infrastructure { set; }
        bool IsTabVisible { get; }
        TabControl ParentTabControl { set; }
        void UpdateGUI();
    }

    /// <summary>
    /// A module offering editor tabs for items of other modules.
    /// </summary>
    public interface IIntegratedModule
    {
        IIntegrableEditControl getItemEditorTab(Type itemType, string context);
    }

    /// <summary>
    /// A codebook that prints its items through print templates.
    /// </summary>
    public interface IPrint
    {
        bool SupportPrinting { get; }
        List<PrinterTemplate> GetPrintTemplates();
        Type PrintCollectionType { get; }
        UserControl GetPrintSettingsControl(PrinterTemplate selectedTemplate);
    }

    public class PrinterTemplate
    {
        /// <summary>
        /// The template's name or file the printing reads.
        /// </summary>
        public string Name;
        /// <summary>
        /// The caption of the template in the print menu.
        /// </summary>
        public string TemplateName;
        public Image Image;
        public string TemplateHeader;
        public string TemplateFooter;

        public PrinterTemplate()
        {
        }

        public PrinterTemplate(string name, string templateName, Image image, string templateHeader, string templateFooter)
        {
            Name = name;
            TemplateName = templateName;
            Image = image;
            TemplateHeader = templateHeader;
            TemplateFooter = templateFooter;
        }
    }

    /// <summary>
    /// Window editing one item of a codebook's collection (or a new item) in the codebook's
    /// editor control; in edit mode it moves through the collection.
    /// </summary>
    public class MasterEditForm : Form, IMasterEditForm
    {
        private DesignerInfrastructure infrastructure;
        private InterModuleMethodInvoker invoker;
        private EditorModes editorMode;
        private BaseCodebook codebook;
        private SortedCollection dataCollection;
        /// <summary>
        /// -1 means no collection item is shown, which hides navigation and keeps ClientUserControl
        /// from loading an item.
        /// </summary>
        private int index = -1;
        private UserControl clientUserControl;
        /// <summary>
        /// Set by ForceClose so FormClosing skips the unsaved-changes question; it is never reset.
        /// </summary>
        private bool forceClose;

        private Label lblHeader;
        private Panel pnlClient;
        private Button btnPrevious;
        private Button btnNext;
        private Button btnApply;
        private Button btnOK;
        private Button btnCancel;

        public bool AddingByTemplate;

        public event ObjectUpdatedDelegate ObjectUpdatedEvent;
        public event EventHandler<DataSyncEventArgs> OnDataSync;

        public MasterEditForm(string name, DesignerInfrastructure infrastructure, InterModuleMethodInvoker invoker, EditorModes editorMode)
        {
            this.infrastructure = infrastructure;
            this.invoker = invoker;
            this.editorMode = editorMode;
            Name = name;

            lblHeader = new Label();
            lblHeader.Dock = DockStyle.Top;
            lblHeader.Height = 28;
            lblHeader.TextAlign = ContentAlignment.MiddleLeft;
            lblHeader.Font = new Font(lblHeader.Font, FontStyle.Bold);
            pnlClient = new Panel();
            pnlClient.Dock = DockStyle.Fill;
            Panel pnlButtons = new Panel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 40;
            btnPrevious = createButton(pnlButtons, "btnPrevious", 8, AnchorStyles.Left, btnPrevious_Click);
            btnNext = createButton(pnlButtons, "btnNext", 88, AnchorStyles.Left, btnNext_Click);
            // Lefts are measured from the panel's current width, so each right-anchored button
            // keeps its distance from the right edge (170, 90 and 10 pixels for 75-pixel buttons)
            // when docking later resizes the panel.
            btnOK = createButton(pnlButtons, "btnOK", pnlButtons.Width - 245, AnchorStyles.Right, btnOK_Click);
            btnCancel = createButton(pnlButtons, "btnCancel", pnlButtons.Width - 165, AnchorStyles.Right, btnCancel_Click);
            btnApply = createButton(pnlButtons, "btnApply", pnlButtons.Width - 85, AnchorStyles.Right, btnApply_Click);
            // Apply stays disabled until the editor reports a change through DataChanged.
            btnApply.Enabled = false;

            // The Fill panel is added before the edge-docked controls because docking lays out the
            // last-added controls first; the other order would let the client panel extend under
            // the header or buttons.
            Controls.Add(pnlClient);
            Controls.Add(lblHeader);
            Controls.Add(pnlButtons);
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            FormClosing += MasterEditForm_FormClosing;
            // Focus is set once the form is visible, since a control cannot take focus before
            // then.
            Shown += delegate(object sender, EventArgs e) { if (EditControl != null) EditControl.FocusDefaultControl(); };
            // No collection is set yet, so Previous and Next start hidden.
            updateNavigation();
        }

        private Button createButton(Panel panel, string name, int left, AnchorStyles anchor, EventHandler click)
        {
            Button button = new Button();
            button.Name = name;
            // Button text comes from the key "MasterEditForm." plus the button name, for example
            // "MasterEditForm.btnOK".
            button.Text = infrastructure.LanguageManager.GetString("MasterEditForm." + name);
            button.SetBounds(left, 8, 75, 23);
            button.Anchor = AnchorStyles.Top | anchor;
            button.Click += click;
            panel.Controls.Add(button);
            return button;
        }

        private IMasterEditControl EditControl
        {
            // Null until an editor control is set, or when the control does not implement
            // IMasterEditControl.
            get { return clientUserControl as IMasterEditControl; }
        }

        public BaseCodebook Codebook
        {
            get { return codebook; }
            set { codebook = value; }
        }

        public object objCodebook
        {
            get { return codebook; }
        }

        public SortedCollection DataCollection
        {
            get { return dataCollection; }
            set { dataCollection = value; }
        }

        public int Index
        {
            get { return index; }
            set
            {
                // The value is not range-checked; before ClientUserControl is set it is only
                // stored, and the setter of ClientUserControl loads it later.
                index = value;
                if (clientUserControl != null)
                    showItem(dataCollection[index] as BaseBusinessObject);
            }
        }

        public EditorModes EditorMode
        {
            get { return editorMode; }
            set
            {
                // The mode goes to the editor and the navigation buttons, but no item is reloaded.
                editorMode = value;
                if (EditControl != null)
                    EditControl.EditorMode = value;
                updateNavigation();
            }
        }

        /// <summary>
        /// The editor control; setting it shows the item at Index, or a new item in New mode.
        /// </summary>
        public UserControl ClientUserControl
        {
            get { return clientUserControl; }
            set
            {
                clientUserControl = value;
                IMasterEditControl control = EditControl;
                // A control that does not implement IMasterEditControl makes control null here,
                // and this line then throws.
                control.MasterEditForm = this;
                control.EditorMode = editorMode;
                // The width is at least 420, and the height adds the 28-pixel header and 40-pixel
                // button bar, so a 300×200 control gives a 420×268 client area.
                ClientSize = new Size(Math.Max(value.Width, 420), value.Height + lblHeader.Height + 40);
                value.Dock = DockStyle.Fill;
                pnlClient.Controls.Add(value);
                // Edit mode with index -1 shows no item, while New and CloneItem both get a new
                // item from the editor.
                if (editorMode == EditorModes.Edit && index >= 0)
                    showItem(dataCollection[index] as BaseBusinessObject);
                else if (editorMode != EditorModes.Edit)
                    showItem(control.CreateNewItem());
                updateNavigation();
            }
        }

        public string HeaderText
        {
            get { return lblHeader.Text; }
            set { lblHeader.Text = value; }
        }

        /// <summary>
        /// Window text: {0} the item, {1} the editor's mode text.
        /// </summary>
        public string TaskBarTextFormat
        {
            get { return "{0} - {1}"; }
        }

        private void showItem(BaseBusinessObject item)
        {
            IMasterEditControl control = EditControl;
            // The editor's OnActualItemChanging decides which object is actually shown.
            control.ActualItem = control.OnActualItemChanging(item);
            control.IndexChanged();
            // A newly shown item has no edits yet, so Apply is reset.
            btnApply.Enabled = false;
            // An empty editor text keeps the previous window title.
            if (!String.IsNullOrEmpty(control.CurrentWindowText))
                Text = control.CurrentWindowText;
        }

        public void DataChanged()
        {
            btnApply.Enabled = true;
        }

        /// <summary>
        /// Reads the shown item again from the database, dropping the changes made to it.
        /// </summary>
        public void RefreshActualItem()
        {
            IMasterEditControl control = EditControl;
            // Only Edit mode reloads, since a new item has no stored version to read back.
            if (control == null || control.ActualItem == null || editorMode != EditorModes.Edit)
                return;
            control.ActualItem.Refresh();
            // Showing the reloaded item rebinds the editor and disables Apply.
            showItem(control.ActualItem);
        }

        /// <summary>
        /// The codebook's collection has been read again: finds the shown item in it again.
        /// </summary>
        public void DataCollectionChanged()
        {
            IMasterEditControl control = EditControl;
            if (control == null || control.ActualItem == null || editorMode != EditorModes.Edit)
                return;
            // The shown item is matched by PrimaryKey, so it is found even if the collection now
            // holds other objects; with no match index stays -1, navigation is hidden, and the
            // editor still shows the item.
            int primaryKey = control.ActualItem.PrimaryKey;
            index = -1;
            for (int i = 0; i < dataCollection.Count; i++)
            {
                BaseBusinessObject item = dataCollection[i] as BaseBusinessObject;
                if (item != null && item.PrimaryKey == primaryKey)
                {
                    index = i;
                    break;
                }
            }
            updateNavigation();
        }

        /// <summary>
        /// Selects the editor's tab page named after the given value.
        /// </summary>
        public void SwitchTab(Enum tab)
        {
            // Only the first TabControl found is searched, and page names are compared with the
            // enum member's name ignoring case.
            TabControl tabControl = findTabControl(clientUserControl);
            if (tabControl == null)
                return;
            foreach (TabPage page in tabControl.TabPages)
                if (String.Equals(page.Name, tab.ToString(), StringComparison.OrdinalIgnoreCase))
                    tabControl.SelectedTab = page;
        }

        private static TabControl findTabControl(Control control)
        {
            foreach (Control child in control.Controls)
            {
                // The search is depth-first: a child's own descendants are searched before its
                // next sibling.
                TabControl result = child as TabControl ?? findTabControl(child);
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Closes the form without asking about unsaved changes.
        /// </summary>
        public void ForceClose()
        {
            forceClose = true;
            Close();
        }

        private void updateNavigation()
        {
            // With index 0 of 3 items, Previous is disabled and Next enabled; at index 2 it is the
            // reverse. The short-circuit in the next lines keeps dataCollection from being read
            // when it is null.
            bool edit = editorMode == EditorModes.Edit && dataCollection != null && index >= 0;
            btnPrevious.Visible = btnNext.Visible = edit;
            btnPrevious.Enabled = edit && index > 0;
            btnNext.Enabled = edit && index < dataCollection.Count - 1;
        }

        /// <summary>
        /// Saves the item; the codebook is told and reads its data again.
        /// </summary>
        private bool save()
        {
            IMasterEditControl control = EditControl;
            // With no message and with the version check; on failure Apply stays enabled and
            // nothing is raised.
            if (!control.UpdateObject(false, true))
                return false;
            saved(control);
            return true;
        }

        private void saved(IMasterEditControl control)
        {
            btnApply.Enabled = false;
            // Subscribers and the codebook grid hear of the save only after UpdateObject has
            // succeeded.
            if (ObjectUpdatedEvent != null)
                ObjectUpdatedEvent(control.ActualItem);
            if (codebook != null)
                codebook.RefreshGrid();
        }

        /// <summary>
        /// Offers to save changes (the editor asks); false when the user stays on the item.
        /// </summary>
        private bool confirmLeave()
        {
            IMasterEditControl control = EditControl;
            if (control == null || !control.IsDataChanged)
                return true;
            // The editor may ask the user here; false keeps the user on the current item and
            // cancels the move or close.
            if (!control.UpdateObject(true, true))
                return false;
            // Edits still pending after a successful UpdateObject mean nothing was saved, so no
            // save notification is sent.
            if (!control.IsDataChanged)
                saved(control);
            return true;
        }

        private void moveTo(int newIndex)
        {
            // Unsaved changes are settled before the index changes, so a refusal leaves the form
            // on the same item.
            if (!confirmLeave())
                return;
            index = newIndex;
            showItem(dataCollection[index] as BaseBusinessObject);
            updateNavigation();
            if (codebook != null)
                codebook.EditedIndexChanged(dataCollection, index);
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            moveTo(index - 1);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            moveTo(index + 1);
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            save();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK saves only when there are changes, and a failed save keeps the form open;
            // ForceClose then skips the closing question because nothing is left to save.
            if (EditControl.IsDataChanged && !save())
                return;
            ForceClose();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel goes through FormClosing, so unsaved changes are still offered for saving.
            Close();
        }

        private void MasterEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            IMasterEditControl control = EditControl;
            if (control == null)
                return;
            control.BeforeMasterFormClosing();
            // A forced close skips the question, and a refused leave cancels the close after
            // BeforeMasterFormClosing has already run.
            if (!forceClose && !confirmLeave())
            {
                e.Cancel = true;
                return;
            }
            control.MasterFormClosing();
        }
    }
}
