using System.Collections.Generic;
using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// How the external system of a channel is reached, described by metadata (paths, files).
	/// </summary>
	[XmlInclude(typeof(BaseBinding))]
	[XmlInclude(typeof(UniversalBinding))]
	public class Binding
	{
		private List<Metadata> _metadata = new List<Metadata>();

		[XmlArray]
		public List<Metadata> Metadata
		{
			get { return _metadata; }
			set { _metadata = value; }
		}

		/// <summary>First metadata of the type; null when there is none.</summary>
		public Metadata GetMetadata(MetadataTypes type)
		{
			return _metadata.Find(delegate(Metadata m) { return m.Type == type; });
		}

		public Metadata GetMetadataByName(string name)
		{
			return _metadata.Find(delegate(Metadata m) { return m.Name == name; });
		}
	}
}
