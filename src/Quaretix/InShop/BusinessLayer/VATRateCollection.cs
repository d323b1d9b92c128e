/*
 * Typed collection of VATRate objects on BasicCollection. Get_Module returns the price-list module
 * under the catalogue's prices in MicroCore. The int indexer casts each object from GetObject to
 * VATRate.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class VATRateCollection : BasicCollection
    {

        #region Constructors

         /// <summary>
        /// Constructor for input collection
        /// </summary>
        public VATRateCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }

        /// <summary>
        /// Constructor for input collection
        /// </summary>
        public VATRateCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        #endregion

        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
        }

        #region Default property

        
        public VATRate this[int index]
        {
            // The cast throws InvalidCastException if the object at that index is not a VATRate.
            get { return (VATRate)GetObject(index); }
        }

        #endregion

    }
}
