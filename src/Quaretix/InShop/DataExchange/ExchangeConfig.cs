using System;
using System.Xml;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Exchange configuration of one exchange type: its child nodes are the object types exchanged.
	/// Read from a document holding only that configuration, or from the section of that name in
	/// exchange_cfg.xml.
	/// </summary>
	public class ExchangeConfig
	{
		private XmlNode _Configuration;
		public XmlNode Configuration
		{
			get { return _Configuration; }
		}

		public ExchangeConfig(string fileName)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(fileName);
				_Configuration = doc.DocumentElement;
			}
			catch (Exception e)
			{
				throw new ELoadExchangeCfg(e);
			}
		}

		/// <summary>Configuration given as a document (CSV schema).</summary>
		public ExchangeConfig(XmlDocument document)
		{
			_Configuration = document.DocumentElement;
		}

		public ExchangeConfig(string fileName, string exchangeType)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(fileName);
				XmlNode section = doc.DocumentElement[exchangeType];
				if (section != null)
				{
					// The section gets a document of its own: ExchConfig finds each object's node
					// under the document root, as in a schema document.
					XmlDocument sectionDoc = new XmlDocument();
					sectionDoc.AppendChild(sectionDoc.ImportNode(section, true));
					_Configuration = sectionDoc.DocumentElement;
				}
			}
			catch (Exception e)
			{
				throw new ELoadExchangeCfg(e);
			}
			if (_Configuration == null)
				throw new ELoadExchangeCfg("Exchange type " + exchangeType + " not found in " + fileName + ".");
		}
	}
}
