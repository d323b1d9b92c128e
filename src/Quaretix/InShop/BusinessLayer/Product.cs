/*
 * Product business object whose properties read and write a backing _Attributes record, most of
 * them calling CheckAttributes with the field name first and storing new values through
 * SetAttrribute. Some setters remember the value from before the first change (_prevHidden,
 * _prevForbidden, _prevAmountInStore, _prevAmountInStoreValidOn, PrevThumbnail, PrevPicture and
 * the Prev ID properties) so later code can tell what differs since load. The AmountInStore and
 * AmountInStoreValidOn setters log through _BusinessCore and depend on its ForExchange, ServerMode
 * and ImportFromServer flags: they either mark reservations for recalculation or stamp
 * AmountInStoreValidOn. Both free-shipping flags are packed into one DBFreeShipping integer, a
 * block of properties forwards to ProductBase, and Supplier is resolved lazily from IDSupplier.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.BusinessLayer
{
	public partial class Product :
		ISObjectBase
	{
		/// <summary>
		/// Cached related objects, null until first use; Supplier below shows the pattern, with
		/// GetPropertyValue resolving the object from its id field and the result written back into
		/// the cache.
		/// </summary>
		private Quaretix.InShop.BusinessLayer.Supplier _Supplier = null;
		private Quaretix.InShop.BusinessLayer.VATRate _VATRate = null;
		private Storeroom _Storeroom = null;
		private Quaretix.InShop.BusinessLayer.ProductBase _ProductBase = null;
		private PriceList _EndPriceList = null;
		private PriceList _RecommendedPriceList = null;
		private PriceList _BuyingPriceList = null;
		private Manufacturer _Manufacturer = null;
		private Quaretix.InShop.BusinessLayer.Currency _Currency = null;
		private RecommendedProductCollection _RecommendedProducts = null;
		private SpeciallyRecommendedProductCollection _SpeciallyRecommendedProducts = null;
		private RecommendedToProductCollection _RecommendedToProducts = null;
		private SpeciallyRecommendedToProductCollection _SpeciallyRecommendedToProducts = null;
		private BandedProductCollection _BandedProducts = null;
		private BandedToProductCollection _BandedToProducts = null;
		private WantedProductForWeddingCollection _WantedProductForWeddings = null;
		private WishedProductCollection _WishedProducts = null;
		private SoldwithProductCollection _SoldwithProducts = null;
		private CoupledProductCollection _CoupledProducts = null;
		private PriceCollection _Prices = null;
		private Quaretix.InShop.BusinessLayer.PriceCollection _AllPrices = null;
		private ProductInDiscountCollection _ProductInDiscounts = null;
		private ProductPropertyRefinementCollection _ProductPropertyRefinements = null;
		private ProductAmountPriceListCollection _ProductAmountPriceLists = null;
		private GroupedProductCollection _GroupedProducts = null;
		private GroupedWithProductCollection _GroupedWithProducts = null;
		private InlevelsCollection _Inlevels = null;
		private List<Level> _prevInlevels = null;
		private OrderedProductCollection _OrderedProducts = null;
		private DefaultComponentForCompGroupCollection _DefaultComponentForCompGroups = null;
		private AlternateProductCollection _AlternateProducts = null;
		private AlternateToProductCollection _AlternateToProducts = null;
		private ComponentInComponentGroupCollection _ComponentInComponentGroups = null;
		private ComponentOfProductCollection _ComponentOfProducts = null;
		private BookmarkedProductCollection _BookmarkedProducts = null;
		private ComponentGroupForProductCollection _ComponentGroupForProducts = null;
		private ComponentOfProductCollection _DefaultComponents = null;
		
		/// <summary>
		/// Values from before the first change, left null until the matching setter actually
		/// changes something; while they are null, PrevHidden and PrevForbidden fall back to the
		/// current value.
		/// </summary>
		private bool? _prevHidden = null;
		private bool? _prevForbidden = null;
		private double? _prevAmountInStore = null;
		private DateTime? _prevAmountInStoreValidOn = null;
		/// <summary>
		/// Cache for InheritedSaleForbidden; once its getter has filled it, later reads return it
		/// without looking at SaleForbidden or the levels again.
		/// </summary>
		private bool? _InheritedSaleForbidden = null;
		static string _primaryKeyLabelLower = null;
		private LevelCollection _ProductLevels = null;
		private Price _EndPrice = null;

		/// <summary>
		/// int.MinValue marks "no value" in this class, as it does for AmountInStore, DeliveryTime
		/// and the id written for a null Supplier.
		/// </summary>
		private int _IDEndPriceCurrency = int.MinValue;
        private XmlFeedSettings.EnumLevelSelectionMethod? _feedLevelSelectionMethod = null;
		private ProductLevelCollection _inCategoriesForLevelPath = null;
		private ExternalCategoryForProductCollection _ExternalCategories;

		private const string PICTURES_PROPERTY = "pictures";
		private const string THUMBS_PROPERTY = "thumbs";

		[ExchangeAttrs(true)]
		public int IDProduct
		{
			// Reads the key straight from _Attributes without calling CheckAttributes first,
			// unlike most getters here.
			get
			{
				return this._Attributes.IDProduct;
			}
		}

		/// <summary>
		/// AmountInStore of int.MinValue means no tracked amount, and that counts as in store. For
		/// example, NotInStore false with an amount of 0 gives false, with int.MinValue it gives
		/// true, and with 3 it gives true.
		/// </summary>
		public bool IsInStore { get { return NotInStore == false && (AmountInStore == int.MinValue || AmountInStore > 0); } }
		
		[ExchangeAttrs(true)]
		public bool CanChooseFromAllParts
		{
			get
			{
				CheckAttributes("CanChooseFromAllParts") ;
				return this._Attributes.CanChooseFromAllParts;
			}
			set
			{
				// SetAttrribute gets the field by ref and its result is assigned back to that same
				// field; the attribute setters in this class follow this pattern.
				this._Attributes.CanChooseFromAllParts = SetAttrribute(ref this._Attributes.CanChooseFromAllParts, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool FreeShipping
		{
			// DBFreeShipping holds 0 for none, 1 for free shipping and 2 for free shipping that
			// also covers the whole order, so this flag is true for both 1 and 2.
			get { return DBFreeShipping > 0; }
			set
			{
				if (value)
				{
					// Switching on keeps an existing 2, so FreeShippingForOrder is not lowered: 0
					// becomes 1, while 2 stays 2. Switching off writes 0 and so clears
					// FreeShippingForOrder as well.
					if (DBFreeShipping != 2)
						DBFreeShipping = 1;
				}
				else
				{
					DBFreeShipping = 0;
				}
			}
		}

		[ExchangeAttrs(true)]
		public bool FreeShippingForOrder
		{
			// True only for 2. Setting true writes 2, which also makes FreeShipping true; setting
			// false lowers 2 to 1, so plain free shipping survives, and it leaves 0 or 1
			// unchanged.
			get { return DBFreeShipping > 1; }
			set
			{
				if (value)
				{
					DBFreeShipping = 2;
				}
				else
				{
					if (DBFreeShipping == 2)
						DBFreeShipping = 1;
				}
			}
		}

		[ExchangeAttrs(true)]
		public bool Forbidden
		{
			get
			{
				CheckAttributes("Forbidden") ;
				return this._Attributes.Forbidden;
			}
			set
			{
				CheckAttributes("Forbidden") ;
				// Acts only on a real change. The first change stores the loaded value, and
				// _IsForbiddenChanged is compared with that stored value. For example, loaded
				// false, then set true gives changed true; set false again gives changed false,
				// because _prevForbidden stays false.
				if (this._Attributes.Forbidden != value)
				{
					if (_prevForbidden == null)
						_prevForbidden = _Attributes.Forbidden;
					this._Attributes.Forbidden = SetAttrribute(ref this._Attributes.Forbidden, value);
					_IsForbiddenChanged = _prevForbidden.Value != value;
				}
			}
		}

		public bool PrevForbidden
		{
			get
			{
				// Returns the loaded value once a change has happened, and the current value if
				// the setter never changed it.
				return _prevForbidden == null ? Forbidden : _prevForbidden.Value;
			}
		}

		[ExchangeAttrs(true)]
		public bool XMLForbidden
		{
			get
			{
				CheckAttributes("XMLForbidden") ;
				return this._Attributes.XMLForbidden;
			}
			set
			{
				this._Attributes.XMLForbidden = SetAttrribute(ref this._Attributes.XMLForbidden, value);
			}
		}

		[ExchangeAttrs(true)]
		public int DBFreeShipping
		{
			get
			{
				CheckAttributes("DBFreeShipping") ;
				return this._Attributes.DBFreeShipping;
			}
			set
			{
				this._Attributes.DBFreeShipping = SetAttrribute(ref this._Attributes.DBFreeShipping, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool DiscountsDisabled
		{
			get
			{
				CheckAttributes("DiscountsDisabled") ;
				return this._Attributes.DiscountsDisabled;
			}
			set
			{
				this._Attributes.DiscountsDisabled = SetAttrribute(ref this._Attributes.DiscountsDisabled, value);
			}
		}

		[ExchangeAttrs(true)]
		public double Weight
		{
			get
			{
				CheckAttributes("Weight") ;
				return this._Attributes.Weight;
			}
			set
			{
				this._Attributes.Weight = SetAttrribute(ref this._Attributes.Weight, value);
			}
		}

		[ExchangeAttrs(true)]
		public double PackingWeight
		{
			get
			{
				CheckAttributes("PackingWeight") ;
				return this._Attributes.PackingWeight;
			}
			set
			{
				this._Attributes.PackingWeight = SetAttrribute(ref this._Attributes.PackingWeight, value);
			}
		}

		[ExchangeAttrs(true)]
		public double PointsGain
		{
			get
			{
				CheckAttributes("PointsGain");
				return _Attributes.PointsGain;
			}
			set
			{
				_Attributes.PointsGain = SetAttrribute(ref this._Attributes.PointsGain, value);
			}
		}

		[ExchangeAttrs(true)]
		public short CanBuyForPoints
		{
			get
			{
				CheckAttributes("CanBuyForPoints");
				return _Attributes.CanBuyForPoints;
			}
			set
			{
				_Attributes.CanBuyForPoints = SetAttrribute(ref this._Attributes.CanBuyForPoints, value);
			}
		}

		[ExchangeAttrs(true)]
		public double PriceInPoints
		{
			get
			{
				CheckAttributes("PriceInPoints");
				return _Attributes.PriceInPoints;
			}
			set
			{
				_Attributes.PriceInPoints = SetAttrribute(ref this._Attributes.PriceInPoints, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool Sign5
		{
			get
			{
				CheckAttributes("Sign5") ;
				return this._Attributes.Sign5;
			}
			set
			{
				this._Attributes.Sign5 = SetAttrribute(ref this._Attributes.Sign5, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool Sign4
		{
			get
			{
				CheckAttributes("Sign4") ;
				return this._Attributes.Sign4;
			}
			set
			{
				this._Attributes.Sign4 = SetAttrribute(ref this._Attributes.Sign4, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool Sign6
		{
			get
			{
				CheckAttributes("Sign6") ;
				return this._Attributes.Sign6;
			}
			set
			{
				this._Attributes.Sign6 = SetAttrribute(ref this._Attributes.Sign6, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool Sign7
		{
			get
			{
				CheckAttributes("Sign7") ;
				return this._Attributes.Sign7;
			}
			set
			{
				this._Attributes.Sign7 = SetAttrribute(ref this._Attributes.Sign7, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool Sign8
		{
			get
			{
				CheckAttributes("Sign8") ;
				return this._Attributes.Sign8;
			}
			set
			{
				this._Attributes.Sign8 = SetAttrribute(ref this._Attributes.Sign8, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool Sign9
		{
			get
			{
				CheckAttributes("Sign9") ;
				return this._Attributes.Sign9;
			}
			set
			{
				this._Attributes.Sign9 = SetAttrribute(ref this._Attributes.Sign9, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool Sign10
		{
			get
			{
				CheckAttributes("Sign10") ;
				return this._Attributes.Sign10;
			}
			set
			{
				this._Attributes.Sign10 = SetAttrribute(ref this._Attributes.Sign10, value);
			}
		}

		public void DeleteFromDepartment(Level level)
		{
			// Walks the list backwards so that Remove(i) shifts only entries already visited.
			for (int i = this.Inlevels.Count - 1; i >= 0; i--)
			{
				Level lvl = this.Inlevels[i].Level;
				if (level.Compare(this.Inlevels[i].Level))
				{
					this.Inlevels.Remove(i);
				}
				else
				{
					// An entry is also removed when its level's Department matches, so deleting a
					// department takes out the product's placements in the levels under it as
					// well.
					if (lvl.Department != null)
					{
						if (level.Compare(lvl.Department))
						{
							this.Inlevels.Remove(i);
						}
					}
				}
			}
		}

		[ExchangeAttrs(true)]
		public string MeasurementUnit
		{
			get
			{
				CheckAttributes("MeasurementUnit") ;
				return this._Attributes.MeasurementUnit;
			}
			set
			{
				this._Attributes.MeasurementUnit = this.SetAttrribute(ref this._Attributes.MeasurementUnit, value);
			}
		}

		[ExchangeAttrs(true)]
		public double AmountUnit
		{
			get
			{
				CheckAttributes("UnitAmount");
				return this._Attributes.UnitAmount;
			}
			set
			{
				this._Attributes.UnitAmount = this.SetAttrribute(ref this._Attributes.UnitAmount, value);
			}
		}

		[ExchangeAttrs(true)]
		public double PieceAmount
		{
			get
			{
				CheckAttributes("PieceAmount");
				return this._Attributes.PieceAmount;
			}
			set
			{
				this._Attributes.PieceAmount = this.SetAttrribute(ref this._Attributes.PieceAmount, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool SupportPartialPacking
		{
			get
			{
				CheckAttributes("SupportPartialPacking");
				return _Attributes.SupportPartialPacking;
			}
			set
			{
				this._Attributes.SupportPartialPacking = SetAttrribute(ref this._Attributes.SupportPartialPacking, value);
			}
		}

		[ExchangeAttrs(true)]
		public string Thumbnail
		{
			get
			{
				CheckAttributes("Thumbnail");

				return this._Attributes.Thumbnail;
			}
			set
			{
				CheckAttributes() ;
				// ToLower throws if the stored thumbnail is null; the old value is kept
				// lower-cased and compared with the lower-cased new value.
				string prevValue = this._Attributes.Thumbnail.ToLower();
				this._Attributes.Thumbnail = SetAttrribute(ref this._Attributes.Thumbnail, value);
				// Clearing the thumbnail path also clears IDThumbnail, which through its setter
				// stores the old id in PrevIDThumbnail.
				if (string.IsNullOrEmpty(_Attributes.Thumbnail))
					IDThumbnail = string.Empty;

				// PrevThumbnail is kept only for a non-empty old value that differs ignoring case,
				// and it is stored lower-cased. For example, "A.JPG" to "a.jpg" records nothing,
				// while "a.jpg" to "b.jpg" records "a.jpg".
				if (!string.IsNullOrEmpty(prevValue))
				{
					if (prevValue != value?.ToLower())
						this.PrevThumbnail = prevValue;
				}
			}
		}

		public string PrevThumbnail { get; set; }

		[ExchangeAttrs(true)]
		public string Picture
		{
			get
			{
				CheckAttributes("Picture");
				return this._Attributes.Picture;
			}
			set
			{
				CheckAttributes();
				// The same scheme as Thumbnail: the old value is lower-cased, an empty new value
				// clears IDPicture, and PrevPicture is set only when the old value was non-empty
				// and differs ignoring case.
				string prevValue = this._Attributes.Picture.ToLower();
				this._Attributes.Picture = SetAttrribute(ref this._Attributes.Picture, value);
				if (string.IsNullOrEmpty(_Attributes.Picture))
					IDPicture = string.Empty;
				if (prevValue != value?.ToLower() && !string.IsNullOrEmpty(prevValue))
				{
					this.PrevPicture = prevValue;
				}
			}
		}
		public string PrevPicture { get; set; }

		public string IDThumbnail
		{
			get
			{
				CheckAttributes("IDThumbnail");
				return this._Attributes.IDThumbnail;
			}
			set
			{
				CheckAttributes("IDThumbnail");

				// The old id is captured before SetAttrribute. PrevIDThumbnail is set only if that
				// old id was non-empty and differs exactly, case included, from the stored result.
				string tmp = this._Attributes.IDThumbnail;

				this._Attributes.IDThumbnail = SetAttrribute(ref this._Attributes.IDThumbnail, value);
				if (!string.IsNullOrEmpty(tmp))
					if (tmp != this._Attributes.IDThumbnail)
						PrevIDThumbnail = tmp;

			}
		}

		private string PrevIDThumbnail { get; set;}
		private string PrevIDPicture { get; set; }

		public string IDPicture
		{
			get
			{
				CheckAttributes("IDPicture");
				return this._Attributes.IDPicture;
			}
			set
			{
				CheckAttributes("IDPicture");

				// The same rule as IDThumbnail, applied to the picture id and PrevIDPicture.
				string tmp = this._Attributes.IDPicture;


				this._Attributes.IDPicture = SetAttrribute(ref this._Attributes.IDPicture, value);
				if (!string.IsNullOrEmpty(tmp))
					if (tmp != this._Attributes.IDPicture) 
						PrevIDPicture = tmp;

			}
		}

		[ExchangeAttrs(true)]
        public DateTime AddedOn
		{
			get
			{
				CheckAttributes("AddedOn");
				return this._Attributes.AddedOn;
			}
			set
			{
				this._Attributes.AddedOn = SetAttrribute(ref this._Attributes.AddedOn, value);
			}
		}

		[ExchangeAttrs(true)]
		public double AmountInStore
		{
			get
			{
				CheckAttributes("AmountInStore");
				return this._Attributes.AmountInStore;
			}
			set
			{
				// The loaded amount is captured on the first assignment, except for an object in
				// the INSERTED save state; there _prevAmountInStore stays null, the change branch
				// below is skipped, and the log shows "NULL".
				if (_prevAmountInStore == null && _SaveState != EnumSaveState.INSERTED)
					_prevAmountInStore = AmountInStore;

				this._Attributes.AmountInStore = SetAttrribute(ref this._Attributes.AmountInStore, value);
				var PrevValInt64 = "NULL";
				// "R" is the round-trip format, so the log shows the exact double that was
				// compared.
				if (_prevAmountInStore.HasValue)
					PrevValInt64 = _prevAmountInStore.Value.ToString("R");
				_BusinessCore.WriteMessage($"IDProduct{this.IDProduct}: assigning AmountInStore={value.ToString("R")}, PrevAmountInStore={PrevValInt64}, ServerMode={_BusinessCore.ServerMode}, AmountInStoreValidOn={AmountInStoreValidOn.ToString("o")}",
					(int)LogMessageFlags.AmountInStoreCalculation,
					LogRequestType.ReservedAmountCalculation);


				// Taken only when a captured previous amount differs from the stored one.
				// Assigning AmountInStoreValidOn here goes through its setter, which logs again
				// and may itself request a reservation recalculation.
				if (_prevAmountInStore.HasValue && (_prevAmountInStore.Value != _Attributes.AmountInStore))
				{
					if (_BusinessCore.ForExchange && _BusinessCore.ServerMode)
					{
						// On the server during exchange, reservations are recalculated only if the
						// validity stamp has moved later than the value captured before its first
						// change.
						if (_prevAmountInStoreValidOn != null && AmountInStoreValidOn > _prevAmountInStoreValidOn.Value)
						{
							SetRecalculateReservationsNeeded();
						}
					}
					else if (!_BusinessCore.ServerMode
						&& !_BusinessCore.ImportFromServer)
					{ //u klienta pokud je pritomen v importu ze serveru, se snazime nenastavit
						// The client stamps the last orders download time if it lies within the
						// past 30 days, otherwise now minus 5 minutes. For example, a download 3
						// days ago gives that time, and one 40 days ago gives now minus 5 minutes.
						if (_BusinessCore.DateLastOrdersDownloaded > DateTime.Now.AddDays(-30))
							AmountInStoreValidOn = _BusinessCore.DateLastOrdersDownloaded;
						else
							AmountInStoreValidOn = DateTime.Now.AddMinutes(-5); //je tu, aby check ve funkci GetAmountOnStore bez problemu vratil zde nastavenou hodnotu, takze je treba cas od casu natvrdo aktualizovat, jinak bych to pry stejne automaticky resetoval serverem pri kontrole
					}
				}
				else
				{
					// Unchanged amounts, and first assignments on inserted objects, are stamped
					// the same way, but only during exchange on a client that is not importing
					// from the server.
					if (_BusinessCore.ForExchange && !_BusinessCore.ServerMode && !_BusinessCore.ImportFromServer)
					{
						if (_BusinessCore.DateLastOrdersDownloaded > DateTime.Now.AddDays(-30))
							AmountInStoreValidOn = _BusinessCore.DateLastOrdersDownloaded;
						else
							AmountInStoreValidOn = DateTime.Now.AddMinutes(-5); //je tu, aby check ve funkci GetAmountOnStore bez problemu vratil zde nastavenou hodnotu, takze je treba cas od casu natvrdo aktualizovat, jinak bych to pry stejne automaticky resetoval serverem pri kontrole
					}
				}
			}
		}

		[ExchangeAttrs(true)]
		public DateTime AmountInStoreValidOn
		{
			get
			{
				CheckAttributes("AmountInStoreValidOn") ;
				return this._Attributes.AmountInStoreValidOn;
			}
			set
			{
				// Captures the stamp held before the first assignment, so .Value in the log and in
				// the check below is always set.
				if (_prevAmountInStoreValidOn == null)
					_prevAmountInStoreValidOn = AmountInStoreValidOn;

				this._Attributes.AmountInStoreValidOn = SetAttrribute(ref this._Attributes.AmountInStoreValidOn, value);

				// "o" is the ISO 8601 round-trip format, so the logged time keeps its full
				// precision and kind.
				_BusinessCore.WriteMessage($"IDProduct: {IDProduct}: assigning AmountInStoreValidOn={value.ToString("o")}, PrevAmountInStoreValidOn={_prevAmountInStoreValidOn.Value.ToString("o")}, ServerMode={_BusinessCore.ServerMode}, AmountInStore={AmountInStore}",
					(int)LogMessageFlags.AmountInStoreCalculation,
					LogRequestType.ReservedAmountCalculation);

				if (_BusinessCore.CheckAmountInStoreValidOnEnabled)
				{
					// Needs the check to be enabled, a stamp that differs from the captured one
					// and is above DateTime.MinValue, server exchange mode and a tracked amount
					// (not int.MinValue); only then is a recalculation requested.
					if (value != _prevAmountInStoreValidOn.Value
						&& value > DateTime.MinValue
						 )
					{
						if (_BusinessCore.ForExchange && _BusinessCore.ServerMode)
						{
							if (AmountInStore != int.MinValue)
							{
								SetRecalculateReservationsNeeded();
							}
						}
					}
				}
			}
		}

		[ExchangeAttrs(false)]
		public double ReservedAmount
		{
			get
			{
				CheckAttributes("ReservedAmount") ;
				return this._Attributes.ReservedAmount;
			}
			set
			{
				this._Attributes.ReservedAmount = SetAttrribute(ref this._Attributes.ReservedAmount, value);
			}
		}

		[ExchangeAttrs(false)]
		public DateTime ReservedFixedOn
		{
			get
			{
				CheckAttributes("ReservedFixedOn") ;
				return this._Attributes.ReservedFixedOn;
			}
			set
			{
				this._Attributes.ReservedFixedOn = SetAttrribute(ref this._Attributes.ReservedFixedOn, value);
			}
		}


		[ExchangeAttrs(false)]
		public double ProcessingOrdersAmount
		{
			get
			{
				CheckAttributes("ProcessingOrdersAmount") ;
				return this._Attributes.ProcessingOrdersAmount;
			}
			set
			{
				this._Attributes.ProcessingOrdersAmount = SetAttrribute(ref this._Attributes.ProcessingOrdersAmount, value);
			}
		}

		[ExchangeAttrs(true)]
		public DateTime NextSupply
		{
			get
			{
				CheckAttributes("NextSupply");
				return this._Attributes.NextSupply;
			}
			set
			{
				this._Attributes.NextSupply = SetAttrribute(ref this._Attributes.NextSupply, value);
			}
		}

		[ExchangeAttrs(true)]
		public DateTime LastStoreUpdate
		{
			get
			{
				// Returns the DBEngine.DATETIME_NULL_VALUE constant, and the setter discards
				// whatever is assigned.
				return DBEngine.DATETIME_NULL_VALUE;
			}
			set {  }
		}

		public double NewStoreAmount
		{
			get
			{
				// Both branches return the current AmountInStore. The setter only holds the value
				// as pending, for SetAmmontStock to apply.
				if (_BusinessCore.ServerMode)
					return AmountInStore;
				else
					return AmountInStore;
			}
			set
			{
				_NewStoreAmount = value;
				_NewStoreAmountSet = true;
			}
		}

		public DateTime NewStoreDatum
		{
			get
			{
				if (_BusinessCore.ServerMode) return _NewStoreDatum; else return _NewStoreDatum;
			}
			set
			{
				_NewStoreDatum = value;
				_NewStoreDatumSet = true;
			}
		}

		private void SetAmmontStock()
		{
			// Applies the pending amount only after both NewStoreAmount and NewStoreDatum have
			// been assigned. It applies it when LastStoreUpdate equals DateTime.MinValue, or when
			// the pending date is later than LastStoreUpdate; writing AmountInStore runs that
			// setter's logging and stamping.
			if (_NewStoreDatumSet && _NewStoreAmountSet)
			{
				if (LastStoreUpdate == DateTime.MinValue)
				{
					AmountInStore = _NewStoreAmount;
					LastStoreUpdate = _NewStoreDatum;
				}
				else
				{
					if (_NewStoreDatum > LastStoreUpdate)
					{
						AmountInStore = _NewStoreAmount;
						LastStoreUpdate = _NewStoreDatum;
					}
				}
			}
		}

		[ExchangeAttrs(true)]
		public bool InclusionInAutoOffers
		{
			get
			{
				CheckAttributes("InclusionInAutoOffers");
				return _Attributes.InclusionInAutoOffers;
			}
			set
			{
				this._Attributes.InclusionInAutoOffers = SetAttrribute(ref this._Attributes.InclusionInAutoOffers, value);
			}
		}

		[ExchangeAttrs(true)]
		public double DailySaleSimulationAmount
		{
			get
			{
				CheckAttributes("DailySaleSimulationAmount");
				return _Attributes.DailySaleSimulationAmount;
			}
			set
			{
				this._Attributes.DailySaleSimulationAmount = SetAttrribute(ref this._Attributes.DailySaleSimulationAmount, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool OnlySellWholePackages
		{
			get
			{
				CheckAttributes("OnlySellWholePackages");
				return _Attributes.OnlySellWholePackages;
			}
			set
			{
				this._Attributes.OnlySellWholePackages = SetAttrribute(ref this._Attributes.OnlySellWholePackages, value);
			}
		}
		[ExchangeAttrs(true)]
		public bool Action
		{
			get
			{
				CheckAttributes("Action") ;
				return this._Attributes.Action;
			}
			set
			{
				this._Attributes.Action = SetAttrribute(ref this._Attributes.Action, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool Hidden
		{
			get
			{
				CheckAttributes("Hidden") ;
				return this._Attributes.Hidden;
			}
			set
			{
				CheckAttributes("Hidden") ;
				// The same pattern as Forbidden: only real changes count, the loaded value is
				// captured once, and _IsHiddenChanged compares with it, so toggling back and forth
				// ends as unchanged.
				if (this._Attributes.Hidden != value)
				{
					if (_prevHidden == null)
					{
						_prevHidden = _Attributes.Hidden;
					}
					_Attributes.Hidden = SetAttrribute(ref _Attributes.Hidden, value);
					_IsHiddenChanged = _prevHidden.Value != value;
				}
			}
		}

		public bool PrevHidden
		{
			get
			{
				return _prevHidden == null ? Hidden : _prevHidden.Value;
			}
		}

		public bool AGHidden
		{
			get
			{
				CheckAttributes("AGHidden") ;
				return this._Attributes.AGHidden;
			}
		}
		[ExchangeAttrs(true)]
		public bool New
		{
			get
			{
				CheckAttributes("New") ;
				return this._Attributes.New;
			}
			set
			{
				this._Attributes.New = SetAttrribute(ref this._Attributes.New, value);
			}
		}
		[ExchangeAttrs(true)]
		public bool NotInStore
		{
			get
			{
				CheckAttributes("NotInStore") ;
				return this._Attributes.NotInStore;
			}
			set
			{
				this._Attributes.NotInStore = SetAttrribute(ref this._Attributes.NotInStore, value);
			}
		}
		/// <summary>
		/// The inverse view of NotInStore; writing it stores the negated value through the
		/// NotInStore setter.
		/// </summary>
		public bool OnStore
		{
			get
			{
				return !NotInStore;
			}
			set
			{
				NotInStore = !value;
			}
		}
		[ExchangeAttrs(true)]
		public bool Preparing
		{
			get
			{
				CheckAttributes("Preparing") ;
				return this._Attributes.Preparing;
			}
			set
			{
				this._Attributes.Preparing = SetAttrribute(ref this._Attributes.Preparing, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool PriceHidden
		{
			get
			{
				CheckAttributes("PriceHidden") ;
				return this._Attributes.PriceHidden;
			}
			set
			{
				this._Attributes.PriceHidden = SetAttrribute(ref this._Attributes.PriceHidden, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool Sale
		{
			get
			{
				CheckAttributes("Sale") ;
				return this._Attributes.Sale;
			}
			set
			{
				this._Attributes.Sale = SetAttrribute(ref this._Attributes.Sale, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool SaleForbidden
		{
			get
			{
				CheckAttributes("SaleForbidden") ;
				return this._Attributes.SaleForbidden;
			}
			set
			{
				this._Attributes.SaleForbidden = SetAttrribute(ref this._Attributes.SaleForbidden, value);
			}
		}

		public bool InheritedSaleForbidden
		{
			get
			{
				// Starts from the product's own SaleForbidden; if that is false, the first level
				// in ProductLevels with SaleForbidden set makes the result true. For example, a
				// product with no flag placed in one forbidden level reads true.
				if (_InheritedSaleForbidden == null)
				{
					_InheritedSaleForbidden = SaleForbidden;
					if (_InheritedSaleForbidden == false)
					{
						foreach (Level lvl in ProductLevels)
						{
							if (lvl.SaleForbidden)
							{
								_InheritedSaleForbidden = lvl.SaleForbidden;
								break;
							}
						}
					}
				}
				return (bool)_InheritedSaleForbidden;
			}
		}

		[ExchangeAttrs(true)]
		public bool Tip
		{
			get
			{
				CheckAttributes("Tip") ;
				return this._Attributes.Tip;
			}
			set
			{
				this._Attributes.Tip = SetAttrribute(ref this._Attributes.Tip, value);
			}
		}
		[ExchangeAttrs(true)]
		public bool Sign1
		{
			get
			{
				CheckAttributes("Sign1") ;
				return this._Attributes.Sign1;
			}
			set
			{
				this._Attributes.Sign1 = SetAttrribute(ref this._Attributes.Sign1, value);
			}
		}
		[ExchangeAttrs(true)]
		public bool Sign2
		{
			get
			{
				CheckAttributes("Sign2") ;
				return this._Attributes.Sign2;
			}
			set
			{
				this._Attributes.Sign2 = SetAttrribute(ref this._Attributes.Sign2, value);
			}
		}
		[ExchangeAttrs(true)]
		public bool Sign3
		{
			get
			{
				CheckAttributes("Sign3") ;
				return this._Attributes.Sign3;
			}
			set
			{
				this._Attributes.Sign3 = SetAttrribute(ref this._Attributes.Sign3, value);
			}
		}

		[ExchangeAttrs(true)]
		public string EAN
		{
			get
			{
				CheckAttributes("EAN") ;
				return this._Attributes.EAN;
			}
			set
			{
				this._Attributes.EAN = SetAttrribute(ref this._Attributes.EAN, value);
			}
		}

		[ExchangeAttrs(true)]
		public string ProductNo
		{
			get
			{
				CheckAttributes("ProductNo") ;
				return this._Attributes.ProductNo;
			}
			set
			{
				this._Attributes.ProductNo = SetAttrribute(ref this._Attributes.ProductNo, value);
			}
		}

		public int IDProductBase
		{
			get
			{
				CheckAttributes("IDProductBase") ;
				return this._Attributes.IDProductBase;
			}
		}

		public int IDStoreroom
		{
			get
			{
				CheckAttributes("IDStoreroom") ;
				return this._Attributes.IDStoreroom;
			}
		}

		public int IDSupplier
		{
			get
			{
				CheckAttributes("IDSupplier") ;
				return this._Attributes.IDSupplier;
			}
		}

		public int IDManufacturer
		{
			get
			{
				CheckAttributes("IDManufacturer") ;
				return this._Attributes.IDManufacturer;
			}
		}

		public int IDVATRate
		{
			get
			{
				CheckAttributes("IDVATRate") ;
				return this._Attributes.IDVATRate;
			}
			// Private, so code outside the class cannot assign the VAT rate id directly.
			private set
			{
				this._Attributes.IDVATRate = SetAttrribute(ref this._Attributes.IDVATRate, value);
			}
		}

		public int IDEndPriceList
		{
			get
			{
				CheckAttributes("IDEndPriceList") ;
				return this._Attributes.IDEndPriceList;
			}
		}

		public int IDRecommendedPriceList
		{
			get
			{
				CheckAttributes("IDRecommendedPriceList") ;
				return this._Attributes.IDRecommendedPriceList;
			}
		}

		public int IDBuyingPriceList
		{
			get
			{
				CheckAttributes("IDBuyingPriceList") ;
				return this._Attributes.IDBuyingPriceList;
			}
		}

		public int IDCurrency
		{
			get
			{
				CheckAttributes("IDCurrency") ;
				return this._Attributes.IDCurrency;
			}
		}

		public int AGIDTemplateProduct
		{
			get
			{
				CheckAttributes("AGIDTemplateProduct") ;
				return this._Attributes.AGIDTemplateProduct;
			}
			set
			{
				this._Attributes.AGIDTemplateProduct = SetAttrribute(ref this._Attributes.AGIDTemplateProduct, value);
			}
		}

		[ExchangeAttrs(true)]
		public string CatalogueNumber
		{
			get
			{
				// From here on, many properties forward to ProductBase, so their values are read
				// from and written to that object rather than _Attributes.
				return this.ProductBase.CatalogueNumber;
			}
			set
			{
				this.ProductBase.CatalogueNumber = value;
			}
		}

		[ExchangeAttrs(true)]
		public short Type
		{
			get
			{
				return this.ProductBase.Type;
			}
			set
			{
				this.ProductBase.Type = value;
			}
		}

		[ExchangeAttrs(true)]
		public short Kind
		{
			get
			{
				return this.ProductBase.Kind;
			}
			set
			{
				this.ProductBase.Kind = value;
			}
		}

		[ExchangeAttrs(true)]
		public double Guarantee
		{
			get
			{
				return this.ProductBase.Guarantee;
			}
			set
			{
				this.ProductBase.Guarantee = value;
			}
		}

		[ExchangeAttrs(true)]
		public double DeliveryTime
		{
			get
			{
				return this.ProductBase.DeliveryTime;
			}
			set
			{
				this.ProductBase.DeliveryTime = value;
			}
		}

		public string DeliveryTimeInHours
		{
			get
			{
				// Converts days to hours, and returns an empty string for the int.MinValue marker.
				// For example, 1.5 days gives "36" and 2 gives "48", formatted with the current
				// culture.
				if (this.ProductBase.DeliveryTime != int.MinValue)
				{
					return (this.ProductBase.DeliveryTime * 24).ToString();
				}
				else return string.Empty;
			}
		}


		[ExchangeAttrs(true)]
		public double PiecesInPackage
		{
			get
			{
				return this.ProductBase.PiecesInPackage;
			}
			set
			{
				this.ProductBase.PiecesInPackage = value;
			}
		}

		[ExchangeAttrs(true)]
		public bool AlwaysSeparatePack
		{
			get
			{
				return this.ProductBase.AlwaysSeparatePack;
			}
			set
			{
				this.ProductBase.AlwaysSeparatePack = value;
			}
		}

		[ExchangeAttrs(true)]
		public DateTime Date1
		{
			get
			{
				return this.ProductBase.Date1;
			}
			set
			{
				this.ProductBase.Date1 = value;
			}
		}

		[ExchangeAttrs(true)]
		public DateTime Date2
		{
			get
			{
				return this.ProductBase.Date2;
			}
			set
			{
				this.ProductBase.Date2 = value;
			}
		}

		[ExchangeAttrs(true)]
		public DateTime Date3
		{
			get
			{
				return this.ProductBase.Date3;
			}
			set
			{
				this.ProductBase.Date3 = value;
			}
		}

		[ExchangeAttrs(true)]
		public double Number1
		{
			get
			{
				return this.ProductBase.Number1;
			}
			set
			{
				this.ProductBase.Number1 = value;
			}
		}

		[ExchangeAttrs(true)]
		public double Number2
		{
			get
			{
				return this.ProductBase.Number2;
			}
			set
			{
				this.ProductBase.Number2 = value;
			}
		}

		[ExchangeAttrs(true)]
		public double Number3
		{
			get
			{
				return this.ProductBase.Number3;
			}
			set
			{
				this.ProductBase.Number3 = value;
			}
		}

		[ExchangeAttrs(true)]
		public double Number4
		{
			get
			{
				return this.ProductBase.Number4;
			}
			set
			{
				this.ProductBase.Number4 = value;
			}
		}

		[ExchangeAttrs(true)]
		public double Number5
		{
			get
			{
				return this.ProductBase.Number5;
			}
			set
			{
				this.ProductBase.Number5 = value;
			}
		}

		[ExchangeAttrs(true)]
		public bool AllInOnePack
		{
			get
			{
				return this.ProductBase.AllInOnePack;
			}
			set
			{
				this.ProductBase.AllInOnePack = value;
			}
		}

		[ExchangeAttrs(true, "ProductBase", "ProductBase")]
		public ProductBaseLangAttrsCollection ProductLangAttrs
		{
			get
			{
				// Exposes the ProductBase's own language attribute collection rather than a
				// collection held by this product.
				return this.ProductBase.ProductBaseLangAttrs;
			}
		}

		[ExchangeAttrs(true, "Product")]
		public Supplier Supplier
		{
			get
			{
				// GetPropertyValue receives the cached Supplier and IDSupplier, and its result
				// replaces the cache, so the next read can use it.
				return this._Supplier = this.GetPropertyValue("Supplier", this._Supplier, this.IDSupplier);
			}
			set
			{
				var SpecialProductImport = _BusinessCore.SpecialProductImport;
				// While a special import with a fixed supplier and WriteSupplier is active, any
				// other supplier, null included, is silently ignored. For example, with import
				// supplier 7, assigning supplier 9 changes nothing, while assigning supplier 7
				// goes through.
				if (SpecialProductImport != null
					&& SpecialProductImport.Supplier != null
					&& SpecialProductImport.WriteSupplier
					&& (value == null || value.IDSupplier != SpecialProductImport.Supplier.IDSupplier))
					return;

				// SetProperty updates the cache and the IDSupplier attribute together; a null
				// supplier writes int.MinValue as its id.
				this._Supplier = this.SetProperty(this._Supplier, value, ref this._Attributes.IDSupplier, value != null ? value.IDSupplier : int.MinValue);
			}
		}
	}
}
