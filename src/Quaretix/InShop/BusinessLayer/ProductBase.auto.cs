/*
 * Field-backed properties of a product base, each reading and writing a member of
 * ProductBaseAttributes. Every getter except IDProductBase calls CheckAttributes with its own
 * property name before returning the field. Each setter passes the field by reference to
 * SetAttrribute and stores what it returns. CatalogueNumber also calls CheckAttributes in its
 * setter, ignores equal values and raises a change flag. The other part of the class clears that
 * flag after saving or refreshing.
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

    public partial class ProductBase : Quaretix.InShop.BusinessLayer.BaseBusinessObject
	{
		private Quaretix.InShop.MicroCore.Catalogue.Products.ProductBaseAttributes _Attributes = new Quaretix.InShop.MicroCore.Catalogue.Products.ProductBaseAttributes();
		/// <summary>
		/// Read straight from the attributes, without CheckAttributes.
		/// </summary>
		public int IDProductBase
		{
			get { return _Attributes.IDProductBase;}
		}
		public string CatalogueNumber
		{
			get	{
				CheckAttributes("CatalogueNumber");
				return _Attributes.CatalogueNumber;
			}
			set	{
				// Runs before the comparison; an equal value returns without calling SetAttrribute
				// or touching the change flag.
				CheckAttributes();
				if (_Attributes.CatalogueNumber != value)
				{
					_Attributes.CatalogueNumber = SetAttrribute (ref _Attributes.CatalogueNumber, value);
					// The flag is raised only when the save state is UPDATED after the assignment.
					// A change made in any other state, such as INSERTED, leaves it false.
					if (_SaveState == EnumSaveState.UPDATED)
					{
						_CatalogueNumberChanged = true;
					}
				}
			}
		}
		/// <summary>
		/// Reset to false by SaveAttrs and Refresh in the other part of ProductBase.
		/// </summary>
		bool _CatalogueNumberChanged = false;
		public bool CatalogueNumberChanged
		{
			get { return _CatalogueNumberChanged; }
		}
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
		public short Kind
		{
			get	{
				CheckAttributes("Kind");
				return _Attributes.Kind;
			}
			set	{
				_Attributes.Kind = SetAttrribute (ref _Attributes.Kind, value);
			}
		}
		public double Guarantee
		{
			get	{
				CheckAttributes("Guarantee");
				return _Attributes.Guarantee;
			}
			set	{
				_Attributes.Guarantee = SetAttrribute (ref _Attributes.Guarantee, value);
			}
		}
		public double DeliveryTime
		{
			get	{
				CheckAttributes("DeliveryTime");
				return _Attributes.DeliveryTime;
			}
			set	{
				_Attributes.DeliveryTime = SetAttrribute (ref _Attributes.DeliveryTime, value);
			}
		}
		public double PiecesInPackage
		{
			get	{
				CheckAttributes("PiecesInPackage");
				return _Attributes.PiecesInPackage;
			}
			set	{
				_Attributes.PiecesInPackage = SetAttrribute (ref _Attributes.PiecesInPackage, value);
			}
		}
		public bool AlwaysSeparatePack
		{
			get	{
				CheckAttributes("AlwaysSeparatePack");
				return _Attributes.AlwaysSeparatePack;
			}
			set	{
				_Attributes.AlwaysSeparatePack = SetAttrribute (ref _Attributes.AlwaysSeparatePack, value);
			}
		}
		public bool AllInOnePack
		{
			get	{
				CheckAttributes("AllInOnePack");
				return _Attributes.AllInOnePack;
			}
			set	{
				_Attributes.AllInOnePack = SetAttrribute (ref _Attributes.AllInOnePack, value);
			}
		}
		/// <summary>
		/// Date1 to Date3 and Number1 to Number5 are the only properties here marked
		/// ExchangeAttrs(true).
		/// </summary>
		[ExchangeAttrs(true)]
		public DateTime Date1
		{
			get	{
				CheckAttributes("Date1");
				return _Attributes.Date1;
			}
			set	{
				_Attributes.Date1 = SetAttrribute (ref _Attributes.Date1, value);
			}
		}
		[ExchangeAttrs(true)]
		public DateTime Date2
		{
			get	{
				CheckAttributes("Date2");
				return _Attributes.Date2;
			}
			set	{
				_Attributes.Date2 = SetAttrribute (ref _Attributes.Date2, value);
			}
		}
		[ExchangeAttrs(true)]
		public DateTime Date3
		{
			get	{
				CheckAttributes("Date3");
				return _Attributes.Date3;
			}
			set	{
				_Attributes.Date3 = SetAttrribute (ref _Attributes.Date3, value);
			}
		}
		[ExchangeAttrs(true)]
		public double Number1
		{
			get	{
				CheckAttributes("Number1");
				return _Attributes.Number1;
			}
			set	{
				_Attributes.Number1 = SetAttrribute (ref _Attributes.Number1, value);
			}
		}
		[ExchangeAttrs(true)]
		public double Number2
		{
			get	{
				CheckAttributes("Number2");
				return _Attributes.Number2;
			}
			set	{
				_Attributes.Number2 = SetAttrribute (ref _Attributes.Number2, value);
			}
		}
		[ExchangeAttrs(true)]
		public double Number3
		{
			get	{
				CheckAttributes("Number3");
				return _Attributes.Number3;
			}
			set	{
				_Attributes.Number3 = SetAttrribute (ref _Attributes.Number3, value);
			}
		}
		[ExchangeAttrs(true)]
		public double Number4
		{
			get	{
				CheckAttributes("Number4");
				return _Attributes.Number4;
			}
			set	{
				_Attributes.Number4 = SetAttrribute (ref _Attributes.Number4, value);
			}
		}
		[ExchangeAttrs(true)]
		public double Number5
		{
			get	{
				CheckAttributes("Number5");
				return _Attributes.Number5;
			}
			set	{
				_Attributes.Number5 = SetAttrribute (ref _Attributes.Number5, value);
			}
		}
	}

}
