/*
 * Holds Czech texts for a wizard that imports customers, orders and products from another shop.
 * They sit in one static array of keyed entries.
 */
namespace Quaretix.InShop.Designer.Languages {

	/// <summary>
	/// Texts of the "ExternalShops" table ("[key]=text"). The texts were not part of the first commit: each was written from the
	/// call site that reads it.
	/// </summary>
	public class ExternalShopsTextTable {
		/// <summary>
		/// Each entry puts a key in brackets, then "=", then the Czech text. The key prefix groups
		/// the texts: "Base." covers the shared wizard pages and buttons, and "eShopRychle." covers
		/// that import's data-file page, checks and options. "FileNotFound" has a {0} placeholder,
		/// so callers must pass a value for it.
		/// </summary>
		public static readonly string[] strings = {
			"[Base.ChoiceExternalShops.PageTitle]=Výběr obchodu",
			"[Base.ChoiceExternalShop]=Ze kterého obchodu chcete data importovat?",
			"[Base.lblChoice]=Vyberte obchod, ze kterého chcete převzít zákazníky, objednávky a zboží:",
			"[Base.btnNext]=Další >",
			"[Base.btnBack]=< Zpět",
			"[Base.caption]=Import z jiného obchodu",
			"[Base.Settings]=Nastavení",
			"[Base.Information]=Informace o importu",
			"[Base.GetData]=Načtení dat",
			"[Base.ViewRunning]=Průběh importu",
			"[eShopRychle.GetFiles.PageCaption]=Datové soubory obchodu",
			"[eShopRychle.NoAgendaForImportSelected]=Není vybrána žádná agenda k importu.",
			"[eShopRychle.CustomersFileIsEmpty]=Není zadán datový soubor zákazníků.",
			"[eShopRychle.OrdersFileIsEmpty]=Není zadán datový soubor objednávek.",
			"[eShopRychle.ProductsFileIsEmpty]=Není zadán datový soubor zboží.",
			"[eShopRychle.FileNotFound]=Soubor {0} nebyl nalezen.",
			"[eShopRychle.title]=Import dat",
			"[eShopRychle.DatFile]=Datový soubor:",
			"[eShopRychle.DatFileLocal]=Datový soubor (na disku):",
			"[eShopRychle.DatFileWeb]=Datový soubor (adresa URL):",
			"[eShopRychle.rbWeb]=Z internetu",
			"[eShopRychle.rbLocal]=Z disku",
			"[eShopRychle.lblInfo]=(pole „Datový soubor“ může obsahovat i webové umístění souboru s daty)",
			"[eShopRychle.cbImportAccounts]=zákazníky",
			"[eShopRychle.cbImportOrders]=objednávky",
			"[eShopRychle.cbImportProducts]=produkty"
	};
	}
}
