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
	}
}
