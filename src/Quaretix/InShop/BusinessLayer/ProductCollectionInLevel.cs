/*
 * Extends ProductCollection for products listed within a level. GetEndPrices builds a
 * ProductPricesForLevel collection restricted to one currency and to end prices. Refresh clears
 * cached related entries before the base reload.
 */
using System.Web;

using Base = Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer {
	public class ProductCollectionInLevel : ProductCollection {

		private Quaretix.InShop.BusinessLayer.PriceCollection _EndPrices = null;
		private int IDCurrencyForEndPrice = int.MinValue;

		public ProductCollectionInLevel(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
			: base(inpBussinessCore, Name, Owner) {
		}
		public ProductCollectionInLevel(BasicCollection ParentCollection) : base(ParentCollection) { }

		/// <summary>
		/// Builds a new collection, owned by ParentObject, when none exists or IDCurrency differs
		/// from IDCurrencyForEndPrice. It adds an IDSelectedCurrency value equal to the given ID
		/// and an OnlyEndPrices constraint to the new collection's DynamicSql filter tree.
		/// </summary>
		public PriceCollection GetEndPrices(int IDCurrency) {
			
			if ((_EndPrices == null) || (IDCurrency != IDCurrencyForEndPrice)) {
				
				_EndPrices = new ProductPricesForLevel(this._BusinessCore, "ProductPricesForLevel", this.ParentObject);
				WhereFilterValue wfv = _EndPrices.DynamicSql.FilterRoot.AddFilterValue(this._BusinessCore.Config.GetConstraint("IDSelectedCurrency"));
				wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
				wfv.Value = IDCurrency;
				wfv = _EndPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("OnlyEndPrices"));

			}

			return _EndPrices;
		}
		/// <summary>
		/// Evicts cached collections whose items are VAT rates, country VAT rates, prices, in-level
		/// entries or product language attributes for this BusinessCore. These evictions run before
		/// base.Refresh reloads the collection.
		/// </summary>
		public override void Refresh() {	// musi vymaze vsetky ceny aj pri multipageobject
			BasicCollection.RemoveFromCacheBySubitemType(typeof(VATRate).ToString (), _BusinessCore);
			BasicCollection.RemoveFromCacheBySubitemType(typeof(CountryVATRate).ToString (), _BusinessCore);
			BasicCollection.RemoveFromCacheBySubitemType(typeof(Price).ToString(), _BusinessCore);
			BasicCollection.RemoveFromCacheBySubitemType(typeof(Inlevels).ToString(), _BusinessCore);
			BasicCollection.RemoveFromCacheBySubitemType(typeof(ProductBaseLangAttrs).ToString(), _BusinessCore);
			
			base.Refresh();
		}

	}
}
