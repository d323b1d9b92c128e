using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Related parent products
    /// </summary>
    public class SpeciallyRecommendedToProductCollection : CoupledProductCollection
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inpName">Name of collection</param>
        /// <param name="Owner">Instance of ISObjectBase related to collection</param>
        public SpeciallyRecommendedToProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="BasicCollection">Name of collection</param>
        public SpeciallyRecommendedToProductCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inpBussinessCore">Onwer BusinessCore instance</param>
        /// <param name="inpName">Name of collection</param>
        public SpeciallyRecommendedToProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inpBussinessCore">Onwer BusinessCore instance</param>
        /// <param name="objAttrsList">MicroCore objectAttributesList</param>
        public SpeciallyRecommendedToProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        /// <summary>
        /// Returns the appropriate Module
        /// </summary>
        internal override BaseModule Get_Module()
        {
            // Uses the base module, like the other coupled-product collections.
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        /// <summary>
        /// Significance 4, added to both the query and the view filter; changing one without the
        /// other makes the view disagree with the loaded data.
        /// </summary>
        protected override void AddBasicConditions()
        {

            WhereFilterValue filterValue = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            filterValue.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.ISEQUAL;
            filterValue.Value = (short)4;

            filterValue = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            filterValue.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.ISEQUAL;
            filterValue.Value = (short)4;
        }
    }
}
