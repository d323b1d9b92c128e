namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Values 1 and 2 each disable one direction; 3 enables both.
	/// </summary>
	public enum EnumExchangeType
	{
		/// <summary>Zakaz vymeny</summary>
		EXCHANGEDISABLED = 0,
		/// <summary>Zakaz importu</summary>
		IMPORTDISABLED = 1,
		/// <summary>Zakaz exportu</summary>
		EXPORTDISABLED = 2,
		/// <summary>Import i export povolen</summary>
		ALLENABLED = 3
	}
}
