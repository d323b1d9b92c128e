/*
 * Defines the VAT summary business object and its attribute holder. VATSummaryAttributes keeps
 * only the key, which starts at int.MinValue until SetPrimaryKey sets it. VATSummary exposes that
 * key read-only and hands its attribute instance to the base class through the Attributes
 * override.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.Invoices
{
	[Serializable]
	public class VATSummaryAttributes : BaseAttributes
	{
		public int IDVATSummary = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDVATSummary;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDVATSummary = Value;
		}
	}

	/// <summary>
	/// VAT recapitulation of an invoice, a record of its own that the invoice refers to.
	/// </summary>
	public class VATSummary : BaseBusinessObject
	{
		private VATSummaryAttributes _Attributes = new VATSummaryAttributes();

		public int IDVATSummary
		{
			get { return _Attributes.IDVATSummary; }
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		public VATSummary(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		public VATSummary(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public VATSummary(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
	}
}
