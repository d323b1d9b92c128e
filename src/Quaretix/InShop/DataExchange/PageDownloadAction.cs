/*
 * Runs the page download as a series of steps, with _Cancel checked between stages. Each step is
 * opened by Next or by a transporter or packer callback and is mostly closed by
 * RunFinishSubAction. The login and the server-side packing are opened one after the other, with
 * no finish call between them. The passed-in DataTransporter reports downloads through the two
 * handlers hooked in the constructor. The DataPacking instance reports unpacking through
 * dataPacking_OnOperation, where unPackingInit makes the first callback open the UNPACKING step.
 * Cancel flags from the listener land in _Cancel, which ProcessAction reads after each stage.
 */
using System;
using System.IO;
using System.Data.SqlTypes;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Logs in, has the server pack layout\pages, then downloads the archives into LocalInDir\zip
    /// and unpacks them straight into LocalInDir.
    /// </summary>
    class PageDownloadAction : BaseExchangeAction
    {
        private const int MAX_STEPS = 1;

        private UserData _UserData;
        private DataTransporter _Transfer;
        private ExchangeConfig _ExchCfg;
        protected override void Load()
        {
            // Sets a single step, then lets the base class finish loading.
            _Count = MAX_STEPS;
            base.Load();
        }

        private bool unPackingInit = false;

        public PageDownloadAction(UserData userData, DataTransporter Transfer)
        {
            _UserData = userData;
            _Transfer = Transfer;
            _Transfer.OnInitDownloadFiles += new Quaretix.InShop.DataTransfer.DataTransporter.InitDownloadFiles(_Transfer_OnInitDownloadFiles);
            _Transfer.OnDownloadingFiles += new Quaretix.InShop.DataTransfer.DataTransporter.DownloadingFiles(_Transfer_OnDownloadingFiles);
        }

        protected override EnumFinishState ProcessAction()
        {

            Next(EnumAction.LOGIN.ToString(), (long)1, out _Cancel);

            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.SHOPLOGIN, null);

            Next(EnumAction.REMOTEPACKING.ToString(), (long)1, out _Cancel);

            // PACKFOLDER takes the folder to pack from ActionParams, so it has to be set before
            // the request.
            _UserData.ActionParams["packfolder"] = "layout\\pages";

            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.PACKFOLDER, null);

            RunFinishSubAction();

            // _Cancel here holds the result of the REMOTEPACKING Next call, which overwrote any
            // cancel given at the LOGIN step.
            if (_Cancel)
                return EnumFinishState.CANCELED;

            _UserData.LocalFilesZipInDir = Path.Combine(_UserData.LocalInDir, "zip");
            // Files are unpacked straight into LocalInDir, so they land beside the zip folder
            // rather than inside it.
            _UserData.LocalFilesInDir = _UserData.LocalInDir;
            Directory.CreateDirectory(_UserData.LocalFilesZipInDir);
            _Transfer.DownloadFiles(_UserData.RemoteZipOutDir, _UserData.LocalFilesZipInDir);

            RunFinishSubAction();

            if (_Cancel)
                return EnumFinishState.CANCELED;

            UnPackingData(_UserData.LocalFilesZipInDir, _UserData.LocalFilesInDir);
            // A cancel during unpacking returns here, which leaves the zip folder and its archives
            // on disk and skips the closing RunFinishSubAction.
            if (_Cancel)
                return EnumFinishState.CANCELED;
            // The zip folder is removed with its contents only after unpacking has finished.
            Directory.Delete(_UserData.LocalFilesZipInDir, true);

            RunFinishSubAction();


            return EnumFinishState.OK_FINISH;

        }

        public void UnPackingData(string Source, string Destination)
        {
            DataPacking dataPacking = new DataPacking();
            dataPacking.AllowLongPathNames = _UserData.AllowLongPathNames;
            // Reset so that the first callback of this unpack opens a new step.
            unPackingInit = false;
            dataPacking.Comprime = true;
            dataPacking.Directory = Destination;
            dataPacking.OnOperation += new DataPacking.RunOperation(dataPacking_OnOperation);
            dataPacking.UnPack(Source);
        }

        /// <summary>
        /// The first callback opens the UNPACKING step with the total count, and later ones report
        /// progress and return the cancel flag.
        /// </summary>
        public void dataPacking_OnOperation(long position, long count, string filename, out bool cancel)
        {
            if (!unPackingInit)
            {
                // The flag is also stored in _Cancel, so the check after UnPackingData sees a
                // cancel given when the step opens.
                Next(EnumAction.UNPACKING.ToString(), count, out _Cancel, EnumFinishState.OK_FINISH);
                cancel = _Cancel;
                unPackingInit = true;
            }
            else
            {
                Progress(position, filename, out _Cancel);
                cancel = _Cancel;
            }
        }

        public void _Transfer_OnDownloadingFiles(long Position, out bool Cancel, string Name)
        {

            Progress(Position, Name, out _Cancel);
            Cancel = _Cancel;
        }

        public void _Transfer_OnInitDownloadFiles(long Count)
        {

            // The download step reports OK_FINISH as the state of the step before it.
            Next(EnumAction.DOWNLOAD.ToString(), Count, out _Cancel, EnumFinishState.OK_FINISH);
        }
    }
}
