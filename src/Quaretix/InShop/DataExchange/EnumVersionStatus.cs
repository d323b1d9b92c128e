namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Kontekst odpovedi zda quick nebo full update
	/// </summary>
	public enum EnumVersionStatus
	{
		/// <summary>
		/// Result of the version check, telling whether a quick or a full update is needed.
		/// </summary>
		OK,
		CLEAN,
		OLDDB,
		OLDAPP,
		UNSUCCESSDATA
	}

	/// <summary>
	/// Kontekst odpovedi zda heslo k osobnim datum je vyplneno, je prazdne a nebo jestli neni neplatne
	/// </summary>
	public enum EnumCheckPersonalDataKeyPassword
	{
		/// <summary>
		/// Explicit values, so a stored or transferred number keeps its meaning if the members are
		/// reordered.
		/// </summary>
		VALID = 0,
		MISSING = 1,
		INVALID = 2
	}
}
