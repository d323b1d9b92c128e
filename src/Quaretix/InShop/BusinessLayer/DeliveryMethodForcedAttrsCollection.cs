/*
 * Typed collection of name/value forced attributes belonging to a delivery method. The int indexer
 * returns items cast from the base GetObject. FindValueByKey and the string indexer both scan the
 * items in order and compare names after ToLower, so lookup ignores case and the first match wins.
 * AddNewAttr creates an item bound to a given DeliveryMethod, sets its name and value, and appends
 * it without checking for an existing name.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class DeliveryMethodForcedAttrsCollection : BasicCollection
    {

        #region Constructors

        /// <summary>
        /// Constructor for input collection
        /// </summary>
        public DeliveryMethodForcedAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        /// <summary>
        /// Constructor for input collection
        /// </summary>
        public DeliveryMethodForcedAttrsCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        #endregion


        #region Public methods
        /// <summary>
        /// Returns value for the spec. forced attr. key
        /// </summary>
        public string FindValueByKey(string Key)
        {

            // Scans in order; when names repeat, only the first item's value is returned.
            for (int row = 0; row < this.Count; row++)
            {
                // Lower-cases both sides, so "Weight" and "WEIGHT" match; a null Key or a null
                // item Name throws here.
                if (this[row].Name.ToLower() == Key.ToLower())
                { return this[row].Value; }
            }
            // Returns null, not an empty string, when no attribute has the key.
            return null;

        }
        #endregion

        #region Overrides

        /// <summary>
        /// Ties the collection to the delivery-method module in the orders part of MicroCore.
        /// </summary>
        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.DeliveryMethod;
        }
        #endregion

        #region Default property

        public DeliveryMethodForcedAttrs this[int index]
        {
            get { return (DeliveryMethodForcedAttrs)GetObject(index); }
        }

        /// <summary>
        /// Runs the same case-insensitive, first-match search as FindValueByKey but returns the
        /// whole item, or null when there is no match.
        /// </summary>
        public DeliveryMethodForcedAttrs this[string key]
        {
            get {
                for (int row = 0; row < this.Count; row++)
                {
                    if (this[row].Name.ToLower() == key.ToLower()) return (DeliveryMethodForcedAttrs)GetObject(row);
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Inserts a new forcedattribute into the collection
        /// </summary>
        public Quaretix.InShop.BusinessLayer.DeliveryMethodForcedAttrs AddNewAttr(Quaretix.InShop.BusinessLayer.DeliveryMethod Delivery, string Name, string Value)
        {
            // Ties the new item to the given delivery method and to this collection's BusinessCore
            // before it is added.
            Quaretix.InShop.BusinessLayer.DeliveryMethodForcedAttrs temp = new DeliveryMethodForcedAttrs(this.BusinessCore, Delivery);
            temp.Name = Name;
            temp.Value = Value;
            // There is no duplicate-name check, so a later attribute with an existing name is
            // hidden by the earlier one in both lookups.
            this.Add(temp);
            return temp;
        }

    }
}
