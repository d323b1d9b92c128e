namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Controls when a cancellation receipt is sent after a receipt was sent.
	/// </summary>
	public enum EnumEetCancelOrderMode
	{
		/// <summary>Storno se bude odesilat ve vsech pripadech, kdy doslo k odeslani uctenky.</summary>
		ALWAYS = 0,
		/// <summary>Storno se nebude nikdy odesilat uctenky.</summary>
		NEVER = 1,
		/// <summary>Storno se odesle vzdy pokud nedoslo k dokonceni platby online.</summary>
		UNFINISHEDPAYMENT = 2
	}
}
