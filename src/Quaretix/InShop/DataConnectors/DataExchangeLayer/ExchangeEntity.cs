using System.Collections.Generic;
using System.Xml.Serialization;
using Quaretix.InShop.DataConnectors.DataTransformLayer;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// Kind of data exchanged in a channel (products, orders, ...). Its Mode comes from the
	/// connector property of the same name; with Mode None it is not exchanged.
	/// </summary>
	public class ExchangeEntity
	{
		private string _name;
		private Mode _mode = Mode.None;
		private EntityExchange _exchange;
		private List<Transform> _transferElements = new List<Transform>();
		private List<Transfer> _transfers = new List<Transfer>();

		[XmlAttribute]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[XmlIgnore]
		public Mode Mode
		{
			get { return _mode; }
			set { _mode = value; }
		}

		[XmlElement]
		public EntityExchange Exchange
		{
			get { return _exchange; }
			set { _exchange = value; }
		}

		/// <summary>Transforms of the entity (Transform for files, TransformElement for SQL data).</summary>
		[XmlArray]
		[XmlArrayItem(typeof(Transform))]
		[XmlArrayItem(typeof(TransformElement))]
		public List<Transform> TransferElements
		{
			get { return _transferElements; }
			set { _transferElements = value; }
		}

		/// <summary>Records of the objects moved in the current run.</summary>
		[XmlIgnore]
		public List<Transfer> Transfers
		{
			get { return _transfers; }
		}

		public Transform getElementBySourceFile(string sourceDataFile)
		{
			return _transferElements.Find(delegate(Transform t) { return string.Compare(t.SourceDataFile, sourceDataFile, true) == 0; });
		}
	}
}
