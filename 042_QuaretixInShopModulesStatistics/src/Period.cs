namespace Quaretix.InShop.Modules.Statistics
{
    /// <summary>
    /// Vŷčet podporovaných typñ obdobŷ
    /// </summary>
    public enum PeriodTypeEnum
    {
        /// <summary>
        /// Volimé obdobé
        /// </summary>
        Custom = -1,
        /// <summary>
        /// Den
        /// </summary>
        Day = 0,
        /// <summary>
        /// Tỳden
        /// </summary>
        Week = 1,
        /// <summary>
        /// ½st mesšce
        /// </summary>
        MonthPart = 2,
        /// <summary>
        /// Mesšc
        /// </summary>
        Month = 3,
        /// <summary>
        /// Rok
        /// </summary>
        Year = 4
    }

    /// <summary>
    /// Vŷčet podporovaných typñ obdobŷ pro výbñr z formuláře
    /// </summary>
    public enum SelPeriodTypeEnum
    {
        /// <summary>
        /// Den
        /// </summary>
        Day = 0,
        /// <summary>
        /// Tỳden
        /// </summary>
        Week = 1,
        /// <summary>
        /// Mesšc
        /// </summary>
        Month = 2,
        /// <summary>
        /// Çtvrtletý
        /// </summary>
        Quorter = 3,
        /// <summary>
        /// Rok
        /// </summary>
        Year = 4,
        /// <summary>
        /// Volimé obdobé
        /// </summary>
        Custom = 5
    }

    /// <summary>
    /// Vŷčet podporŷch typŷ obdobŷ pro vçtváení grafñ zpráv
    /// </summary>
    public enum ViewPeriodTypeEnum
    {
        /// <summary>
        /// Mesšc
        /// </summary>
        Month = 0,
        /// <summary>
        /// Rok
        /// </summary>
        Year = 1,
        /// <summary>
        /// Free range chosen by the user rather than a fixed month or year.
        /// </summary>
        Custom = 2
    }

    /// <summary>
    /// Vŷčet podporovaných způsobŮ urçování pƒedchozího obdobé
    /// </summary>
    public enum PreviousPeriodEnum
    {
        /// <summary>
        /// Nejblišší pƒedchozí obdobé
        /// </summary>
        Nearest = 0,
        /// <summary>
        /// Pƒedchozí obdobé se zobrazí ve stejném dni pƒedchozího tỳdne
        /// </summary>
        InPreviousWeek = 1,
        /// <summary>
        /// Pƒedchozí obdobé se zobrazí ve stejném dni pƒedchozího mesšce
        /// </summary>
        InPreviousMonth = 2,
        /// <summary>
        /// Pƒedchozí obdobé se zobrazí ve stejném dni pƒedchozího roku
        /// </summary>
        InPreviousYear = 3,
        /// <summary>
        /// Hodnota v pƒedchozí obdobé pro urçování trendŹ se počíltá jako prñmćrná hodnota za mesšc ped akutálním
        /// </summary>
        AvgForLastMonth = 4,
        /// <summary>
        /// Hodnota v pƒedchozí obdobé pro urçování trendŹ se počíltá jako prñmćrná hodnota za poslední 3 mesšce
        /// </summary>
        AvgForLast3Months = 5,
        /// <summary>
        /// Hodnota v pƒedchozí obdobé pro urçování trendŹ se počíltá jako prñmćrná hodnota za poslední 6 mesšcŮ
        /// </summary>
        AvgForLast6Months = 6
    }
}
