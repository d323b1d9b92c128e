/*
 * Record of a product as it was ordered: name, catalogue number, pieces, prices and VAT rate
 * value, plus a collection of decided product properties. Getters check the attribute by name
 * before reading, and setters go through SetAttrribute. Totals multiply the piece price by the
 * pieces on every read. Unlike OrderedProduct, it overrides only the Attributes accessor and holds
 * no links to other objects.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Keys and numbers start at int.MinValue, which marks "not yet set". The name and catalogue
	/// number start empty.
	/// </summary>
	[Serializable]
	public class OrderedProductBaseAttributes : BaseAttributes
	{
		public int IDOrderedProductBase = int.MinValue;
		public string ProductNameForMerch = string.Empty;
		public string CatalogueNumber = string.Empty;
		public double Pieces = int.MinValue;
		public double PiecePrice = int.MinValue;
		public double PiecePriceWithVAT = int.MinValue;
		public double VATRateValue = int.MinValue;

		/// <summary>
		/// IDOrderedProductBase serves as the primary key for both reading and setting.
		/// </summary>
		public override int GetPrimaryKey()
		{
			return IDOrderedProductBase;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDOrderedProductBase = Value;
		}
	}

	/// <summary>
	/// What an ordered product and an ordered component share: the product as ordered (name,
	/// catalogue number, pieces, prices) and the properties the customer decided.
	/// </summary>
	public class OrderedProductBase : BaseBusinessObject
	{
		private OrderedProductBaseAttributes _Attributes = new OrderedProductBaseAttributes();
		private DecidedProductPropertyCollection _DecidedProductProperties;

		public int IDOrderedProductBase
		{
			// The key is read straight from the record, without CheckAttributes.
			get { return _Attributes.IDOrderedProductBase; }
		}

		public string ProductNameForMerch
		{
			get
			{
				CheckAttributes("ProductNameForMerch");
				return _Attributes.ProductNameForMerch;
			}
			set { _Attributes.ProductNameForMerch = SetAttrribute(ref _Attributes.ProductNameForMerch, value); }
		}

		public string CatalogueNumber
		{
			get
			{
				CheckAttributes("CatalogueNumber");
				return _Attributes.CatalogueNumber;
			}
			set { _Attributes.CatalogueNumber = SetAttrribute(ref _Attributes.CatalogueNumber, value); }
		}

		public double Pieces
		{
			get
			{
				CheckAttributes("Pieces");
				return _Attributes.Pieces;
			}
			set { _Attributes.Pieces = SetAttrribute(ref _Attributes.Pieces, value); }
		}

		public double PiecePrice
		{
			get
			{
				CheckAttributes("PiecePrice");
				return _Attributes.PiecePrice;
			}
			set { _Attributes.PiecePrice = SetAttrribute(ref _Attributes.PiecePrice, value); }
		}

		public double PiecePriceWithVAT
		{
			get
			{
				CheckAttributes("PiecePriceWithVAT");
				return _Attributes.PiecePriceWithVAT;
			}
			set { _Attributes.PiecePriceWithVAT = SetAttrribute(ref _Attributes.PiecePriceWithVAT, value); }
		}

		public double VATRateValue
		{
			get
			{
				CheckAttributes("VATRateValue");
				return _Attributes.VATRateValue;
			}
			set { _Attributes.VATRateValue = SetAttrribute(ref _Attributes.VATRateValue, value); }
		}

		public double AllPiecesPrice
		{
			// Example: 2 pieces at 9.9 give 19.8. Neither total is stored.
			get { return PiecePrice * Pieces; }
		}

		public double AllPiecesPriceWithVAT
		{
			get { return PiecePriceWithVAT * Pieces; }
		}

		public DecidedProductPropertyCollection DecidedProductProperties
		{
			get
			{
				// Created once on first read, with this record as owner, then reused.
				if (_DecidedProductProperties == null)
					_DecidedProductProperties = new DecidedProductPropertyCollection(_BusinessCore, "DecidedProductProperties", this);
				return _DecidedProductProperties;
			}
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		#region Constructors
		/// <summary>
		/// New record. The next two constructors take a primary key, or ObjectData with a property
		/// name, and hand them to the base.
		/// </summary>
		public OrderedProductBase(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		public OrderedProductBase(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public OrderedProductBase(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		#endregion
	}
}
