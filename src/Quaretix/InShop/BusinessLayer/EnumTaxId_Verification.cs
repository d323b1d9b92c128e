/*
 * Holds tax-ID verification states and taxpayer verification levels: negative values are failures,
 * zero is none and positive values are progress.
 */
namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>EnumVerification - "CVR.VERIFYLEVEL.{value}" konstanty</summary>
	public enum EnumTaxIDVerificationState
	{
		FAILED = -99,
		ADDRESS_MISMATCH = -4,
		ADDRESS_PARTIAL = -3,
		/// <summary>
		/// Shares the value -3 with ADDRESS_PARTIAL, so a stored -3 cannot tell them apart.
		/// </summary>
		NAME_MISMATCH = -3,
		NAME_PARTIAL = -2,
		TAXID_INVALID = -1,
		NONE = 0,
		EXPIRED = 1,
		INPROGRESS = 2,
		VERIFIED_TAXIDONLY = 3,
		VERIFIED_FULL = 4,
		NotVerified = NONE,
		DECLINED = TAXID_INVALID,
	}

	/// <summary>EnumVerification - "ACCOUNT.{value}" konstanty</summary>
	public enum EnumTaxPayerVerificationLevel : short
	{
		REJECTED	= -1,
		NONE		= 0,
		AUTO_PARTIAL = 1,
		AUTO_FULL	= 2,
		MANUAL		= 3,
		UNVERIFIED = NONE,
		DECLINED = REJECTED,
		INDICATED = MANUAL
	}
}
