/*
 * Holds a list of delivery methods, adds delivery-type filters to its SQL query and its view
 * filter, and can narrow itself by a weight. Setting DeliveryTypes rebuilds an OR group of
 * equality conditions in both filter trees, or removes them when the array is null or empty.
 * MinMaxWeight scans the loaded items once and caches the smallest MaxWeight. SelectByWeight uses
 * that cached value to decide whether it needs to build a reduced copy at all.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Orders;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
    public class DeliveryMethodCollection : BasicCollection
    {
        public DeliveryMethodCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public DeliveryMethodCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public DeliveryMethodCollection(BasicCollection inParentCollection):base(inParentCollection)
        {
        }

        internal override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.DeliveryMethod;
        }

        /// <summary>
        /// Casts the base item to DeliveryMethod, so an item of any other type raises
        /// InvalidCastException here.
        /// </summary>
        public DeliveryMethod this[int index]
        {
            get
            {
                return (DeliveryMethod)GetObject(index);
            }
        }

        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
            // Sorting by the configured "Ordering" constraint is added after the base conditions,
            // and only when the core is not running for exchange.
            if (_BusinessCore.ForExchange == false)
            {
                ConstraintDef constraint = _BusinessCore.Config.GetConstraint("Ordering");
                _DynamicSql.Ordering.Add(new Ordering(constraint));
            }
        }

        private short[] _DeliveryTypes;
        public short[] DeliveryTypes
        {
            get
            {
                return _DeliveryTypes;
            }
            set
            {
                _DeliveryTypes = value;
                // The array is stored in every case, and only the filter trees depend on its
                // content; null or an empty array clears all DeliveryType conditions.
                if (value != null && value.Length > 0)
                {
                    // Manually filled lists, such as those built by SelectByWeight, get no new
                    // conditions.
                    if (!ManuallyFilled) SetDeliveryTypesCondition(value);
                } else
                {
                    RemoveDeliveryTypeConditions();
                }
            }
        }

        /// <summary>
        /// Reuses an existing DeliveryType equality condition found from each root, or adds one at
        /// the root, and then overwrites its value. Repeated calls therefore replace the single
        /// type instead of stacking conditions.
        /// </summary>
        private void SetDeliveryTypeCondition(short type)
        {
            WhereFilterValue value;
            if ((value = DynamicSql.FilterRoot.IsAppliedConstr("DeliveryType", EnumCompareOperator.ISEQUAL)) == null)
                value = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("DeliveryType"));
            value.Value = type;
            value.CompareOperator = EnumCompareOperator.ISEQUAL;

            if ((value = ViewFilter.FilterRoot.IsAppliedConstr("DeliveryType", EnumCompareOperator.ISEQUAL)) == null)
                value = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("DeliveryType"));
            value.Value = type;
            value.CompareOperator = EnumCompareOperator.ISEQUAL;
        }

        /// <summary>
        /// Old conditions are cleared first. Then one OR node is added under each root, holding one
        /// equality per type; for example {1, 3} gives DeliveryType = 1 OR DeliveryType = 3 in both
        /// the SQL and the view filter. A duplicate type adds a duplicate condition.
        /// </summary>
        private void SetDeliveryTypesCondition(short[] types)
        {
            RemoveDeliveryTypeConditions();

            FilterBindOperator opr = DynamicSql.FilterRoot;
            opr = opr.AddFilterOperator(EnumBindOperator.OR);

            FilterBindOperator viewOpr = ViewFilter.FilterRoot;
            viewOpr = viewOpr.AddFilterOperator(EnumBindOperator.OR);

            foreach (short type in types)
            {
                WhereFilterValue value = opr.AddFilterValue(_BusinessCore.Config.GetConstraint("DeliveryType"));
                value.Value = type;
                value.CompareOperator = EnumCompareOperator.ISEQUAL;
                value = viewOpr.AddFilterValue(_BusinessCore.Config.GetConstraint("DeliveryType"));
                value.Value = type;
                value.CompareOperator = EnumCompareOperator.ISEQUAL;
            }
        }

        /// <summary>
        /// Removes every DeliveryType equality found from each root. It then drops the parent of
        /// the last removed value, but only if that parent is a non-root OR node, which matches the
        /// group that SetDeliveryTypesCondition builds.
        /// </summary>
        private void RemoveDeliveryTypeConditions()
        {
            FilterBindOperator opr = null;
            WhereFilterValue value;
            while ((value = DynamicSql.FilterRoot.IsAppliedConstr("DeliveryType", EnumCompareOperator.ISEQUAL)) != null)
            {
                opr = value.Parent;
                DynamicSql.FilterRoot.RemoveFilterValue(value);
            }
            if (opr != null && opr != DynamicSql.FilterRoot && opr.EnumOperator == EnumBindOperator.OR)
            {
                opr.Parent.RemoveFilterOperator(opr);
            }

            opr = null;
            while ((value = ViewFilter.FilterRoot.IsAppliedConstr("DeliveryType", EnumCompareOperator.ISEQUAL)) != null)
            {
                opr = value.Parent;
                ViewFilter.FilterRoot.RemoveFilterValue(value);
            }
            if (opr != null && opr != ViewFilter.FilterRoot && opr.EnumOperator == EnumBindOperator.OR)
            {
                opr.Parent.RemoveFilterOperator(opr);
            }
        }

        private bool _isFilteredByKinds;
        public bool IsFilteredByKinds { get => _isFilteredByKinds; set => _isFilteredByKinds = value; }

        private bool _isFilteredBySigns;
        public bool IsFilteredBySigns { get => _isFilteredBySigns; set => _isFilteredBySigns = value; }

        /// <summary>
        /// Stays null until MinMaxWeight is first read, and nothing here resets it, so items added
        /// afterwards do not change the cached value.
        /// </summary>
        private double? _minMaxWeight;

        /// <summary>
        /// Items whose MaxWeight is Int32.MinValue are skipped. For limits 5, unset and 20 the
        /// result is 5; if no item has a limit, the result is Double.MaxValue.
        /// </summary>
        public double MinMaxWeight
        {
            get
            {
                if (!_minMaxWeight.HasValue)
                {
                    double minWeight = Double.MaxValue;
                    for (int i = 0; i < Count; i++)
                    {
                        var obj = this[i];
                        if (obj.MaxWeight > Int32.MinValue && obj.MaxWeight < minWeight) 
                            minWeight = obj.MaxWeight;
                    }
                    _minMaxWeight = minWeight;
                }
                return _minMaxWeight.Value;
            }
        }

        /// <summary>
        /// A weight below the smallest limit fits every item, so the same instance is returned.
        /// Otherwise the new list keeps items with no limit or with a limit of at least the weight;
        /// for example, weight 10 with limits 5, 20 and unset keeps the 20 and the unset one.
        /// </summary>
        internal DeliveryMethodCollection SelectByWeight(double weight)
        {
            if (weight < MinMaxWeight) return this;
            else
            {
                DeliveryMethodCollection newCol = new DeliveryMethodCollection(_BusinessCore, "DeliveryMethodsByWeight");
                // Set before items are added, so that a later DeliveryTypes assignment on this
                // copy adds no query conditions.
                newCol.ManuallyFilled = true;
                for (int i = 0; i < Count; i++)
                {
                    bool add = true;
                    var obj = this[i];
                    if (obj.MaxWeight > Int32.MinValue && obj.MaxWeight < weight) add = false;
                    if (add) newCol.Add(obj);
                }
                return newCol;
            }
        }
    }
}
