/*
 * Records one component chosen for an ordered assembly: its keys, the group and product it came
 * from, and the ComponentGroupNameForMerch text. It is an ISObjectBase object under the base
 * module. Only ComponentGroupNameForMerch can be set, and the ordered product is got on demand
 * from IDOrderedProductBase.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class ComponentOfOrderedProductAttributes : ISObjectBaseAttributes
	{
		/// <summary>
		/// Keys start at int.MinValue, the not-assigned marker; the name starts empty, not null.
		/// </summary>
		public int IDComponentOfOrderedProduct = int.MinValue;
		public int IDOrderedProductBase = int.MinValue;
		public int IDComponentGroup = int.MinValue;
		public int IDProduct = int.MinValue;
		public string ComponentGroupNameForMerch = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDComponentOfOrderedProduct;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDComponentOfOrderedProduct = Value;
		}
	}

	/// <summary>
	/// A component ordered with an ordered product (an assembly): the group it was chosen in, the
	/// component product and the component as ordered.
	/// </summary>
	public class ComponentOfOrderedProduct : ISObjectBase
	{
		private ComponentOfOrderedProductAttributes _Attributes = new ComponentOfOrderedProductAttributes();
		/// <summary>
		/// Holds what GetPropertyValue returned on the last read of OrderedProductBase and is
		/// passed back to it on the next one.
		/// </summary>
		private OrderedProductBase _OrderedProductBase;

		/// <summary>
		/// The key is returned without CheckAttributes, unlike the other attributes.
		/// </summary>
		public int IDComponentOfOrderedProduct
		{
			get { return _Attributes.IDComponentOfOrderedProduct; }
		}

		public int IDOrderedProductBase
		{
			get
			{
				CheckAttributes("IDOrderedProductBase");
				return _Attributes.IDOrderedProductBase;
			}
		}

		public int IDComponentGroup
		{
			get
			{
				CheckAttributes("IDComponentGroup");
				return _Attributes.IDComponentGroup;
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

		public string ComponentGroupNameForMerch
		{
			get
			{
				CheckAttributes("ComponentGroupNameForMerch");
				return _Attributes.ComponentGroupNameForMerch;
			}
			set { _Attributes.ComponentGroupNameForMerch = SetAttrribute(ref _Attributes.ComponentGroupNameForMerch, value); }
		}

		public OrderedProductBase OrderedProductBase
		{
			get { return _OrderedProductBase = GetPropertyValue("OrderedProductBase", _OrderedProductBase, IDOrderedProductBase); }
		}

		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		/// <summary>
		/// Empty: _Attributes is already created by its field initializer.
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
		/// Only this constructor passes the COMPONENTOFORDEREDPRODUCT type code; the others load by
		/// key or from data.
		/// </summary>
		public ComponentOfOrderedProduct(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.COMPONENTOFORDEREDPRODUCT, inBusinessCore) { }

		public ComponentOfOrderedProduct(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public ComponentOfOrderedProduct(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		#endregion
	}
}
