/*
 * Holds Price objects for the catalogue's price module and adds lookup, cleanup and XML-exchange
 * rules on top of BasicCollection. The indexer casts each stored object to Price.
 * FindPriceForProduct and RemoveEmptyPrices both work through that indexer. The two exchange
 * overrides supply values the imported XML leaves out: a missing minamount becomes 0, and a
 * pricelist whose parent element is amountendprices becomes the default price list's UniqueID.
 */
using System;
using System.Xml;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
    public class PriceCollection : BasicCollection
    {
        public PriceCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
        public PriceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }
        public PriceCollection(BasicCollection inParentCollection) : base(inParentCollection) { }
        public PriceCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) { }

        /// <summary>
        /// Ties this collection to the Price module under Catalogue.Prices in the business core's
        /// MicroCore.
        /// </summary>
        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Price;
        }

        public virtual Price this[int index]
        {
            get
            {
                return (Price)this.GetObject(index);
            }
        }

        /// <summary>
        /// Linear scan in index order that returns the first price whose IDProduct matches. It
        /// returns null when nothing matches, including on an empty collection.
        /// </summary>
        public Price FindPriceForProduct(int IDProduct)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDProduct == IDProduct) return this[i];
            }
            return null;
        }

        /// <summary>
        /// Acts only when name is minamount, compared case-insensitively. If
        /// StaticFunctions.GetNode finds no minamount node for node, Value becomes 0 and true is
        /// returned. Otherwise the method returns false and leaves Value unchanged.
        /// </summary>
        protected internal override bool IsSpecialUniqueIDForExchange(string name, XmlNode node, ref object Value)
        {
            bool result = false;
            if (name.ToLower() == "minamount")
            {
                XmlNode scriptNode = StaticFunctions.GetNode(node, "minamount");
                if (scriptNode == null)
                {
                    Value = 0;
                    result = true;
                }
                else return false;
            }
            return result;
        }

        /// <summary>
        /// The value is substituted only when the pricelist field sits directly inside an
        /// amountendprices element; both names are compared case-insensitively. In every other case
        /// the method returns false and Value is left as passed.
        /// </summary>
        protected internal override bool IsSpecialAssociateUniqueIDForExchange(string name, XmlNode node, ref string Value)
        {
            if (name.ToLower() == "pricelist")
            {
                if (node.ParentNode.Name.ToLower() == "amountendprices")
                {
                    Value = _BusinessCore.PriceModule.DefaultPriceList.UniqueID;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks from the end so that Remove(i) only shifts entries already checked. A price is
        /// dropped only when both Value and ValueWithVat hold int.MinValue. A price with just one
        /// of them set is kept.
        /// </summary>
        internal void RemoveEmptyPrices()
        {
            for (int i = Count-1; i >= 0; i--)
            {
                if (this[i].Value == int.MinValue && this[i].ValueWithVat == int.MinValue)
                    Remove(i);
            }
        }
    }
}
