using System;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A file (picture, document) held by a business object, as listed for the file exchange.
	/// </summary>
	[Serializable]
	public class PictureInfo
	{
		public string Path = string.Empty;
		public string PictureID = string.Empty;
		public string Property = string.Empty;
		/// <summary>
		/// Folder of the object kind, e.g. Catalogue\Products.
		/// </summary>
		public string ObjectDef = string.Empty;
		public string ExternalID = string.Empty;
		public int IDISObjectType = int.MinValue;
		/// <summary>
		/// The property name is a folder under ObjectDef.
		/// </summary>
		public bool PropertyInPath = false;
		public bool ThubsEnabled;
		public DateTime ChangedOn = DateTime.MinValue;
		public DateTime ObjectServerUpdating = DateTime.MinValue;

		/// <summary>
		/// The path is a web address, not a stored file.
		/// </summary>
		public bool IsWebRef
		{
			get { return Path != null && (Path.StartsWith("http://") || Path.StartsWith("https://")); }
		}
	}
}
