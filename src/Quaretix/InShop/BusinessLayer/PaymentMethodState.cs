namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Payment states of an order's payment method (OrderPaymentMethod.PaymentState).
	/// </summary>
	public static class PaymentMethodState
	{
		public const short PAID = (short)EnumPaymentState.PAYMENT_SUCCESS;
		public const short PREPAID = 7;
	}
}
