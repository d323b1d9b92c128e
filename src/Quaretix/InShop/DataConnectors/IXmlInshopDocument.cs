using System;
using System.Xml;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;

namespace Quaretix.InShop.DataConnectors
{
	/// <summary>
	/// Source of the InShop importer that gives the records of a document one by one
	/// (RecordNodes / getNode) instead of a loaded file.
	/// </summary>
	public interface IXmlInshopDocumentReader
	{
		event ProgressEventHandler OnProgress;
		void Load(String file);
		XmlElement DocumentElement { get; }
		XmlNodeList RecordNodes { get; }
		XmlNode getNode(int index);
		void releaseNode(int index);
		void Release();
	}

	/// <summary>
	/// Target of the InShop exporter that takes the exported records one by one.
	/// </summary>
	public interface IXmlInshopDocumentWriter
	{
		void StartWriteWithMode(bool isChange, bool isBind, bool AppliedFilter, string ISObjectTypeConfig, ExchConfig config);
		XmlElement CreateElement(string name);
		bool InsertElement(XmlElement node);
		void CloseRootElement();
		void Save();
		int Count { get; }
	}

	/// <summary>
	/// Error of a document reader; with breakOnError the whole import stops.
	/// </summary>
	public class EXmlInshopDocumentReader : Exception
	{
		public bool breakOnError;

		public EXmlInshopDocumentReader(string message, bool breakOnError)
			: base(message)
		{
			this.breakOnError = breakOnError;
		}
	}
}
