/*
 * Lists the jobs an exchange run can be asked to do. ExchangeClientControl.RunActionAsync maps
 * members to MainExchanger calls, with some pairs sharing one call. Import and Full have no case
 * there and throw NotSupportedException.
 */
namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// The job a MainExchanger run does.
	/// </summary>
	public enum EnumExchangeMethod
	{
		Upload,
		UploadStore,
		UploadData,
		Download,
		Synchronisation,
		CompleteReplication,
		OnlyExportFromDB,
		OnlyImportToDB,
		Import,
		Full,
		ImportFromESToInShop,
		ExportFromInShopToES,
		ESConnectorImport,
		ESConnectorExport,
		DataTransformation,
		DataCheck,
		DemoData,
		GenerateSpecialData,
		TestConnection,
		TestFTP,
		WebCopy,
		SendMailing,
		SendNewMailing,
		SendMailingConfig,
		MailingConfig,
		CompleteMailing,
		UploadAuctions,
		DownloadAuctions,
		DownloadPasswordHashes
	}
}
