
/*
 * Shared constants for the friendly URL module: level type codes, sentinel IDs, log file names and
 * the name of the actions configuration file.
 */
namespace Quaretix.InShop.Modules.FriendlyURL
{
    public static class Constants
    {

        /// <summary>
        /// Level type codes count down from root (4) to normal (1).
        /// </summary>
        public const byte ROOT_LEVEL_TYPE = 4;
        public const byte DEPARTMENT_LEVEL_TYPE = 3;
        public const byte SUBDIVISION_LEVEL_TYPE = 2;
        public const byte NORMAL_LEVEL_TYPE = 1;

        public static string FRIENDLY_URL_MANAGER = "FriendlyURLManager";
        // ked chcem debugovat url_managera pre pouzitie vo FRIENDLY URL, pouzijem tento subor

        public static string LOG_FILENAME = @"C:\NativeURL.txt";

        public static int LOGGING_PRIORITY = 5;

        public static int UNKNOWN_PARENT_ID = -3;
        public static int DEFAULT_ALLLEVELSPARENT_ID = -4;

        public static int UNKNOWN_DEPARTMENT_ID = -5;
        public static int UNKNOWN_SUBDIVISION_ID = -6;

        public static int ALLLEVELS_PARENT_ID = -7;
        public static int DEPARTMENTS_PARENT_ID = -1000;


        /// <summary>
        /// FriendlyURLLog places this file in the application's Logs folder and passes MAX_LOG_SIZE
        /// as the size limit, which the log compares with the file length in bytes.
        /// </summary>
        public static string DEBUG_LOG_FILE = "FriendlyURL.log";
        public static int MAX_LOG_SIZE = 20000000;

        public static string ACTIONS_FILE = "FriendlyURLActions_cfg.xml";
    }
}
