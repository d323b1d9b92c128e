/*
 * Coupled-product collection that its summary describes as the products to which a product is an
 * alternate. The only behaviour it adds to CoupledProductCollection is AddBasicConditions. That
 * method adds an equality test of the CoupledProductSignificance constraint against the
 * alternate-product value to both the dynamic SQL filter and the view filter. The condition
 * matches the one AlternateProductCollection adds, value for value.
 */
using System.Data.Common;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Kolekce Produktu, ke kterym je produkt alternativnim
    /// </summary>
    public class AlternateToProductCollection : CoupledProductCollection
    {

        #region Constructors

        /// <summary>
        /// Constructor for input collection
        /// </summary>
        public AlternateToProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        /// <summary>
        /// Constructor for input collection
        /// </summary>
        public AlternateToProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }

        /// <summary>
        /// Constructor for input collection
        /// </summary>
        public AlternateToProductCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        /// <summary>
        /// Builds the collection from an ObjectAttributesList and passes it unchanged to the base
        /// constructor.
        /// </summary>
        public AlternateToProductCollection(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        #endregion

        /// <summary>
        /// Overridden method.
        /// Added one more dynamic condition
        /// </summary>
        protected override void AddBasicConditions()
        {
            // Tests the configured CoupledProductSignificance constraint for equality with the
            // alternate-product enum value, cast to short.
            WhereFilterValue fvs = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            fvs.CompareOperator = EnumCompareOperator.ISEQUAL;
            fvs.Value = (short)EnumCoupledProductSignificance.AlternateProduct;

            // Puts the identical condition on ViewFilter, so the view filter and the SQL filter
            // restrict the same way.
            fvs = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            fvs.CompareOperator = EnumCompareOperator.ISEQUAL;
            fvs.Value = (short)EnumCoupledProductSignificance.AlternateProduct;
        }
    }
}
