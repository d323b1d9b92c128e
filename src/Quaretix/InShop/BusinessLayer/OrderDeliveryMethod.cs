/*
 * Holds the delivery chosen for an order. OrderDeliveryMethodAttributes keeps the stored fields,
 * where int.MinValue marks unset keys and prices. OrderDeliveryMethod exposes those fields through
 * properties: getters call CheckAttributes with the property name first, and setters store what
 * SetAttrribute returns. Order and DeliveryMethod are cached in fields, found from their keys
 * through GetPropertyValue, and assigning them updates the keys through SetProperty. Before a new
 * record is saved, the key of a cached order is copied in, and prices can be scaled by a currency
 * rate while unset ones are skipped.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class OrderDeliveryMethodAttributes : ISObjectBaseAttributes
	{
		/// <summary>
		/// All keys start at int.MinValue, which marks a record or link that has no key yet.
		/// </summary>
		public int IDOrderDeliveryMethod = int.MinValue;
		public int IDOrder = int.MinValue;
		public int IDDeliveryMethod = int.MinValue;
		public short DeliveryState = 0;
		public string ShippingCode = string.Empty;
		/// <summary>
		/// Prices and VAT rates are doubles but start at int.MinValue, -2147483648, as the mark for
		/// "not set"; MultiplyPricesWithRate compares against that exact value.
		/// </summary>
		public double PostagePrice = int.MinValue;
		public double PostagePriceWithVAT = int.MinValue;
		public double PostageVATRate = int.MinValue;
		public double PackingPrice = int.MinValue;
		public double PackingPriceWithVAT = int.MinValue;
		public double PackingVATRate = int.MinValue;
		public bool DeliveryCancelled = false;
		public string NameForCust = string.Empty;
		public string NameForMerch = string.Empty;
		public string IDDeliveryPoint = string.Empty;
		public string DeliveryPointName = string.Empty;

		/// <summary>
		/// IDOrderDeliveryMethod is the primary key; SetPrimaryKey writes the same field.
		/// </summary>
		public override int GetPrimaryKey()
		{
			return IDOrderDeliveryMethod;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDOrderDeliveryMethod = Value;
		}
	}

	/// <summary>
	/// Constructors that create a new object pass the type ORDERDELIVERYMETHOD to ISObjectBase; the
	/// ones that load an existing object do not.
	/// </summary>
	public class OrderDeliveryMethod : ISObjectBase
	{
		/// <summary>
		/// The instance is created here, so CreateAttributes has nothing to do; the Attributes
		/// override hands this same object to the base class.
		/// </summary>
		private OrderDeliveryMethodAttributes _Attributes = new OrderDeliveryMethodAttributes();
		/// <summary>
		/// Cached related objects; they stay null until read or assigned.
		/// </summary>
		private Order _Order;
		private DeliveryMethod _DeliveryMethod;

		/// <summary>
		/// Unlike the other getters, this returns the key without calling CheckAttributes.
		/// </summary>
		public int IDOrderDeliveryMethod
		{
			get { return _Attributes.IDOrderDeliveryMethod; }
		}

		/// <summary>
		/// Read-only; the key changes only by assigning Order.
		/// </summary>
		public int IDOrder
		{
			get
			{
				CheckAttributes("IDOrder");
				return _Attributes.IDOrder;
			}
		}

		public int IDDeliveryMethod
		{
			get
			{
				CheckAttributes("IDDeliveryMethod");
				return _Attributes.IDDeliveryMethod;
			}
		}

		[ExchangeAttrs(true)]
		public short DeliveryState
		{
			get
			{
				CheckAttributes("DeliveryState");
				return _Attributes.DeliveryState;
			}
			set { _Attributes.DeliveryState = SetAttrribute(ref _Attributes.DeliveryState, value); }
		}

		[ExchangeAttrs(true)]
		public string ShippingCode
		{
			get
			{
				CheckAttributes("ShippingCode");
				return _Attributes.ShippingCode;
			}
			set { _Attributes.ShippingCode = SetAttrribute(ref _Attributes.ShippingCode, value); }
		}

		[ExchangeAttrs(true)]
		public double PostagePrice
		{
			get
			{
				CheckAttributes("PostagePrice");
				return _Attributes.PostagePrice;
			}
			set { _Attributes.PostagePrice = SetAttrribute(ref _Attributes.PostagePrice, value); }
		}

		[ExchangeAttrs(true)]
		public double PostagePriceWithVAT
		{
			get
			{
				CheckAttributes("PostagePriceWithVAT");
				return _Attributes.PostagePriceWithVAT;
			}
			set { _Attributes.PostagePriceWithVAT = SetAttrribute(ref _Attributes.PostagePriceWithVAT, value); }
		}

		[ExchangeAttrs(true)]
		public double PostageVATRate
		{
			get
			{
				CheckAttributes("PostageVATRate");
				return _Attributes.PostageVATRate;
			}
			set { _Attributes.PostageVATRate = SetAttrribute(ref _Attributes.PostageVATRate, value); }
		}

		[ExchangeAttrs(true)]
		public double PackingPrice
		{
			get
			{
				CheckAttributes("PackingPrice");
				return _Attributes.PackingPrice;
			}
			set { _Attributes.PackingPrice = SetAttrribute(ref _Attributes.PackingPrice, value); }
		}

		[ExchangeAttrs(true)]
		public double PackingPriceWithVAT
		{
			get
			{
				CheckAttributes("PackingPriceWithVAT");
				return _Attributes.PackingPriceWithVAT;
			}
			set { _Attributes.PackingPriceWithVAT = SetAttrribute(ref _Attributes.PackingPriceWithVAT, value); }
		}

		[ExchangeAttrs(true)]
		public double PackingVATRate
		{
			get
			{
				CheckAttributes("PackingVATRate");
				return _Attributes.PackingVATRate;
			}
			set { _Attributes.PackingVATRate = SetAttrribute(ref _Attributes.PackingVATRate, value); }
		}

		[ExchangeAttrs(true)]
		public bool DeliveryCancelled
		{
			get
			{
				CheckAttributes("DeliveryCancelled");
				return _Attributes.DeliveryCancelled;
			}
			set { _Attributes.DeliveryCancelled = SetAttrribute(ref _Attributes.DeliveryCancelled, value); }
		}

		[ExchangeAttrs(true)]
		public string NameForCust
		{
			get
			{
				CheckAttributes("NameForCust");
				return _Attributes.NameForCust;
			}
			set { _Attributes.NameForCust = SetAttrribute(ref _Attributes.NameForCust, value); }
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
		public string IDDeliveryPoint
		{
			get
			{
				CheckAttributes("IDDeliveryPoint");
				return _Attributes.IDDeliveryPoint;
			}
			set { _Attributes.IDDeliveryPoint = SetAttrribute(ref _Attributes.IDDeliveryPoint, value); }
		}

		[ExchangeAttrs(true)]
		public string DeliveryPointName
		{
			get
			{
				CheckAttributes("DeliveryPointName");
				return _Attributes.DeliveryPointName;
			}
			set { _Attributes.DeliveryPointName = SetAttrribute(ref _Attributes.DeliveryPointName, value); }
		}

		public Order Order
		{
			// Returns the cached order, or fetches one by IDOrder through GetPropertyValue and
			// keeps it in _Order.
			get { return _Order = GetPropertyValue("Order", _Order, IDOrder); }
			// Assigning null passes int.MinValue as the new key.
			set { _Order = SetProperty(_Order, value, ref _Attributes.IDOrder, value != null ? value.IDOrder : int.MinValue); }
		}

		public DeliveryMethod DeliveryMethod
		{
			get { return _DeliveryMethod = GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod); }
			// Same scheme as Order, using the IDDeliveryMethod key.
			set { _DeliveryMethod = SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value != null ? value.IDDeliveryMethod : int.MinValue); }
		}

		public string TextID
		{
			// Reads and writes go straight to ISObject.TextID.
			get { return ISObject.TextID; }
			set { ISObject.TextID = value; }
		}

		/// <summary>
		/// Postage and packing.
		/// </summary>
		public double SumPrice
		{
			// Each getter checks its attribute first; for example, postage 80 plus packing 20
			// gives 100.
			get { return PostagePrice + PackingPrice; }
		}

		public double SumPriceWithVAT
		{
			get { return PostagePriceWithVAT + PackingPriceWithVAT; }
		}

		/// <summary>
		/// The states the delivery can be set to.
		/// </summary>
		public IEnumerable<EnumDeliveryState> AvalaibleDeliveryStates()
		{
			// Enum.GetValues returns every member of EnumDeliveryState, whatever the current state
			// is.
			return (EnumDeliveryState[])System.Enum.GetValues(typeof(EnumDeliveryState));
		}

		/// <summary>
		/// Converts the prices into another currency by the rate.
		/// </summary>
		public void MultiplyPricesWithRate(double rate, Currency targetCurrency)
		{
			// Called once here because the lines below read the fields directly, not through the
			// getters.
			CheckAttributes();
			// Unset prices keep int.MinValue, because scaling it would turn the mark into an
			// ordinary number. For example, postage 100 at rate 0.04 becomes 4 through the setter.
			// The VAT rates are not changed.
			if (_Attributes.PostagePrice != int.MinValue) PostagePrice = _Attributes.PostagePrice * rate;
			if (_Attributes.PostagePriceWithVAT != int.MinValue) PostagePriceWithVAT = _Attributes.PostagePriceWithVAT * rate;
			if (_Attributes.PackingPrice != int.MinValue) PackingPrice = _Attributes.PackingPrice * rate;
			if (_Attributes.PackingPriceWithVAT != int.MinValue) PackingPriceWithVAT = _Attributes.PackingPriceWithVAT * rate;
		}

		/// <summary>
		/// A new delivery keeps the key of its order, which is saved first.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// _Order is the cached field, so no load is triggered; when the order was never read
			// or assigned, the stored IDOrder is saved unchanged.
			if (_SaveState == EnumSaveState.INSERTED && _Order != null)
				_Attributes.IDOrder = _Order.IDOrder;
			base.SaveAttrs(CheckVersion);
		}

		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		/// <summary>
		/// Empty because _Attributes is initialized where it is declared.
		/// </summary>
		protected override void CreateAttributes()
		{
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Creates a new, unsaved delivery.
		/// </summary>
		public OrderDeliveryMethod(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ORDERDELIVERYMETHOD, inBusinessCore) { }

		/// <summary>
		/// Loads the existing delivery with this key.
		/// </summary>
		public OrderDeliveryMethod(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		/// <summary>
		/// A new delivery of the order by the delivery method.
		/// </summary>
		public OrderDeliveryMethod(BusinessCore inBusinessCore, Order inOrder, DeliveryMethod inDeliveryMethod)
			: base((int)ISObjectTypeEnum.ORDERDELIVERYMETHOD, inBusinessCore)
		{
			// Order is assigned even when null; a null delivery method is skipped, so
			// IDDeliveryMethod stays int.MinValue.
			Order = inOrder;
			if (inDeliveryMethod != null) DeliveryMethod = inDeliveryMethod;
		}

		/// <summary>
		/// Builds the object from ObjectData for the named property.
		/// </summary>
		public OrderDeliveryMethod(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Looks up an existing object by external ID and NestID, passing InvokeErrorOnMissing to
		/// the base constructor.
		/// </summary>
		public OrderDeliveryMethod(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.ORDERDELIVERYMETHOD, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
