/*
 * Adds no members of its own: a ProductCollection with the same three constructors, so it keeps
 * every ProductCollection filter property and sub-collection method unchanged.
 */
using Base = Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer {
	public class SearchProductCollection : ProductCollection {

        public SearchProductCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name) { }
        public SearchProductCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner) { }
        public SearchProductCollection(BasicCollection ParentCollection) : base(ParentCollection) { }

	}
}
