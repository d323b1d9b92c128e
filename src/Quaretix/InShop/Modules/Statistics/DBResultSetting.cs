/*
 * Maps a numeric result-table selector to the database table name, key column and value columns a
 * statistics report reads, and picks a default sort column from the stored procedure name. Callers
 * set the public fields ResTable and ProcName and then read the properties. Each property runs its
 * switch again on every access, and nothing is cached.
 */
using System;

namespace Quaretix.InShop.Modules.Statistics
{
    /// <summary>
    /// Rozdíl mezi tabulkou a typem reportu tkví v tom, že jeden typ reportu může mít několik variant
    /// Např. Statistika pro obdobi = toto za shop jako celek nebo po jednotlivých období jako tabulka
    /// </summary>
    public class DBResultSetting
    {


        /// <summary>
        /// Value columns for selector 0. Every ValueFields caller gets this same array instance, so
        /// changing an element changes it for all settings.
        /// </summary>
        static readonly string[] cShopTotalsValueFields = { "IPCount", "VisitsCount", "RegVisitsCount", 
            "OldVisitsCount", "OrdersCount", "OrdersPrice", "OrdersPriceWithVat", "CancelledOrdersCount", "FinishedOrdersCount", "DelOrdersCount", "DelOrdersPrice", 
            "DelOrdersPriceWithVat", "PartVisitsCount", "PartOrdersCount", "PartOrdersPrice", "PartOrdersPriceWithVat", "PartDelOrdersCount", "PartDelOrdersPrice", 
            "PartDelOrdersPriceWithVat", "PartFinishedOrdersCount", "HomePageVisitors", "PageViews" };
        static readonly string[] cItemsValueFields = { "VisitsCount", "RegVisitsCount", "VisitedPagesCount", "OrdersCount", "OrdersPrice", "OrdersPriceWithVat", "OrderedItemsCount",
            "DelOrdersCount", "DelOrdersPrice", "DelOrdersPriceWithVat", "DelOrderedItemsCount" ,
            "PartOrdersCount", "PartOrdersPrice", "PartOrdersPriceWithVat", "PartOrderedItemsCount" ,
            "PartDelOrdersCount", "PartDelOrdersPrice", "PartDelOrdersPriceWithVat", "PartDelOrderedItemsCount" };
        static readonly string[] cTextsValueFields = { "Count", "VisitsCount", "OrdersCount", "OrdersPrice", "OrdersPriceWithVat" };


        public int IDReport;

        /// <summary>
        /// Starts as an empty string so getDefSorting can call ToLower on it before any name is
        /// set.
        /// </summary>
        public string ProcName = "";

        /// <summary>
        /// Jedna z konstant: STAT_RESULTS_ShopTotals, STAT_RESULTS_Items, STAT_RESULTS_Texts
        /// </summary>
        public int ResTable;

        /// <summary>
        /// Jedna z tabulek číselníků: STAT_ITEMS, STAT_TEXTS, Level
        /// </summary>
        public int TextMeaning;


        /// <summary>
        /// Selectors 0, 1 and 2 name the three result tables; any other ResTable value gives an
        /// empty string rather than an exception.
        /// </summary>
        string getTableName()
        {
            switch (ResTable)
            {
                case 0:
                    return "STAT_Results_ShopTotals";
                case 1:
                    return "STAT_Results_Items";
                case 2:
                    return "STAT_Results_Texts";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Compares the procedure name case-insensitively, so "LevelVisits" and "levelvisits" both
        /// sort by VisitsCount; every other name gives an empty string.
        /// </summary>
        string getDefSorting()
        {
            switch (ProcName.ToLower())
            {
                case "levelvisits":
                    return "VisitsCount";
            }
            return "";
        }

        public string TableName
        {
            get
            {
                return getTableName();
            }
        }

        public string DefaultSorting
        {
            get
            {
                return getDefSorting();
            }
        }

        public string[] ValueFields
        {
            get
            {
                return getValueFields();
            }
        }

        public string IDField
        {
            get
            {
                return getIDField();
            }
        }

        /// <summary>
        /// Unlike the other lookups, an unknown selector yields null here, so callers must check
        /// before iterating.
        /// </summary>
        string[] getValueFields()
        {
            switch (ResTable)
            {
                case 0:
                    return cShopTotalsValueFields;
                case 1:
                    return cItemsValueFields;
                case 2:
                    return cTextsValueFields;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Key column per table on the same 0, 1, 2 selector: shop-totals rows by report, item rows
        /// by item, text rows by text.
        /// </summary>
        string getIDField()
        {
            switch (ResTable)
            {
                case 0:
                    return "IDReport";
                case 1:
                    return "IDItem";
                case 2:
                    return "IDText";
                default:
                    return "";
            }
        }

    }
}
