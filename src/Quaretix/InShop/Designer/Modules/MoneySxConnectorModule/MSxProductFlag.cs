namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
    /// <summary>
    /// Product flags of Money Sx offered in the flags mapping grid; the member name is the key
    /// stored in FlagsMapping.
    /// </summary>
    public enum MSxProductFlag
    {
        MoneySxFlagBestSeller,
        MoneySxFlagFeatured,
        MoneySxFlagNew,
        MoneySxFlagPromo,
        MoneySxFlagSale,
        MoneySxFlagStockAlarm,
        MoneySxFlagSuggestion,
        MoneySxFlagTop,
        MoneySxFlagTrade,
        MoneySxFlagDarkProdejna,
        MoneySxFlgaDosazeno,
        MoneySxFlagPripravujse,
        MoneySxFlagBrzyDodani,
        MoneySxFlagEan13Zadano,
        MoneySxFlagUzivatelska1,
        MoneySxFlagUzivatelska2,
        MoneySxFlagUzivatelska3,
        MoneySxFlagUzivatelska4,
        MoneySxFlagUzivatelska5,
        MoneySxFlagUzivatelska6,
        MoneySxFlagUzivatelska7,
        MoneySxFlagUzivatelska8,
        MoneySxFlagUzivatelska9,
        MoneySxFlagUzivatelska10
    }

    /// <summary>
    /// Own fields of Money Sx products offered in the own fields mapping grid; the member name is
    /// the key stored in OwnFieldsMapping.
    /// </summary>
    public enum MSxOwenFiled
    {
        MoneySxOWFText1,
        MoneySxOWFText2,
        MoneySxOWFText3,
        MoneySxOWFText4,
        MoneySxOWFText5,
        MoneySxOWFNum1,
        MoneySxOWFNum2,
        MoneySxOWFNum3,
        MoneySxOWFDate1,
        MoneySxOWFDate2,
        MoneySxOWFDate3
    }
}
