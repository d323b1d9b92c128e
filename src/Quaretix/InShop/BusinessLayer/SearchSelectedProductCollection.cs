using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Products of a level selected for export to search engines and feeds.
	/// </summary>
	public class SearchSelectedProductCollection : ProductCollection
	{
		public SearchSelectedProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public SearchSelectedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public SearchSelectedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
