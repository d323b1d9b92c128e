/*
 * Narrows an ordered-product collection to entries whose configured HasElectronicGoods constraint
 * equals true, adding that condition to both the DynamicSql and ViewFilter roots; the constructors
 * only forward their arguments to the base class.
 */
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class OrderedElectronicGoodsCollection
      : OrderedProductCollection
    {
        public OrderedElectronicGoodsCollection(BusinessCore inpBussinessCore, string inpName, Account Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public OrderedElectronicGoodsCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public OrderedElectronicGoodsCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        protected override void AddBasicConditions()
        {
            // Base conditions are added first, so the electronic-goods filter adds to them rather
            // than replacing them.
            base.AddBasicConditions();

            WhereFilterValue filter = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("HasElectronicGoods"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = true;

            // The same constraint goes onto ViewFilter too; removing either block leaves the two
            // filter roots out of step.
            filter = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("HasElectronicGoods"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = true;
        }
    }
}
