/*
 * Matches records from the Pohoda accounting system to in-shop records. For each product, order or
 * customer element it reads attributes, looks up the in-shop ID with a named database command and
 * stores the pair in the relation database under that entity's table name. The connector it reads
 * through is built after the manager regenerates its configuration, and it runs in reverse
 * conversion mode. The cache key comes from the accounting unit, which must be set before the key
 * is requested.
 */
using System;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.PohodaConnectors;

namespace Quaretix.InShop.DataExchange.DataConnectors.Pohoda {
  public class PohodaConnectorConvertor : DataConnectorConvertor {

    /// <summary>
    /// The fixed prefix before the placeholder is 25 characters long, so an accounting unit of 25
    /// characters or fewer keeps the key within 50.
    /// </summary>
    private const string ConvertorKey = "POHODACONNECTORCONVERTOR_{0}";

    private PohodaConnectorManager connectorManager;

    private string _accountingUnit;
    public string AccountingUnit {
      get {
        return _accountingUnit;
      }
      set {
        _accountingUnit = value;
      }
    }

    public PohodaConnectorConvertor(BusinessCore businessCore, PohodaConnectorManager connectorManager)
      : base(businessCore, "PohodaConnector") {
      this.connectorManager = connectorManager;
    }

    protected override Quaretix.InShop.DataConnectors.DataConnector GetDataConnector() {

      // Regenerating first makes sure the configuration file loaded on the next line reflects the
      // manager's current settings.
      this.connectorManager.GenerateConfig();

      Quaretix.InShop.DataConnectors.Configurations.Configuration _configuration = Quaretix.InShop.DataConnectors.Configurations.ConfigurationManager.Load(this.connectorManager.Setuper.ConfigurationPath);
      return new PohodaConnector(_configuration, new Quaretix.InShop.DataConnectors.Relations.XmlRelationDatabase(), null) {
        Conversion = Quaretix.InShop.DataConnectors.Mode.OnReverse
      };
    }

    /// <summary>
    /// Throws when the accounting unit is null or empty. Unit "ABC" gives
    /// "POHODACONNECTORCONVERTOR_ABC" (28 characters), while a 30-character unit gives 55
    /// characters and is replaced with the stable hash of the unit.
    /// </summary>
    protected override string GetConvertorKey() {
      if (string.IsNullOrEmpty(this._accountingUnit))
        throw new Exception("Nebyla nastavena účetní jednotka.");
      string _key = string.Format(ConvertorKey, this._accountingUnit);
      if (_key.Length > 50) {
        _key = string.Format(ConvertorKey, GetKeyStableHashCode(this._accountingUnit).ToString());
      }
      return _key;
    }

    protected override void ConvertProduct(System.Xml.XmlReader reader) {

      string _externalProductID = reader["externalID"];


      string _numberOrder = reader["catalogueNumber"];


      // The command result is cast with as, so a result that is not a string, such as a database
      // null, gives a null in-shop ID.
      string _inShopProductID = this.getInshopIDByCatalogueNumber(_numberOrder);

      this.RelationDatabaseUpdate(_inShopProductID, _externalProductID, "Products");


    }
    private string getInshopIDByCatalogueNumber(string catalogueNumber) {

      return this.BusinessCore.DBEngineMod.ExecuteScalar("pohoda_convert_product", new System.Data.SqlClient.SqlParameter("@catalogueNumber", catalogueNumber)) as string;
    }

    protected override void ConvertOrder(System.Xml.XmlReader reader) {
      string _externalOrderID = reader["externalID"];


      string _numberOrder = reader["numberOrder"];


      // Orders are matched by order number; as with products, a non-string result becomes null.
      string _inShopOrderID = this.BusinessCore.DBEngineMod.ExecuteScalar("pohoda_convert_order", new System.Data.SqlClient.SqlParameter("@numberOrder", _numberOrder)) as string;
      this.RelationDatabaseUpdate(_inShopOrderID, _externalOrderID, "Orders");


    }

    protected override void ConvertCustomer(System.Xml.XmlReader reader) {
      string _externalCustomerID = reader["externalID"];
      string _ic = reader["ic"];
      string _dic = reader["dic"];
      string _email = reader["email"];

      // A customer is matched using the company ID, tax ID and e-mail together, all passed to the
      // command as parameters.
      string _inShopCustomerID = this.BusinessCore.DBEngineMod.ExecuteScalar("pohoda_convert_customer",
        new System.Data.SqlClient.SqlParameter("@ic", _ic),
        new System.Data.SqlClient.SqlParameter("@dic", _dic),
        new System.Data.SqlClient.SqlParameter("@email", _email)) as string;
      this.RelationDatabaseUpdate(_inShopCustomerID, _externalCustomerID, "Customers");
    }
  }
}
