using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// Binding of the universal XML connector: a call of the external system (manual file or web
	/// service) with its address, method, parameters and metadata.
	/// </summary>
	public class UniversalBinding : Binding
	{
		public enum eConnectionType
		{
			Manual,
			WebService,
			WebService_GET,
			WebService_POST,
			WebService_POST_JSON,
			WebService_POST_XML,
			WebService_XML,
			WebService_XML_GET
		}

		private string _name;
		private string _method;
		private eConnectionType _connectionType;

		[XmlAttribute]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		[XmlAttribute]
		public string Method
		{
			get { return _method; }
			set { _method = value; }
		}
		[XmlAttribute("ConnectionType")]
		public eConnectionType enumConnectionType
		{
			get { return _connectionType; }
			set { _connectionType = value; }
		}
		/// <summary>
		/// Takes over address, method, timeout, connection type and the values of the parameters
		/// and metadata that the given binding holds.
		/// </summary>
		public void ApplySettings(UniversalBinding source)
		{
			source.Clone(this);
		}

		/// <summary>
		/// Copies into target what is set here: empty values leave the target's own; parameters and
		/// metadata are merged by identifier / name.
		/// </summary>
		public UniversalBinding Clone(UniversalBinding target)
		{
			if (!string.IsNullOrEmpty(Name)) target.Name = Name;
			if (!string.IsNullOrEmpty(Address)) target.Address = Address;
			if (!string.IsNullOrEmpty(Method)) target.Method = Method;
			if (Timeout != 0) target.Timeout = Timeout;
			target.enumConnectionType = enumConnectionType;
			foreach (Parameter parameter in Parameters)
			{
				Parameter existing = target.GetParameterByIdentifier(parameter.Identifier);
				if (existing == null)
					target.Parameters.Add(new Parameter(parameter.Name, parameter.Value) { Identifier = parameter.Identifier });
				else if (parameter.Value != null)
					existing.Value = parameter.Value;
			}
			foreach (Metadata metadata in Metadata)
			{
				Metadata existing = target.GetMetadataByName(metadata.Name);
				if (existing == null)
					target.Metadata.Add(metadata.Clone());
				else
					metadata.Clone(existing);
			}
			return target;
		}

		public static UniversalBinding GetUniversalBinding(List<UniversalBinding> bindings, string name)
		{
			if (bindings == null) return null;
			return bindings.Find(delegate(UniversalBinding b) { return b.Name == name; });
		}

		/// <summary>
		/// Binding of the name; with a parameter value, the binding must also carry a parameter of
		/// that value.
		/// </summary>
		public static UniversalBinding GetUniversalBinding(List<UniversalBinding> bindings, string name, string parameterValue)
		{
			if (bindings == null) return null;
			return bindings.Find(delegate(UniversalBinding b)
			{
				return b.Name == name && (parameterValue == null || b.Parameters.Exists(delegate(Parameter p) { return p.Value == parameterValue; }));
			});
		}
	}
}
