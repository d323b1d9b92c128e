/*
 * Declares the enumerations shared by the data exchange layer: the status of an exchange run, the
 * numbered steps an exchange process can perform, and the file type an export produces, which the
 * CSV conversion maps to a .csv or .txt extension.
 */
using System.Windows.Forms;

using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;


namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Failure states are negative, PROCESSING is 0 and SUCCESS is 100.
    /// </summary>
    public enum EnumExchangeStatus
    {
        PROCESSING = 0,
        SUCCESS = 100,
        ERROR = (-2),
        /// <summary>
        /// Both error states lie below zero, apart from PROCESSING and SUCCESS.
        /// </summary>
        ANYITEMSERROR = (-1),
    }

    /// <summary>
    /// Akce procesu vymeny dat
    /// </summary>
    public enum EnumAction
    {
        /// <summary>
        /// Every action carries an explicit number from 1 to 45, so inserting or reordering members
        /// leaves the existing numeric values unchanged.
        /// </summary>
        EXPORTFROMDB = 1,
        DATAPACKING = 2,
        UPLOADDATA = 3,
        IMPORT = 4,
        UPDATECLIENTDB = 5,
        FINISHUPLOAD = 6,
        DOWNLOAD = 7,
        UNPACKING = 8,
        FINSHDOWNLOAD = 9,
        EXPORTPICTURESFROMDB = 10,
        LOGIN = 11,
        INIIMPORT = 12,
        REMOTEUNPACKING = 13,
        REMOTEFINISHUPLOAD = 14,
        DELETELOCALFILES = 15,
        DELETETEMPTABLES = 16,
        REMOTEMAKEDIRECTORY = 17,
        REMOTEPACKING = 18,
        READ_ERRORSTABLE = 19,
        REMOTEFINISHDOWNLOAD = 20,
        UPLOADFILESTODB = 21,
        TESTFTP = 22,
        TESTWWW = 23,
        UPLOADCHANGETABLE = 24,
        GENERATEINLEVELS = 25,
        ORDERINGBYPRICE = 26,
        CLEARCACHE = 27,
        PRECOMPILETEMPLATE = 28,
        SENDMAILABOUTORDERSTATECHANGE = 29,
        GENERATEFRIENDLYURL = 30,
        MAILINGPREVIEW = 31,
        SENDMAILING = 32,
        COMPLETEMAILING = 33,
        COPYDOWNLOADEDFILES = 34,
        DELETEUNREFERENCEDFILES = 35,
        DC_TRANSFORMDATA = 36,
        DC_DATAPROVIDERSELECTDATA = 37,
        DC_DATAPROVIDERUPDATEDATA = 38,
        DC_CHECKACTION = 39,
        AUKRO_SENDAUCTIONS = 40,
        AUKRO_CREATEORDERS = 41,
        AUKRO_CHECKAUCTIONS = 42,
        TESTSENDMAILING = 43,
        CHECKDOMAIN = 44,
        CHECKHTTPS = 45,
    }

    /// <summary>
    /// Typ exportovaného CSV souboru
    /// </summary>
    public enum EnumExchangeFile
    {
        /// <summary>Soubor typu XML</summary>
        XML,
        /// <summary>Soubor typu CSV</summary>
        CSV,
        /// <summary>Soubor typu TXT</summary>
        TXT
    }
}
