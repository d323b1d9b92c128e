/*
 * Holds field bindings for each import/export object kind and moves them between the individual
 * connector settings strings and the UI tabs. ImportExportSettings parses one binding string per
 * member of eImportExportObjectNames into a dictionary. Tabs fetch entries by name, and ToSettings
 * serializes them back into the same properties. IETab is a tab page with a scrolling panel that
 * gathers query parameters and builds one UniBindingCollections per parameter value in Visualize.
 * LoadData and SaveToData then pass bindings through those collections, so Visualize has to run
 * first or they have nothing to iterate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.UniversalXMLConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.UniversalXML;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule
{
    /// Třída obsahující nastavení 
    /// pro standardni sparovani polí eImportExportObjectNames se seznamem 
    /// UniBindingSettings
    public class ImportExportSettings
    {
        /// <summary>
        /// Keyed by enum member. The constructor adds one entry for every member, including
        /// Unknown, whose bindings come from parsing a null string.
        /// </summary>
        private Dictionary<eImportExportObjectNames, ImportExportSettingsItem> _settings = new Dictionary<eImportExportObjectNames, ImportExportSettingsItem>();

        public ImportExportSettings(UniversalXMLConnectorManager connectorManager, UniversalXMLConnectorManagerSettingsIndividual UniversalSettingsIndividual)
        {
            // Enum.GetValues returns every declared member. A new member without a case below
            // reaches default and throws, so the whole constructor fails.
            foreach (eImportExportObjectNames eObjectName in Enum.GetValues(typeof(eImportExportObjectNames)))
            {
                // Stays null only for Unknown, and that null is still passed to the parser below.
                string sBindings = null;

                switch (eObjectName)
                {
                    case eImportExportObjectNames.Unknown:
                        break;
                    case  eImportExportObjectNames.ImportProduct:
                        sBindings = UniversalSettingsIndividual.ImportProductBindings;
                        break;
                    case eImportExportObjectNames.ImportCustomer:
                        sBindings = UniversalSettingsIndividual.ImportCustomerBindings;
                        break;
                    case eImportExportObjectNames.ImportOrder:
                        sBindings = UniversalSettingsIndividual.ImportOrderBindings;
                        break;
                    case eImportExportObjectNames.ImportInvoices:
                        sBindings = UniversalSettingsIndividual.ImportInvoicesBindings;
                        break;
                    case eImportExportObjectNames.ExportCustomer:
                        sBindings = UniversalSettingsIndividual.ExportCustomerBindings;
                        break;
                    case eImportExportObjectNames.ExportOrder:
                        sBindings = UniversalSettingsIndividual.ExportOrderBindings;
                        break;
                    case eImportExportObjectNames.ExportInvoices:
                        sBindings = UniversalSettingsIndividual.ExportInvoicesBindings;
                        break;
                    default:
                        throw new Exception("Untreated item of type eImportExportObjectNames.");
                }

                List<UniversalBinding> lBindings = UniversalXMLSetuper.GetBindingsFromString(sBindings);

                // Dictionary.Add throws ArgumentException if a key is already present.
                _settings.Add(eObjectName, new ImportExportSettingsItem(lBindings));
            }
        }

        public void ToSettings(UniversalXMLConnectorManagerSettingsIndividual UniversalSettingsIndividual)
        {
            // Only keys that the constructor added are written back, which covers all members
            // unless the dictionary was changed from elsewhere.
            foreach (eImportExportObjectNames eObjectName in (eImportExportObjectNames[])Enum.GetValues(typeof(eImportExportObjectNames)))
            {
                if (_settings.ContainsKey(eObjectName))
                {
                    ImportExportSettingsItem ieItem = _settings[eObjectName];

                    // Serialization happens before the switch, so the Unknown entry is serialized
                    // too, but its result is discarded.
                    string sBindings = UniversalXMLSetuper.BindingsToString(ieItem.BindingsSettings);
                    switch (eObjectName)
                    {
                        case eImportExportObjectNames.Unknown:
                            break;
                        case eImportExportObjectNames.ImportProduct:
                            UniversalSettingsIndividual.ImportProductBindings = sBindings;
                            break;
                        case eImportExportObjectNames.ImportCustomer:
                            UniversalSettingsIndividual.ImportCustomerBindings = sBindings;
                            break;
                        case eImportExportObjectNames.ImportOrder:
                            UniversalSettingsIndividual.ImportOrderBindings = sBindings;
                            break;
                        case eImportExportObjectNames.ImportInvoices:
                            UniversalSettingsIndividual.ImportInvoicesBindings = sBindings;
                            break;
                        case eImportExportObjectNames.ExportCustomer:
                            UniversalSettingsIndividual.ExportCustomerBindings = sBindings;
                            break;
                        case eImportExportObjectNames.ExportOrder:
                            UniversalSettingsIndividual.ExportOrderBindings = sBindings;
                            break;
                        case eImportExportObjectNames.ExportInvoices:
                            UniversalSettingsIndividual.ExportInvoicesBindings = sBindings;
                            break;
                        default:
                            throw new Exception("Untreated item of type eImportExportObjectNames.");
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the name maps to Unknown or has no entry, so callers must check for
        /// null. The dictionary lookup runs only for a known member.
        /// </summary>
        public ImportExportSettingsItem SettingsByName(string name)
        {
            eImportExportObjectNames eObjName = UniversalXMLImportExportObject.StringToImportExportObjectNames(name);
            if (eObjName != eImportExportObjectNames.Unknown)
            {
                if (_settings.ContainsKey(eObjName))
                {
                    return _settings[eObjName];
                }
            }
            return null;
        }
    }

    /// Položka předávaná zároveň s tabControlIndex
    public class ImportExportSettingsItem
    {
        /// <summary>
        /// Stores the caller's list reference, so changes through BindingsSettings are seen by
        /// anyone else holding that list.
        /// </summary>
        private List<UniversalBinding> _lBindings = null;

        public ImportExportSettingsItem(List<UniversalBinding> lBindings)
        {
            _lBindings = lBindings;
        }

        public List<UniversalBinding> BindingsSettings
        {
            get { return _lBindings; }
            set { _lBindings = value; }
        }
    }

    /// Obstarava jednotlive zalozky pro import a export.
    public class IETab : TabPage
    {
            /// <summary>
            /// Starts with the parameter given to the constructor. AddQueryParameter appends more,
            /// and duplicates are accepted here.
            /// </summary>
            private List<QueryParameter> _lqp;
            private TabControl _tabParent;
            private ModuleControl _modulelParent;
            private eImportExportObjectNames _eObjName;
            private Panel _panel;
        
            /// <summary>
            /// Keyed by QueryParameter.Value. A SortedDictionary enumerates keys in comparer order,
            /// not in the order they were added, so LoadData and SaveToData visit collections in
            /// sorted order.
            /// </summary>
            private SortedDictionary<string, UniBindingCollections> _sdubCollections;
            private ImportExportSettingsItem _ieSettings = null;

            /// Konstruktor
            public IETab(string Name, eImportExportObjectNames eObjName, TabControl Parent, ModuleControl modulelParent, QueryParameter qp)
            {
                _tabParent = Parent;
                // The same string is used for the tab caption until InicializeGUI replaces it for
                // the localized object kinds.
                base.Name = Name;
                this.Text = Name;
                this.UseVisualStyleBackColor = true;
                _panel = new Panel();
                this.Controls.Add(_panel);
                _panel.Dock = DockStyle.Fill;
                _panel.AutoScroll = true;
                _eObjName = eObjName;
                _modulelParent = modulelParent;
                _lqp = new List<QueryParameter>();
                _lqp.Add(qp);
                _sdubCollections = new SortedDictionary<string, UniBindingCollections>();
            }

            /// <summary>
            /// Hides Control.Name with a getter only, so code that holds an IETab reference cannot
            /// rename the tab.
            /// </summary>
            public string Name
            {
                get { return base.Name; }
            }

            public void AddQueryParameter(QueryParameter qp)
            {
                _lqp.Add(qp);
            }

            /// Sestavi GUI
            public void InicializeGUI(List<QueryParameter> lqpConfig, List<UniversalBinding> lBindConfigParents)
            {
                // Only five kinds get a localized caption. ImportInvoices, ExportInvoices and
                // Unknown keep the name passed to the constructor.
                switch (_eObjName)
                {
                    case   eImportExportObjectNames.ImportProduct:
                        this.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.Products);
                        break;
                    case eImportExportObjectNames.ImportCustomer:
                        this.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.ICCustomer);
                        break;
                    case eImportExportObjectNames.ImportOrder:
                        this.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.ICOrder);
                        break;
                    case eImportExportObjectNames.ExportCustomer:
                        this.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.ECCustomer);
                        break;
                    case eImportExportObjectNames.ExportOrder:
                        this.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.ECOrder);
                        break;
                    default:
                        break;
                }

                // A running offset that places each collection's forms after the previous ones.
                // For example, if the first collection has 3 forms, it starts at 0 and the second
                // starts at 3.
                int oneLineIndex = 0;
                UniBindingCollections ubc;
                foreach (QueryParameter qp in lqpConfig)
                {
                    ubc = new UniBindingCollections();
                    ubc.Initialize(qp.Value, qp.UniversalBindings, lBindConfigParents, _modulelParent, _panel, oneLineIndex);
                    oneLineIndex += ubc.CountForms;
                    // Entries are added and never cleared, so two parameters with the same Value,
                    // or a second call to this method, raise ArgumentException.
                    _sdubCollections.Add(qp.Value, ubc);
                }
            }

            /// Povola inicializaci gui, vyhleda spravny index v tabControlu a vlozi zalozku
            public void Visualize(int tabControlIndex, List<UniversalBinding> lBindConfigParents)
            {
                // Builds from the parameters collected on this tab; the argument type allows any
                // list, but this call always passes the tab's own.
                this.InicializeGUI(_lqp, lBindConfigParents);
                string key = _eObjName.ToString();
                // Removes any existing page whose Name equals the enum member's name, such as a
                // placeholder. If no page has that name, nothing is removed.
                _tabParent.TabPages.RemoveByKey(key);
                // The index must lie between 0 and the current page count, or Insert throws
                // ArgumentOutOfRangeException.
                _tabParent.TabPages.Insert(tabControlIndex, this);
            }

            /// Načte data
            public void LoadData(ImportExportSettingsItem iesItem, List<UniversalBinding> lBindigsSettingsParent)
            {
                // The item must not be null, because its BindingsSettings is read for every
                // collection.
                _ieSettings = iesItem;
                UniBindingCollections ubc;
                foreach (string sName in _sdubCollections.Keys)
                {
                    ubc = _sdubCollections[sName];
                    ubc.LoadData(iesItem.BindingsSettings, sName, lBindigsSettingsParent);
                }
            }

            /// <summary>
            /// Passed by ref because each collection returns a list. That list is fed into the next
            /// collection, and the caller receives the final one.
            /// </summary>
            public void SaveToData(ref List<UniversalBinding> lBindingsSettings)
            {
                UniBindingCollections ubc;
                foreach (string sName in _sdubCollections.Keys)
                {
                    ubc = _sdubCollections[sName];
                    lBindingsSettings = ubc.SaveToData(lBindingsSettings, sName);
                }
            }
    }
}
