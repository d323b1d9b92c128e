/*
 * Holds EetProvider items loaded through BasicCollection and lets callers switch an "IsEnabled =
 * 1" restriction on or off through ActiveOnly. The getter reads only the DynamicSql filter tree.
 * The setter works on two trees: it checks ViewFilter first, then adds to, updates or removes from
 * ViewFilter and DynamicSql. The constructors pass straight to the base class.
 */
using System.Data;

using System.Data.SqlTypes;

using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using System.Linq.Expressions;

namespace Quaretix.InShop.BusinessLayer
{
    public class EetProviderCollection : BasicCollection
    {
        /// <summary>
        /// Sets or returns a value indicating whether only active items should be loaded
        /// </summary>
        /// <remarks> If set to true only enabled {TRUE} providers will be loaded</remarks>
        public bool ActiveOnly
        {
            get
            {
                WhereConstraint oWhere = new WhereConstraint();
                oWhere.Constraint = "IsEnabled";
                oWhere.Operator = "=";

                // True only when DynamicSql holds an IsEnabled "=" constraint whose value is 1;
                // ViewFilter is not consulted here.
                return DynamicSql.FilterRoot.FindExactWhereValue(oWhere, 1) != null;
            }
            set
            {
                // An existing ISEQUAL filter on IsEnabled in ViewFilter decides the path: it is
                // updated or removed rather than a second one being added.
                WhereFilterValue oAppliedFilter = ViewFilter.FilterRoot.IsAppliedConstr("IsEnabled", EnumCompareOperator.ISEQUAL);

                if (oAppliedFilter != null)
                {
                    // Clearing removes the parent operator from ViewFilter and the matching
                    // DynamicSql constraint.
                    if (value == false)
                    {
                        ViewFilter.FilterRoot.RemoveFilterOperator(oAppliedFilter.Parent);
                        WhereFilterValue oSqlFilter = DynamicSql.FilterRoot.IsAppliedConstr("IsEnabled", EnumCompareOperator.ISEQUAL);
                        if (oSqlFilter != null)
                            DynamicSql.FilterRoot.RemoveFilterOperator(oSqlFilter.Parent);
                    }
                    else
                        oAppliedFilter.Value = 1;

                    // Returning here keeps the code below from appending a duplicate IsEnabled
                    // constraint.
                    return;
                }

                // With no existing filter and value false there is nothing to remove, so the
                // setter does nothing.
                if(value)
                {
                    ConstraintDef oConstraint = _BusinessCore.Config.GetConstraint("IsEnabled");

                    // The same constraint definition is added to both trees, so the shown filter
                    // and the query filter each get IsEnabled = 1.
                    oAppliedFilter = ViewFilter.FilterRoot.AddFilterValue(oConstraint);
                    oAppliedFilter.CompareOperator = EnumCompareOperator.ISEQUAL;
                    oAppliedFilter.Value = 1;

                    oAppliedFilter = DynamicSql.FilterRoot.AddFilterValue(oConstraint);
                    oAppliedFilter.CompareOperator = EnumCompareOperator.ISEQUAL;
                    oAppliedFilter.Value = 1;
                }

            }
        }
        public EetProviderCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
        }
        public EetProviderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
        {
        }
        public EetProviderCollection(BasicCollection inParentCollection) : base(inParentCollection)
        {
        }
        public EetProvider this[int index]
        {
            // Casts whatever the base collection stores at that index to EetProvider.
            get { return (EetProvider)GetObject(index); }
        }
        internal EetProviderCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrs) : base(inpBussinessCore, objAttrs)
        {
        }
        internal override MicroCore.BaseModule Get_Module()
        {
            return base.Get_Module();
        }
    }
}
