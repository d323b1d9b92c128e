using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Products of a level selected for export to search engines and feeds.
	/// </summary>
	public class FeedProductCollection : ProductCollection
	{
		public FeedProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public FeedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public FeedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
