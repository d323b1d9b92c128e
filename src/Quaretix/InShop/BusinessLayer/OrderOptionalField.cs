/*
 * Stores a name and value pair attached to an order. The attribute class holds the key, the order
 * key and both strings; the business class reads them through CheckAttributes and writes them
 * through SetAttrribute. The order is cached and found from IDOrder, and before a new field is
 * saved, the key of a cached order is copied in.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class OrderOptionalFieldAttributes : BaseAttributes
	{
		public int IDOrderOptionalField = int.MinValue;
		public int IDOrder = int.MinValue;
		public string Name = string.Empty;
		public string Value = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDOrderOptionalField;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDOrderOptionalField = Value;
		}
	}

	/// <summary>
	/// A named value added to an order.
	/// </summary>
	public class OrderOptionalField : BaseBusinessObject
	{
		/// <summary>
		/// Created here, so CreateAttributes has nothing to do.
		/// </summary>
		private OrderOptionalFieldAttributes _Attributes = new OrderOptionalFieldAttributes();
		private Order _Order;

		public int IDOrderOptionalField
		{
			get { return _Attributes.IDOrderOptionalField; }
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

		public Order Order
		{
			// Returns the cached order, or fetches one by IDOrder; assigning null passes
			// int.MinValue as the key.
			get { return _Order = GetPropertyValue("Order", _Order, IDOrder); }
			set { _Order = SetProperty(_Order, value, ref _Attributes.IDOrder, value != null ? value.IDOrder : int.MinValue); }
		}

		[ExchangeAttrs(true)]
		public string Name
		{
			get
			{
				CheckAttributes("Name");
				return _Attributes.Name;
			}
			set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
		}

		[ExchangeAttrs(true)]
		public string Value
		{
			get
			{
				CheckAttributes("Value");
				return _Attributes.Value;
			}
			set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value); }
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

		/// <summary>
		/// A new field keeps the key of its order, which is saved first.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// Uses the cached field, so no load is triggered; without a cached order, the stored
			// IDOrder is kept.
			if (_SaveState == EnumSaveState.INSERTED && _Order != null)
				_Attributes.IDOrder = _Order.IDOrder;
			base.SaveAttrs(CheckVersion);
		}
		#endregion

		#region Constructors
		public OrderOptionalField(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public OrderOptionalField(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// The property infos and key objects are passed unchanged to the base constructor.
		/// </summary>
		public OrderOptionalField(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) { }

		/// <summary>
		/// A new field of the order.
		/// </summary>
		public OrderOptionalField(BusinessCore inBusinessCore, Order inOrder) : base(inBusinessCore)
		{
			// Set through the property, so the order's key is written to IDOrder at once.
			Order = inOrder;
		}
		#endregion
	}
}
