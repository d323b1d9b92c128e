/*
 * Keeps a payment method's forced attributes as a list of name/value objects, with lookup by
 * position, lookup by case-insensitive name, and a helper that creates and appends a new
 * attribute.
 */
using System;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
    public class PaymentMethodForcedAttrsCollection : BasicCollection
    {
        public PaymentMethodForcedAttrsCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public PaymentMethodForcedAttrsCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }

        public String FindValueByKey(String Key)
        {
            // Returns the Value of the first attribute whose Name equals Key after ToLower on both
            // sides. No match gives null, and a null Key or Name throws.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name.ToLower() == Key.ToLower())
                {
                    return this[i].Value;
                }
            }
            return null;
        }

        internal override MicroCore.BaseModule Get_Module()
        {
            // Ties the collection to the payment method module of the orders area in the business
            // core's MicroCore.
            return this._BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        public PaymentMethodForcedAttrs this[int index]
        {
            get { return (PaymentMethodForcedAttrs)GetObject(index); }
        }

        public PaymentMethodForcedAttrs this[string key]
        {
            get 
            { 
                for (int i=0; i<Count; i++)
                    if (this[i].Name.ToLower()==key.ToLower())
                        return (PaymentMethodForcedAttrs)GetObject(i);

                return null; 
            }
        }

        public PaymentMethodForcedAttrs AddNewAttr(PaymentMethod Payment, String Name, String Value)
        {
            // The attribute is added right away and returned, so the caller can keep changing it.
            PaymentMethodForcedAttrs attr = new PaymentMethodForcedAttrs(this.BusinessCore, Payment);
            attr.Name = Name;
            attr.Value = Value;
            Add(attr);
            return attr;
        }

    }
}
