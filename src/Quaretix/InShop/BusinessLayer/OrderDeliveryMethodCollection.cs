/*
 * Two typed collections of OrderDeliveryMethod objects built on BasicCollection. Each names the
 * module behind its items through Get_Module and has an indexer that casts what the base GetObject
 * returns. The first type can be created with an owning business object or from a parent
 * collection. The exchange variant takes only a business core and a name, or a parent collection.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Orders;


namespace Quaretix.InShop.BusinessLayer
{
    public class OrderDeliveryMethodCollection : BasicCollection
    {
        public OrderDeliveryMethodCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public OrderDeliveryMethodCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        internal override BaseModule Get_Module()
        {
            return this._BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        /// <summary>
        /// Hides the base indexer with new so callers get an OrderDeliveryMethod directly; an item
        /// of another type makes the cast throw InvalidCastException.
        /// </summary>
        public new OrderDeliveryMethod this[int index]
        {
            get
            {
                return (OrderDeliveryMethod)GetObject(index);
            }
        }


    }

    public class OrderDeliveryMethodCollectionForExchange : BasicCollection
    {
        public OrderDeliveryMethodCollectionForExchange(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public OrderDeliveryMethodCollectionForExchange(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        internal override BaseModule Get_Module()
        {
            return this._BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        public new OrderDeliveryMethod this[int index]
        {
            get
            {
                return (OrderDeliveryMethod)GetObject(index);
            }
        }


    }

}
