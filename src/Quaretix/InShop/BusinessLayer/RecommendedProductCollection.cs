using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Related products.
    /// </summary>
    public class RecommendedProductCollection : CoupledProductCollection
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inpName">Name of collection</param>
        /// <param name="Owner">Instance of ISObjectBase related to collection</param>
        public RecommendedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="BasicCollection">Name of collection</param>
        public RecommendedProductCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inpBussinessCore">Onwer BusinessCore instance</param>
        /// <param name="inpName">Name of collection</param>
        public RecommendedProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="inpBussinessCore">Onwer BusinessCore instance</param>
        /// <param name="objAttrsList">MicroCore objectAttributesList</param>
        public RecommendedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        /// <summary>
        /// Returns the appropriate Module
        /// </summary>
        internal override BaseModule Get_Module()
        {
            // Recommended collections read through the base module rather than the catalogue
            // discount module.
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        /// <summary>
        /// Restricts both the data query and the view filter to coupled products of significance 3;
        /// both must match or the view would show other coupled kinds.
        /// </summary>
        protected override void AddBasicConditions()
        {

            WhereFilterValue filterValue = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            filterValue.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.ISEQUAL;
            filterValue.Value = (short)3;

            filterValue = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            filterValue.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.ISEQUAL;
            filterValue.Value = (short)3;
        }
    }
}
