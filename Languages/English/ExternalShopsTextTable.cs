/*
 * Declares the English texts for the wizard that imports customers, orders and products from
 * another shop. They sit in one static string array in which each entry packs its key in square
 * brackets and its text after the '=' sign. The class has no lookup code of its own, so whatever
 * reads the table must split the entries itself.
 */
namespace Quaretix.InShop.Designer.Languages
{
  /// <summary>
  /// Texts of the "ExternalShops" table ("[key]=text"). The texts were not part of the first commit: each was written from the
  /// call site that reads it.
  /// </summary>
  public class ExternalShopsTextTable
  {
    /// <summary>
    /// Keys are dotted paths under the Base and eShopRychle prefixes. The FileNotFound text carries
    /// a {0} composite-format placeholder for the file name, and lblInfo escapes its inner quotes
    /// with backslashes.
    /// </summary>
    public static readonly string[] strings = {
      "[Base.ChoiceExternalShops.PageTitle]=Choose the shop",
      "[Base.ChoiceExternalShop]=Which shop do you want to import the data from?",
      "[Base.lblChoice]=Choose the shop to take the customers, orders and products from:",
      "[Base.btnNext]=Next >",
      "[Base.btnBack]=< Back",
      "[Base.caption]=Import from another shop",
      "[Base.Settings]=Settings",
      "[Base.Information]=Import information",
      "[Base.GetData]=Loading the data",
      "[Base.ViewRunning]=Import progress",
      "[eShopRychle.GetFiles.PageCaption]=Data files of the shop",
      "[eShopRychle.NoAgendaForImportSelected]=No agenda is chosen for import.",
      "[eShopRychle.CustomersFileIsEmpty]=The customers' data file is not given.",
      "[eShopRychle.OrdersFileIsEmpty]=The orders' data file is not given.",
      "[eShopRychle.ProductsFileIsEmpty]=The products' data file is not given.",
      "[eShopRychle.FileNotFound]=The file {0} was not found.",
      "[eShopRychle.title]=Data import",
      "[eShopRychle.DatFile]=Data file:",
      "[eShopRychle.DatFileLocal]=Data file (on disk):",
      "[eShopRychle.DatFileWeb]=Data file (URL):",
      "[eShopRychle.rbWeb]=From the internet",
      "[eShopRychle.rbLocal]=From disk",
      "[eShopRychle.lblInfo]=(the \"Data file\" field may also hold a web location of the data file)",
      "[eShopRychle.cbImportAccounts]=customers",
      "[eShopRychle.cbImportOrders]=orders",
      "[eShopRychle.cbImportProducts]=products"
   };
  }
}
