namespace Quaretix.InShop.Designer.Modules.StatusBar
{
    /// <summary>
    /// Numbers of the status bar's texts in the language packs (GetString(int)).
    /// </summary>
    internal static class StringId
    {
        public const int RecordCountMsgZero = 5200;
        public const int RecordCountMsgOne = 5201;
        public const int RecordCountMsgFew = 5202;
        public const int RecordCountMsgMany = 5203;
        public const int RecordCountMsgSelected = 5204;
        public const int RecordCountMsgShown_1_2 = 5205;
        public const int RecordCountMsgShown_F_X = 5206;
        public const int RecordCountMsgShown_M_X = 5207;
        public const int SelectInterfaceLanguage = 5208;
    }
}
