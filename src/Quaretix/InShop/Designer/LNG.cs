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

    public static class LNGExtension
    {
        /// <summary>
        /// String of the current language pack by its named numeric identifier.
        /// </summary>
        public static string GetString(this Quaretix.InShop.Designer.Languages.LanguageManager manager, LNG stringID)
        {
            return manager.GetString((int)stringID);
        }
    }
}
