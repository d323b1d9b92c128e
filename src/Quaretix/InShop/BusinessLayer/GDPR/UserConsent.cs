/*
 * Holds a person's consent to an assigned processing reason, kept field for field in a
 * serializable attributes record that the base class reads and writes. Properties read and write
 * that record, while the linked reason, the consent text and the request collection are fetched or
 * created on first use. Revoke and the verification check change or test the consent in memory,
 * and AddRequest and AddLogItem attach new child objects. Saving writes the consent row first,
 * then the requests and the queued log records, so the children can take the consent's key.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
	[Serializable]
	public class UserConsentAttributes : BaseAttributes
	{
		/// <summary>
		/// int.MinValue stands for no key. The base class gets and sets it through GetPrimaryKey
		/// and SetPrimaryKey, and the relation setters use the same value for a cleared link.
		/// </summary>
		public int IDUserConsent = int.MinValue;
		public int IDAssignedProcessingReason = int.MinValue;
		public int IDConsentText = int.MinValue;
		/// <summary>
		/// ConsentType and AcquirePhase are kept as short and cast to EnumConsentType and
		/// EnumConsentAcquirePhase by the properties.
		/// </summary>
		public short ConsentType = 0;
		public short AcquirePhase = 0;
		/// <summary>
		/// DATETIME_NULL_VALUE marks an unset date. On insert, SaveAttrs replaces it in CreatedOn
		/// with the current local time.
		/// </summary>
		public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime AcquiredOn = DBEngine.DATETIME_NULL_VALUE;
		public bool IsValid = false;
		public bool IsVerified = false;
		public bool IsVerificationSent = false;
		public DateTime VerificationSentOn = DBEngine.DATETIME_NULL_VALUE;
		public string VerificationCode = string.Empty;
		public string VerifiedEmail = string.Empty;
		public string VerifiedFromIP = string.Empty;
		public string InsertedFromIP = string.Empty;
		public string Remark = string.Empty;
		public int Repeated = 0;

		public override int GetPrimaryKey()
		{
			return IDUserConsent;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDUserConsent = Value;
		}
	}

	/// <summary>
	/// Consent of a person to an assigned processing reason, with its acquiring and
	/// verification.
	/// </summary>
	public class UserConsent : BaseBusinessObject
	{
		private UserConsentAttributes _Attributes = new UserConsentAttributes();
		private AssignedProcessingReason _AssignedProcessingReason;
		private UserConsentText _ConsentText;
		private UserConsentRequestCollectionForConsent _ConfirmationRequests;
		/// <summary>
		/// Log records added by AddLogItem wait here until SaveAttrs saves each one and empties the
		/// list, so each record is saved once.
		/// </summary>
		private List<LogDataProcessing> _LogItems = new List<LogDataProcessing>();

		public int IDUserConsent
		{
			get { return _Attributes.IDUserConsent; }
		}

		public int IDAssignedProcessingReason
		{
			get
			{
				CheckAttributes("IDAssignedProcessingReason");
				return _Attributes.IDAssignedProcessingReason;
			}
			set { _Attributes.IDAssignedProcessingReason = SetAttrribute(ref _Attributes.IDAssignedProcessingReason, value); }
		}

		public int IDConsentText
		{
			get
			{
				CheckAttributes("IDConsentText");
				return _Attributes.IDConsentText;
			}
		}

		public EnumConsentType ConsentType
		{
			get
			{
				CheckAttributes("ConsentType");
				return (EnumConsentType)_Attributes.ConsentType;
			}
			set { _Attributes.ConsentType = SetAttrribute(ref _Attributes.ConsentType, (short)value); }
		}

		public EnumConsentAcquirePhase AcquirePhase
		{
			get
			{
				CheckAttributes("AcquirePhase");
				return (EnumConsentAcquirePhase)_Attributes.AcquirePhase;
			}
			set { _Attributes.AcquirePhase = SetAttrribute(ref _Attributes.AcquirePhase, (short)value); }
		}

		public DateTime CreatedOn
		{
			get
			{
				CheckAttributes("CreatedOn");
				return _Attributes.CreatedOn;
			}
		}

		public DateTime AcquiredOn
		{
			get
			{
				CheckAttributes("AcquiredOn");
				return _Attributes.AcquiredOn;
			}
			set { _Attributes.AcquiredOn = SetAttrribute(ref _Attributes.AcquiredOn, value); }
		}

		public bool IsValid
		{
			get
			{
				CheckAttributes("IsValid");
				return _Attributes.IsValid;
			}
			set { _Attributes.IsValid = SetAttrribute(ref _Attributes.IsValid, value); }
		}

		public bool IsVerified
		{
			get
			{
				CheckAttributes("IsVerified");
				return _Attributes.IsVerified;
			}
			set { _Attributes.IsVerified = SetAttrribute(ref _Attributes.IsVerified, value); }
		}

		public bool IsVerificationSent
		{
			get
			{
				CheckAttributes("IsVerificationSent");
				return _Attributes.IsVerificationSent;
			}
			set { _Attributes.IsVerificationSent = SetAttrribute(ref _Attributes.IsVerificationSent, value); }
		}

		public DateTime VerificationSentOn
		{
			get
			{
				CheckAttributes("VerificationSentOn");
				return _Attributes.VerificationSentOn;
			}
			set { _Attributes.VerificationSentOn = SetAttrribute(ref _Attributes.VerificationSentOn, value); }
		}

		public string VerificationCode
		{
			get
			{
				CheckAttributes("VerificationCode");
				return _Attributes.VerificationCode;
			}
			set { _Attributes.VerificationCode = SetAttrribute(ref _Attributes.VerificationCode, value); }
		}

		public string VerifiedEmail
		{
			get
			{
				CheckAttributes("VerifiedEmail");
				return _Attributes.VerifiedEmail;
			}
			set { _Attributes.VerifiedEmail = SetAttrribute(ref _Attributes.VerifiedEmail, value); }
		}

		public string VerifiedFromIP
		{
			get
			{
				CheckAttributes("VerifiedFromIP");
				return _Attributes.VerifiedFromIP;
			}
			set { _Attributes.VerifiedFromIP = SetAttrribute(ref _Attributes.VerifiedFromIP, value); }
		}

		public string InsertedFromIP
		{
			get
			{
				CheckAttributes("InsertedFromIP");
				return _Attributes.InsertedFromIP;
			}
			set { _Attributes.InsertedFromIP = SetAttrribute(ref _Attributes.InsertedFromIP, value); }
		}

		public string Remark
		{
			get
			{
				CheckAttributes("Remark");
				return _Attributes.Remark;
			}
			set { _Attributes.Remark = SetAttrribute(ref _Attributes.Remark, value); }
		}

		public int Repeated
		{
			get
			{
				CheckAttributes("Repeated");
				return _Attributes.Repeated;
			}
			set { _Attributes.Repeated = SetAttrribute(ref _Attributes.Repeated, value); }
		}

		public AssignedProcessingReason AssignedProcessingReason
		{
			// The getter stores in the cache whatever GetPropertyValue returns for the cached
			// object and IDAssignedProcessingReason.
			get { return _AssignedProcessingReason = GetPropertyValue("AssignedProcessingReason", _AssignedProcessingReason, IDAssignedProcessingReason); }
			// The setter hands SetProperty the new object's key, or int.MinValue for null,
			// together with the key field, so the link and the key are set in one call.
			set { _AssignedProcessingReason = SetProperty(_AssignedProcessingReason, value, ref _Attributes.IDAssignedProcessingReason, value != null ? value.IDAssignedProcessingReason : int.MinValue); }
		}

		/// <summary>
		/// The text the person agreed to.
		/// </summary>
		public UserConsentText ConsentText
		{
			get { return _ConsentText = GetPropertyValue("ConsentText", _ConsentText, IDConsentText); }
			set { _ConsentText = SetProperty(_ConsentText, value, ref _Attributes.IDConsentText, value != null ? value.IDConsentText : int.MinValue); }
		}

		/// <summary>
		/// The requests for confirmation sent for the consent.
		/// </summary>
		public UserConsentRequestCollectionForConsent ConfirmationRequests
		{
			get
			{
				// The collection is created on first access, so SaveAttrs saves requests only
				// after something has touched this property.
				if (_ConfirmationRequests == null)
					_ConfirmationRequests = new UserConsentRequestCollectionForConsent(_BusinessCore, "ConfirmationRequests", this);
				return _ConfirmationRequests;
			}
		}

		public bool IsRevoked
		{
			// The result depends only on AcquirePhase; IsValid is not consulted.
			get { return AcquirePhase == EnumConsentAcquirePhase.REVOKED; }
		}

		/// <summary>
		/// The consent was revoked by the person.
		/// </summary>
		public void Revoke()
		{
			AcquirePhase = EnumConsentAcquirePhase.REVOKED;
			// Only the attributes in memory change here; nothing is saved.
			IsValid = false;
		}

		/// <summary>
		/// The consent was verified from the e-mail whose hash is given.
		/// </summary>
		public bool IsVerifiedAgainst(string emailHash)
		{
			// A null or empty hash never matches, so a consent whose VerifiedEmail is empty does
			// not pass with an empty hash. An unverified consent fails whatever the hash.
			return IsVerified && !string.IsNullOrEmpty(emailHash) && VerifiedEmail == emailHash;
		}

		/// <summary>
		/// The request sent with the code (compared without case), or null.
		/// </summary>
		public UserConsentRequest FindConsentRequest(string code)
		{
			for (int i = 0; i < ConfirmationRequests.Count; i++)
			{
				UserConsentRequest request = ConfirmationRequests[i] as UserConsentRequest;
				// The comparison is ordinal and ignores case, so a stored code ab12 matches a
				// given AB12. The first match in collection order is returned.
				if (string.Equals(request.Code, code, StringComparison.OrdinalIgnoreCase))
					return request;
			}
			return null;
		}

		/// <summary>
		/// A new request for confirmation with the code, saved with the consent.
		/// </summary>
		public UserConsentRequest AddRequest(string code, UserConsentText consentText)
		{
			UserConsentRequest request = new UserConsentRequest(_BusinessCore, this, code, consentText);
			// The request joins the lazily created collection and is written when the consent is
			// saved.
			ConfirmationRequests.Add(request);
			return request;
		}

		/// <summary>
		/// A new record of the processing log of this consent, saved with it.
		/// </summary>
		public LogDataProcessing AddLogItem()
		{
			LogDataProcessing log = new LogDataProcessing(_BusinessCore);
			// Assigning the consent links the log record to it before the record is queued.
			log.UserConsent = this;
			_LogItems.Add(log);
			return log;
		}

		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override void CreateAttributes()
		{
		}

		/// <summary>
		/// Consents use the BaseModule of the micro core's bases as their data module.
		/// </summary>
		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}

		/// <summary>
		/// A new consent keeps the key of its processing reason; the log and the requests are
		/// saved after it.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// On insert the reason's key is copied again from the cached object, picking up a key
			// that object received after it was assigned here.
			if (_SaveState == EnumSaveState.INSERTED)
			{
				if (_AssignedProcessingReason != null) _Attributes.IDAssignedProcessingReason = _AssignedProcessingReason.IDAssignedProcessingReason;
				if (_Attributes.CreatedOn == DBEngine.DATETIME_NULL_VALUE) _Attributes.CreatedOn = DateTime.Now;
			}
			// The consent row is written before its children, because UserConsentRequest.SaveAttrs
			// copies IDUserConsent from the consent when the request is inserted.
			base.SaveAttrs(CheckVersion);
			if (_ConfirmationRequests != null) _ConfirmationRequests.SaveCollection(CheckVersion);
			foreach (LogDataProcessing log in _LogItems) log.Save(CheckVersion);
			// Clearing the queue keeps a later save from writing the same log records again.
			_LogItems.Clear();
		}
		#endregion

		#region Constructors
		public UserConsent(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public UserConsent(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// A new consent to the assigned processing reason.
		/// </summary>
		public UserConsent(BusinessCore inBusinessCore, AssignedProcessingReason reason) : base(inBusinessCore)
		{
			AssignedProcessingReason = reason;
			// A new consent starts in the NOT_INSERTED phase, written straight into the attributes
			// instead of through the AcquirePhase setter.
			_Attributes.AcquirePhase = (short)EnumConsentAcquirePhase.NOT_INSERTED;
		}
		#endregion
	}
}
