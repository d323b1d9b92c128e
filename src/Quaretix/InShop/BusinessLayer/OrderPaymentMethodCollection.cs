namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// kolekce pro zpusob platby
    /// </summary>
    public class OrderPaymentMethodCollection : BasicCollection
    {
        /// <summary>
        /// kontruktor
        /// </summary>
        public OrderPaymentMethodCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        /// <summary>
        /// konstruktor
        /// </summary>
        public OrderPaymentMethodCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }
        /// <summary>
        /// vraci modul, ktery je odkazan kolekci
        /// </summary>
        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            // Both collection classes point at this same module, so a change to the payment-method
            // module affects the owned and the exchange collections alike.
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }
        /// <summary>
        /// indexer
        /// </summary>
        public OrderPaymentMethod this[int index]
        {
            get
            {
                // The cast throws InvalidCastException if the module ever hands back an object
                // that is not an OrderPaymentMethod.
                return (OrderPaymentMethod)GetObject(index);
            }
        }

    }

}
