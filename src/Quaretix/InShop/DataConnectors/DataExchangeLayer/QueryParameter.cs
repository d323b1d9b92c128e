using System.Collections.Generic;
using System.Xml.Serialization;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// One request of an exchange entity to the external system: the request template (Value) and
	/// the bindings it is sent through.
	/// </summary>
	public class QueryParameter : GUIAttribute
	{
		private string _value;
		private bool _isEnable = true;
		private List<UniversalBinding> _universalBindings = new List<UniversalBinding>();

		[XmlAttribute]
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
		[XmlAttribute]
		public bool IsEnable
		{
			get { return _isEnable; }
			set { _isEnable = value; }
		}
		[XmlArray]
		public List<UniversalBinding> UniversalBindings
		{
			get { return _universalBindings; }
			set { _universalBindings = value; }
		}
	}

	/// <summary>
	/// Requests of an exchange entity.
	/// </summary>
	public class EntityExchange
	{
		private List<QueryParameter> _parameters = new List<QueryParameter>();

		[XmlArray]
		public List<QueryParameter> Parameters
		{
			get { return _parameters; }
			set { _parameters = value; }
		}
	}
}
