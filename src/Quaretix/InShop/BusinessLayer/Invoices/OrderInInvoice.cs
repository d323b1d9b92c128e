/*
 * Links one order to one invoice as a persisted row. The internal constructor searches by both IDs
 * and creates an unsaved link only when CreateNewIfNotExists allows it; otherwise a missing row
 * raises an exception. The remaining constructors hand loading to BaseBusinessObject, and the ID
 * properties read through CheckAttributes and write through SetAttrribute.
 */
using Quaretix.InShop.MicroCore.Users.Invoices;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using System.Reflection;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.BusinessLayer.Invoices
{
	public class OrderInInvoice : BaseBusinessObject
	{
		private Order _Order;
		private Invoice _Invoice;
		private OrderInInvoiceAttributes _Attributes = new OrderInInvoiceAttributes();

		internal OrderInInvoice(BusinessCore inBusinessCore, Order inOrder, Invoice inInvoice,
			bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			if (inOrder == null || inInvoice == null)
				throw new Quaretix.InShop.Misc.Exceptions.ENullObject();


			// Both IDs must already be set; if either is still int.MinValue there is nothing to
			// search for.
			if (inOrder.IDOrder != int.MinValue && inInvoice.IDInvoice != int.MinValue)
			{
				string[] propertyNames = { "intIDOrder", "intIDInvoice" };
				object[] KeyObjects = { inOrder.IDOrder, inInvoice.IDInvoice };

				try
				{
					LoadByForeignKeys(propertyNames, KeyObjects);
				}
				catch (EdbItmNotExists)
				{
					// When creation is not allowed, the EdbItmNotExists for a missing row is
					// rethrown to the caller.
					if (CreateNewIfNotExists)
						CreateNew(inOrder, inInvoice);
					else
						throw;
				}
			}
			else if (CreateNewIfNotExists)
				CreateNew(inOrder, inInvoice);
			else
				throw new EObjectNotInserted();
		}

		private void CreateNew(Order inOrder, Invoice inInvoice)
		{
			// Caches the given order and invoice next to their IDs and marks the link with the
			// INSERTED save state.
			_Invoice = inInvoice;
			_Order = inOrder;
			_Attributes.IDOrder = inOrder.IDOrder;
			_Attributes.IDInvoice = inInvoice.IDInvoice;
			_SaveState = EnumSaveState.INSERTED;
		}

		public OrderInInvoice(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}

		public OrderInInvoice(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
		}

		public OrderInInvoice(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
			: base(inBusinessCore, objAttrs)
		{
		}

		public OrderInInvoice(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos,
				BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}

		public int IDRow
		{
			get
			{
				// IDRow has no setter; only IDOrder and IDInvoice can be changed through this
				// class.
				CheckAttributes("IDRow");
				return _Attributes.IDRow;
			}
		}

		public int IDOrder
		{
			get
			{
				CheckAttributes("IDOrder");
				return _Attributes.IDOrder;
			}
			set
			{
				_Attributes.IDOrder = SetAttrribute(ref _Attributes.IDOrder, value);
			}
		}

		public int IDInvoice
		{
			get
			{
				CheckAttributes("IDInvoice");
				return _Attributes.IDInvoice;
			}
			set
			{
				_Attributes.IDInvoice = SetAttrribute(ref _Attributes.IDInvoice, value);
			}
		}
	}
}
