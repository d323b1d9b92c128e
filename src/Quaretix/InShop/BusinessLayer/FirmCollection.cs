/*
 * Typed collection of Firm business objects built on BasicCollection; the indexer casts each item
 * fetched by GetObject to Firm.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Collection of business object Firm.
    /// </summary>
    public class FirmCollection : BasicCollection
    {
        #region konstruktory
        /// <summary>
        /// Passes the business core and the collection name straight to BasicCollection.
        /// </summary>
        public FirmCollection(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName) { }
        #endregion

        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            // Returns the Currency module.
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }

        #region Základní metody kolekce (přístup k prvkům kolekce)
        /// <summary>
        /// Indexer.
        /// </summary>
        new public Firm this[Int32 index]
        {
            // The indexer is declared with new, so a caller holding this object as a
            // BasicCollection reaches the base indexer instead of this one.
            get
            {
                // The cast throws InvalidCastException if the item stored at index is not a Firm.
                return (Firm)this.GetObject(index);
            }
        }
        #endregion
    }
}
