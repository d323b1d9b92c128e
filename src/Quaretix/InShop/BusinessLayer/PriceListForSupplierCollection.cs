/*
 * PriceListCollection variant that can only be created with an owner and adds no behaviour of its
 * own.
 */
using Quaretix.InShop.MicroCore;



namespace Quaretix.InShop.BusinessLayer
{
    public class PriceListForSupplierCollection : PriceListCollection
    {
        public PriceListForSupplierCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
    }
}
