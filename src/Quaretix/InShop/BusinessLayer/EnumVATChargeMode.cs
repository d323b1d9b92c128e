namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// REVERSE marks reverse charge of VAT.
    /// </summary>
    public enum EnumVATChargeMode
    {
		/// <summary>
		/// "Processed (normal mode)",
		/// </summary>
		NORMAL = 0,
		/// <summary>
		/// "Processed (reverse charge)",
		/// </summary>
		REVERSE = 1
	}
}
