/*
 * Builds a tab for each configured import/export entity and a set of codebook mapping tabs, fills
 * them from the connector manager's settings, and writes them back on save. Save works on the tabs
 * and settings objects that LoadSettings creates. The save button can only become enabled after
 * LoadSettings has run, because SaveEnable acts only when eventsEnabled is true. SaveSettings asks
 * the user only while unsaved changes exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataExchange.DataConnectors.UniversalXML;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.UniversalXMLConnectors;

namespace Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule
{
    /// <summary>
    /// Settings of the universal XML connector: a tab per import/export entity with its binding
    /// forms and a tab per mapped codebook. The settings are kept in the connector manager's
    /// individual settings.
    /// </summary>
    public class ModuleControl : UserControl
    {
        private ToolStrip toolStrip;
        private ToolStripButton btnSaveChanges;
        private TabControl tcMain;
        private UniversalXMLConnectorManager connectorManager;
        private TabMappingSettings _tabMappingSettings;
        private TabMappingCollections _tabMappingCollections;
        private ImportExportSettings _ieSettings;
        private List<IETab> _ieTabs = new List<IETab>();
        private List<UniversalBinding> _parentBindings;
        /// <summary>
        /// False while LoadSettings fills the tabs, so change notifications raised by that filling
        /// do not enable the save button.
        /// </summary>
        private bool eventsEnabled = false;

        public ModuleControl()
        {
            toolStrip = new ToolStrip();
            btnSaveChanges = new ToolStripButton();
            tcMain = new TabControl();
            btnSaveChanges.Image = Properties.Resources.save;
            btnSaveChanges.Enabled = false;
            btnSaveChanges.Text = btnSaveChanges.ToolTipText = InstanceInfo.Infrastructure.LanguageManager.GetString(3125);
            btnSaveChanges.Click += new EventHandler(btnSaveChanges_Click);
            toolStrip.Items.Add(btnSaveChanges);
            tcMain.Dock = DockStyle.Fill;
            Controls.Add(tcMain);
            Controls.Add(toolStrip);
            // One manager per control; its Settings is both the source for LoadSettings and the
            // target for Save.
            connectorManager = new UniversalXMLConnectorManager(InstanceInfo.Infrastructure);
            Quaretix.InShop.Designer.GUI.Components.ThemeColorManager.ThemeForm(this);
        }

        /// <summary>
        /// A binding form or the mapping grid was changed by the user.
        /// </summary>
        public void SaveEnable()
        {
            if (eventsEnabled)
                btnSaveChanges.Enabled = true;
        }

        /// <summary>
        /// Builds the tabs from the connector's configuration and fills them from the settings.
        /// </summary>
        public void LoadSettings()
        {
            eventsEnabled = false;
            try
            {
                // Clearing the tabs and the list lets a repeated call rebuild the tabs instead of
                // adding duplicates.
                tcMain.TabPages.Clear();
                _ieTabs.Clear();
                Configuration configuration = connectorManager.Setuper.Configuration;
                _parentBindings = UniversalXMLSetuper.GetBindingsFromString(connectorManager.Settings.ParentBindings);

                // Counts the entity tabs actually added. The mapping tabs are then given the next
                // position, so they follow the entity tabs.
                int index = 0;
                _ieSettings = new ImportExportSettings(connectorManager, connectorManager.Settings);
                foreach (eImportExportObjectNames eObjName in Enum.GetValues(typeof(eImportExportObjectNames)))
                {
                    if (eObjName == eImportExportObjectNames.Unknown)
                        continue;
                    // Enum values ordered before ExportCustomer are looked up in the import
                    // channel. ExportCustomer and every later value use the export channel.
                    ExchangeEntity ee = (eObjName < eImportExportObjectNames.ExportCustomer ? configuration.Channels.Import : configuration.Channels.Export).GetExchangeEntity(eObjName.ToString());
                    if (ee == null)
                        continue;
                    IETab tab = null;
                    // The first enabled, GUI-configurable parameter creates the tab and later ones
                    // are added to it. An entity with no such parameter gets no tab.
                    foreach (QueryParameter qp in ee.Exchange.Parameters)
                    {
                        if (!qp.IsEnable || !qp.guiConfigure)
                            continue;
                        if (tab == null)
                            tab = new IETab(eObjName.ToString(), eObjName, tcMain, this, qp);
                        else
                            tab.AddQueryParameter(qp);
                    }
                    if (tab == null)
                        continue;
                    tab.Visualize(index++, configuration.Channels.Import.UniversalBindings);
                    ImportExportSettingsItem item = _ieSettings.SettingsByName(eObjName.ToString());
                    // A tab without a matching settings item is still kept, just left unfilled.
                    if (item != null)
                        tab.LoadData(item, _parentBindings);
                    _ieTabs.Add(tab);
                }

                // The mapping folder sits in the same directory as the GUI configuration file.
                string mappingPath = Path.Combine(Path.GetDirectoryName(connectorManager.GuiConfigurationPath), TabMappingSettings.MappingFolderName);
                _tabMappingSettings = new TabMappingSettings(connectorManager, mappingPath, connectorManager.Settings);
                _tabMappingCollections = new TabMappingCollections();
                _tabMappingCollections.Initialize(configuration, this, tcMain, index);
                _tabMappingCollections.LoadData(_tabMappingSettings, _parentBindings);
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed. Tabs built before the failure stay on screen.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
            finally
            {
                // Runs even after a failure, so user edits can enable saving again and the button
                // starts disabled.
                eventsEnabled = true;
                btnSaveChanges.Enabled = false;
            }
        }

        /// <summary>
        /// Asks to save unsaved changes; called when the module closes.
        /// </summary>
        public void SaveSettings()
        {
            // Nothing has changed since the last load or save, so there is nothing to ask about.
            if (!btnSaveChanges.Enabled)
                return;
            if (MessageBox.Show(InstanceInfo.Infrastructure.LanguageManager.GetString("UniversalXMLConnectorModule.msgQuerySaveChanges"),
                InstanceInfo.Infrastructure.LanguageManager.GetString("UniversalXMLConnectorModule.AgendTreeItem1.Text"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                Save();
        }

        private void Save()
        {
            foreach (IETab tab in _ieTabs)
            {
                ImportExportSettingsItem item = _ieSettings.SettingsByName(tab.Name);
                // A tab whose settings item is missing is skipped, and its edits are not stored.
                if (item == null)
                    continue;
                List<UniversalBinding> bindings = item.BindingsSettings;
                // Passed by ref so the tab can replace the list. The result is written back to the
                // item.
                tab.SaveToData(ref bindings);
                item.BindingsSettings = bindings;
            }
            _ieSettings.ToSettings(connectorManager.Settings);
            // This is null when LoadSettings failed before creating the mapping settings.
            if (_tabMappingSettings != null)
            {
                _tabMappingCollections.SaveToData(_tabMappingSettings);
                _tabMappingSettings.ToSettings(connectorManager.Settings);
            }
            connectorManager.UniversalXMLSettings.SaveIndividual();
            // Reached only after SaveIndividual returns, so a failed save leaves the button
            // enabled.
            btnSaveChanges.Enabled = false;
        }

        private void btnSaveChanges_Click(object sender, EventArgs e)
        {
            try
            {
                Save();
            }
            catch (Exception ex)
            {
                // Because Save did not finish, the button stays enabled and the user can try
                // again.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }
    }
}
