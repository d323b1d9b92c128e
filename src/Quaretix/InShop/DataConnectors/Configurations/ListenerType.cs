using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.Configurations
{
	/// <summary>
	/// IDataConnectorListener created for every run of the connector.
	/// </summary>
	public class ListenerType
	{
		private string _typeName;

		[XmlAttribute()]
		public string TypeName
		{
			get { return _typeName; }
			set { _typeName = value; }
		}
	}
}
