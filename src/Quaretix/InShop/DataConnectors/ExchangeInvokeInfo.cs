namespace Quaretix.InShop.DataConnectors
{
	public enum EnumExchangeInvokeType
	{
		UserInterface,
		Scheduler
	}

	/// <summary>
	/// Who started an exchange (the Designer, or a task of the scheduler and its run).
	/// </summary>
	public class ExchangeInvokeInfo
	{
		public EnumExchangeInvokeType InvokeType { get; set; } = EnumExchangeInvokeType.UserInterface;
		public int IDScheduledTask { get; set; }
		public int IDRun { get; set; }
	}
}
