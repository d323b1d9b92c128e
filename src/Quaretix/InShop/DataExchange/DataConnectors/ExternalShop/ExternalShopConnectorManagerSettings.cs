/*
 * Holds the switches and file names for an exchange with an external shop, as a plain object with
 * no persistence or validation of its own. Nine flags choose what is imported and four choose what
 * is exported. Three more control sending to the server after import, syncing before export and
 * reading input from files. The constructor gives every value a fixed start, so a new instance can
 * be used without further setup, and callers may change values through the properties in any
 * order.
 */
namespace Quaretix.InShop.DataExchange.DataConnectors.ExternalShop
{
    public class ExternalShopConnectorManagerSettings
    {
        /// <summary>
        /// Backing fields for the import switches; each one is read and written only through its
        /// matching property.
        /// </summary>
        private bool importAccounts;
        private bool importOrders;
        private bool importProducts;
        private bool importAccountsChanges;
        private bool importOrdersChanges;
        private bool importProductsChanges;
        private bool importImages;
        private bool importStore;
        private bool importProductsMirror;

        /// <summary>
        /// Export switches; unlike the import group, there is no flag for exporting products.
        /// </summary>
        private bool exportAccounts;
        private bool exportOrders;
        private bool exportAccountsChanges;
        private bool exportOrdersChanges;

        /// <summary>
        /// Process switches; syncBeforeExport is exposed as SynchronizeBeforeExport, not under a
        /// name matching the field.
        /// </summary>
        private bool afterImportSendToServer;
        private bool syncBeforeExport;
        private bool importDataFromFiles;

        /// <summary>
        /// File names for imported customer, order and product data, which stay empty until a
        /// caller sets them.
        /// </summary>
        private string datFileImportCustomer;
        private string datFileImportOrder;
        private string datFileImportProduct;

        /// <summary>
        /// Assigns through the properties rather than the fields. Only ImportImages and
        /// ImportDataFromFiles start as true; every other flag starts as false, and the three file
        /// names start as empty strings rather than null.
        /// </summary>
        public ExternalShopConnectorManagerSettings()
        {
            this.ImportAccounts = false;
            this.ImportOrders = false;
            this.ImportProducts = false;
            this.ImportAccountsChanges = false;
            this.ImportOrdersChanges = false;
            this.ImportProductsChanges = false;
            this.ImportImages = true;
            this.ImportStore = false;
            this.ImportProductsMirror = false;

            this.ExportAccounts = false;
            this.ExportAccountsChanges = false;
            this.ExportOrders = false;
            this.ExportOrdersChanges = false;

            this.AfterImportSendToServer = false;
            this.SynchronizeBeforeExport = false;
            this.ImportDataFromFiles = true;

            this.DatFileImportCustomer = string.Empty;
            this.DatFileImportOrder = string.Empty;
            this.DatFileImportProduct = string.Empty;
        }

        public bool ImportAccounts { get => this.importAccounts; set => this.importAccounts = value; }

        public bool ImportOrders { get => this.importOrders; set => this.importOrders = value; }

        public bool ImportProducts { get => this.importProducts; set => this.importProducts = value; }

        public bool ImportStore { get => this.importStore; set => this.importStore = value; }

        public bool ImportImages { get => this.importImages; set => this.importImages = value; }

        public bool ImportProductsMirror { get => this.importProductsMirror; set => this.importProductsMirror = value; }

        public bool ImportAccountsChanges { get => this.importAccountsChanges; set => this.importAccountsChanges = value; }

        public bool ImportOrdersChanges { get => this.importOrdersChanges; set => this.importOrdersChanges = value; }

        public bool ImportProductsChanges { get => this.importProductsChanges; set => this.importProductsChanges = value; }

        public bool ExportAccounts { get => this.exportAccounts; set => this.exportAccounts = value; }

        public bool ExportAccountsChanges { get => this.exportAccountsChanges; set => this.exportAccountsChanges = value; }

        public bool ExportOrders { get => this.exportOrders; set => this.exportOrders = value; }

        public bool ExportOrdersChanges { get => this.exportOrdersChanges; set => this.exportOrdersChanges = value; }

        public bool AfterImportSendToServer { get => this.afterImportSendToServer; set => this.afterImportSendToServer = value; }

        public bool SynchronizeBeforeExport { get => this.syncBeforeExport; set => this.syncBeforeExport = value; }

        public bool ImportDataFromFiles { get => this.importDataFromFiles; set => this.importDataFromFiles = value; }

        /// <summary>
        /// The setters accept null, so the empty-string start holds only until a caller assigns
        /// null.
        /// </summary>
        public string DatFileImportCustomer { get => this.datFileImportCustomer; set => this.datFileImportCustomer = value; }

        public string DatFileImportOrder { get => this.datFileImportOrder; set => this.datFileImportOrder = value; }

        public string DatFileImportProduct { get => this.datFileImportProduct; set => this.datFileImportProduct = value; }
    }
}
