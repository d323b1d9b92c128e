using System.IO;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.UrlReferences
{
	/// <summary>
	/// The URL reference of a product, on the "other references" tab of the product editor.
	/// </summary>
	public class OtherUrlReferences : UrlReferenceControl
	{
		public OtherUrlReferences(DesignerInfrastructure infrastructure, ISObjectBase isObjectBase)
			: base(infrastructure, isObjectBase)
		{
		}

		/// <summary>
		/// The file a page at root links to as location (relative to the page; query and fragment dropped).
		/// </summary>
		public static string GetAbsolutePath(string root, string location)
		{
			string path = location.Split('?', '#')[0].Replace('/', Path.DirectorySeparatorChar);
			return Path.GetFullPath(Path.Combine(root, path));
		}
	}
}
