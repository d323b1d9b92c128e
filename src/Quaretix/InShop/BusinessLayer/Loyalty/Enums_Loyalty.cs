/*
 * Enumerations for the loyalty points scheme. They cover whether a product can be bought for
 * points, where a customer coefficient applies and when order points are submitted. They also give
 * the type, state and error codes of points transactions.
 */
namespace Quaretix.InShop.BusinessLayer.Loyalty
{
	public enum CanBuyForPointsEnum
	{
		UNSPECIFIED = 0,
		ENABLED = 1,
		DISABLED = 2
	}

	public enum CustomerCoefficientUsageEnum
	{
		ONREQUIREDPRICE = 0,
		ONGAINEDPOINTS = 1
	}
	public enum OrderPointsSubmittingEnum
	{
		IMMEDIATELY = 0,
		WHENEXECUTED = 1
	}

	public enum EnumPointsTransactionType
	{
		ORDER_BONUS = 0,
		POINTS_PAY = 1,
		OTHER = 2,
		ADMINISTRATOR = 3
	}

	public enum EnumPointsTransactionState
	{
		COMMITTED = 0,
		PREPARED = 1,
		CANCELED = 2,
		NOT_VALID = 3
	}

	public enum EnumPointsTransactionError
	{
		NO_ERROR = 0,
		GOING_TO_DEBET = 1,
		TRANSACTION_DUPLICITY = 2,
		NO_UPDATENABLE = 3
	}
}
