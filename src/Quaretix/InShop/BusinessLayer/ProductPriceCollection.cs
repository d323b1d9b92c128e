using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Prices of a product, optionally narrowed to one price list and currency and to quantity
	/// prices (MinAmount above 0) or the plain ones (MinAmount 0).
	/// </summary>
	public class ProductPriceCollection : PriceCollection
	{
		private int _IDPriceList = int.MinValue;
		private int _IDCurrency = int.MinValue;
		private bool _AmountPriceFilter = false;

		public ProductPriceCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ProductPriceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ProductPriceCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ProductPriceCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public int IDPriceList
		{
			get { return _IDPriceList; }
			set
			{
				_IDPriceList = value;
				setFilterCondition("IDPriceList", value != int.MinValue ? value : null);
			}
		}

		public int IDCurrency
		{
			get { return _IDCurrency; }
			set
			{
				_IDCurrency = value;
				setFilterCondition("IDCurrency", value != int.MinValue ? value : null);
			}
		}

		public bool AmountPriceFilter
		{
			get { return _AmountPriceFilter; }
			set
			{
				_AmountPriceFilter = value;
				setFilterCondition("MinAmount", 0, value ? EnumCompareOperator.HIGHER : EnumCompareOperator.ISEQUAL);
			}
		}

		/// <summary>
		/// The price of the product in the currency and price list for the amount 0, or null.
		/// </summary>
		public Price FindBasePrice(int IDCurrency, int IDPriceList)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].IDCurrency == IDCurrency && this[i].IDPriceList == IDPriceList && this[i].MinAmount == 0)
					return this[i];
			}
			return null;
		}

		/// <summary>
		/// View of the prices in the currency and price list: quantity prices, base prices or both.
		/// </summary>
		public ProductPriceCollection GetPrices(int IDCurrency, int IDPriceList, bool AmountPrices, bool BasePrices)
		{
			ProductPriceCollection view = GetView() as ProductPriceCollection;
			view.IDCurrency = IDCurrency;
			view.IDPriceList = IDPriceList;
			if (AmountPrices != BasePrices)
				view.AmountPriceFilter = AmountPrices;
			return view;
		}

		/// <summary>
		/// In exchange-all mode, fills this collection with the product's prices from the shared
		/// exchange collection (only the base prices when BasePricesOnly).
		/// </summary>
		internal void ReadFromAllItems(bool BasePricesOnly)
		{
			if (!_BusinessCore.ExchangeAllMode) return;
			PriceCollection allPrices = _BusinessCore.GetCollectionInAllExchangeMode(typeof(ProductPriceCollectionForExchange)) as PriceCollection;
			this.ManuallyFilled = true;
			for (int i = 0; i < allPrices.Count; i++)
			{
				if (allPrices[i].IDProduct == this.ParentObject.PrimaryKey && (!BasePricesOnly || allPrices[i].MinAmount == 0))
					this.Add(allPrices[i]);
			}
		}
	}

	/// <summary>
	/// Prices of all products, read once for the exchange-all mode.
	/// </summary>
	public class ProductPriceCollectionForExchange : PriceCollection
	{
		public ProductPriceCollectionForExchange(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ProductPriceCollectionForExchange(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
