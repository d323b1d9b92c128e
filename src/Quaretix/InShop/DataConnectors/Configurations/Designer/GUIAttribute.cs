using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer
{
	/// <summary>
	/// Part of a configuration that the Designer shows for setting (guiConfigure) under guiID.
	/// </summary>
	public class GUIAttribute
	{
		private string _guiID;
		private bool _guiConfigure;

		[XmlAttribute]
		public string guiID
		{
			get { return _guiID; }
			set { _guiID = value; }
		}
		[XmlAttribute]
		public bool guiConfigure
		{
			get { return _guiConfigure; }
			set { _guiConfigure = value; }
		}

		/// <summary>Copies the GUI settings into target; an empty guiID keeps the target's.</summary>
		public GUIAttribute Clone(GUIAttribute target)
		{
			if (!string.IsNullOrEmpty(guiID)) target.guiID = guiID;
			target.guiConfigure = guiConfigure;
			return target;
		}
	}
}
