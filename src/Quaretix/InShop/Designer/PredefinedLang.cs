namespace Quaretix.InShop.Designer
{
    /// <summary>
    /// Numeric string IDs of the language packs used by name (GetString((int)PredefinedLang.X)).
    /// </summary>
    public enum PredefinedLang
    {
        Button_OK = 10,
        Button_Cancel = 13,
        Error = 6010,
        GenXMsgFileDoesntExist = 6011,
        GenXMsgFileLocked = 6012,
        CSVImport_FirstLabel = 6013,
        CSVMapping_tvwFields_ChangeNodeCaption = 6014,
        CSVMapping_MustBoundAll = 6015,
        Error_CSV2SmallFile = 6016
    }
}
