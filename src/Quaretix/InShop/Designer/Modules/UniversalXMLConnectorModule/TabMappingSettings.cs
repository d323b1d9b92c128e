/*
 * Holds the bindings, mapping strings and lookup delegates for each codebook mapping type of the
 * universal XML connector, and moves them between the individual connector settings and the
 * mapping tabs. TabMappingSettings reads each type's stored values when it is built, and
 * ToSettings writes them back. TabMappingCollections builds one FormsMap tab per configured
 * codebook query parameter. Its LoadData then fills each tab from the matching
 * TabMappingSettingsItem, and its SaveToData copies the edited lists back. Tabs and items are
 * matched by tab name through SettingsByName, and the settings constructor reads business data
 * through the static InstanceInfo, which must be set first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Quaretix.InShop.DataExchange.DataConnectors.UniversalXML;
using Quaretix.InShop.UniversalXMLConnectors;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule
{
    /// <summary>
    /// Bundles one mapping type's editable state, its bindings and mapping strings, with the local
    /// codebook collection and the delegates a tab uses to fetch external values and to label local
    /// objects.
    /// </summary>
    public class TabMappingSettingsItem
    {
        #region private data
        /// <summary>
        /// Only the bindings and mapping lists can be replaced after construction, through their
        /// setters when a tab saves; the collection and the delegates stay fixed for the item's
        /// lifetime.
        /// </summary>
        private List<UniversalBinding> _lBindings = null;
        private List<string> _slMappings = null;
        /// <summary>
        /// Local business objects for this type; it stays null for types that load no codebook,
        /// such as OrderState and Unknown.
        /// </summary>
        private BasicCollection _bcMapping = null;

        /// <summary>
        /// Built from the connector manager and the external data path by
        /// UniversalXMLCodebooks.PrepareMappingExternalValuesFunct.
        /// </summary>
        private UniversalXMLCodebooks.PrepareMappingExternalValues _prepareExternalValuesFuncMapping = null;
        /// <summary>
        /// Returns the external values as DatabaseRow objects; for types without a lookup it is the
        /// default that returns an empty list.
        /// </summary>
        private UniversalXMLCodebooks.GetMappingExternalValues _getExternalValuesFuncMapping = null;
        /// <summary>
        /// Turns a local object into the text shown for it; for example, a Currency becomes its
        /// Code and a PriceList its Description.
        /// </summary>
        private UIMappingHelper.GetString _strFuncMapping = null;
        #endregion

        #region constructor
        public TabMappingSettingsItem(
            List<UniversalBinding> lBindings,
            List<string> slMappings,
            BasicCollection bcMapping,
            UniversalXMLCodebooks.PrepareMappingExternalValues prepareExternalValuesFuncMapping,
            UniversalXMLCodebooks.GetMappingExternalValues getExternalValuesFuncMapping,
            UIMappingHelper.GetString strFuncMapping)
        {
            _lBindings = lBindings;
            _slMappings = slMappings;
            _bcMapping = bcMapping;

            _prepareExternalValuesFuncMapping = prepareExternalValuesFuncMapping;
            _getExternalValuesFuncMapping = getExternalValuesFuncMapping;
            _strFuncMapping = strFuncMapping;
        }
        #endregion

        /// <summary>
        /// The setter lets TabMappingCollections.SaveToData store the list the tab hands back,
        /// which may be a different instance.
        /// </summary>
        public List<UniversalBinding> BindingsSettings
        {
            get { return _lBindings; }
            set { _lBindings = value; }
        }

        public List<string> Mappings
        {
            get { return _slMappings; }
            set { _slMappings = value; }
        }

        public BasicCollection BCMapping
        {
            get { return _bcMapping; }
        }

        public UniversalXMLCodebooks.PrepareMappingExternalValues PrepareExternalValuesFuncMapping
        {
            get { return _prepareExternalValuesFuncMapping; }
        }

        public UniversalXMLCodebooks.GetMappingExternalValues GetExternalValuesFuncMapping
        {
            get { return _getExternalValuesFuncMapping; }
        }

        public UIMappingHelper.GetString StrFuncMapping
        {
            get { return _strFuncMapping; }
        }
    }

    /// <summary>
    /// Keyed by eTabMappingType. The constructor adds one item for each enum value, so every type,
    /// Unknown included, has an entry unless construction throws.
    /// </summary>
    public class TabMappingSettings
    {
        public const string MappingFolderName = "Mapping";

        #region private data

        private Dictionary<eTabMappingType, TabMappingSettingsItem> _settings = new Dictionary<eTabMappingType, TabMappingSettingsItem>();
        #endregion

        #region constructor
        /// <summary>
        /// Reads each type's stored bindings string and mapping list from the individual settings
        /// and pairs them with local codebooks loaded through InstanceInfo.Infrastructure, which
        /// must already be set. targetMappingExternalDataPath is passed to each type's
        /// external-value delegates.
        /// </summary>
        public TabMappingSettings(UniversalXMLConnectorManager connectorManager, string targetMappingExternalDataPath, UniversalXMLConnectorManagerSettingsIndividual UniversalSettingsIndividual)
        {
            foreach (eTabMappingType etmt in Enum.GetValues(typeof(eTabMappingType)))
            {
                string strBindings = null;                              //bindings
                List<string> lsMapping = null;                          //mapping
                BasicCollection bcMapping = null;                       //mapping
                // These defaults stay in place for types the switch does not override: no external
                // rows and an empty label.
                UniversalXMLCodebooks.GetMappingExternalValues funcMapping = delegate()
                    {
                        return new List<DatabaseRow>();
                    };                                                  //mapping                
                UIMappingHelper.GetString gbFuncMapping = delegate(ISObjectBase o)              //mapping
                    {
                        return string.Empty;
                    };

                // An added eTabMappingType member needs a case here and in ToSettings; otherwise
                // the default branch throws while the settings are being built or saved.
                switch (etmt)
                {
                    // Unknown keeps null bindings, a null mapping list and the default delegates,
                    // but it still gets an entry in _settings.
                    case eTabMappingType.Unknown:
                        break;
                    // Each case reads the stored values, loads the local codebook, picks the
                    // property that labels its objects, and builds the external lookup for the
                    // same path.
                    case eTabMappingType.PriceList:
                        strBindings = UniversalSettingsIndividual.PriceListBindings;
                        lsMapping = UniversalSettingsIndividual.PriceListMapping;
                        bcMapping = InstanceInfo.Infrastructure.BusinessCore.GetPriceLists();
                        gbFuncMapping = delegate(ISObjectBase o)
                            {
                                return ((PriceList)o).Description;
                            };
                        funcMapping = UniversalXMLCodebooks.GetPriceListsFunct(targetMappingExternalDataPath);
                        break;
                    case eTabMappingType.Languages:
                        strBindings = UniversalSettingsIndividual.LanguagesBindings;
                        lsMapping = UniversalSettingsIndividual.LanguagesMapping;
                        bcMapping = InstanceInfo.Infrastructure.BusinessCore.GetLanguages();
                        gbFuncMapping = delegate(ISObjectBase o)
                        {
                            return ((Language)o).Name;
                        };
                        funcMapping = UniversalXMLCodebooks.GetLanguagesFunct(targetMappingExternalDataPath);
                        break;
                    case eTabMappingType.Currency:
                        strBindings = UniversalSettingsIndividual.CurrencyBindings;
                        lsMapping = UniversalSettingsIndividual.CurrencyMapping;
                        bcMapping = InstanceInfo.Infrastructure.BusinessCore.GetCurrencies();
                        gbFuncMapping = delegate(ISObjectBase o)
                        {
                            return ((Currency)o).Code;
                        };
                        funcMapping = UniversalXMLCodebooks.GetCurrenciesFunct(targetMappingExternalDataPath);
                        break;
                    case eTabMappingType.Country:
                        strBindings = UniversalSettingsIndividual.CountryBindings;
                        lsMapping = UniversalSettingsIndividual.CountryMapping;
                        bcMapping = InstanceInfo.Infrastructure.BusinessCore.GetCountries();
                        gbFuncMapping = delegate(ISObjectBase o)
                        {
                            return ((Country)o).Name;
                        };
                        funcMapping = UniversalXMLCodebooks.GetCountriesFunct(targetMappingExternalDataPath);
                        break;
                    case eTabMappingType.VatRateTypes:
                        strBindings = UniversalSettingsIndividual.RateTypesBindings;
                        lsMapping = UniversalSettingsIndividual.VatRateMapping;
                        bcMapping = InstanceInfo.Infrastructure.BusinessCore.GetVatRates();
                        gbFuncMapping = delegate(ISObjectBase o)
                        {
                            return ((VATRate)o).Description;
                        };
                        funcMapping = UniversalXMLCodebooks.GetVatRatesFunct(targetMappingExternalDataPath);
                        break;
                    case eTabMappingType.Payment:
                        strBindings = UniversalSettingsIndividual.PaymentBindings;
                        lsMapping = UniversalSettingsIndividual.PaymentsMapping;
                        bcMapping = InstanceInfo.Infrastructure.BusinessCore.GetPayments(false);
                        gbFuncMapping = delegate(ISObjectBase o)
                        {
                            return ((PaymentMethod)o).Name;
                        };
                        funcMapping = UniversalXMLCodebooks.GetPaymentsFunct(targetMappingExternalDataPath);
                        break;
                    case eTabMappingType.DeliveryMethods:
                        strBindings = UniversalSettingsIndividual.DeliveryMethodsBindings;
                        lsMapping = UniversalSettingsIndividual.DeliveryMethodsMapping;
                        bcMapping = InstanceInfo.Infrastructure.BusinessCore.GetDeliveryMethods(false);
                        gbFuncMapping = delegate(ISObjectBase o)
                        {
                            return ((DeliveryMethod)o).Name;
                        };
                        funcMapping = UniversalXMLCodebooks.GetDeliveryMethodsFunct(targetMappingExternalDataPath);
                        break;
                    // OrderState has stored bindings and a stored mapping but no local collection
                    // or lookup delegate, so its item gets a null BCMapping and the defaults.
                    case eTabMappingType.OrderState:
                        strBindings = UniversalSettingsIndividual.OrderStateBindings;
                        lsMapping = UniversalSettingsIndividual.OrderStateMapping;
                        break;
                    default:
                        throw new Exception("Untreated item of type eTabMappingType.");
                }

                // The stored string is parsed into binding objects here; ToSettings turns them
                // back into a string with BindingsToString.
                List<UniversalBinding> lub = UniversalXMLSetuper.GetBindingsFromString(strBindings);
                // Each item gets its own prepare delegate, built from the same connector manager
                // and path.
                _settings.Add(etmt, new TabMappingSettingsItem(lub, lsMapping, bcMapping, 
                    UniversalXMLCodebooks.PrepareMappingExternalValuesFunct(connectorManager, targetMappingExternalDataPath), funcMapping, gbFuncMapping));
            }
        }
        #endregion

        /// <summary>
        /// Writes each type's current bindings, serialized back to a string, and its mapping list
        /// into the settings object. Unknown writes nothing, and a type without an entry is left
        /// untouched.
        /// </summary>
        public void ToSettings(UniversalXMLConnectorManagerSettingsIndividual UniversalSettingsIndividual)
        {
            foreach (eTabMappingType etmt in Enum.GetValues(typeof(eTabMappingType)))
            {
                if (_settings.ContainsKey(etmt))
                {
                    TabMappingSettingsItem tmsi = _settings[etmt];
                    string strBindings = UniversalXMLSetuper.BindingsToString(tmsi.BindingsSettings);

                    switch (etmt)
                    {
                        case eTabMappingType.Unknown:
                            break;
                        case eTabMappingType.PriceList:
                            UniversalSettingsIndividual.PriceListBindings = strBindings;
                            UniversalSettingsIndividual.PriceListMapping = tmsi.Mappings;
                            break;
                        case eTabMappingType.Languages:
                            UniversalSettingsIndividual.LanguagesBindings = strBindings;
                            UniversalSettingsIndividual.LanguagesMapping = tmsi.Mappings;
                            break;
                        case eTabMappingType.Currency:
                            UniversalSettingsIndividual.CurrencyBindings = strBindings;
                            UniversalSettingsIndividual.CurrencyMapping = tmsi.Mappings;
                            break;
                        case eTabMappingType.Country:
                            UniversalSettingsIndividual.CountryBindings = strBindings;
                            UniversalSettingsIndividual.CountryMapping = tmsi.Mappings;
                            break;
                        case eTabMappingType.VatRateTypes:
                            UniversalSettingsIndividual.RateTypesBindings = strBindings;
                            UniversalSettingsIndividual.VatRateMapping = tmsi.Mappings;
                            break;
                        case eTabMappingType.Payment:
                            UniversalSettingsIndividual.PaymentBindings = strBindings;
                            UniversalSettingsIndividual.PaymentsMapping = tmsi.Mappings;
                            break;
                        case eTabMappingType.DeliveryMethods:
                            UniversalSettingsIndividual.DeliveryMethodsBindings = strBindings;
                            UniversalSettingsIndividual.DeliveryMethodsMapping = tmsi.Mappings;
                            break;
                        case eTabMappingType.OrderState:
                            UniversalSettingsIndividual.OrderStateBindings = strBindings;
                            UniversalSettingsIndividual.OrderStateMapping = tmsi.Mappings;
                            break;
                        default:
                            throw new Exception("Untreated item of type eTabMappingType.");
                    }
                }
            }
        }

        /// <summary>
        /// Maps a tab name to its item. It returns null when the name converts to Unknown or has no
        /// entry, and the callers skip such tabs.
        /// </summary>
        public TabMappingSettingsItem SettingsByName(string name)
        {
            eTabMappingType etmt = UniversalXMLTabMapping.StringToTabMappingType(name);
            if (etmt == eTabMappingType.Unknown)
                return null;

            if (_settings.ContainsKey(etmt))
            {
                return _settings[etmt];
            }
            
            return null;
        }
    }

    /// <summary>
    /// Wraps one TabPage that holds a TabMapping control for a group of query parameters sharing
    /// one guiID. The first parameter's guiID names the tab.
    /// </summary>
    public class FormsMap
    {
        private List<QueryParameter> _lqp;
        private TabPage _tab;
        private TabMapping _tabMapping;

        public FormsMap(ModuleControl controlParent, QueryParameter qp)
        {
            _lqp = new List<QueryParameter>();
            _lqp.Add(qp);

            _tab = new TabPage();
            _tabMapping = new TabMapping();
            // Inicialize receives the parent module and the page that will host the control before
            // docking makes the control fill that page.
            _tabMapping.Inicialize(controlParent, _tab);
            _tabMapping.Dock = DockStyle.Fill;
            _tab.Controls.Add(_tabMapping);
        }

        public string Name
        {
            get { return (_lqp.Count > 0) ? _lqp[0].guiID : string.Empty; }
        }

        public string TabName
        {
            get 
            { 
                if (_lqp.Count > 0)
                {
                    // For an ID such as Codebook_Languages, the eight characters of Codebook are
                    // cut off, leaving _Languages as the tab name; an ID without the prefix is
                    // used whole.
                    if (_lqp[0].guiID.StartsWith("Codebook")) //Obsolete
                    {
                        return _lqp[0].guiID.Substring(8); //Obsolete
                    }
                    else
                        return _lqp[0].guiID;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Parameters that share a guiID accumulate here, so Visualize builds the tab from all of
        /// them.
        /// </summary>
        public void AddQueryParameter(QueryParameter qp)
        {
            _lqp.Add(qp);
        }

        public void Visualize(TabControl tabControl, int tabControlIndex, List<UniversalBinding> lBindConfigParents)
        {
            // The GUI is built from the tab name, every collected parameter and the parent
            // bindings before the page is placed in the TabControl.
            _tabMapping.InicializeGUI(TabName, _lqp, lBindConfigParents);
            // Removing by key first means that a repeated Visualize replaces a page of the same
            // name instead of adding a second one.
            tabControl.TabPages.RemoveByKey(TabName);
            // RemoveByKey matches on Name, so setting it lets a later Visualize find and replace
            // this page.
            _tab.Name = TabName;
            tabControl.TabPages.Insert(tabControlIndex, _tab);
        }

        public void LoadData(TabMappingSettingsItem tmsItem, List<UniversalBinding> lBindigsSettingsParent)
        {
            _tabMapping.LoadData(tmsItem, lBindigsSettingsParent);
        }

        /// <summary>
        /// The tab may replace either list through ref, and the caller stores whatever comes back.
        /// </summary>
        public void SaveToData(ref List<UniversalBinding> lBindingsSettings, ref List<string> lsMapping)
        {
            _tabMapping.SaveToData(ref lBindingsSettings, ref lsMapping);
        }
    }

    /// <summary>
    /// Keeps FormsMap objects in a SortedDictionary keyed by guiID, so tabs are created, filled and
    /// saved in the dictionary's sorted key order rather than in parameter order.
    /// </summary>
    public class TabMappingCollections
    {
        #region constructor
        public TabMappingCollections()
        {
        }
        #endregion

        #region private data
        private SortedDictionary<string, FormsMap> _dFormsMaps = new SortedDictionary<string, FormsMap>();
        #endregion

        public void Initialize(Quaretix.InShop.DataConnectors.Configurations.Configuration configuration, ModuleControl controlParent, TabControl tabControl, int tabControlIndex)
        {
            try
            {
                ExchangeEntity ee = configuration.Channels.Import.GetExchangeEntity("ImportCodebooks"); //Обратить внимание! Если не настроен канал импорта codebooks, то не удастся сконфигурировать модуль.
                foreach (QueryParameter qp in ee.Exchange.Parameters)
                {
                    // Only enabled, GUI-configurable parameters whose ID carries the Codebook
                    // prefix get a tab, and a repeated ID joins the existing FormsMap instead of
                    // creating a new one.
                    if (qp.IsEnable && qp.guiConfigure && qp.guiID.StartsWith("Codebook")) //Obsolete запись вида Codebook_Название_Закладки
                    {
                        if (_dFormsMaps.ContainsKey(qp.guiID))
                        {
                            _dFormsMaps[qp.guiID].AddQueryParameter(qp);
                        }
                        else
                        {
                            _dFormsMaps.Add(qp.guiID, new FormsMap(controlParent, qp));
                        }
                    }
                }

                // The post-increment places the first tab at tabControlIndex and each following
                // one right after it; for example, with index 2 and three maps the tabs go to 2, 3
                // and 4.
                foreach (FormsMap fm in _dFormsMaps.Values)
                {
                    fm.Visualize(tabControl, tabControlIndex++, configuration.Channels.Import.UniversalBindings);
                }
            }
            catch (Exception ee)
            {
                throw ee;
            }
        }

        public void LoadData(TabMappingSettings tmSettings, List<UniversalBinding> lBindParentSettings)
        {
            foreach (FormsMap fm in _dFormsMaps.Values)
            {
                // A tab whose name finds no settings item is left unfilled.
                TabMappingSettingsItem tmsi = tmSettings.SettingsByName(fm.TabName);
                if (tmsi != null)
                {
                    fm.LoadData(tmsi, lBindParentSettings);
                }
            }
        }

        /// <summary>
        /// Updates the items inside the given tmSettings and returns that same instance; tabs
        /// without a matching item are skipped.
        /// </summary>
        public TabMappingSettings SaveToData(TabMappingSettings tmSettings)
        {
            foreach (FormsMap fm in _dFormsMaps.Values)
            {
                TabMappingSettingsItem tmsi = tmSettings.SettingsByName(fm.TabName);
                if (tmsi != null)
                {
                    // Locals are needed because properties cannot be passed by ref; the possibly
                    // replaced lists are written back to the item afterward.
                    List<UniversalBinding> lBindings = tmsi.BindingsSettings;
                    List<string> lsMapping = tmsi.Mappings;
                    fm.SaveToData(ref lBindings, ref lsMapping);
                    tmsi.BindingsSettings = lBindings;
                    tmsi.Mappings = lsMapping;
                }
            }
            return tmSettings;
        }
    }

    /// <summary>
    /// Static module-wide state. TabMappingSettings reads Infrastructure from it, so this must be
    /// set before such settings are built.
    /// </summary>
    public class InstanceInfo
    {
        public static ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;

        /// <summary>
        /// Builds the configuration section name from the module's name; for example, ModuleName
        /// Universal gives Modules.Universal. ModuleInstance must be set before this is called.
        /// </summary>
        public static string GetSQLConfigModuleSectionName()
        {
            return string.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }
}
