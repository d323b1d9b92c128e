using System.Collections.Generic;
using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// One direction of a connector (import or export): folders, binding to the external system
	/// and the exchanged entities.
	/// </summary>
	public class Channel
	{
		private Locations _locations = new Locations();
		private Binding _binding = new BaseBinding();
		private List<UniversalBinding> _universalBindings = new List<UniversalBinding>();
		private List<ExchangeEntity> _entites = new List<ExchangeEntity>();

		[XmlElement]
		public Locations Locations
		{
			get { return _locations; }
			set { _locations = value; }
		}

		[XmlElement]
		public Binding Binding
		{
			get { return _binding; }
			set { _binding = value; }
		}

		[XmlArray]
		public List<UniversalBinding> UniversalBindings
		{
			get { return _universalBindings; }
			set { _universalBindings = value; }
		}

		[XmlArray]
		public List<ExchangeEntity> Entites
		{
			get { return _entites; }
			set { _entites = value; }
		}

		/// <summary>Entity of the name; throws when the channel has none.</summary>
		public ExchangeEntity GetExchangeEntity(string name)
		{
			ExchangeEntity entity = _entites.Find(delegate(ExchangeEntity e) { return e.Name == name; });
			if (entity == null)
				throw new KeyNotFoundException("Exchange entity " + name + " not found.");
			return entity;
		}
	}
}
