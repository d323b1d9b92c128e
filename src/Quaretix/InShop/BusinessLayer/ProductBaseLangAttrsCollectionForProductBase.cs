/*
 * ProductBaseLangAttrsCollection subclass whose only constructor is internal, so only this
 * assembly can create it with a name and owner.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class ProductBaseLangAttrsCollectionForProductBase:ProductBaseLangAttrsCollection
    {
        internal ProductBaseLangAttrsCollectionForProductBase(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner) { }
    }
}
