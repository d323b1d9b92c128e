using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.Configurations
{
	/// <summary>
	/// Named SQL command of a binding (database of the external system).
	/// </summary>
	[XmlType("SQLAccess")]
	public class SQLAccess : Parameter
	{
		private string _command;

		[XmlElement]
		public string Command
		{
			get { return _command; }
			set { _command = value; }
		}
	}
}
