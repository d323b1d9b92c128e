namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// Udava, o jaký typ upozornění se jedná u nastavení konektoru v designéru
    /// </summary>
    public enum DCWarningSetupEnum
    {
        /// <summary>
        /// The connector has no main setup yet.
        /// </summary>
        DCWarningMainSetupMissing,
        /// <summary>
        /// The existing setup must be converted before it can be used.
        /// </summary>
        DCWarningConvertRequire,
    }
}
