

namespace Quaretix.InShop.DataConnectors
{
	/// <summary>
	/// Connector that hands the InShop importer its data as a reader instead of files.
	/// </summary>
	public interface IContinuousDataAccessProvider
	{
		/// <summary>The reader's elements carry the import operations themselves.</summary>
		bool ImplementXmlReaderElementOperations { get; }
		IXmlInshopDocumentReader GetXmlReader();
		/// <summary>Target the InShop exporter writes its records to (null = files).</summary>
		IXmlInshopDocumentWriter GetXmlWriter();
	}
}
