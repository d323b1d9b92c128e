/*
 * Named value that XML serialization writes with Identifier, Name and Value as attributes. The
 * XmlInclude attributes let the serializer read and write the LookupSqlTable and SQLAccess
 * subclasses wherever a Parameter is declared, such as Mapping.Parameters.
 */
using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.Configurations
{
	/// <summary>
	/// Named value of a configuration (binding parameter, lookup column).
	/// </summary>
	[XmlInclude(typeof(LookupSqlTable))]
	[XmlInclude(typeof(SQLAccess))]
	public class Parameter
	{
		private string _identifier;
		private string _name;
		private string _value;

		/// <summary>
		/// XmlSerializer creates instances through this parameterless constructor.
		/// </summary>
		public Parameter() { }

		public Parameter(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public Parameter(string identifier, string name, string value)
			: this(name, value)
		{
			Identifier = identifier;
		}

		[XmlAttribute()]
		public string Identifier
		{
			get { return _identifier; }
			set { _identifier = value; }
		}
		[XmlAttribute()]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		[XmlAttribute()]
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
