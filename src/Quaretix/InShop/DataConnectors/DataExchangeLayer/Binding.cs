/*
 * Holds the settings for how a channel reaches its external system, in a form shaped for XML
 * serialization. The address and timeout are written as attributes and the parameters and metadata
 * as arrays. BaseBinding and UniversalBinding are listed as included types so the serializer can
 * write and read them through this base type. Each lookup method scans its list in order and
 * returns the first match, or null when nothing matches.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// How the external system of a channel is reached: address (program or URL), timeout in
	/// seconds, parameters and metadata (paths, files).
	/// </summary>
	[XmlInclude(typeof(BaseBinding))]
	[XmlInclude(typeof(UniversalBinding))]
	public class Binding
	{
		private string _address;
		private int _timeout;
		/// <summary>
		/// Both lists start out empty, so lookups never meet a null list unless a setter or the
		/// serializer replaces one with null.
		/// </summary>
		private List<Parameter> _parameters = new List<Parameter>();
		private List<Metadata> _metadata = new List<Metadata>();

		[XmlAttribute]
		public string Address
		{
			get { return _address; }
			set { _address = value; }
		}
		[XmlAttribute]
		public int Timeout
		{
			get { return _timeout; }
			set { _timeout = value; }
		}
		[XmlArray]
		public List<Parameter> Parameters
		{
			get { return _parameters; }
			set { _parameters = value; }
		}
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

		public Parameter GetParameterByIdentifier(string identifier)
		{
			return _parameters.Find(delegate(Parameter p) { return p.Identifier == identifier; });
		}

		public Parameter GetParameterByName(string name)
		{
			return _parameters.Find(delegate(Parameter p) { return p.Name == name; });
		}

		/// <summary>
		/// Collects every parameter that is of type T or derives from it, in list order. When there
		/// is none, the result is an empty list, not null.
		/// </summary>
		public List<T> GetParameterByType<T>() where T : Parameter
		{
			List<T> result = new List<T>();
			foreach (Parameter parameter in _parameters)
				if (parameter is T) result.Add((T)parameter);
			return result;
		}
	}
}
