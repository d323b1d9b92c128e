namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// UNKNOWN means the value has not been sent yet.
	/// </summary>
	public enum EnumEetInsertMethod
	{
		/// <summary>Stavova hodnota jeste nebyla odeslana.</summary>
		UNKNOWN = 0,
		/// <summary>Systém Quaretix.InShop.NET Enterprise odeslal tržby do systemu EET automaticky.</summary>
		AUTO = 1,
		/// <summary>Obsluha odeslala energeticky úspornou objednávku do systému EET navázáním do uzávěrky z pokladní aplikace.</summary>
		MANUAL = 2
	}
}
