/*
 * Static string fields that name kinds of cached objects, grouped into shop, SHOPMANAGER,
 * MicroCore and Bs entries plus a default.
 */
using Quaretix.InShop.Misc.Cache;

namespace Quaretix.InShop.Misc.Cache
{
    public class CacheObjectTypes
    {
        /// <summary>
        /// An instance has no members of its own; all values are static.
        /// </summary>
        public CacheObjectTypes() { }
        /// <summary>
        /// The fields are static but not readonly, so an assignment anywhere changes the value for
        /// every reader.
        /// </summary>
        public static string Product = "$$.PRODUCT$__";
        public static string Category = "$$.CATEGORY$__";
        public static string Price = "$$.PRICE$__";
        public static string Default = "$$.DEFAULT$__";

        /// <summary>
        /// Entries from here through ActionInfo share the SHOPMANAGER_ prefix inside the same $$.
        /// and $__ markers.
        /// </summary>
        public static string TagProcessor = "$$.SHOPMANAGER_TAGPROCESSOR$__";
        public static string ActionProcessor = "$$.SHOPMANAGER_ACTIONPROCESSOR$__";
        public static string TagStatus = "$$.SHOPMANAGER_TAGSTATUS$__";
        public static string ActionStatus = "$$.SHOPMANAGER_ACTIONSTATUS$__";

        public static string TagInfo = "$$.SHOPMANAGER_TAGINFO$__";
        public static string ActionInfo = "$$.SHOPMANAGER_ACTIONINFO$__";

        public static string MicroCoreISObjectRight = "$$.MICROCOREISOBJECTRIGHT$__";
        public static string MicroCoreFunctionRight = "$$.MICROCOREFUNCTIONRIGHT$__";
        public static string MicroCoreSession = "$$.MICROCORESESSION$__";
        public static string MicroCoreAccount = "$$.MICROCOREACCOUNT$__";
        public static string MicroCoreAddress = "$$.MICROCOREADDRESS$__";
        public static string MicroCoreSubAccounts = "$$.MICROCORESUBACCOUNTS$__";
        public static string MicroCoreSubject = "$$.MICROCORESUBJECT$__";
        public static string MicroCoreFirm = "$$.MICROCOREFIRM$__";
        public static string MicroCoreSubAccountsCount = "$$.MICROCORESUBACCOUNTSCOUNT$__";

        public static string BsCollection = "$$.BSCOLLECTION$__";
        public static string BsConfig = "$$.BSCONFIG$__";
        public static string BsProceduresConfig = "$$.BSPROCEDURESCONFIG$__";
        public static string LanguageSpecificTexts = "$$.LANGUAGESPECIFICTEXTS$__";

    }
}
