/*
 * Business object for one line of an order. It keeps the row's keys, piece count, prices and free
 * text in an OrderedProductAttributes record, and reaches the order, product, VAT rate and base
 * record through their keys. Getters pass the property name to CheckAttributes before they read
 * the record. Setters store whatever SetAttrribute returns. Linked objects are resolved by
 * GetPropertyValue and cached in private fields. Weight and line totals are computed from Pieces
 * on every read and are never stored. When a new item is saved, it first copies the key of its
 * cached order, so the order has to be saved before its items.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Stored fields of one ordered product. Keys and numbers start at int.MinValue, which marks
	/// "not yet set". Guarantee is the exception and starts at DBEngine.DOUBLE_NULL_VALUE. Strings
	/// start empty and flags start false.
	/// </summary>
	[Serializable]
	public class OrderedProductAttributes : ISObjectBaseAttributes
	{
		public int IDOrderedProduct = int.MinValue;
		public int IDOrder = int.MinValue;
		public int IDProduct = int.MinValue;
		public int IDVATRate = int.MinValue;
		public int IDOrderedProductBase = int.MinValue;
		public double Pieces = int.MinValue;
		/// <summary>
		/// Because these are doubles, the int.MinValue mark is held as -2147483648.0.
		/// MultiplyPricesWithRate compares against exactly this value to skip unset prices.
		/// </summary>
		public double PiecePrice = int.MinValue;
		public double PiecePriceWithVAT = int.MinValue;
		public double VATRateValue = int.MinValue;
		public double Guarantee = DBEngine.DOUBLE_NULL_VALUE;
		public string CatalogueNumber = string.Empty;
		public string EAN = string.Empty;
		public string ProductNo = string.Empty;
		public string NameForMerch = string.Empty;
		public bool AsGift = false;
		public bool BuyedForPoints = false;
		public double PriceInPoints = int.MinValue;
		public string UserField1 = string.Empty;
		public string UserField2 = string.Empty;
		public string UserField3 = string.Empty;

		/// <summary>
		/// IDOrderedProduct serves as the primary key for both reading and setting.
		/// </summary>
		public override int GetPrimaryKey()
		{
			return IDOrderedProduct;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDOrderedProduct = Value;
		}
	}

	public class OrderedProduct : ISObjectBase
	{
		/// <summary>
		/// The record behind the stored properties. It is created here, which is why
		/// CreateAttributes has nothing to do.
		/// </summary>
		private OrderedProductAttributes _Attributes = new OrderedProductAttributes();
		/// <summary>
		/// Caches for the linked objects, filled by their getters. Order, Product and VATRate are
		/// also replaced by their setters; OrderedProductBase has no setter.
		/// </summary>
		private Order _Order;
		private Product _Product;
		private VATRate _VATRate;
		private OrderedProductBase _OrderedProductBase;
		private ComponentOfOrderedProductCollection _ComponentOfOrderedProducts;

		public int IDOrderedProduct
		{
			// The key is returned straight from the record, with no CheckAttributes call.
			get { return _Attributes.IDOrderedProduct; }
		}

		public int IDOrder
		{
			get
			{
				CheckAttributes("IDOrder");
				return _Attributes.IDOrder;
			}
		}

		public int IDProduct
		{
			get
			{
				CheckAttributes("IDProduct");
				return _Attributes.IDProduct;
			}
		}

		public int IDVATRate
		{
			get
			{
				CheckAttributes("IDVATRate");
				return _Attributes.IDVATRate;
			}
		}

		[ExchangeAttrs(true)]
		/// <summary>
		/// Weight of the item: the product's weight times the pieces ordered.
		/// </summary>
		public double Weight
		{
			// Goes through the Product property, so GetPropertyValue resolves the product from
			// IDProduct first. Example: a product weight of 0.5 with 3 pieces gives 1.5.
			get { return Product.Weight * Pieces; }
		}

		public double Pieces
		{
			get
			{
				CheckAttributes("Pieces");
				return _Attributes.Pieces;
			}
			// The setter stores the value SetAttrribute returns. Every writable attribute below
			// follows the same pattern.
			set { _Attributes.Pieces = SetAttrribute(ref _Attributes.Pieces, value); }
		}

		[ExchangeAttrs(true)]
		public double PiecePrice
		{
			get
			{
				CheckAttributes("PiecePrice");
				return _Attributes.PiecePrice;
			}
			set { _Attributes.PiecePrice = SetAttrribute(ref _Attributes.PiecePrice, value); }
		}

		[ExchangeAttrs(true)]
		public double PiecePriceWithVAT
		{
			get
			{
				CheckAttributes("PiecePriceWithVAT");
				return _Attributes.PiecePriceWithVAT;
			}
			set { _Attributes.PiecePriceWithVAT = SetAttrribute(ref _Attributes.PiecePriceWithVAT, value); }
		}

		[ExchangeAttrs(true)]
		public double VATRateValue
		{
			get
			{
				CheckAttributes("VATRateValue");
				return _Attributes.VATRateValue;
			}
			set { _Attributes.VATRateValue = SetAttrribute(ref _Attributes.VATRateValue, value); }
		}

		[ExchangeAttrs(true)]
		public double Guarantee
		{
			get
			{
				CheckAttributes("Guarantee");
				return _Attributes.Guarantee;
			}
			set { _Attributes.Guarantee = SetAttrribute(ref _Attributes.Guarantee, value); }
		}

		[ExchangeAttrs(true)]
		public string CatalogueNumber
		{
			get
			{
				CheckAttributes("CatalogueNumber");
				return _Attributes.CatalogueNumber;
			}
			set { _Attributes.CatalogueNumber = SetAttrribute(ref _Attributes.CatalogueNumber, value); }
		}

		[ExchangeAttrs(true)]
		public string EAN
		{
			get
			{
				CheckAttributes("EAN");
				return _Attributes.EAN;
			}
			set { _Attributes.EAN = SetAttrribute(ref _Attributes.EAN, value); }
		}

		[ExchangeAttrs(true)]
		public string ProductNo
		{
			get
			{
				CheckAttributes("ProductNo");
				return _Attributes.ProductNo;
			}
			set { _Attributes.ProductNo = SetAttrribute(ref _Attributes.ProductNo, value); }
		}

		[ExchangeAttrs(true)]
		public string NameForMerch
		{
			get
			{
				CheckAttributes("NameForMerch");
				return _Attributes.NameForMerch;
			}
			set { _Attributes.NameForMerch = SetAttrribute(ref _Attributes.NameForMerch, value); }
		}

		[ExchangeAttrs(true)]
		public bool AsGift
		{
			get
			{
				CheckAttributes("AsGift");
				return _Attributes.AsGift;
			}
			set { _Attributes.AsGift = SetAttrribute(ref _Attributes.AsGift, value); }
		}

		[ExchangeAttrs(true)]
		public bool BuyedForPoints
		{
			get
			{
				CheckAttributes("BuyedForPoints");
				return _Attributes.BuyedForPoints;
			}
			set { _Attributes.BuyedForPoints = SetAttrribute(ref _Attributes.BuyedForPoints, value); }
		}

		[ExchangeAttrs(true)]
		public double PriceInPoints
		{
			get
			{
				CheckAttributes("PriceInPoints");
				return _Attributes.PriceInPoints;
			}
			set { _Attributes.PriceInPoints = SetAttrribute(ref _Attributes.PriceInPoints, value); }
		}

		[ExchangeAttrs(true)]
		public string UserField1
		{
			get
			{
				CheckAttributes("UserField1");
				return _Attributes.UserField1;
			}
			set { _Attributes.UserField1 = SetAttrribute(ref _Attributes.UserField1, value); }
		}

		[ExchangeAttrs(true)]
		public string UserField2
		{
			get
			{
				CheckAttributes("UserField2");
				return _Attributes.UserField2;
			}
			set { _Attributes.UserField2 = SetAttrribute(ref _Attributes.UserField2, value); }
		}

		[ExchangeAttrs(true)]
		public string UserField3
		{
			get
			{
				CheckAttributes("UserField3");
				return _Attributes.UserField3;
			}
			set { _Attributes.UserField3 = SetAttrribute(ref _Attributes.UserField3, value); }
		}

		public Order Order
		{
			// Passes the cached order and the key read through IDOrder to GetPropertyValue. The
			// result is kept in _Order, where SaveAttrs later finds it.
			get { return _Order = GetPropertyValue("Order", _Order, IDOrder); }
			// Setting null writes int.MinValue into IDOrder, which unlinks the item. Otherwise the
			// new order's IDOrder is written into the record together with the cache.
			set { _Order = SetProperty(_Order, value, ref _Attributes.IDOrder, value != null ? value.IDOrder : int.MinValue); }
		}

		[ExchangeAttrs(true)]
		public Product Product
		{
			get { return _Product = GetPropertyValue("Product", _Product, IDProduct); }
			set { _Product = SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : int.MinValue); }
		}

		[ExchangeAttrs(true)]
		public VATRate VATRate
		{
			get { return _VATRate = GetPropertyValue("VATRate", _VATRate, IDVATRate); }
			set { _VATRate = SetProperty(_VATRate, value, ref _Attributes.IDVATRate, value != null ? value.IDVATRate : int.MinValue); }
		}

		public OrderedProductBase OrderedProductBase
		{
			get
			{
				// There is no setter, so this class only reads the link from the stored
				// IDOrderedProductBase.
				CheckAttributes("IDOrderedProductBase");
				return _OrderedProductBase = GetPropertyValue("OrderedProductBase", _OrderedProductBase, _Attributes.IDOrderedProductBase);
			}
		}

		public ComponentOfOrderedProductCollection ComponentOfOrderedProducts
		{
			get
			{
				// Built once on first read, with this item as owner and the property name as the
				// collection name, then reused.
				if (_ComponentOfOrderedProducts == null)
					_ComponentOfOrderedProducts = new ComponentOfOrderedProductCollection(_BusinessCore, "ComponentOfOrderedProducts", this);
				return _ComponentOfOrderedProducts;
			}
		}

		/// <summary>
		/// Price of all pieces.
		/// </summary>
		public double AllPiecesPrice
		{
			// Example: 4 pieces at 12.5 give 50. AllPiecesPriceWithVAT below multiplies the VAT
			// price in the same way.
			get { return PiecePrice * Pieces; }
		}

		public double AllPiecesPriceWithVAT
		{
			get { return PiecePriceWithVAT * Pieces; }
		}

		/// <summary>
		/// Converts the prices into another currency by the rate.
		/// </summary>
		public void MultiplyPricesWithRate(double rate, Currency targetCurrency)
		{
			// Checks the whole record, because the fields are read directly below rather than
			// through their getters.
			CheckAttributes();
			// An unset price stays at int.MinValue instead of being scaled. Example: a PiecePrice
			// of 100 at rate 0.04 becomes 4. The result is written through the property setter.
			if (_Attributes.PiecePrice != int.MinValue) PiecePrice = _Attributes.PiecePrice * rate;
			if (_Attributes.PiecePriceWithVAT != int.MinValue) PiecePriceWithVAT = _Attributes.PiecePriceWithVAT * rate;
		}

		/// <summary>
		/// A new item keeps the key of its order, which is saved first.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// Reads the cached _Order, not the Order property, so no order is fetched here. If
			// there is no cached order, or the state is not INSERTED, the stored key is left as it
			// is.
			if (_SaveState == EnumSaveState.INSERTED && _Order != null)
				_Attributes.IDOrder = _Order.IDOrder;
			// The key must be copied before this base save so that the written row carries it.
			base.SaveAttrs(CheckVersion);
		}

		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		/// <summary>
		/// Empty because _Attributes is already created by its field initializer.
		/// </summary>
		protected override void CreateAttributes()
		{
		}

		protected override BaseModule Get_Module()
		{
			// Ordered products are served by the base module of the micro core.
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}
		#endregion

		#region Constructors
		/// <summary>
		/// New item: passes the ORDEREDPRODUCT object type to the base. The next constructor takes
		/// an existing primary key instead.
		/// </summary>
		public OrderedProduct(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ORDEREDPRODUCT, inBusinessCore) { }

		public OrderedProduct(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		/// <summary>
		/// A new item of the order.
		/// </summary>
		public OrderedProduct(BusinessCore inBusinessCore, Order inOrder)
			: base((int)ISObjectTypeEnum.ORDEREDPRODUCT, inBusinessCore)
		{
			// Goes through the Order setter, so IDOrder and the cache are set together. A null
			// order leaves IDOrder at int.MinValue.
			Order = inOrder;
		}

		public OrderedProduct(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Passes the ORDEREDPRODUCT type, an external ID, NestID and InvokeErrorOnMissing to the
		/// base.
		/// </summary>
		public OrderedProduct(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.ORDEREDPRODUCT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
