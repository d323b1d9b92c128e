/*
 * Keeps single loyalty point movements. LoyaltyPointsTransactionAttributes holds the stored
 * columns, LoyaltyPointsTransaction exposes them as typed properties whose setters go through
 * SetAttrribute, and LoyaltyPointsTransactionCollection returns them typed by index. The internal
 * constructor creates a new transaction from its points account, marks it INSERTED and copies the
 * account's key. Because that key may still be unassigned when the account is new, SaveAttrs
 * copies it again just before saving. Objects built from ObjectData hold no account reference, so
 * their key is left as stored.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.Loyalty
{
	[Serializable()]
	public class LoyaltyPointsTransactionAttributes : BaseAttributes
	{
		/// <summary>
		/// int.MinValue stands for a key not yet assigned, as the points account's constructor also
		/// tests; GetPrimaryKey and SetPrimaryKey read and write this field.
		/// </summary>
		public int IDTransaction = int.MinValue;
		public int IDPointsAccount = int.MinValue;
		/// <summary>
		/// Type and State are kept as plain ints and cast to their enums in the properties, so a
		/// stored number outside the enum still casts without error.
		/// </summary>
		public int Type = 0;
		public int State = 0;
		public double Value = 0;
		public string Remark = string.Empty;
		public string IDTransactionGroup = string.Empty;
		public DateTime CreatedOn = DateTime.MinValue;

		public override int GetPrimaryKey()
		{
			return this.IDTransaction;
		}

		public override void SetPrimaryKey(int Value)
		{
			this.IDTransaction = Value;
		}
	}

	/// <summary>
	/// One movement of points on a points account.
	/// </summary>
	public class LoyaltyPointsTransaction : BaseBusinessObject
	{
		private LoyaltyPointsTransactionAttributes _Attributes = new LoyaltyPointsTransactionAttributes();
		private LoyalityPointsAccount _PointsAccount = null;

		public LoyaltyPointsTransaction(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		internal LoyaltyPointsTransaction(BusinessCore inBusinessCore, LoyalityPointsAccount inPointsAccount)
			: base(inBusinessCore)
		{
			_PointsAccount = inPointsAccount;
			// For a points account that is itself new this is still its unassigned key; SaveAttrs
			// takes it again before saving.
			_Attributes.IDPointsAccount = inPointsAccount.PrimaryKey;
			_Attributes.CreatedOn = DateTime.Now;
			_SaveState = EnumSaveState.INSERTED;
		}

		public EnumPointsTransactionType Type
		{
			get { CheckAttributes("Type"); return (EnumPointsTransactionType)_Attributes.Type; }
			set { _Attributes.Type = SetAttrribute(ref _Attributes.Type, (int)value); }
		}

		public EnumPointsTransactionState State
		{
			get { CheckAttributes("State"); return (EnumPointsTransactionState)_Attributes.State; }
			set { _Attributes.State = SetAttrribute(ref _Attributes.State, (int)value); }
		}

		public double Value
		{
			get { CheckAttributes("Value"); return _Attributes.Value; }
			set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value); }
		}

		public string Remark
		{
			get { CheckAttributes("Remark"); return _Attributes.Remark; }
			set { _Attributes.Remark = SetAttrribute(ref _Attributes.Remark, value); }
		}

		public string IDTransactionGroup
		{
			get { CheckAttributes("IDTransactionGroup"); return _Attributes.IDTransactionGroup; }
			set { _Attributes.IDTransactionGroup = SetAttrribute(ref _Attributes.IDTransactionGroup, value); }
		}

		/// <summary>
		/// A new transaction takes the key its points account has by then.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// The points account saves itself before its transactions, so by then its key is
			// assigned.
			if (_SaveState == EnumSaveState.INSERTED && _PointsAccount != null)
				_Attributes.IDPointsAccount = _PointsAccount.PrimaryKey;
			base.SaveAttrs(CheckVersion);
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}
	}

	public class LoyaltyPointsTransactionCollection : BasicCollection
	{
		public LoyaltyPointsTransactionCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public LoyaltyPointsTransactionCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public LoyaltyPointsTransactionCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public LoyaltyPointsTransaction this[int index]
		{
			get { return (LoyaltyPointsTransaction)GetObject(index); }
		}
	}
}
