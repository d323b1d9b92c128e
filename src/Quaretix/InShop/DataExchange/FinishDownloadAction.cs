/*
 * Closes a download or import. It reads the import errors into UserData.ErrorTable, reports the
 * result to the server unless OnlyFromFile is set, drops the temporary error tables, and marks
 * local data as checked by each active data checker. Each phase runs as a sub-step opened with
 * Next and closed with RunFinishSubAction.
 */
using System.Security.Cryptography;
using System.Collections;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Misc.Xml;

namespace Quaretix.InShop.DataExchange
{
    class FinishDownloadAction : BaseExchangeAction
    {
        private const int MAX_STEPS = 3;
        private const int MAX_STEPS_FILE = 2;
        private BusinessCore _Core;
        private UserData _UserData;
        private DataTransporter _Transfer;
        private ImportErrorTable _ErrorTable;
        private bool _OnlyFromFile = false;

        /// <summary>
        /// MainExchanger.CheckServerSyncResult reads this to pass the error table to
        /// OnSyncImportError.
        /// </summary>
        public UserData UserData
        {
            get { return _UserData; }
        }

        public FinishDownloadAction(BusinessCore core, UserData userData, DataTransporter transfer,ImportErrorTable ErrorTable)
        {
            _Core = core;
            _UserData = userData;
            _Transfer = transfer;
            _ErrorTable = ErrorTable;
        }

        protected override void Load()
        {
            // The step count is 2 when OnlyFromFile is false and 3 when it is true.
            if (!OnlyFromFile)
                _Count = MAX_STEPS - 1;
            else
                _Count = MAX_STEPS;
            base.Load();
        }

        public bool OnlyFromFile
        {
            get { return _OnlyFromFile; }
            set { _OnlyFromFile = value; }
        }

        protected override EnumFinishState ProcessAction()
        {
            bool isErrors = false;

            Next(EnumAction.READ_ERRORSTABLE.ToString(), (long)1, out _Cancel, isErrors ? EnumFinishState.ERROR_FINISH : EnumFinishState.OK_FINISH);

            // The errors are read here, before _ErrorTable.Destroy runs in the DELETETEMPTABLES
            // step.
            _UserData.ErrorTable = _ErrorTable.ReadErrors();

            RunFinishSubAction();

            if (!OnlyFromFile)
            {

                Next(EnumAction.REMOTEFINISHDOWNLOAD.ToString(), (long)1, out _Cancel, EnumFinishState.OK_FINISH);

                Hashtable prms = new Hashtable();
                // The server gets -1 when any import error row exists and 100 otherwise; e.g. 3
                // error rows send -1.
                prms.Add("ExchangeStatus", _UserData.ErrorTable.Rows.Count > 0 ? -1 : 100);
                _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.FINISHEXPORTFROMSERVER, prms);

                RunFinishSubAction();
            }
            Next(EnumAction.DELETETEMPTABLES.ToString(), (long)1, out _Cancel, EnumFinishState.OK_FINISH);

            _ErrorTable.Destroy();

            RunFinishSubAction();

            if (isErrors)
                return EnumFinishState.ERROR_FINISH;
            else
            {
                foreach (IDataChecker check in new DataCheckAction(_Core, _UserData).ActiveDataChecker)
                    check.MarkLocalDataAsCheck();
                return EnumFinishState.OK_FINISH;
            }

        }
    }
}
