/*
 * Holds one EET transfer record log entry from the dashboard service in a local form that the
 * InShop item framework can read by property name. The constructor copies the service object field
 * by field and maps its state onto the business-layer enum by name. GetValue finds any public
 * property at run time through reflection. IDTransferRecord, Repeat, OrderDomain and
 * IsValidlyRegistered are not set by the constructor, so they keep their default values until a
 * caller sets them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices;

namespace Quaretix.InShop.Designer.Modules.EETSettings {
	/// <summary>
	/// Kopie services.EETRecordLogInfo, located in inShopDesigner
	/// </summary>

	class TransferRecordLogInfo : Quaretix.InShop.Modules.IInShopItem {
		#region properties
		#region private members
		private int mIDTransferRecord;
		private int mIDTransferRecordLog;
		private string mTransferDocID;
		private DateTime mCreatedOn;
		private DateTime mSendOn;
		/// <summary>
		/// This field uses the business-layer enum rather than the service enum, so the constructor
		/// can fill it only through the name-based conversion below.
		/// </summary>
		private Quaretix.InShop.BusinessLayer.EetTransferRecordState mState;
		private string mErrors;
		private double mPaidAmount;
		private string mPKP;
		private string mBKP;
		private DateTime mTransferDate;
		private string mFIK;
		private bool mIsPostponed;
		private bool mIsTest;
		private bool mRepeat;
		private string mWarnings;
		private string mOrderDomain;
		private bool mIsValidlyRegistered;
		private bool mServerAsTest;
		private string mMessage;
		private string mResponse;
		#endregion private members
		#region public properties
		public int IDTransferRecord { get { return mIDTransferRecord; } set { mIDTransferRecord = value; } }
		public int IDTransferRecordLog { get { return mIDTransferRecordLog; } set { mIDTransferRecordLog = value; } }
		public string TransferDocID { get { return mTransferDocID; } set { mTransferDocID = value; } }
		public DateTime CreatedOn { get { return mCreatedOn; } set { mCreatedOn = value; } }
		public DateTime SendOn { get { return mSendOn; } set { mSendOn = value; } }
		public Quaretix.InShop.BusinessLayer.EetTransferRecordState State { get { return mState; } set { mState = value; } }
		public string Errors { get { return mErrors; } set { mErrors = value; } }
		public double PaidAmount { get { return mPaidAmount; } set { mPaidAmount = value; } }
		public string PKP { get { return mPKP; } set { mPKP = value; } }
		public string BKP { get { return mBKP; } set { mBKP = value; } }
		public DateTime TransferDate { get { return mTransferDate; } set { mTransferDate = value; } }
		public string FIK { get { return mFIK; } set { mFIK = value; } }
		public bool IsPostponed { get { return mIsPostponed; } set { mIsPostponed = value; } }
		public bool IsTest { get { return mIsTest; } set { mIsTest = value; } }
		#endregion public properties (directly stored)
		#region interface IInShopItem
		/// <summary>
		/// [interface] - access to IInShopObject values
		/// </summary>
		/// <param name="property">Property (field or parametr) name</param>
		/// <returns>Property value</returns>
		public object GetValue(string property)
		{
			// The lookup ignores case and is limited to public instance properties, so
			// GetValue("fik") returns FIK, while a backing field such as mFIK cannot be reached
			// this way.
			System.Reflection.PropertyInfo pi = this.GetType().GetProperty(property, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance);
			// An unknown property name gives null instead of an exception, so a caller cannot tell
			// a missing property from a property whose value is null.
			if (pi != null)
				return pi.GetValue(this, null);
			else
    return null;
	}
		#endregion interface IInShopItem
		#region public properties (not directly stored or loaded from attached objects)
		public bool Repeat { get { return mRepeat; } set { mRepeat = value; } }
		public string Warnings { get { return mWarnings; } set { mWarnings = value; } }
		public string OrderDomain { get { return mOrderDomain; } set { mOrderDomain = value; } }
		public bool IsValidlyRegistered { get { return mIsValidlyRegistered; } set { mIsValidlyRegistered = value; } }
		public bool ServerAsTest { get { return mServerAsTest; } set { mServerAsTest = value; } }
		public string Message { get { return mMessage; } set { mMessage = value; } }
		public string Response { get { return mResponse; } set { mResponse = value; } }
		#endregion public properties (not directly stored or loaded from attached objects)
		#region constructors
		/// <summary>
		/// Converts eetservices.EETRecordLogInfo to TransferRecordLogInfo; 
		///   mainly important for State State, where standard conversion does not work beacause of .delivered
		/// </summary>
		/// <param name="source">Source object</param>
		public TransferRecordLogInfo(EETRecordLogInfo source) {
			// A null source throws NullReferenceException here, before any property is assigned.
			this.IDTransferRecordLog = source.IDTransferRecordLog;
			this.TransferDocID = source.TransferDocID;
			this.IsPostponed = source.IsPostponed;
			this.IsTest = source.IsTest;
			this.ServerAsTest = source.ServerAsTest;
			this.CreatedOn = source.CreatedOn;
			this.SendOn = source.SendOn;
			this.PaidAmount = source.PaidAmount;
			this.PKP = source.PKP;
			this.BKP = source.BKP;
			this.TransferDate = source.TransferDate;
			this.FIK = source.FIK;
			// The state is the only value that is converted rather than copied; if the conversion
			// fails, the constructor throws and no object is created.
			this.State = convertToEETTransferRecordState(source.State);
			this.Errors = source.Errors;
			this.Warnings = source.Warnings;
			this.Message = source.Message;
			this.Response = source.Response;
		}
		#endregion constructors
		#region private functions

		/// <summary>
		/// Converts dasboardservices.EetTransferRecordState to BusinessLayer.EetTransferRecordState
		/// </summary>
		/// <param name="eetTransferRecordState">dasboardservices.EetTransferRecordState</param>
		/// <returns>converted BusinessLayer.EetTransferRecordState</returns>
		private Quaretix.InShop.BusinessLayer.EetTransferRecordState convertToEETTransferRecordState(dashboardservices.EetTransferRecordState eetTransferRecordState) {
			// The two enum types are linked only through the member name, so each state needs an
			// identically named member on both sides. A value with no name in the service enum
			// turns into its number here, and TryParse then treats it as a numeric value.
			string eetTransferRecordStateString = eetTransferRecordState.ToString();
			Quaretix.InShop.BusinessLayer.EetTransferRecordState result;
			// TryParse is used here without its ignore-case option, so names that differ only in
			// letter case do not match. For example, a state that exists in the service enum but
			// not in the business layer ends in the FormatException below, and its message carries
			// that name.
			if (!Enum.TryParse(eetTransferRecordStateString, out result))
				throw new FormatException("Neznamy stav zaznamu o trzbe: "+eetTransferRecordStateString);
			return result;
		}
		#endregion private functions
		#endregion properties
	}
}
