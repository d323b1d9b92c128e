using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer.Loyalty
{
	[Serializable()]
	public class LoyalityPointsAccountAttributes : BaseAttributes
	{
		public int IDPointsAccount = int.MinValue;
		public int IDAccount = int.MinValue;
		public double PointsValue = 0;
		public string Remark = string.Empty;

		public override int GetPrimaryKey()
		{
			return this.IDPointsAccount;
		}

		public override void SetPrimaryKey(int Value)
		{
			this.IDPointsAccount = Value;
		}
	}

	/// <summary>
	/// The loyalty points account of a customer account: the balance of its committed
	/// transactions and the transactions themselves. An account without a stored points account
	/// gets a new one, saved with the account.
	/// </summary>
	public class LoyalityPointsAccount : BaseBusinessObject
	{
		private LoyalityPointsAccountAttributes _Attributes = new LoyalityPointsAccountAttributes();
		private Account _Account = null;
		private LoyaltyPointsTransactionCollection _Transactions = null;

		public LoyalityPointsAccount(BusinessCore inBusinessCore, Account inAccount)
			: base(inBusinessCore)
		{
			if (inAccount == null)
				throw new ENullObject();
			_Account = inAccount;
			if (inAccount.PrimaryKey != int.MinValue)
			{
				try
				{
					LoadByForeignKeys(new string[] { "intIDAccount" }, new object[] { inAccount.PrimaryKey });
					return;
				}
				catch (EdbItmNotExists)
				{
				}
			}
			_Attributes.IDAccount = inAccount.PrimaryKey;
			_SaveState = EnumSaveState.INSERTED;
		}

		public LoyalityPointsAccount(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public string Remark
		{
			get { CheckAttributes("Remark"); return _Attributes.Remark; }
			set { _Attributes.Remark = SetAttrribute(ref _Attributes.Remark, value); }
		}

		/// <summary>
		/// Balance: the sum of the committed transactions.
		/// </summary>
		public double PointsValue
		{
			get { CheckAttributes("PointsValue"); return _Attributes.PointsValue; }
		}

		public LoyaltyPointsTransactionCollection Transactions
		{
			get
			{
				if (_Transactions == null)
					_Transactions = new LoyaltyPointsTransactionCollection(_BusinessCore, "", this);
				return _Transactions;
			}
		}

		/// <summary>
		/// Points still waiting (prepared transactions, e.g. of orders not executed yet) are
		/// cancelled with the remark.
		/// </summary>
		public void CancelAllWaitingPoints(string remark)
		{
			for (int i = 0; i < Transactions.Count; i++)
			{
				LoyaltyPointsTransaction transaction = Transactions[i];
				if (transaction.State == EnumPointsTransactionState.PREPARED)
				{
					transaction.State = EnumPointsTransactionState.CANCELED;
					transaction.Remark = remark;
				}
			}
		}

		/// <summary>
		/// A transaction of the administrator; committed it changes the balance at once, otherwise
		/// it waits as prepared.
		/// </summary>
		public void makeAdminPointTransaction(double value, string remark, bool commit, string idTransactionGroup)
		{
			LoyaltyPointsTransaction transaction = new LoyaltyPointsTransaction(_BusinessCore, this);
			transaction.Type = EnumPointsTransactionType.ADMINISTRATOR;
			transaction.State = commit ? EnumPointsTransactionState.COMMITTED : EnumPointsTransactionState.PREPARED;
			transaction.Value = value;
			transaction.Remark = remark;
			transaction.IDTransactionGroup = idTransactionGroup;
			Transactions.Add(transaction);
			if (commit)
				_Attributes.PointsValue = SetAttrribute(ref _Attributes.PointsValue, PointsValue + value);
		}

		/// <summary>
		/// A new points account takes the key its account has by then; the transactions are saved
		/// after it, since they refer to its key.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_SaveState == EnumSaveState.INSERTED && _Account != null)
				_Attributes.IDAccount = _Account.PrimaryKey;
			base.SaveAttrs(CheckVersion);
			if (_Transactions != null) _Transactions.SaveCollection(CheckVersion);
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}
	}
}
