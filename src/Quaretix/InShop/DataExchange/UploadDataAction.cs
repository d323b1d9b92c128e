/*
 * Uploads exported data to the remote shop. ProcessAction zips OutputDir into
 * ZipOutputDir\output.zip, sends the login request, uploads the zip folder to RemoteZipInDir, then
 * requests import initialisation and remote unpacking. Packing and upload report back through
 * callbacks, which open their progress step on the first call and report progress after that. Each
 * callback answers with the action's own _Cancel flag. Load sets six steps, or five when
 * AlreadyLogin is set beforehand.
 */
using System;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange.InShopServices;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    public class UploadDataAction : BaseExchangeAction
    {
        #region konstanty

        private const int STEPS_COUNT = 6;

        #endregion
        #region privatni data

        DataTransporter _Transporter;
        UserData _UserData;

        #endregion
        #region konstruktor

        public UploadDataAction(DataTransporter dataTransporter, UserData userData)
        {
            _UserData = userData;
            _Transporter = dataTransporter;
        }

        #endregion
        #region metody

        public void _Transporter_OnInitUploadFiles(long Count)
        {
            // The first upload callback opens the UPLOADDATA step with the file count as its
            // total.
            RunNext(EnumAction.UPLOADDATA.ToString(), Count,
                out _Cancel, EnumFinishState.OK);
        }

        public void _Transporter_OnUploadingFiles(long Position, out bool Cancel , string Name)
        {
            FileProgressInfo lInfo = new FileProgressInfo(Position);
            Progress(Position, Name, lInfo, out Cancel);
            // The cancel value from Progress is overwritten, so only the action's _Cancel decides
            // whether the upload stops.
            Cancel = _Cancel;
        }

        /// <summary>
        /// Reset by each PackingData call, so the first RunOperation callback opens the DATAPACKING
        /// step instead of reporting its position as progress.
        /// </summary>
        bool isInitializePacking = false;
        private void PackingData(string Directory)
        {

            isInitializePacking = false;
            DataPacking lPack = new DataPacking();
            lPack.AllowLongPathNames = _UserData.AllowLongPathNames;
            lPack.Comprime = true;
            lPack.Directory = Directory;
            lPack.MaxSize = _UserData.ConfigTable.ZipMaxSize;
            // The archive name is fixed, and the configured ZipMaxSize is handed to the packer.
            lPack.ZipFile = Path.Combine(_UserData.ZipOutputDir, "output.zip");
            lPack.OnOperation += new DataPacking.RunOperation(RunOperation);

            lPack.Pack();
        }

        public void RunOperation(long position, long count, string filename, out bool cancel)
        {
            if (!isInitializePacking)
            {
                RunNext(EnumAction.DATAPACKING.ToString(), count, out cancel, EnumFinishState.OK);
                isInitializePacking = true;
            }
            else
            {
                cancel = false;
                FileProgressInfo lInfo = new FileProgressInfo(position);
                Progress(position, filename, lInfo,
                    out cancel);
            }
            // Whatever RunNext or Progress wrote into cancel is replaced by _Cancel before
            // returning to the packer.
            cancel = _Cancel;
             
        }

        #region public

        public bool AlreadyLogin
        {
            get { return _AlreadyLogin; }
            set { _AlreadyLogin = value; }
        }

        #endregion
        #region protected

        protected override EnumFinishState ProcessAction()
        {
            // Cancel is not checked after packing; the Next call below refreshes _Cancel before
            // the login step.
            PackingData(_UserData.OutputDir);
            RunFinishSubAction(EnumFinishState.OK);

            Next(EnumAction.LOGIN.ToString(), 1, out _Cancel, EnumFinishState.OK);

            if (Cancel) return EnumFinishState.CanceledByImportAction;

            // The login request is sent whether or not AlreadyLogin is set; that flag only lowers
            // the step count in Load.
            _Transporter.SendWWWRequest(DataTransporter.EnumWWWAction.SHOPLOGIN, null);
            RunFinishSubAction(EnumFinishState.OK);

            // Subscribed before SendFiles so that its first callback can open the upload step.
            _Transporter.OnInitUploadFiles += new DataTransporter.InitUploadFiles(_Transporter_OnInitUploadFiles);
            _Transporter.OnUploadingFiles += new DataTransporter.UploadingFiles(_Transporter_OnUploadingFiles);

            _Transporter.SendFiles(_UserData.ZipOutputDir, _UserData.RemoteZipInDir);


            RunFinishSubAction(EnumFinishState.OK);

            Next(EnumAction.INIIMPORT.ToString(), 1, out _Cancel, EnumFinishState.OK);

            if (Cancel) return EnumFinishState.CanceledByImportAction;

            _Transporter.SendWWWRequest(DataTransporter.EnumWWWAction.INITIMPORT, null);
            RunFinishSubAction(EnumFinishState.OK);

            Next(EnumAction.REMOTEUNPACKING.ToString(), 1, out _Cancel, EnumFinishState.OK);

            if (Cancel) return EnumFinishState.CanceledByImportAction;

            _Transporter.SendWWWRequest(DataTransporter.EnumWWWAction.UNPACKINGDATA, null);

            // Reports the unpacking step as done (1 of 1); the refreshed _Cancel is not checked
            // afterwards and OK is returned.
            Progress(1, "", out _Cancel);
            RunFinishSubAction(EnumFinishState.OK);

            return EnumFinishState.OK;
        }

        protected override void Load()
        {
            //vypoctem kroky ...
            if(AlreadyLogin) _Count = STEPS_COUNT-1;
                else _Count = STEPS_COUNT;

            base.Load();
        }

        #endregion
        #endregion

        private bool _AlreadyLogin = false;

       
    }
}
