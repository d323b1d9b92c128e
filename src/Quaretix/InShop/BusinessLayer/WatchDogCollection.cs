/*
 * Provides a BasicCollection whose indexer returns WatchDog items; each constructor only forwards
 * its arguments to the base.
 */
using System;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue;
using Quaretix.InShop.BusinessLayer.OrderGifts;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Typed collection whose indexer casts each item to WatchDog.
    /// </summary>
    public class WatchDogCollection : BasicCollection
    {
        public WatchDog this[Int32 index]
        {
            // The cast throws InvalidCastException if the item at that index is not a WatchDog.
            get { return ((WatchDog)GetObject(index)); }
        }
        public WatchDogCollection(BusinessCore inpBussinessCore, String inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        /// <summary>
        /// Builds the collection from an existing parent collection through the base constructor.
        /// </summary>
        public WatchDogCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public WatchDogCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }
    }
}
