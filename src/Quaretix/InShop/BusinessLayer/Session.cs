using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class SessionAttributes : BaseAttributes
	{
		public int IDSession = int.MinValue;
		public int IDAccount = int.MinValue;
		public int IDNest = int.MinValue;
		public bool Active = false;
		public DateTime LoggedIn = DateTime.MinValue;
		public DateTime LoggedOut = DateTime.MinValue;

		public override int GetPrimaryKey()
		{
			return IDSession;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDSession = Value;
		}
	}

	/// <summary>
	/// Login of a user: the account, its nest and the time of login and logout.
	/// </summary>
	public class Session : BaseBusinessObject
	{
		private SessionAttributes _Attributes = new SessionAttributes();
		private Account _UserAccount;
		private Nest _UserNest;

		public int IDSession
		{
			get { return _Attributes.IDSession; }
		}

		public int IDAccount
		{
			get
			{
				CheckAttributes("IDAccount");
				return _Attributes.IDAccount;
			}
		}

		public Account UserAccount
		{
			get { return _UserAccount = GetPropertyValue("UserAccount", _UserAccount, IDAccount); }
		}

		public Nest UserNest
		{
			get
			{
				CheckAttributes("IDNest");
				return _UserNest = GetPropertyValue("UserNest", _UserNest, _Attributes.IDNest);
			}
			set { _UserNest = SetProperty(_UserNest, value, ref _Attributes.IDNest, value != null ? value.IDNest : int.MinValue); }
		}

		public bool Active
		{
			get
			{
				CheckAttributes("Active");
				return _Attributes.Active;
			}
			set
			{
				_Attributes.Active = SetAttrribute(ref _Attributes.Active, value);
			}
		}

		public DateTime LoggedOut
		{
			get
			{
				CheckAttributes("LoggedOut");
				return _Attributes.LoggedOut;
			}
			set
			{
				_Attributes.LoggedOut = SetAttrribute(ref _Attributes.LoggedOut, value);
			}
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
		/// Reads a stored session.
		/// </summary>
		public Session(BusinessCore inBusinessCore, int SessionID) : base(inBusinessCore, SessionID) { }

		public Session(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Logs the user in with name and password; a wrong password or a disabled account
		/// throws EUserNotLogin.
		/// </summary>
		public Session(string inpUserName, string inpPassword, BusinessCore inBusinessCore) : base(inBusinessCore)
		{
			Account account = new Account(inBusinessCore, inpUserName);
			if (!account.ValidatePassword(inpPassword) || account.Disabled)
				throw new Quaretix.InShop.Misc.Exceptions.EUserNotLogin("userName=" + inpUserName);
			Start(account);
		}

		/// <summary>
		/// Logs the account in without a password (already authenticated).
		/// </summary>
		public Session(Account account, BusinessCore inBusinessCore) : base(inBusinessCore)
		{
			Start(account);
		}
		#endregion

		/// <summary>
		/// Stores the new session of the account in its nest.
		/// </summary>
		private void Start(Account account)
		{
			_UserAccount = account;
			_Attributes.IDAccount = account.IDAccount;
			_Attributes.IDNest = account.ISObject.IDNest;
			_Attributes.Active = true;
			_Attributes.LoggedIn = DateTime.Now;
			Save();
		}
	}
}
