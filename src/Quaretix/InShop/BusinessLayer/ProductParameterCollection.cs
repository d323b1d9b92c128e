/*
 * Collections of product property refinements used for data exchange. When the business core runs
 * in exchange mode, the base class drops automatically created rows by requiring AutoCreated to
 * equal 0 in both the dynamic SQL filter and the view filter. The two subclasses apply these base
 * conditions first and then restrict the Selectable flag, one to false and one to true, so they
 * list disjoint subsets of the same refinements.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    public class ProductPropertyRefinementCollectionForExchange : BasicCollection
    {
        public ProductPropertyRefinementCollectionForExchange(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { 
        }
        
        /// <summary>
        /// The Owner argument isn't forwarded, so this builds the same collection as the
        /// two-argument constructor.
        /// </summary>
        public ProductPropertyRefinementCollectionForExchange(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) :
			base(inpBussinessCore, inpName)
		{
        }

		public ProductPropertyRefinementCollectionForExchange(BasicCollection inParentCollection)
			: base(inParentCollection)
		{
        }

        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();

            // Outside exchange mode no AutoCreated filter is added, so automatically created
            // refinements are listed too.
            if (_BusinessCore.ForExchange)
            {
                AddFilterForAutoCreated();
            }
        }

        private void AddFilterForAutoCreated()
        {
            //nepredavat parametre vytvorene automaticky ze znacky a z kategorie produktu - ktore su vo filtrovani
            WhereFilterValue filter = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("AutoCreated"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = 0;

            // The same condition is added to the view filter as well as to the dynamic SQL root,
            // so both apply it.
            filter = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("AutoCreated"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = 0;
        }
        #region Collection data access methods

        public new ProductPropertyRefinement this[int index]
        {
            // Typed access over the base GetObject; each element is cast to
            // ProductPropertyRefinement.
            get { return (ProductPropertyRefinement)GetObject(index); }
        }
        #endregion

    }

    public class ProductParameterCollectionForExchange : ProductPropertyRefinementCollectionForExchange
    {

        public ProductParameterCollectionForExchange(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

        public ProductParameterCollectionForExchange(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName) { }

        public ProductParameterCollectionForExchange(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();

            // Keeps only refinements whose Selectable flag is false, after the base exchange
            // conditions.
            setBoolFilterConditionNullable("Selectable", false);
        }
    }

    public class ProductSelectableParameterCollectionForExchange : ProductPropertyRefinementCollectionForExchange
    {
        public ProductSelectableParameterCollectionForExchange(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

        public ProductSelectableParameterCollectionForExchange(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName) { }

        public ProductSelectableParameterCollectionForExchange(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();

            // Counterpart of the parameter collection: keeps only refinements whose Selectable
            // flag is true.
            setBoolFilterConditionNullable("Selectable", true);
        }
    }
}
