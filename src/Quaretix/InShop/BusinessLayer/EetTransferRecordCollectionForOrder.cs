
/*
 * Typed EET transfer-record collections that differ from EetTransferRecordCollection only in the
 * owner they accept, an Order or an OrderPaymentMethod. Every constructor forwards its arguments
 * to the base unchanged.
 */
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>Summary description for EetTransferRecordCollectionForOrder.</summary>
	public class EetTransferRecordCollectionForOrder : EetTransferRecordCollection
	{
		/// <summary>
		/// Builds the collection by name alone, without an owner.
		/// </summary>
		public EetTransferRecordCollectionForOrder(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) {}
		public EetTransferRecordCollectionForOrder(BusinessCore inpBusinessCore, string inpName, Order owner) : base(inpBusinessCore, inpName, owner) {}
		public EetTransferRecordCollectionForOrder(BasicCollection inParentCollection) : base(inParentCollection) {}
	}

	/// <summary>Summary description for EetTransferRecordCollectionForOrderPaymentMethod.</summary>
	public class EetTransferRecordCollectionForOrderPaymentMethod : EetTransferRecordCollection
	{
		public EetTransferRecordCollectionForOrderPaymentMethod(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) {}
		/// <summary>
		/// Accepts only an OrderPaymentMethod as owner; the two-argument form above sets no owner
		/// at all.
		/// </summary>
		public EetTransferRecordCollectionForOrderPaymentMethod(BusinessCore inpBusinessCore, string inpName, OrderPaymentMethod owner) : base(inpBusinessCore, inpName, owner) {}
		public EetTransferRecordCollectionForOrderPaymentMethod(BasicCollection inParentCollection) : base(inParentCollection) {}
	}
}
