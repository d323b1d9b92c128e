/*
 * Records one request for confirming a consent: the code that was sent and the consent text it
 * went with, kept in a serializable attributes record. A new request is built with its consent and
 * text, which set both keys, and is marked INSERTED at once. On insert, saving first takes the
 * consent's key again and stamps the creation time, then lets the base class write the row.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
	[Serializable]
	public class UserConsentRequestAttributes : BaseAttributes
	{
		/// <summary>
		/// int.MinValue means no key. GetPrimaryKey and SetPrimaryKey expose IDUserConsentRequest
		/// to the base class.
		/// </summary>
		public int IDUserConsentRequest = int.MinValue;
		public int IDUserConsent = int.MinValue;
		public int IDConsentText = int.MinValue;
		public string Code = string.Empty;
		public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;

		public override int GetPrimaryKey()
		{
			return IDUserConsentRequest;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDUserConsentRequest = Value;
		}
	}

	/// <summary>
	/// A request for confirmation of a consent: the code sent to the person and the consent text
	/// it was sent with.
	/// </summary>
	public class UserConsentRequest : BaseBusinessObject
	{
		private UserConsentRequestAttributes _Attributes = new UserConsentRequestAttributes();
		private UserConsent _UserConsent = null;
		private UserConsentText _ConsentText = null;

		public int IDUserConsentRequest
		{
			get { return _Attributes.IDUserConsentRequest; }
		}

		public int IDUserConsent
		{
			get { CheckAttributes("IDUserConsent"); return _Attributes.IDUserConsent; }
		}

		public int IDConsentText
		{
			get { CheckAttributes("IDConsentText"); return _Attributes.IDConsentText; }
		}

		public string Code
		{
			get { CheckAttributes("Code"); return _Attributes.Code; }
			set { _Attributes.Code = SetAttrribute(ref _Attributes.Code, value); }
		}

		public DateTime CreatedOn
		{
			get { CheckAttributes("CreatedOn"); return _Attributes.CreatedOn; }
		}

		public UserConsent UserConsent
		{
			get { return _UserConsent = GetPropertyValue("UserConsent", _UserConsent, IDUserConsent); }
			// The link setters pass the new object's key, or int.MinValue for null, to SetProperty
			// along with the key field.
			set { _UserConsent = SetProperty(_UserConsent, value, ref _Attributes.IDUserConsent, value != null ? value.IDUserConsent : int.MinValue); }
		}

		public UserConsentText ConsentText
		{
			get { return _ConsentText = GetPropertyValue("ConsentText", _ConsentText, IDConsentText); }
			set { _ConsentText = SetProperty(_ConsentText, value, ref _Attributes.IDConsentText, value != null ? value.IDConsentText : int.MinValue); }
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		/// <summary>
		/// A new request keeps the key of its consent, which is saved first.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_SaveState == EnumSaveState.INSERTED)
			{
				// The consent may have been inserted after this request was built, so its key is
				// read now. UserConsent.SaveAttrs writes itself before saving its requests, so the
				// key is set by then.
				if (_UserConsent != null) _Attributes.IDUserConsent = _UserConsent.IDUserConsent;
				// CreatedOn gets the current local time only if it is still unset.
				if (_Attributes.CreatedOn == DBEngine.DATETIME_NULL_VALUE) _Attributes.CreatedOn = DateTime.Now;
			}
			base.SaveAttrs(CheckVersion);
		}

		public UserConsentRequest(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public UserConsentRequest(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// A new request of the consent with the code and the consent text (may be null).
		/// </summary>
		public UserConsentRequest(BusinessCore inBusinessCore, UserConsent consent, string code, UserConsentText consentText) : base(inBusinessCore)
		{
			UserConsent = consent;
			ConsentText = consentText;
			_Attributes.Code = code;
			// The state is set to INSERTED right away, so SaveAttrs copies the consent key and the
			// creation time the first time it runs.
			_SaveState = EnumSaveState.INSERTED;
		}
	}
}
