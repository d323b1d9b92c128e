using System.Collections.Generic;
using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.Configurations
{
	/// <summary>
	/// Pair of a code of the external system and the code of InShop, with parameters of the pair.
	/// </summary>
	public class Mapping
	{
		private string _externalCode;
		private string _inShopCode;
		private List<Parameter> _parameters = new List<Parameter>();

		public Mapping() { }

		public Mapping(string externalCode, string inShopCode)
		{
			_externalCode = externalCode;
			_inShopCode = inShopCode;
		}

		[XmlAttribute()]
		public string ExternalCode
		{
			get { return _externalCode; }
			set { _externalCode = value; }
		}
		[XmlAttribute()]
		public string InShopCode
		{
			get { return _inShopCode; }
			set { _inShopCode = value; }
		}
		[XmlArray()]
		public List<Parameter> Parameters
		{
			get { return _parameters; }
			set { _parameters = value; }
		}
	}
}
