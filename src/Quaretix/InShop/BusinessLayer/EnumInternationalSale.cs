namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// DISABLED is 100, apart from the graded EU restrictions 0 to 3.
    /// </summary>
    public enum EnumInternationalSale
    {
        /// <summary>
        /// Full support for EU and world citizen
        /// </summary>
        FULL_ENABLED = 0,
        /// <summary>
        /// EU without VAT sale disabled - online payment is required
        /// </summary>
        EU_WITHOUTVAT_DISABLED = 1,
        /// <summary>
        /// Online payment for EU during purchase without VAT is not allowed, e.g. VIES is not working
        /// </summary>
        EU_ONLINEPAYMENT_WITHOUTVAT_DISABLED = 2,
        /// <summary>
        /// EU sale without VAT and with online payment is disabled
        /// </summary>
        EU_DISABLED = 3,
        /// <summary>
        /// International sale disabled at all
        /// </summary>
        DISABLED = 100
    }
}
