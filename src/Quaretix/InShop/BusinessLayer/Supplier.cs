/*
 * A supplier business object whose only own data is its name, kept in a SupplierAttributes record
 * that the base class reaches through the Attributes override. The key is read straight from that
 * record, the name first passes CheckAttributes, and writes go through SetAttrribute.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class Supplier : ISObjectBase
	{
		private SupplierAttributes _Attributes = new SupplierAttributes();

		public int IDSupplier
		{
			get { return _Attributes.IDSupplier; }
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
		/// A new supplier passes the SUPPLIER object type to the base, as does the external-ID
		/// constructor; the key and ObjectData constructors pass no type.
		/// </summary>
		public Supplier(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.SUPPLIER, inBusinessCore) { }

		public Supplier(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public Supplier(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public Supplier(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.SUPPLIER, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
