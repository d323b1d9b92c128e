/*
 * Sets codebooks up, shows them in a dialog for choosing items, and adds other modules' tabs to
 * item editors. InstantiateCodebook follows a fixed order: infrastructure, then parameters set by
 * reflection, then InitializeCodebook, docking, adding to the parent and, when asked, EnsureData.
 * ShowCodebookForSelection runs that setup inside a MasterModalDialog and, after OK, turns the
 * selected rows into items. It finalizes the codebook however the dialog ends. ModulesIntegrator
 * collects the tabs modules offer, wires them to the editor, and passes each new editor item to
 * every one of them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// A named value given to a codebook when it is instantiated; it sets the codebook's property
    /// of that name.
    /// </summary>
    public class CodebookParameter
    {
        /// <summary>
        /// Must match the name of a public, settable property of the codebook's runtime type.
        /// </summary>
        public string Name;
        public object Value;

        public CodebookParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }

    public static class CodebookHelper
    {
        /// <summary>
        /// This overload always loads the codebook's data.
        /// </summary>
        public static void InstantiateCodebook(Control parent, bool dockFill, BaseCodebook codebook, DesignerInfrastructure infrastructure,
            InterModuleMethodInvoker invoker, params CodebookParameter[] parameters)
        {
            InstantiateCodebook(parent, dockFill, codebook, true, infrastructure, invoker, parameters);
        }

        /// <summary>
        /// Gives the codebook its infrastructure and parameters, places it in the parent and, when
        /// dataNeeded, loads its data.
        /// </summary>
        public static void InstantiateCodebook(Control parent, bool dockFill, BaseCodebook codebook, bool dataNeeded, DesignerInfrastructure infrastructure,
            InterModuleMethodInvoker invoker, params CodebookParameter[] parameters)
        {
            // The infrastructure is set first, so it is in place when the parameter setters and
            // InitializeCodebook run.
            codebook.Infrastructure = infrastructure;
            applyParameters(codebook, parameters);
            // Initialization runs after the parameters, so it sees their values.
            codebook.InitializeCodebook();
            if (dockFill)
                codebook.Dock = DockStyle.Fill;
            // With no parent, the codebook is still initialized but placed nowhere.
            if (parent != null)
                parent.Controls.Add(codebook);
            if (dataNeeded)
                codebook.EnsureData();
        }

        private static void applyParameters(BaseCodebook codebook, CodebookParameter[] parameters)
        {
            if (parameters == null)
                return;
            // GetProperty returns null for an unknown name, which ends in a
            // NullReferenceException. A value of the wrong type makes SetValue throw
            // ArgumentException.
            foreach (CodebookParameter parameter in parameters)
            {
                // A null entry stands for a parameter the caller did not need this time.
                if (parameter != null)
                    codebook.GetType().GetProperty(parameter.Name).SetValue(codebook, parameter.Value, null);
            }
        }

        public static List<BaseBusinessObject> ShowCodebookForSelection(bool multiSelect, BaseCodebook codebook, DesignerInfrastructure infrastructure,
            InterModuleMethodInvoker invoker, params CodebookParameter[] parameters)
        {
            // Shown without an owner form.
            return ShowCodebookForSelection(multiSelect, codebook, infrastructure, invoker, null, parameters);
        }

        /// <summary>
        /// Shows the codebook in a modal dialog; returns the chosen items, or null when the dialog
        /// is cancelled.
        /// </summary>
        public static List<BaseBusinessObject> ShowCodebookForSelection(bool multiSelect, BaseCodebook codebook, DesignerInfrastructure infrastructure,
            InterModuleMethodInvoker invoker, Form owner, params CodebookParameter[] parameters)
        {
            using (MasterModalDialog dialog = new MasterModalDialog(infrastructure))
            {
                // Modal mode and the dialog are set before instantiation, so they are known while
                // the codebook initializes.
                codebook.ShowAsModal = true;
                codebook.MasterModalDialog = dialog;
                InstantiateCodebook(dialog.ClientArea, true, codebook, infrastructure, invoker, parameters);
                // Allows a single choice or several, as the caller asked.
                codebook.DataGrid.MultiSelect = multiSelect;
                dialog.Text = codebook.ModalWindowCaption;
                try
                {
                    // Any result but OK, such as Cancel or closing the window, gives null. OK with
                    // no selection gives an empty list.
                    if (dialog.ShowDialog(owner) != DialogResult.OK)
                        return null;
                    List<BaseBusinessObject> result = new List<BaseBusinessObject>();
                    foreach (DataGridViewRow row in codebook.DataGrid.SelectedRows)
                    {
                        // Each row index is mapped to the codebook's item, and results that are
                        // not business objects are skipped.
                        BaseBusinessObject item = codebook.GetItemFromCollection(row.Index) as BaseBusinessObject;
                        if (item != null)
                            result.Add(item);
                    }
                    return result;
                }
                finally
                {
                    // Runs on OK, on cancel and on an exception. It detaches the dialog before the
                    // using block disposes it.
                    codebook.FinalizeCodebook();
                    codebook.MasterModalDialog = null;
                }
            }
        }
    }

    /// <summary>
    /// The dialog a codebook is shown in for choosing items; a double click in the codebook's grid
    /// confirms it.
    /// </summary>
    public class MasterModalDialog : Form
    {
        private Panel clientArea;

        public MasterModalDialog(DesignerInfrastructure infrastructure)
        {
            Button btnOK = new Button();
            Button btnCancel = new Button();
            Panel buttons = new Panel();
            clientArea = new Panel();

            btnOK.Text = infrastructure.LanguageManager.GetString("MasterModalDialog.btnOK");
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // The buttons panel still has the default Panel width of 200 here, so OK lands at x 30
            // and Cancel at x 115. The right anchor then keeps their right gaps, 95 and 10, as the
            // dialog resizes.
            btnOK.SetBounds(buttons.Width - 170, 8, 75, 23);
            btnCancel.Text = infrastructure.LanguageManager.GetString("MasterModalDialog.btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.SetBounds(buttons.Width - 85, 8, 75, 23);
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 40;
            buttons.Controls.Add(btnOK);
            buttons.Controls.Add(btnCancel);
            clientArea.Dock = DockStyle.Fill;

            // Docking places the last added control first, so the buttons take the bottom and
            // clientArea fills what is left.
            Controls.Add(clientArea);
            Controls.Add(buttons);
            // Enter confirms and Escape cancels the dialog.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Size = new System.Drawing.Size(800, 600);
        }

        public Panel ClientArea { get { return clientArea; } }
    }

    /// <summary>
    /// Adds the editor tabs that other modules (IIntegratedModule) offer for an item type to an
    /// item editor, and keeps them on the editor's item.
    /// </summary>
    public class ModulesIntegrator
    {
        private IAcceptIntegratedModuleEditor editor;
        private DesignerInfrastructure infrastructure;
        /// <summary>
        /// Holds every tab offered, including tabs whose page is not visible, so all of them get
        /// item changes and UpdateGUI.
        /// </summary>
        private List<IIntegrableEditControl> editControls = new List<IIntegrableEditControl>();

        public ModulesIntegrator(IAcceptIntegratedModuleEditor editor, DesignerInfrastructure infrastructure)
        {
            this.editor = editor;
            this.infrastructure = infrastructure;
            editor.OnItemChanged += editor_OnItemChanged;
        }

        public void AddEditorTabs(TabControl tabControl, Type itemType, string context)
        {
            foreach (IIntegratedModule module in infrastructure.ModuleManager.GetIntegratedModules())
            {
                IIntegrableEditControl editControl = module.getItemEditorTab(itemType, context);
                // A module with nothing for this item type and context is skipped.
                if (editControl == null)
                    continue;
                // Owner, infrastructure and tab control are set before the tab is listed or shown.
                editControl.Owner = editor;
                editControl.Infrastructure = infrastructure;
                editControl.ParentTabControl = tabControl;
                // Any change made in a tab marks the editor's data as changed.
                editControl.OnDataChanged += delegate(object sender, EventArgs e) { editor.DataChanged(); };
                editControls.Add(editControl);
                // A tab that is not visible is still kept and updated but gets no TabPage.
                if (!editControl.IsTabVisible)
                    continue;
                // The tab title is taken from CurrentWindowText once, when the page is added.
                TabPage page = new TabPage(editControl.CurrentWindowText);
                editControl.ClientUserControl.Dock = DockStyle.Fill;
                page.Controls.Add(editControl.ClientUserControl);
                tabControl.TabPages.Add(page);
            }
        }

        public void UpdateGUI()
        {
            foreach (IIntegrableEditControl editControl in editControls)
                editControl.UpdateGUI();
        }

        private void editor_OnItemChanged(object sender, EventArgs e)
        {
            foreach (IIntegrableEditControl editControl in editControls)
            {
                // Each tab gets the editor's new item before its IndexChanged runs, in the order
                // the tabs were added.
                editControl.ActualItem = editor.ActualItem;
                editControl.IndexChanged();
            }
        }
    }
}
