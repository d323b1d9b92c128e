namespace Quaretix.InShop.DataTransfer
{
	/// <summary>
	/// Mode of an exchange run; sent to the server as a number.
	/// </summary>
	public enum EnumExchangeMode
	{
		All = 0,
		emInitialize = 1,
		emUpdate = 2,
		Fixed = 3,
		Export = 4,
		Demand = 5,
		ServerImport = 6
	}

	public enum EnumExchangeDirect
	{
		Export = 0,
		Import = 1
	}
}
