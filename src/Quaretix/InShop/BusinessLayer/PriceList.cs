/*
 * Price list business object declared across several partial blocks of one class. Field values
 * live in a PriceListAttributes instance: Type and IDSupplier call CheckAttributes with their name
 * before returning a field, and setters go through SetAttrribute. Description is kept as the
 * underlying ISObject's TextID rather than in the attributes. The supplier is resolved from
 * IDSupplier, and the price collection is built on first access. Reads and saves go through the
 * core's Catalogue.Prices.PriceList module.
 */
namespace Quaretix.InShop.BusinessLayer
{
	using System;
    using Quaretix.InShop.MicroCore;
    using Catalogue = Quaretix.InShop.MicroCore.Catalogue;
    using Products = Quaretix.InShop.MicroCore.Catalogue.Products;
    using Prices = Quaretix.InShop.MicroCore.Catalogue.Prices;
    using Bases = Quaretix.InShop.MicroCore.Bases;
    using Users = Quaretix.InShop.MicroCore.Users;
    using Exceptions = Quaretix.InShop.Misc.Exceptions;

	public partial class PriceList : Quaretix.InShop.BusinessLayer.ISObjectBase
	{
		public enum EnumPriceListType
		{
            /// <summary>Buyin pricelist - no discount is calculated before price given by this type of pricelist is presented.</summary>
			BUYINGPRICELIST				= 0,

            /// <summary>Reccomended pricelist - no discount is calculated before price given by this type of pricelist is presented.</summary>
			RECOMMENDEDPRICELIST		= 1,

            /// <summary>Use end pricelist. Discount is calculated on top of this price.</summary>
			ENDRICELIST					= 2,

			UNASSIGNED					= 3,
			DEFAULTBUYINGPRICELIST		= 4,
            DEFAULTRECOMMENDEDPRICELIST = 5,
            DEFAULTENDPRICELIST			= 6
		}

		private Quaretix.InShop.MicroCore.Catalogue.Prices.PriceListAttributes _Attributes = new Quaretix.InShop.MicroCore.Catalogue.Prices.PriceListAttributes();
		/// <summary>
		/// Unlike Type and IDSupplier, this getter returns the field without calling
		/// CheckAttributes first.
		/// </summary>
		public int IDPriceList
		{
			get { return _Attributes.IDPriceList;}
		}

		[ExchangeAttrs(true)]
		public string Description
		{
			get	{ return ISObject.TextID; }
			set	{ ISObject.TextID = value; }
		}
		[ExchangeAttrs(true)]
		public short Type
		{
			get	{
				CheckAttributes("Type");
				return _Attributes.Type;
			}
			set	{
				_Attributes.Type = SetAttrribute (ref _Attributes.Type, value);
			}
		}
	}

	public partial class PriceList : Quaretix.InShop.BusinessLayer.ISObjectBase
	{
		public int IDSupplier
		{
			get	{ CheckAttributes("IDSupplier"); return _Attributes.IDSupplier;}
		}
		private Supplier _Supplier;
		[ExchangeAttrs(true)]
		public Supplier Supplier
		{
			// GetPropertyValue receives the cached supplier and the current IDSupplier, and its
			// result is stored back into the cache field.
			get	{	return _Supplier = GetPropertyValue("Supplier", _Supplier, IDSupplier);	}
			// Setting null writes int.MinValue into IDSupplier; otherwise the supplier's own
			// IDSupplier is written.
			set	{	_Supplier = SetProperty( _Supplier, value, ref _Attributes.IDSupplier, value != null ? value.IDSupplier : int.MinValue );	}
		}

		private PriceCollection _Prices;
		public PriceCollection	Prices 
		{
			get	{
				// Built once with the property name "PricesForPriceList" and this list as owner,
				// then reused.
				if( _Prices == null) _Prices = new PriceCollectionForPriceList(_BusinessCore, "PricesForPriceList", this );
				return _Prices;
			}
		}

	}

    public partial class PriceList : Quaretix.InShop.BusinessLayer.ISObjectBase
	{
		public PriceList()
		{
			
		}
	}

	public partial class PriceList : Quaretix.InShop.BusinessLayer.ISObjectBase
	{
		public PriceList( BusinessCore inBusinessCore, int PrimaryKey ) : base (inBusinessCore, PrimaryKey){}
		/// <summary>
		/// Tags the object as PRICELIST and passes the external ID, nest and missing-item flag on
		/// to the base lookup.
		/// </summary>
		public PriceList( BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing ) : base ((int)ISObjectTypeEnum.PRICELIST, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) {}
		public PriceList(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) {}
        public PriceList(BusinessCore core, ObjectAttributes attrs) : base(core, attrs) { }
		public PriceList( BusinessCore inBusinessCore) : base ( (int)ISObjectTypeEnum.PRICELIST, inBusinessCore){}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}
		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
		}

		protected override void SaveAttrs( bool CheckVersion )
		{	
			base.SaveAttrs( CheckVersion );
		}

		/// <summary>
		/// Static, so the label computed by the first instance is shared by every PriceList. An
		/// empty base result is not cached and is recomputed on each call.
		/// </summary>
		static string _primaryKeyLabelLower;
		protected override string GetPrimaryKeyLabelLower()
		{
			if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
			// else >> 
			_primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
			return _primaryKeyLabelLower;
		}
	}
}
