/*
 * Describes the eShopRychle.cz entry of the external shop import: its identifiers, a selection
 * radio button, accessories carrying a connector manager, and the table of wizard pages. EshopData
 * bundles the display name and enum value with delegates to EPages and EAccessories. Pages and
 * accessories are therefore built only when those delegates are invoked, and each call creates new
 * instances.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange.DataConnectors.ExternalShop;
using Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.Properties;

namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.EShopRychle
{
    public static class CreateInstance
    {
        public static string EshopSID()
        {
            return "eShopRychle";
        }

        public static string EShopName()
        {
            return "eShopRychle.cz";
        }

        public static ExternalShopNames EShopNameEnum()
        {
            return ExternalShopNames.EshopRychle;
        }

        /// <summary>
        /// Name and Text both take EShopName(), so the button can be located by the shop's display
        /// name. AutoSize is off, so the fixed 140x45 box holds the image on the left and the text
        /// on the right.
        /// </summary>
        public static RadioButton ERadioButton(DesignerInfrastructure infrastructure)
        {
            var eshopButton = new RadioButton
            {
                Text = EShopName(),
                TextAlign = System.Drawing.ContentAlignment.MiddleRight,
                Name = EShopName(),
                Image = Resource.erychle,
                ImageAlign = System.Drawing.ContentAlignment.MiddleLeft,
                AutoSize = false,
                Left = 10,
                Top = 10,
                Width = 140,
                Height = 45
            };

            return eshopButton;
        }

        public static Accessories EAccessories(DesignerInfrastructure infrastructure)
        {
            var accessories = new Accessories("EShopRychle") { Infrastructure = infrastructure };
            // The manager reads SpecificInstanceName from the accessories created just above, so
            // it has to be assigned after construction rather than inside the initializer.
            accessories.ConnectorManager = new ExternalShopConnectorManager(infrastructure, new ExternalShopConnectorManagerSettings(), accessories.SpecificInstanceName);
            return accessories;
        }

        public static System.Collections.Hashtable EPages()
        {
            // Keys are the enum member names produced by ToString(), e.g. "GetData"; Hashtable.Add
            // throws on a duplicate key.
            var ePages = new System.Collections.Hashtable();
            ePages.Add(WizardPageKeys.GetData.ToString(), new GetFiles());
            ePages.Add(WizardPageKeys.ViewRunning.ToString(), new ViewRunning());
            return ePages;
        }

        /// <summary>
        /// EPages and EAccessories are passed as method-group delegates, so nothing is created
        /// until the EShop object calls them.
        /// </summary>
        public static EShop EshopData(DesignerInfrastructure infrastructure)
        {
            // Vytvoření instance EShopu.
            var eshopData = new EShop(EShopName(),
                                      ExternalShopNames.EshopRychle,
                                      new GetPages(EPages),
                                      new GetAccessories(EAccessories));
            return eshopData;
        }
    }
}
