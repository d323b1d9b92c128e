/*
 * Gives typed, index-based access to ComponentGroup items kept by the BasicCollection base. Both
 * constructors hand their arguments straight to the base, which owns the storage and the naming.
 */
using System;
using Quaretix.InShop.MicroCore;
using System.Xml.Schema;
using Quaretix.InShop.Misc;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Xml;

namespace Quaretix.InShop.BusinessLayer
{
    public class ComponentGroupCollection : BasicCollection
    {
        public ComponentGroupCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
        }

        public ComponentGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
        {
        }

        internal override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }

        new public ComponentGroup this[Int32 index]
        {
            // The cast throws InvalidCastException if the base holds an item of another type at
            // that index. A null item is returned as null.
            get { return (ComponentGroup)GetObject(index); }
        }
    }

}
