using System;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.MicroCore.Users.Subjects
{
	/// <summary>
	/// Contains firm attributes requirements and methods which are used
	/// when a request for firm is done.
	/// </summary>
	public class FirmAttributes : ISObjectBaseAttributes
	{
		/// <summary>
		/// Primary key
		/// </summary>
		/// <returns></returns>
		public override int GetPrimaryKey()
		{
			// The primary key of a firm is IDFirm.
			return this.IDFirm;
		}
		/// <summary>
		/// Sets primary key
		/// </summary>
		/// <param name="Value"></param>
		public override void SetPrimaryKey(int Value)
		{
			this.IDFirm = Value;
		}

		#region properties
        /// <summary>
        /// int.MinValue marks an ID that has not been set yet.
        /// </summary>
        public int IDFirm = int.MinValue;
        public string CompanyName = string.Empty;
        public string CompanyID = string.Empty;
        public string TaxID = string.Empty;
        public string VerifiedTaxID = string.Empty;
        public int IDFirmAddress = int.MinValue;
        public bool TaxPayer = true;
        public short TaxPayerVerification = 0;
        /// <summary>
        /// DBEngine.DATETIME_NULL_VALUE marks a verification date that has not been set.
        /// </summary>
        public DateTime TaxPayerVerifiedOn = DBEngine.DATETIME_NULL_VALUE;
        public string TaxIDVerificationCode = string.Empty;
		#endregion	

		/// <summary>
		/// Class constructor
		/// </summary>
		public FirmAttributes()
		{ }
	}
}
