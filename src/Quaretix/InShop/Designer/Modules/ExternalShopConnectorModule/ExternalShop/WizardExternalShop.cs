/*
 * Builds an external-shop wizard whose pages are added when the form loads: a ChoiceExternalShop
 * page, then three WizardEmptyPage placeholders keyed by WizardPageKeys names. Each placeholder is
 * also stored in WizardEmptyPages under its key so it can be looked up later. Accessories holds
 * the instance name chosen at construction, plus a connector manager and infrastructure whose
 * getters throw until they are assigned. EShop bundles a display name and enum value with two
 * delegates fixed at construction.
 */
using System;
using System.Collections;

using Quaretix.InShop.DataExchange.DataConnectors.ExternalShop;

namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop
{
    public partial class WizardExternalShop : Modules.WizardModule.DefaultWizard
    {
        private Accessories _acc = null;

        private Hashtable wizardEmptyPages;

        private WizardPageInfrastructure _wpi = null;

        /// <summary>
        /// Infrastruktura urcena pro stranky wizardu
        /// </summary>
        public WizardPageInfrastructure PInfrastructure
        {
            get { return _wpi; }
        }

        public WizardExternalShop()
        {
            InitializeComponent();
            base.LinkClickEnabled = false;

            // _wpi is created in the constructor, before Load runs, so PInfrastructure and the
            // texts used in Load are already available.
            _wpi = new WizardPageInfrastructure(InstanceInfo.Infrastructure.LanguageManager, InstanceInfo.Infrastructure);
        }

        private void WizardExternalShop_Load(object sender, EventArgs e)
        {
            // Texts are looked up in _wpi by key; these two calls also pass a literal caption
            // along with the key.
            btnNext.Text = _wpi.getBaseText("btnNext", "Další >");
            btnBack.Text = _wpi.getBaseText("btnBack", "< Zpět");
            this.Text = _wpi.getBaseText("caption");

            base.SaveUnfinishedEnabled = false;

            // The choice page is added first, so it comes before the placeholders in the add
            // order.
            base.AddWizardPage(new ChoiceExternalShop());

            // The table is recreated on every Load, so any entries from an earlier Load are
            // dropped.
            WizardEmptyPages = new Hashtable();
            
            // The last argument names the next key: Information passes GetData, and GetData passes
            // ViewRunning.
            Modules.WizardModule.WizardEmptyPage empty = new Modules.WizardModule.WizardEmptyPage(WizardPageKeys.Information.ToString(), _wpi.getBaseText("Settings"), 
                _wpi.getBaseText(WizardPageKeys.Information.ToString()), WizardPageKeys.GetData.ToString());
            base.AddWizardPage(empty);
            // Hashtable.Add throws on a duplicate key, so each placeholder needs a distinct
            // WizardPageKeys name.
            WizardEmptyPages.Add(WizardPageKeys.Information.ToString(), empty);


            empty = new Modules.WizardModule.WizardEmptyPage(WizardPageKeys.GetData.ToString(), _wpi.getBaseText("Settings"),
                _wpi.getBaseText(WizardPageKeys.GetData.ToString()), WizardPageKeys.ViewRunning.ToString());
            base.AddWizardPage(empty);
            WizardEmptyPages.Add(WizardPageKeys.GetData.ToString(), empty);

            // ViewRunning passes its own key as the last argument, and its title and description
            // both use the same text key.
            empty = new Modules.WizardModule.WizardEmptyPage(WizardPageKeys.ViewRunning.ToString(), _wpi.getBaseText(WizardPageKeys.ViewRunning.ToString()),
                _wpi.getBaseText(WizardPageKeys.ViewRunning.ToString()), WizardPageKeys.ViewRunning.ToString());
            base.AddWizardPage(empty);
            WizardEmptyPages.Add(WizardPageKeys.ViewRunning.ToString(), empty);

            // StartWizard is called only after all four pages have been added.
            base.StartWizard();
        }

        public Accessories Accessories
        {
            get { return _acc; }
            set { _acc = value; }
        }   

        public Hashtable WizardEmptyPages { get => wizardEmptyPages; private set => wizardEmptyPages = value; }
    }

    
    public class Accessories
    {
        private Quaretix.InShop.DataExchange.DataConnectors.ExternalShop.ExternalShopConnectorManager _conectorManager = null;
        private DesignerInfrastructure _infrastructure = null;
        private string _specificInstanceName;
        private bool dataWereChanged;

        public Accessories(string specificInstanceName)
        {
            _specificInstanceName = specificInstanceName;

            // A new Accessories always starts with DataWereChanged false.
            DataWereChanged = false;
        }

        public Quaretix.InShop.DataExchange.DataConnectors.ExternalShop.ExternalShopConnectorManager ConnectorManager
        {
            get
            {
                // This throws a plain Exception until a manager is assigned, so set
                // ConnectorManager before any page reads it.
                if (_conectorManager == null) throw new Exception("Uninitialized ConnectorManager");
                return _conectorManager;
            }
            set { _conectorManager = value; }
        }

        public DesignerInfrastructure Infrastructure
        {
            get
            {
                // Infrastructure follows the same rule: assign it before the first read.
                if (_infrastructure == null) throw new Exception("Uninitialized Infrastructure");
                return _infrastructure;
            }
            set { _infrastructure = value; }
        }

        public bool DataWereChanged { get => dataWereChanged; set => dataWereChanged = value; }

        public string SpecificInstanceName
        {
            get { return _specificInstanceName; }
        }
    }


    public class EShop
    {
        private string name;
        private ExternalShopNames enumName;
        private GetPages getPages;
        private GetAccessories getAccessories;

        /// <summary>
        /// Every value is assigned through a private setter, so an EShop cannot be changed after it
        /// is built.
        /// </summary>
        public EShop(string Name, ExternalShopNames EnumName, GetPages GetPages, GetAccessories GetAccessories)
        {
            this.Name = Name;
            this.EnumName = EnumName;
            this.GetPages = GetPages;
            this.GetAccessories = GetAccessories;
        }

        public string Name { get => name; private set => name = value; }
        public ExternalShopNames EnumName { get => enumName; private set => enumName = value; }
        public GetPages GetPages { get => getPages; private set => getPages = value; }
        public GetAccessories GetAccessories { get => getAccessories; private set => getAccessories = value;}
    }
}
