/*
 * Typed collection of WeightIntervalPriceToCountry objects on BasicCollection, created for an
 * owning business object or from a parent collection. Get_Module returns the payment-method module
 * of the orders section in MicroCore. The int indexer casts stored objects to
 * WeightIntervalPriceToCountry.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class WeightIntervalPriceToCountryCollection : BasicCollection
    {

        #region Constructors

        /// <summary>
        /// Constructor for input collection
        /// </summary>
        public WeightIntervalPriceToCountryCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        /// <summary>
        /// Constructor for input collection
        /// </summary>
        public WeightIntervalPriceToCountryCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        #endregion

        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        #region Default property

        
        public WeightIntervalPriceToCountry this[int index]
        {
            // The cast throws InvalidCastException if another type sits at that index.
            get { return (WeightIntervalPriceToCountry)GetObject(index); }
        }

        #endregion

    }

}
