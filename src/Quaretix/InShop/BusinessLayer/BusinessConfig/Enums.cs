namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// Ochrana dat: bez ochrany, chraneny objekt/dotaz, sifrovane osobni udaje.
    /// </summary>
    public enum EnumDataProtection
    {
        NONE,
        YES,
        PERSONALDATA
    }

    /// <summary>
    /// Pouziti dotazu na serveru a lokalne.
    /// </summary>
    public enum EnumServerLocalUsage
    {
        NONE,
        ONSERVERLOCAL,
        ONSERVERLOCALCONST,
        BOTH
    }

    /// <summary>
    /// Rezim exportu/vymeny dat; Export je vychozi.
    /// </summary>
    public enum EnumExportMode
    {
        Export,
        Exchange,
        Change,
        Change_Export,
        ForExport,
        LimitedForExport,
        DataTransfer,
        None
    }
}
