namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// kolekce pro orderPaymentMethods
    /// </summary>
    public class OrderPaymentMethodCollectionForExchange : BasicCollection
    {
        /// <summary>
        /// kontruktor
        /// </summary>
        public OrderPaymentMethodCollectionForExchange(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        /// <summary>
        /// konstruktor
        /// </summary>
        public OrderPaymentMethodCollectionForExchange(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }
        /// <summary>
        /// vraci modul, ktery je odkazan kolekci
        /// </summary>
        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            // Same module as the owned collection, but this one is built without an owning order,
            // so entries are not tied to an order.
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }
        /// <summary>
        /// indexer
        /// </summary>
        public OrderPaymentMethod this[int index]
        {
            get
            {
                // The cast throws InvalidCastException if the stored object is not an
                // OrderPaymentMethod.
                return (OrderPaymentMethod)GetObject(index);
            }
        }
    }
}
