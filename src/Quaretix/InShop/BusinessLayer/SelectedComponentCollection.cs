using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer{
    /// <summary>
    /// Kolekce vybraných komponent v konkrétním produktu
    /// </summary>
    public class SelectedComponentCollection : BasicCollection, IComponentCollection 
    {
        /// <summary>
        /// SubQuery kolekce cen vybraných komponent
        /// </summary>
        private SubQueryPageCollection _QueryPrices = null;
        /// <summary>
        /// SubQuery kolekce využitých Komponent v Akcích
        /// </summary>
        private SubQueryPageCollection _QueryCompsInDiscounts = null;
        /// <summary>
        /// SubQuery kolekce využitých Produktů v Akcích
        /// </summary>
        private SubQueryPageCollection _QueryProdsInDiscounts = null;
        public SelectedComponentCollection(BusinessCore inpBussinessCore, string Name) : base (inpBussinessCore, Name)
		{
			
		}
		public SelectedComponentCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base (inpBussinessCore, Name, Owner)
		{
			
		}

        public new ICompItemForPriceCalc this[int Index]
		{
			get
			{
                return (ICompItemForPriceCalc)GetObject(Index);
			}
		}

        public SelectedComponentCollection(BasicCollection ParentCollection) : base(ParentCollection)
		{
			
		}

        public SelectedComponentCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrs)
            : base(inpBussinessCore, objAttrs)
		{
			
		}
        /// <summary>
        /// Vraci detaily vybraných komponent v nákupním košíku
        /// </summary>
        /// <param name="inSelectedCurrency"></param>
        /// <returns></returns>
        public SubQueryPageCollection GetPrices(Currency inSelectedCurrency, bool isSelectedComponent)
        {
            // The cached subquery is used only for selected components. When isSelectedComponent
            // is false, a new query is built on every call and is never cached.
            if (_QueryPrices == null || !isSelectedComponent)
            {
                // Pri ziskavani cen komponent pro variantu produktu: varianta produktu má kolekci vybranych komponent (z kterych chci ziskat
                // ceny) v predkovi a koleci vybranych default komponent v sobe. Tyto ceny patri jiz (opet) do vyberu komponent ve cteni variant.
                if (ParentObject != null && ParentObject.ParentCollection is SelectedProductCollection && ((SelectedProductCollection)ParentObject.ParentCollection).WithDefaultProps && isSelectedComponent)
                    // pro vybrane komponenty varianty produktu
                    _QueryPrices = (ParentObject.ParentCollection as SelectedProductCollection).GetComponentPrices(inSelectedCurrency);
                else
                {
                    // Toto je obsluha pri ziskavani cen komponent - mimo kolekci variant (bud kolekce vybranych komponent
                    // v produktu nebo kolekec k tomu priblizne)
                    SubQueryPageCollection sqpc = new SubQueryPageCollection(this, typeof(ComponentPriceBasicCollection));
                    // Prices are joined to this collection by product ID. They are filtered by the
                    // default price list, by the selected currency and by the default currency,
                    // and the basic price type is added as a selected field.
                    sqpc.InPropertyIndex = "ComponentOfProduct.IDProduct";
                    DynSql.WhereFilterValue whereFilterVal = sqpc.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDDefaultPriceList"));
                    whereFilterVal.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
                    whereFilterVal.Value = _BusinessCore.PriceModule.IDDefaultPriceList;

                    DynSql.WhereFilterValue whereFilterVal2 = sqpc.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDSelectedCurrency"));
                    whereFilterVal2.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
                    whereFilterVal2.Value = inSelectedCurrency.IDCurrency;

                    DynSql.WhereFilterValue whereFilterVal3 = sqpc.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDDefaultCurrency"));
                    whereFilterVal3.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
                    whereFilterVal3.Value = _BusinessCore.PriceModule.DefaultCurrency.IDCurrency;
                    sqpc.DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("BasicPriceType"));
                    // This query is returned without being stored in _QueryPrices. If _QueryPrices
                    // is still null on a selected-component call, the next call builds the query
                    // again.
                    return sqpc;
                }
            }
            return _QueryPrices;
        }
        /// <summary>
        /// Vraci subquery kolekci Produkty a Komponenty v procesu vypoctu cen v produktu
        /// </summary>
        /// <returns></returns>
        public SubQueryPageCollection GetComponentsOfProductInDiscount()
        {
            // Created once on first use and then reused for every later call.
            if (_QueryCompsInDiscounts == null)
            {
                // Joined by component-of-product ID, unlike the product discount query below,
                // which is joined by product ID.
                _QueryCompsInDiscounts = new SubQueryPageCollection(this, typeof(ComponentOfProductInDiscountCollection));
                _QueryCompsInDiscounts.InPropertyIndex = "ComponentOfProduct.IDComponentOfProduct";
                _QueryCompsInDiscounts.SqlColumn = "intIDComponentOfProduct";
            }
            return _QueryCompsInDiscounts;
        }
        /// <summary>
        /// Vraci subquery kolekci produkty v procesu vypoctu cen v produktu
        /// </summary>
        /// <returns></returns>
        public SubQueryPageCollection GetProductsInDiscount()
        {
            if (_QueryProdsInDiscounts == null)
            {
                _QueryProdsInDiscounts = new SubQueryPageCollection(this, typeof(ProductDiscountCollection));
                _QueryProdsInDiscounts.SqlColumn = "intIDProduct";
                _QueryProdsInDiscounts.InPropertyIndex = "ComponentOfProduct.IDProduct";
            }
            return _QueryProdsInDiscounts;
        }

        /// <summary>
        /// Adds a component (any price item of a component is a business object).
        /// </summary>
        public void Add(ICompItemForPriceCalc item)
        {
            base.Add((BaseBusinessObject)item);
        }

        /// <summary>
        /// Zjisti, zda kolekce obsahuje komponentu ze skupiny komponent IDGroup
        /// </summary>
        /// <param name="IDGroup"></param>
        /// <returns></returns>
		public bool FindByIDGroup(int IDGroup)
		{
			for (int i = 0; i < Count; i++)
			{
				// Entries without a product are skipped. Each entry is cast to SelectedComponent,
				// so an entry of any other type gives null and the check on the next line throws.
				if (this[i].Product != null) 
				{
					if ((this[i] as SelectedComponent).ComponentGroupForProduct != null)
					{
                        if ((this[i] as SelectedComponent).ComponentGroupForProduct.IDComponentGroup == IDGroup)
							return true;
					}
				}
			}
			return false;
		}

        /// <summary>
        /// Find nejde vcechny komponenty, a nejen default Selektovane komponenty
        /// </summary>
        /// <param name="IDProduct"></param>
        /// <returns></returns>
        public BaseBusinessObject FindByIDProduct(int IDProduct)
        {
            // Returns the first component with a matching product ID, or null. Every item must be
            // a SelectedComponent, otherwise the cast gives null and reading IDProduct throws.
            for (int i = 0; i < Count; i++)
            {
                if ((this[i] as SelectedComponent).IDProduct == IDProduct)
                    return this[i] as BaseBusinessObject;
            }
            return null;
        }
    }
}
