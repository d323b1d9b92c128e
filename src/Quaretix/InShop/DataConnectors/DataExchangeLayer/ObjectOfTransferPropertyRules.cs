using System.Collections.Generic;
using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// Transfer rules of the properties of one exported object type.
	/// </summary>
	public class ObjectOfTransferPropertyRules
	{
		private string _objectID;
		private List<TransferPropertyRule> _properties = new List<TransferPropertyRule>();

		[XmlAttribute]
		public string ObjectID
		{
			get { return _objectID; }
			set { _objectID = value; }
		}

		[XmlArray]
		public List<TransferPropertyRule> Properties
		{
			get { return _properties; }
			set { _properties = value; }
		}
	}

	/// <summary>
	/// Transfer rules of all exported object types of a configuration.
	/// </summary>
	public class TransferRulesSetting
	{
		private List<ObjectOfTransferPropertyRules> _objects = new List<ObjectOfTransferPropertyRules>();

		[XmlArray]
		public List<ObjectOfTransferPropertyRules> Objects
		{
			get { return _objects; }
			set { _objects = value; }
		}

		/// <summary>The rules of the object type with the ID; null when there are none.</summary>
		public ObjectOfTransferPropertyRules GetObjectByID(string objectID)
		{
			return _objects.Find(o => o.ObjectID == objectID);
		}
	}
}
