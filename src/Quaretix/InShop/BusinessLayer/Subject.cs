/*
 * Stores a subject's keys to a contact, an invoice and a delivery address and to a firm;
 * int.MinValue marks a key as unset. Each of these properties loads its object from the key when
 * it is first read and caches it. Each setter records both the object and its key. Saving writes
 * every loaded address and the firm first and copies their keys into the attributes. It then
 * writes the subject itself, and finally the optional fields, if they were ever read. Change
 * marking walks the same four parts.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class SubjectAttributes : ISObjectBaseAttributes
	{
		public int IDSubject = int.MinValue;
		public int IDContactAddress = int.MinValue;
		public int IDInvoiceAddress = int.MinValue;
		public int IDDeliveryAddress = int.MinValue;
		public int IDFirm = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDSubject;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDSubject = Value;
		}
	}

	public class Subject : ISObjectBase
	{
		private SubjectAttributes _Attributes = new SubjectAttributes();
		private Address _ContactAddress;
		private Address _InvoiceAddress;
		private Address _DeliveryAddress;
		private Firm _Firm;
		private SubjectOptionalFieldCollection _SubjectOptionalFields;

		public int IDSubject
		{
			get { return _Attributes.IDSubject; }
		}

		public int IDContactAddress
		{
			get
			{
				CheckAttributes("IDContactAddress");
				return _Attributes.IDContactAddress;
			}
		}

		public int IDInvoiceAddress
		{
			get
			{
				CheckAttributes("IDInvoiceAddress");
				return _Attributes.IDInvoiceAddress;
			}
		}

		public int IDDeliveryAddress
		{
			get
			{
				CheckAttributes("IDDeliveryAddress");
				return _Attributes.IDDeliveryAddress;
			}
		}

		public int IDFirm
		{
			get
			{
				CheckAttributes("IDFirm");
				return _Attributes.IDFirm;
			}
		}

		[ExchangeAttrs(true)]
		public Address ContactAddress
		{
			get { return _ContactAddress = GetPropertyValue("ContactAddress", _ContactAddress, IDContactAddress); }
			// Assigning null clears the reference and sets the key back to int.MinValue.
			set { _ContactAddress = SetProperty(_ContactAddress, value, ref _Attributes.IDContactAddress, value != null ? value.IDAddress : int.MinValue); }
		}

		[ExchangeAttrs(true)]
		public Address InvoiceAddress
		{
			get { return _InvoiceAddress = GetPropertyValue("InvoiceAddress", _InvoiceAddress, IDInvoiceAddress); }
			set { _InvoiceAddress = SetProperty(_InvoiceAddress, value, ref _Attributes.IDInvoiceAddress, value != null ? value.IDAddress : int.MinValue); }
		}

		[ExchangeAttrs(true)]
		public Address DeliveryAddress
		{
			get { return _DeliveryAddress = GetPropertyValue("DeliveryAddress", _DeliveryAddress, IDDeliveryAddress); }
			set { _DeliveryAddress = SetProperty(_DeliveryAddress, value, ref _Attributes.IDDeliveryAddress, value != null ? value.IDAddress : int.MinValue); }
		}

		[ExchangeAttrs(true)]
		public Firm Firm
		{
			get { return _Firm = GetPropertyValue("Firm", _Firm, IDFirm); }
			set { _Firm = SetProperty(_Firm, value, ref _Attributes.IDFirm, value != null ? value.IDFirm : int.MinValue); }
		}

		public SubjectOptionalFieldCollection SubjectOptionalFields
		{
			get
			{
				// The collection is created on first read with this subject as its owner;
				// SaveAttrs saves it only if it exists.
				if (_SubjectOptionalFields == null)
					_SubjectOptionalFields = new SubjectOptionalFieldCollection(_BusinessCore, "SubjectOptionalFields", this);
				return _SubjectOptionalFields;
			}
		}

		public Address CreateNewContactAddress()
		{
			// Goes through the setter so that the key is recorded. SaveAttrs copies IDAddress
			// again after the new address is saved.
			ContactAddress = new Address(_BusinessCore);
			return _ContactAddress;
		}

		public Firm CreateNewFirm()
		{
			Firm = new Firm(_BusinessCore);
			return _Firm;
		}

		/// <summary>
		/// The subject is written when one of its addresses or its firm has changes.
		/// </summary>
		public override void MarkAsChangedByDependantISObjectBases()
		{
			bool changed = false;
			// Only parts that were read or assigned are non-null, so parts never touched are
			// skipped.
			foreach (ISObjectBase inner in new ISObjectBase[] { _ContactAddress, _InvoiceAddress, _DeliveryAddress, _Firm })
			{
				if (inner == null) continue;
				// Each part first marks itself from its own dependants, so its ObjectNotSaved
				// reflects them before it is checked.
				inner.MarkAsChangedByDependantISObjectBases();
				if (inner.ObjectNotSaved) changed = true;
			}
			// One changed part is enough to mark the subject; if none changed, the subject's own
			// state is left as it is.
			if (changed) MarkAsSend();
		}

		/// <summary>
		/// Addresses and firm are saved first, so their keys are stored with the subject.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_ContactAddress != null)
			{
				// Saving the address comes before copying its IDAddress, so the subject stores the
				// key the address has after its save.
				_ContactAddress.Save(CheckVersion);
				_Attributes.IDContactAddress = SetAttrribute(ref _Attributes.IDContactAddress, _ContactAddress.IDAddress);
			}
			if (_InvoiceAddress != null)
			{
				_InvoiceAddress.Save(CheckVersion);
				_Attributes.IDInvoiceAddress = SetAttrribute(ref _Attributes.IDInvoiceAddress, _InvoiceAddress.IDAddress);
			}
			if (_DeliveryAddress != null)
			{
				_DeliveryAddress.Save(CheckVersion);
				_Attributes.IDDeliveryAddress = SetAttrribute(ref _Attributes.IDDeliveryAddress, _DeliveryAddress.IDAddress);
			}
			if (_Firm != null)
			{
				_Firm.Save(CheckVersion);
				_Attributes.IDFirm = SetAttrribute(ref _Attributes.IDFirm, _Firm.IDFirm);
			}
			// The base save runs after all four keys are updated, so the subject is written with
			// their current values.
			base.SaveAttrs(CheckVersion);
			// Optional fields are saved after the subject itself, and only when the collection was
			// created.
			if (_SubjectOptionalFields != null) _SubjectOptionalFields.SaveCollection(CheckVersion);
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
		/// A new subject gets the SUBJECT object type; the other constructors load an existing one
		/// by key, from object data, or by external ID within a nest.
		/// </summary>
		public Subject(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.SUBJECT, inBusinessCore) { }

		public Subject(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public Subject(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public Subject(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.SUBJECT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}

	public class SubjectOptionalFieldCollection : BasicCollection
	{
		public SubjectOptionalFieldCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }
	}
}
