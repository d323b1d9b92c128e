/*
 * Holds the name, item type and assembly strings shared by configuration classes, all starting
 * empty, plus the BusinessLayerConfig that derived constructors set.
 */
namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
	public class ObjectBaseConfig
	{

		string _ItemType = string.Empty;
		public string ItemType
		{
			get { return _ItemType; }
			set { _ItemType = value; }
		}
	
		string _Assembly = string.Empty;
		public string Assembly
		{
			get { return _Assembly; }
			set { _Assembly = value; }
		}

		string _Name = string.Empty;

		public ObjectBaseConfig()
		{}

		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

	
		protected BusinessLayerConfig _Config;
	}
}
