/*
 * Holds a pair of product IDs, exposed read-only, alongside two privately kept Product references.
 * The parameterless constructor assigns none of them, so the IDs read 0 and the references are
 * null unless the fields are set from within the class.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    public class SoldwithProduct
    {
        private int _IDProduct;
        private int _IDProduct1;

        private Product _related_Product1;
        private Product _related_Product2;

        public int IDProduct
        {
            get { return _IDProduct; }
        }

        public int IDProduct1
        {
            get { return _IDProduct1; }
        }

        private Product related_Product1
        {
            get { return _related_Product1 ; }
            set { _related_Product1 = value; }
        }

        private Product related_Product2
        {
            get { return _related_Product2; }
            set { _related_Product2 = value; }
        }

        public SoldwithProduct()
        {
        }
    }
}
