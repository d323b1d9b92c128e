/*
 * One mapping tab of the universal XML connector: a panel of binding forms on top and a two-column
 * grid filling the rest. Inicialize sets the parent and the caption. InicializeGUI then creates
 * one UniBindingCollections per query parameter, and LoadData fills the forms. When the settings
 * have a codebook mapping, LoadData asks the connector to prepare the external values and fills
 * the grid later on the UI thread. SaveToData writes the forms back into the settings bindings and
 * reads the mapping from the grid. Any edit of a grid cell enables saving in the parent
 * ModuleControl.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataExchange.DataConnectors;

namespace Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule
{
    /// <summary>
    /// Content of one codebook mapping tab: the binding forms of the tab's query parameters and
    /// the grid mapping the shop's codebook items to the external values (chosen from the
    /// grid's context menu).
    /// </summary>
    public class TabMapping : UserControl
    {
        private Panel pnlBindings;
        private DataGridView dgvMapping;
        private ModuleControl _controlParent;
        /// <summary>
        /// Keyed by the query parameter's Value, so LoadData and SaveToData visit the parameters in
        /// key order rather than in list order. A parameter Value that appears twice makes Add
        /// throw in InicializeGUI.
        /// </summary>
        private SortedDictionary<string, UniBindingCollections> _bindings = new SortedDictionary<string, UniBindingCollections>();
        /// <summary>
        /// Set by LoadData; until then, SaveToData leaves the mapping untouched.
        /// </summary>
        private TabMappingSettingsItem _settings;

        public TabMapping()
        {
            pnlBindings = new Panel();
            dgvMapping = new DataGridView();
            pnlBindings.Dock = DockStyle.Top;
            pnlBindings.AutoScroll = true;
            dgvMapping.Dock = DockStyle.Fill;
            dgvMapping.AllowUserToAddRows = false;
            dgvMapping.AllowUserToDeleteRows = false;
            dgvMapping.RowHeadersVisible = false;
            // Column 0 holds the shop's codebook items and is read-only; only column 1, the
            // external value, is edited.
            dgvMapping.Columns.Add("inshop", string.Empty);
            dgvMapping.Columns.Add("external", string.Empty);
            dgvMapping.Columns[0].ReadOnly = true;
            dgvMapping.CellValueChanged += new DataGridViewCellEventHandler(dgvMapping_CellValueChanged);
            // The grid is added before the panel because WinForms docks the last-added control
            // first: the panel takes the top, and the grid fills what remains.
            Controls.Add(dgvMapping);
            Controls.Add(pnlBindings);
        }

        public void Inicialize(ModuleControl controlParent, TabPage tab)
        {
            _controlParent = controlParent;
            Text = tab.Text;
        }

        public void InicializeGUI(string tabName, List<QueryParameter> lqp, List<UniversalBinding> lBindConfigParents)
        {
            dgvMapping.Columns[0].HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString("UniversalXMLConnectorModule.TabMapping.InShop");
            dgvMapping.Columns[1].HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString("UniversalXMLConnectorModule.TabMapping.External");
            // Counts the forms placed so far, so each parameter's forms start below the previous
            // ones. If the first parameter has 2 bindings, the second parameter's forms start at
            // row 2.
            int oneLineIndex = 0;
            foreach (QueryParameter qp in lqp)
            {
                UniBindingCollections ubc = new UniBindingCollections();
                ubc.Initialize(qp.Value, qp.UniversalBindings, lBindConfigParents, _controlParent, pnlBindings, oneLineIndex);
                oneLineIndex += ubc.CountForms;
                _bindings.Add(qp.Value, ubc);
            }
            // The panel is sized to the lowest form's Bottom; with no forms it stays 0, and the
            // grid gets the whole tab.
            pnlBindings.Height = 0;
            foreach (Control c in pnlBindings.Controls)
                if (c.Bottom > pnlBindings.Height)
                    pnlBindings.Height = c.Bottom;
        }

        public void LoadData(TabMappingSettingsItem tmsItem, List<UniversalBinding> lBindigsSettingsParent)
        {
            _settings = tmsItem;
            foreach (KeyValuePair<string, UniBindingCollections> item in _bindings)
                item.Value.LoadData(tmsItem.BindingsSettings, item.Key, lBindigsSettingsParent);
            // Without a codebook mapping, the grid is hidden and the external values are never
            // requested.
            if (tmsItem.BCMapping == null)
            {
                dgvMapping.Visible = false;
                return;
            }
            // The external values are read once the connector has prepared them.
            tmsItem.PrepareExternalValuesFuncMapping(delegate
            {
                // The callback can arrive after the tab is closed, and BeginInvoke on a disposed
                // control would throw.
                if (IsDisposed)
                    return;
                // BeginInvoke moves the grid work onto the control's UI thread, whichever thread
                // the callback runs on.
                BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    List<DatabaseRow> validValues = tmsItem.GetExternalValuesFuncMapping();
                    UIMappingHelper.CreateContextMenu(dgvMapping, validValues);
                    UIMappingHelper.BuildDataGridViewRow(dgvMapping, tmsItem.BCMapping, tmsItem.Mappings, validValues, tmsItem.StrFuncMapping);
                });
            });
        }

        /// <summary>
        /// lBindingsSettings is replaced by each collection's result; a null list becomes a new
        /// one. lsMapping is overwritten only when a mapping grid with rows exists, otherwise the
        /// caller's list stays as it was.
        /// </summary>
        public void SaveToData(ref List<UniversalBinding> lBindingsSettings, ref List<string> lsMapping)
        {
            foreach (KeyValuePair<string, UniBindingCollections> item in _bindings)
                lBindingsSettings = item.Value.SaveToData(lBindingsSettings, item.Key);
            if (_settings != null && _settings.BCMapping != null && dgvMapping.Rows.Count > 0)
                lsMapping = UIMappingHelper.GetMappingValues(dgvMapping);
        }

        private void dgvMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_controlParent != null)
                _controlParent.SaveEnable();
        }
    }
}
