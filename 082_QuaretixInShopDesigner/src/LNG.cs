namespace Quaretix.InShop.Designer
{
    /// <summary>
    /// Numeric string IDs of the language packs (LanguageManager.GetString(LNG)); 0 is the
    /// program's caption.
    /// </summary>
    public enum LNG
    {
        VATRATES_CAPTION = 6001,
        VATRATESEDIT_CAPTION = 6002,
        NEWPRICELIST_DIVIDESHET_UPDATESHETAMOUNT = 6003
    }
}
