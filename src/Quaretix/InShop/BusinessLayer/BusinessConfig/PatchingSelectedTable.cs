/*
 * Adds a patch property name and its type to SelectedTable, passing the XML node to the base
 * constructor, which loads it into this object.
 */
namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
	public class PatchingSelectedTable : SelectedTable
	{
		public PatchingSelectedTable()
		{}
		public PatchingSelectedTable(System.Xml.XmlNode node)
			:base(node)
		{}

		private string _PatchProperty;
		public string PatchProperty
		{
			get { return _PatchProperty; }
			set { _PatchProperty = value; }
		}

		private string _PatchPropertyType;
		public string PatchPropertyType
		{
			get { return _PatchPropertyType; }
			set { _PatchPropertyType = value; }
		}
	
	}
}
