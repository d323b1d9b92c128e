/*
 * Business object for one log entry about personal-data processing. It ties a type code and a
 * message to a user consent, an assigned processing reason and a personal data holder by their
 * ids. Column values live in a nested attributes object created by the CreateAttributes override.
 * Each getter calls CheckAttributes with its own name before reading, and plain setters go through
 * SetAttrribute. Related objects are loaded lazily from the stored ids by GetPropertyValue, and
 * the object setters keep the cached object and the id in step via SetProperty.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
	using System;
	using Quaretix.InShop.MicroCore;
	using Quaretix.InShop.DatabaseLayer;
	using Quaretix.InShop.BusinessLayer;
	
	
	
	
	public class LogDataProcessing : BaseBusinessObject
	{
		
		private LogDataProcessingAttributes _Attributes;
		
		private UserConsent _UserConsent;
		
		private AssignedProcessingReason _AssignedProcessingReason;
		
		private PersonalDataHolder _PersonalDataHolder;
		
		/// <summary>
		/// The constructor that takes only the core writes _Attributes.Inserted, so the attributes
		/// object must already exist by the time the base constructor returns.
		/// </summary>
		protected override void CreateAttributes()
		{
			_Attributes = new LogDataProcessingAttributes();
		}
		
		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}
		
		/// <summary>
		/// Only this constructor, used for a new entry, stamps Inserted with the local time; the
		/// other two constructors do not set it here.
		/// </summary>
		public LogDataProcessing(BusinessCore core) : 
				base(core)
		{
			_Attributes.Inserted = DateTime.Now;
		}
		
		public LogDataProcessing(BusinessCore core, int PrimaryKey) : 
				base(core, PrimaryKey)
		{
		}
		
		public LogDataProcessing(BusinessCore core, ObjectData Data, string PropertyName) : 
				base(core, Data, PropertyName)
		{
		}
		
		public int IDRow
		{
			get
			{
				return _Attributes.IDRow;
			}
		}
		
		public int IDAssignedProcessingReason
		{
			get
			{
				CheckAttributes("IDAssignedProcessingReason");
				return _Attributes.IDAssignedProcessingReason;
			}
			set
			{
				_Attributes.IDAssignedProcessingReason = SetAttrribute(ref _Attributes.IDAssignedProcessingReason, value);
			}
		}
		
		public int IDPersonalDataHolder
		{
			get
			{
				CheckAttributes("IDPersonalDataHolder");
				return _Attributes.IDPersonalDataHolder;
			}
			set
			{
				_Attributes.IDPersonalDataHolder = SetAttrribute(ref _Attributes.IDPersonalDataHolder, value);
			}
		}
		
		public int IDUserConsent
		{
			get
			{
				CheckAttributes("IDUserConsent");
				return _Attributes.IDUserConsent;
			}
			set
			{
				_Attributes.IDUserConsent = SetAttrribute(ref _Attributes.IDUserConsent, value);
			}
		}
		
		public string Message
		{
			get
			{
				CheckAttributes("Message");
				return _Attributes.Message;
			}
			set
			{
				_Attributes.Message = SetAttrribute(ref _Attributes.Message, value);
			}
		}
		
		/// <summary>
		/// The stored short is cast straight to the enum, so a value with no matching member, such
		/// as 50, comes back as an unnamed enum value and does not throw.
		/// </summary>
		public LogDataProcessing.EnumLogDataProcessingType Type
		{
			get
			{
				CheckAttributes("Type");
				return ((LogDataProcessing.EnumLogDataProcessingType)(_Attributes.Type));
			}
			set
			{
				// The enum is narrowed to short for storage; every member's value fits in that
				// range.
				_Attributes.Type = SetAttrribute(ref _Attributes.Type, ((short)(value)));
			}
		}
		
		public UserConsent UserConsent
		{
			get
			{
				return _UserConsent = GetPropertyValue("UserConsent", _UserConsent, IDUserConsent);
			}
			set
			{
				// Assigning null clears the link by storing int.MinValue as IDUserConsent.
				_UserConsent = SetProperty(_UserConsent, value, ref _Attributes.IDUserConsent, ((value != null) 
										? value.IDUserConsent : int.MinValue));
			}
		}
		
		public AssignedProcessingReason AssignedProcessingReason
		{
			get
			{
				return _AssignedProcessingReason = GetPropertyValue("AssignedProcessingReason", _AssignedProcessingReason, IDAssignedProcessingReason);
			}
			set
			{
				// The key stored here is taken from value.IDAssignedProcessingReason.
				_AssignedProcessingReason = SetProperty(_AssignedProcessingReason, value, ref _Attributes.IDAssignedProcessingReason, ((value != null) 
										? value.IDAssignedProcessingReason : int.MinValue));
			}
		}
		
		public PersonalDataHolder PersonalDataHolder
		{
			get
			{
				return _PersonalDataHolder = GetPropertyValue("PersonalDataHolder", _PersonalDataHolder, IDPersonalDataHolder);
			}
			set
			{
				// Setting the holder also overwrites IDPersonalDataHolder, so the id setter and
				// this setter change the same attribute.
				_PersonalDataHolder = SetProperty(_PersonalDataHolder, value, ref _Attributes.IDPersonalDataHolder, ((value != null) 
										? value.IDPersonalDataHolder : int.MinValue));
			}
		}
		
		/// <summary>
		/// int.MinValue marks each unset id, including IDRow before a key is assigned; Message and
		/// Details start as empty strings, not null, and Inserted starts at
		/// DBEngine.DATETIME_NULL_VALUE.
		/// </summary>
		private class LogDataProcessingAttributes : BaseAttributes
		{
			
			public int IDRow = int.MinValue;
			
			public int IDAssignedProcessingReason = int.MinValue;
			
			public int IDPersonalDataHolder = int.MinValue;
			
			public int IDUserConsent = int.MinValue;
			
			public short Type = 0;
			
			public DateTime Inserted = DBEngine.DATETIME_NULL_VALUE;
			
			public string Message = "";
			
			public string Details = "";
			
			public override int GetPrimaryKey()
			{
				return IDRow;
			}
			
			public override void SetPrimaryKey(int Value)
			{
				IDRow = Value;
			}
		}
		
		/// <summary>
		/// Members are cast to and from the short Type attribute, so renumbering one changes what
		/// an existing Type value reads as; OTHER sits at 100, apart from the consecutive event
		/// codes 1 to 9.
		/// </summary>
		public enum EnumLogDataProcessingType
		{
			
			UNKNOWN = 0,
			
			LEGALTITLE_CHANGED = 1,
			
			REASON_EXPIRED = 2,
			
			CONSENT_ACQUIRED = 3,
			
			CONSENT_REVOKED = 4,
			
			CONSENT_VALIDATION_SENT = 5,
			
			CONSENT_VALIDATED = 6,
			
			CONSENT_VALIDATION_EXPIRED = 7,
			
			CONSENT_VALIDATION_FAILED = 8,
			
			CONSENT_VALIDATION_REQUEST_PREPARED = 9,
			
			OTHER = 100,
		}
	}
}
