using System;
using System.Reflection;
using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.Configurations
{
	/// <summary>
	/// XSL extension object of the transformations: type (assembly qualified or from the connector's
	/// assembly) and the namespace URI it is bound to.
	/// </summary>
	public class XslExtensionType
	{
		private string _typeName;
		private string _namespaceUri;

		[XmlAttribute()]
		public string TypeName
		{
			get { return _typeName; }
			set { _typeName = value; }
		}
		[XmlAttribute()]
		public string NamespaceUri
		{
			get { return _namespaceUri; }
			set { _namespaceUri = value; }
		}

		internal static Type ResolveType(string typeName, Assembly defaultAssembly)
		{
			Type type = Type.GetType(typeName, false);
			if (type == null && defaultAssembly != null) type = defaultAssembly.GetType(typeName, false);
			if (type == null) type = Assembly.GetExecutingAssembly().GetType(typeName, true);
			return type;
		}
	}
}
