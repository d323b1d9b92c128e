/*
 * Holds the payment chosen for an order. OrderPaymentMethodAttributes keeps the stored fields,
 * with int.MinValue marking unset keys and fees and DBEngine.DATETIME_NULL_VALUE marking unset
 * dates. OrderPaymentMethod exposes them through properties that call CheckAttributes before
 * reading and store what SetAttrribute returns. Order and PaymentMethod are cached and found from
 * their keys, and before a new record is saved, a cached order's key is copied in. Existing
 * payments can also be loaded by variable symbol, transaction id and payment method, and fees can
 * be scaled by a currency rate.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class OrderPaymentMethodAttributes : ISObjectBaseAttributes
	{
		public int IDOrderPaymentMethod = int.MinValue;
		/// <summary>
		/// Keys start at int.MinValue, which marks a missing link.
		/// </summary>
		public int IDOrder = int.MinValue;
		public int IDPaymentMethod = int.MinValue;
		public short PaymentState = 0;
		public short InnerPaymentState = 0;
		/// <summary>
		/// Dates start at DBEngine.DATETIME_NULL_VALUE, which stands for "not set".
		/// </summary>
		public DateTime PaymentIssuedOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime PaymentAcceptedOn = DBEngine.DATETIME_NULL_VALUE;
		public string VarSymbol = string.Empty;
		public string TransactionId = string.Empty;
		/// <summary>
		/// Fee, FeeWithVAT and VATRate start at int.MinValue, -2147483648, as the mark for "not
		/// set"; MultiplyPricesWithRate compares against that exact value.
		/// </summary>
		public double Fee = int.MinValue;
		public double FeeWithVAT = int.MinValue;
		public double VATRate = int.MinValue;
		public bool Refused = false;
		public string NameForCust = string.Empty;
		public string NameForMerch = string.Empty;

		/// <summary>
		/// IDOrderPaymentMethod is the primary key; SetPrimaryKey writes the same field.
		/// </summary>
		public override int GetPrimaryKey()
		{
			return IDOrderPaymentMethod;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDOrderPaymentMethod = Value;
		}
	}

	/// <summary>
	/// Constructors that create a new object pass the type ORDERPAYMENTMETHOD to ISObjectBase.
	/// </summary>
	public class OrderPaymentMethod : ISObjectBase
	{
		/// <summary>
		/// Created here and returned by the Attributes override, so CreateAttributes has nothing to
		/// do.
		/// </summary>
		private OrderPaymentMethodAttributes _Attributes = new OrderPaymentMethodAttributes();
		private Order _Order;
		private PaymentMethod _PaymentMethod;

		/// <summary>
		/// Returned without CheckAttributes, unlike the other getters.
		/// </summary>
		public int IDOrderPaymentMethod
		{
			get { return _Attributes.IDOrderPaymentMethod; }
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

		/// <summary>
		/// Read-only; the key changes only by assigning PaymentMethod.
		/// </summary>
		public int IDPaymentMethod
		{
			get
			{
				CheckAttributes("IDPaymentMethod");
				return _Attributes.IDPaymentMethod;
			}
		}

		[ExchangeAttrs(true)]
		public short PaymentState
		{
			get
			{
				CheckAttributes("PaymentState");
				return _Attributes.PaymentState;
			}
			set { _Attributes.PaymentState = SetAttrribute(ref _Attributes.PaymentState, value); }
		}

		[ExchangeAttrs(true)]
		public short InnerPaymentState
		{
			get
			{
				CheckAttributes("InnerPaymentState");
				return _Attributes.InnerPaymentState;
			}
			set { _Attributes.InnerPaymentState = SetAttrribute(ref _Attributes.InnerPaymentState, value); }
		}

		[ExchangeAttrs(true)]
		public DateTime PaymentIssuedOn
		{
			get
			{
				CheckAttributes("PaymentIssuedOn");
				return _Attributes.PaymentIssuedOn;
			}
			set { _Attributes.PaymentIssuedOn = SetAttrribute(ref _Attributes.PaymentIssuedOn, value); }
		}

		[ExchangeAttrs(true)]
		public DateTime PaymentAcceptedOn
		{
			get
			{
				CheckAttributes("PaymentAcceptedOn");
				return _Attributes.PaymentAcceptedOn;
			}
			set { _Attributes.PaymentAcceptedOn = SetAttrribute(ref _Attributes.PaymentAcceptedOn, value); }
		}

		[ExchangeAttrs(true)]
		public string VarSymbol
		{
			get
			{
				CheckAttributes("VarSymbol");
				return _Attributes.VarSymbol;
			}
			set { _Attributes.VarSymbol = SetAttrribute(ref _Attributes.VarSymbol, value); }
		}

		[ExchangeAttrs(true)]
		public string TransactionId
		{
			get
			{
				CheckAttributes("TransactionId");
				return _Attributes.TransactionId;
			}
			set { _Attributes.TransactionId = SetAttrribute(ref _Attributes.TransactionId, value); }
		}

		[ExchangeAttrs(true)]
		public double Fee
		{
			get
			{
				CheckAttributes("Fee");
				return _Attributes.Fee;
			}
			set { _Attributes.Fee = SetAttrribute(ref _Attributes.Fee, value); }
		}

		[ExchangeAttrs(true)]
		public double FeeWithVAT
		{
			get
			{
				CheckAttributes("FeeWithVAT");
				return _Attributes.FeeWithVAT;
			}
			set { _Attributes.FeeWithVAT = SetAttrribute(ref _Attributes.FeeWithVAT, value); }
		}

		[ExchangeAttrs(true)]
		public double VATRate
		{
			get
			{
				CheckAttributes("VATRate");
				return _Attributes.VATRate;
			}
			set { _Attributes.VATRate = SetAttrribute(ref _Attributes.VATRate, value); }
		}

		[ExchangeAttrs(true)]
		public bool Refused
		{
			get
			{
				CheckAttributes("Refused");
				return _Attributes.Refused;
			}
			set { _Attributes.Refused = SetAttrribute(ref _Attributes.Refused, value); }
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

		public Order Order
		{
			// Returns the cached order, or fetches one by IDOrder through GetPropertyValue.
			get { return _Order = GetPropertyValue("Order", _Order, IDOrder); }
			// Assigning null passes int.MinValue as the new key.
			set { _Order = SetProperty(_Order, value, ref _Attributes.IDOrder, value != null ? value.IDOrder : int.MinValue); }
		}

		public PaymentMethod PaymentMethod
		{
			get { return _PaymentMethod = GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod); }
			// Same scheme as Order, using the IDPaymentMethod key.
			set { _PaymentMethod = SetProperty(_PaymentMethod, value, ref _Attributes.IDPaymentMethod, value != null ? value.IDPaymentMethod : int.MinValue); }
		}

		/// <summary>
		/// The states the payment can be set to.
		/// </summary>
		public IEnumerable<EnumPaymentState> AvalaiblePaymentStates()
		{
			// Enum.GetValues returns every member of EnumPaymentState, whatever the current state
			// is.
			return (EnumPaymentState[])System.Enum.GetValues(typeof(EnumPaymentState));
		}

		/// <summary>
		/// Converts the fees into another currency by the rate.
		/// </summary>
		public void MultiplyPricesWithRate(double rate, Currency targetCurrency)
		{
			// Called once here because the lines below read the fields directly.
			CheckAttributes();
			// An unset fee keeps int.MinValue rather than being scaled. For example, a fee of 50
			// at rate 0.04 becomes 2 through the setter. VATRate is not changed.
			if (_Attributes.Fee != int.MinValue) Fee = _Attributes.Fee * rate;
			if (_Attributes.FeeWithVAT != int.MinValue) FeeWithVAT = _Attributes.FeeWithVAT * rate;
		}

		/// <summary>
		/// A new payment keeps the key of its order, which is saved first.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// Uses the cached field, so no load is triggered; without a cached order, the stored
			// IDOrder is kept.
			if (_SaveState == EnumSaveState.INSERTED && _Order != null)
				_Attributes.IDOrder = _Order.IDOrder;
			base.SaveAttrs(CheckVersion);
		}

		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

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
		/// Creates a new, unsaved payment.
		/// </summary>
		public OrderPaymentMethod(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ORDERPAYMENTMETHOD, inBusinessCore) { }

		/// <summary>
		/// Loads the existing payment with this key.
		/// </summary>
		public OrderPaymentMethod(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		/// <summary>
		/// A new payment of the order by the payment method.
		/// </summary>
		public OrderPaymentMethod(BusinessCore inBusinessCore, Order inOrder, PaymentMethod inPaymentMethod)
			: base((int)ISObjectTypeEnum.ORDERPAYMENTMETHOD, inBusinessCore)
		{
			// Order is assigned even when null; a null payment method is skipped, so
			// IDPaymentMethod stays int.MinValue.
			Order = inOrder;
			if (inPaymentMethod != null) PaymentMethod = inPaymentMethod;
		}

		/// <summary>
		/// The payment of the method with the variable symbol.
		/// </summary>
		public OrderPaymentMethod(BusinessCore inBusinessCore, string VarSymbol, int IDPaymentMethod) : base(inBusinessCore)
		{
			// Marks the object as not yet read before it is looked up.
			_SaveState = EnumSaveState.UNREAD;
			// Column names and values pair by position, so both arrays must stay in the same
			// order.
			LoadByForeignKeys(new string[] { "strVarSymbol", "intIDPaymentMethod" }, new object[] { VarSymbol, IDPaymentMethod });
		}

		/// <summary>
		/// The payment of the method with the transaction id and variable symbol.
		/// </summary>
		public OrderPaymentMethod(BusinessCore inBusinessCore, string TransactionId, string VarSymbol, int IDPaymentMethod) : base(inBusinessCore)
		{
			_SaveState = EnumSaveState.UNREAD;
			// The same lookup as above, with the transaction id added as a first condition.
			LoadByForeignKeys(new string[] { "strTransactionId", "strVarSymbol", "intIDPaymentMethod" }, new object[] { TransactionId, VarSymbol, IDPaymentMethod });
		}

		/// <summary>
		/// Builds the object from ObjectData for the named property.
		/// </summary>
		public OrderPaymentMethod(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Looks up an existing object by external ID and NestID, passing InvokeErrorOnMissing to
		/// the base constructor.
		/// </summary>
		public OrderPaymentMethod(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.ORDERPAYMENTMETHOD, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
