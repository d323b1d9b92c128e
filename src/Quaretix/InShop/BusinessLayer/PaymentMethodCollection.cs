/*
 * Defines a log entry that only carries a message, and a collection of payment methods whose
 * properties turn filter settings into where-conditions. Each condition is written into two filter
 * trees, ViewFilter and the collection's DynamicSql, and both must be updated the same way. Price
 * uses int.MinValue as the value meaning "no price filter". PaymentTypes adds SQL conditions while
 * the collection is not manually filled, and otherwise removes non-matching items already in
 * memory. SelectByPrice builds a new, manually filled collection in memory from the methods whose
 * price range contains the cart price.
 */
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Logovací položka.
    /// </summary>
    public class LogItem
    {
        /// <summary>
        /// Zpráva v položce logu.
        /// </summary>
        public string Message;

        /// <summary>
        /// Vytvoří instanci.
        /// </summary>
        /// <param name="msg">Zpráva.</param>
        public LogItem(string msg)
        {
            Message = msg;
        }

        /// <summary>
        /// Textová reprezentace.
        /// </summary>
        /// <returns>Zpráva.</returns>
        public override string ToString()
        {
            // Returns the message unchanged, so printing or concatenating a LogItem shows only its
            // text.
            return Message;
        }
    }

    /// <summary>
    /// Kolekce obecných platebních metod.
    /// </summary>
    public class PaymentMethodCollection : BasicCollection
    {
        /// <summary>
        /// Holds the last value given to AccountType; the getter returns it and does not read the
        /// filter trees.
        /// </summary>
        private EnumAccountType _AccountType;
        /// <summary>
        /// Starts at int.MinValue, the same value the Price setter treats as "remove the price
        /// filters". An unset collection therefore reports no price.
        /// </summary>
        private double _Price = int.MinValue;
        /// <summary>
        /// Stays null until PaymentTypes is set; a null or empty array clears the payment type
        /// conditions instead of filtering.
        /// </summary>
        private short[] _PaymentTypes;

        /// <summary>
        /// These flags are only stored and returned by their properties; nothing in this class
        /// reads them when building conditions.
        /// </summary>
        bool _IsFilteredByCurrency = false;
        bool _IsFilteredByDomain = false;
        bool _IsFilteredByCountry = false;
        bool _IsFilteredByElectronicGoods = false;
        bool _IsFilteredNoOnline = false;
        bool _IsFilteredBySigns = false;

        /// <summary>
        /// Typový konstruktor.
        /// </summary>
        /// <param name="inpBussinessCore">Business-layer objekt.</param>
        /// <param name="inpName">Název objektu.</param>
        public PaymentMethodCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        /// <summary>
        /// Typový konstruktor.
        /// </summary>
        /// <param name="inpBussinessCore">Business-layer objekt.</param>
        /// <param name="inpName">Název objektu.</param>
        /// <param name="Owner">Odkaz na vlastnící objekt.</param>
        public PaymentMethodCollection(
            BusinessCore inpBussinessCore, string inpName,
            BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Copy constructor; all copying is done by the base class from the given collection.
        /// </summary>
        public PaymentMethodCollection(BasicCollection inParentCollection) : base (inParentCollection) { }

        /// <summary>
        /// Obecné podmínky.
        /// </summary>
        protected override void AddBasicConditions()
        {
            // The base conditions go first, and the ordering is appended after them.
            base.AddBasicConditions();

            // When the core is set up for exchange, no ordering is added to the query.
            if (!this._BusinessCore.ForExchange)
            {
                // Reads the ordering from the configured "Ordering" constraint.
                ConstraintDef ordering = this._BusinessCore.Config.GetConstraint("Ordering");
                _DynamicSql.Ordering.Add(new Quaretix.InShop.BusinessLayer.DynSql.Ordering(ordering));
            }
        }

        /// <summary>
        /// Returns the Orders.PaymentMethod module of the micro core for the base class to work
        /// with.
        /// </summary>
        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return this._BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        /// <summary>
        /// Přetížený indexer.
        /// </summary>
        public PaymentMethod this[int index]
        {
            get
            {
                // The explicit cast throws InvalidCastException if the stored object is not a
                // PaymentMethod.
                return (PaymentMethod)this.GetObject(index);
            }
        }      
        
        /// <summary>
        /// Typ účtu.
        /// </summary>
        public EnumAccountType AccountType
        {
            get { return _AccountType; }

            set
            {
                WhereFilterValue filter;
                // An existing equality filter on AccountType is reused and only its value changed,
                // so setting the property repeatedly does not stack conditions.
                if (null != (filter = ViewFilter.FilterRoot.IsAppliedConstr("AccountType", EnumCompareOperator.ISEQUAL)))
                {
                    filter.Value = (short)value;
                }
                else
                {
                    filter = ViewFilter.FilterRoot.AddFilterValue(this._BusinessCore.Config.GetConstraint("AccountType"));
                    filter.CompareOperator = EnumCompareOperator.ISEQUAL;
                    // The enum is stored as its short numeric value, not as the enum itself.
                    filter.Value = (short)value;
                }
                // v NavigateOptions je dynamic sql pro celkový pocet, zde se musí nastavit stejná
                // hodnota jako v dynamic sql pro stránkování
                if (null != (filter = base.DynamicSql.FilterRoot.IsAppliedConstr("AccountType", EnumCompareOperator.ISEQUAL)))
                {
                    filter.Value = (short)value;
                }
                else
                {
                    filter = base.DynamicSql.FilterRoot.AddFilterValue(this._BusinessCore.Config.GetConstraint("AccountType"));
                    filter.CompareOperator = EnumCompareOperator.ISEQUAL;
                    filter.Value = (short)value;
                }
                // The backing field changes only after both filter trees hold the new value.
                this._AccountType = value;
            }
        }

        /// <summary>
        /// cena zásilky.
        /// </summary>
        public double Price
        {
            get { return _Price; }

            set
            {
                // odeber starý filtr, pokud existoval
                WhereFilterValue filter;
                // The sentinel int.MinValue removes the price filters instead of adding them. For
                // example, setting Price to int.MinValue after Price = 500 deletes the MinPrice
                // and MaxPrice filters from both trees.
                if (value == int.MinValue)
                {
                    // Each of the four removals is skipped when its filter is not present, so
                    // clearing an unfiltered collection does nothing.
                    if (null != (filter = ViewFilter.FilterRoot.IsAppliedConstr("MinPrice", EnumCompareOperator.LESSEQUAL)))
                    {
                        ViewFilter.FilterRoot.RemoveFilterValue(filter);
                    }
                    if (null != (filter = base.DynamicSql.FilterRoot.IsAppliedConstr("MinPrice", EnumCompareOperator.LESSEQUAL)))
                    {
                        base.DynamicSql.FilterRoot.RemoveFilterValue(filter);
                    }
                    if (null != (filter = ViewFilter.FilterRoot.IsAppliedConstr("MaxPrice", EnumCompareOperator.HIGHEREQUAL)))
                    {
                        ViewFilter.FilterRoot.RemoveFilterValue(filter);
                    }
                    if (null != (filter = base.DynamicSql.FilterRoot.IsAppliedConstr("MaxPrice", EnumCompareOperator.HIGHEREQUAL)))
                    {
                        base.DynamicSql.FilterRoot.RemoveFilterValue(filter);
                    }
                    this._Price = value;
                }
                else
                {
                    // pridej filtr na cene
                    if (null != (filter = ViewFilter.FilterRoot.IsAppliedConstr("MinPrice", EnumCompareOperator.LESSEQUAL)))
                    {
                        filter.Value = value;
                    }
                    else
                    {
                        // The same price goes into two constraints: MinPrice compared with
                        // LESSEQUAL and MaxPrice compared with HIGHEREQUAL. Filters that already
                        // exist are updated in place, and missing ones are created, in each tree.
                        filter = ViewFilter.FilterRoot.AddFilterValue(this._BusinessCore.Config.GetConstraint("MinPrice"));
                        filter.CompareOperator = EnumCompareOperator.LESSEQUAL;
                        filter.Value = value;
                    }
                    if (null != (filter = base.DynamicSql.FilterRoot.IsAppliedConstr("MinPrice", EnumCompareOperator.LESSEQUAL)))
                    {
                        filter.Value = value;
                    }
                    else
                    {
                        filter = base.DynamicSql.FilterRoot.AddFilterValue(this._BusinessCore.Config.GetConstraint("MinPrice"));
                        filter.CompareOperator = EnumCompareOperator.LESSEQUAL;
                        filter.Value = value;
                    }
                    if (null != (filter = ViewFilter.FilterRoot.IsAppliedConstr("MaxPrice", EnumCompareOperator.HIGHEREQUAL)))
                    {
                        filter.Value = value;
                    }
                    else
                    {
                        filter = ViewFilter.FilterRoot.AddFilterValue(this._BusinessCore.Config.GetConstraint("MaxPrice"));
                        filter.CompareOperator = EnumCompareOperator.HIGHEREQUAL;
                        filter.Value = value;
                    }
                    if (null != (filter = base.DynamicSql.FilterRoot.IsAppliedConstr("MaxPrice", EnumCompareOperator.HIGHEREQUAL)))
                    {
                        filter.Value = value;
                    }
                    else
                    {
                        filter = base.DynamicSql.FilterRoot.AddFilterValue(this._BusinessCore.Config.GetConstraint("MaxPrice"));
                        filter.CompareOperator = EnumCompareOperator.HIGHEREQUAL;
                        filter.Value = value;
                    }
                    // The backing field is written last, after all four filters carry the value.
                    this._Price = value;
                }
            }
        }

        public short[] PaymentTypes
        {
            get { return _PaymentTypes; }
            set
            {
                // The array is stored before any filtering, so the getter returns it even when it
                // is empty.
                _PaymentTypes = value;

                if (value != null && value.Length > 0)
                {
                    // A manually filled collection already holds its items, so they are filtered
                    // in memory; otherwise the types become SQL conditions.
                    if (!base.ManuallyFilled)
                        SetPaymentTypesCondition(value);
                    else
                    {
                        // The loop runs backwards so that RemoveItem does not shift the indexes
                        // still to be visited. For example, with Count 3, removing item 2 leaves
                        // items 0 and 1 where they were.
                        for(int i = this.Count-1 ; i >= 0 ; i--)
                        {
                            PaymentMethod oThis = this[i];
                            // Keeps an item only when IsTypeOf accepts the whole array of wanted
                            // types.
                            if (!oThis.IsTypeOf(_PaymentTypes))
                            {
                                this.RemoveItem(i);
                            }
                        }
                    }
                }
                else
                {
                    // Clears only the SQL and view conditions; in a manually filled collection,
                    // items removed earlier are not restored.
                    RemovePaymentTypeConditions();
                }
            }
        }

        /// <summary>
        /// Druh filtru na deli plateb: je v seznamu - jsou filtrovany dle meny (pouze je sestaven seznam dle meny kosiku)
        /// </summary>
        public bool IsFilteredByCurrency { get => _IsFilteredByCurrency; set => _IsFilteredByCurrency = value; }
        /// <summary>
        /// Druh filtru na deli plateb: je v seznamu - jsou filtrovany dle nastavene domeny (priznak IsLimitedOnDomains urcuje dostupnost platby v nastavenych domenach - DomainText)
        /// </summary>
        public bool IsFilteredByDomain { get => _IsFilteredByDomain; set => _IsFilteredByDomain = value; }
        /// <summary>
        /// Druh filtru na deli plateb: je v seznamu - jsou filtrovany dle nastavene zeme
        /// </summary>
        public bool IsFilteredByCountry { get => _IsFilteredByCountry; set => _IsFilteredByCountry = value; }
        /// <summary>
        /// Druh filtru na deli plateb: je v seznamu - jsou filtrovany dle elektronickeho zbozi
        /// </summary>
        public bool IsFilteredByElectronicGoods { get => _IsFilteredByElectronicGoods; set => _IsFilteredByElectronicGoods = value; }
        /// <summary>
        /// Druh filtru na deli plateb: je v seznamu - pokud pouze platba v hotovosti, jsou filtrovany platby bez moznosti uhrady on-line
        /// </summary>
        public bool IsFilteredNoOnline { get => _IsFilteredNoOnline; set => _IsFilteredNoOnline = value; }
        /// <summary>
        /// Like the other flags, it is only stored.
        /// </summary>
        public bool IsFilteredBySigns { get => _IsFilteredBySigns; set => _IsFilteredBySigns = value; }

        /// <summary>
        /// Adds, for a single type, an OR group holding an equality on PaymentType and an ISNULL
        /// alternative, so rows without a payment type also match.
        /// </summary>
        private void SetPaymentTypeCondition(short type)
        {
            WhereFilterValue filter;
            FilterBindOperator op;
            WhereFilterValue filter2;

            if (null == (filter = this.DynamicSql.FilterRoot.IsAppliedConstr("PaymentType", EnumCompareOperator.ISEQUAL)))
            {
                op = this.DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
                filter = op.AddFilterValue(this._BusinessCore.Config.GetConstraint("PaymentType"));
                filter2 = op.AddFilterValue(this._BusinessCore.Config.GetConstraint("PaymentType"));
                filter2.CompareOperator = EnumCompareOperator.ISNULL;
            }
            // If an equality filter already existed, only its value and operator are overwritten,
            // and the existing OR group is reused.
            filter.Value = type;
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            // The view tree repeats the same structure, with the equality operator set while the
            // group is created.
            if (null == (filter = this.ViewFilter.FilterRoot.IsAppliedConstr("PaymentType", EnumCompareOperator.ISEQUAL)))
            {
                op = this.ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
                filter = op.AddFilterValue(this._BusinessCore.Config.GetConstraint("PaymentType"));
                filter.CompareOperator = EnumCompareOperator.ISEQUAL;
                filter2 = op.AddFilterValue(this._BusinessCore.Config.GetConstraint("PaymentType"));
                filter2.CompareOperator = EnumCompareOperator.ISNULL;
            }
            filter.Value = type;
        }

        /// <summary>
        /// Clears earlier type conditions, then adds one OR group to each tree with an equality per
        /// type. For example, {1, 3} gives PaymentType = 1 OR PaymentType = 3, with no ISNULL
        /// alternative.
        /// </summary>
        private void SetPaymentTypesCondition(short[] types)
        {
            this.RemovePaymentTypeConditions();

            // The new OR groups hang directly under the root of each tree.
            FilterBindOperator dOperator = this.DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
            FilterBindOperator vOperator = this.ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.OR);

            WhereFilterValue filterValue;
            foreach (short type in types)
            {
                filterValue = dOperator.AddFilterValue(this._BusinessCore.Config.GetConstraint("PaymentType"));
                filterValue.Value = type;
                filterValue.CompareOperator = EnumCompareOperator.ISEQUAL;

                filterValue = vOperator.AddFilterValue(this._BusinessCore.Config.GetConstraint("PaymentType"));
                filterValue.Value = type;
                filterValue.CompareOperator = EnumCompareOperator.ISEQUAL;
            }            
        }

        /// <summary>
        /// Removes PaymentType equality filters one at a time until the search finds none,
        /// remembering the parent of the last one removed.
        /// </summary>
        private void RemovePaymentTypeConditions()
        {
            WhereFilterValue filter;
            FilterBindOperator bindOperator = null;
            while (null != (filter = this.DynamicSql.FilterRoot.IsAppliedConstr("PaymentType", EnumCompareOperator.ISEQUAL)))
            {
                bindOperator = filter.Parent;
                this.DynamicSql.FilterRoot.RemoveFilterValue(filter);
            }
            // The remembered parent is removed only when it is a separate group, never the root
            // itself.
            if(null != bindOperator && bindOperator != this.DynamicSql.FilterRoot)
                this.DynamicSql.FilterRoot.RemoveFilterOperator(bindOperator);

            while (null != (filter = this.ViewFilter.FilterRoot.IsAppliedConstr("PaymentType", EnumCompareOperator.ISEQUAL)))
            {
                bindOperator = filter.Parent;
                this.ViewFilter.FilterRoot.RemoveFilterValue(filter);
            }
            if (null != bindOperator && bindOperator != this.ViewFilter.FilterRoot)
                this.ViewFilter.FilterRoot.RemoveFilterOperator(bindOperator);

        }
        
        /// <summary>
        /// Builds the result in memory rather than through SQL. The name "PaymentMethodsForCart"
        /// labels the new collection.
        /// </summary>
        internal PaymentMethodCollection SelectByPrice(double cartPrice)
        {
            PaymentMethodCollection oResult = new PaymentMethodCollection(this._BusinessCore, "PaymentMethodsForCart");
            // Marking the result as manually filled makes a later PaymentTypes assignment prune
            // its items instead of adding SQL conditions.
            oResult.ManuallyFilled = true;

            for (int i = 0; i < this.Count; i++)
            {
                PaymentMethod oThis = this[i];
                bool bFoundWithAll = true;
                // int.MinValue in MinPrice or MaxPrice means that bound is not set. For example,
                // with a cart of 500, a method with MinPrice 100 and no MaxPrice is kept, and one
                // with MinPrice 600 is dropped.
                if (oThis.MinPrice > int.MinValue)
                {
                    if (oThis.MinPrice > cartPrice)
                    {
                        bFoundWithAll = false;
                    }
                }
                // The maximum is checked only while the method is still a candidate. Both bounds
                // are inclusive, so a cart price equal to MinPrice or MaxPrice keeps the method.
                if (bFoundWithAll && oThis.MaxPrice > int.MinValue)
                    if (oThis.MaxPrice < cartPrice) bFoundWithAll = false;

                // Items keep the order they have in this collection.
                if (bFoundWithAll) oResult.Add(oThis);
            }
            return oResult;
        }
    }
}
