/*
 * Packs the local layout folder into out.zip and publishes it to the shop server. ProcessAction
 * runs its sub-steps in order: packing, login, and an UNPACKINGDATA request with
 * unpackfileto=layout. It then uploads the zip to RemoteExportOutFile and deletes the local zip
 * folder. The packer and transporter callbacks open the DATAPACKING and DOWNLOAD sub-steps and
 * forward progress and cancel.
 */
using System;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    public class LayoutUploadAction : BaseExchangeAction
    {
        private const int MAX_STEPS = 3;

        private UserData _UserData;
        private DataTransporter _Transfer;

        protected override void Load()
        {
            _Count = MAX_STEPS;
        }

        private bool packingInit = false;

        public LayoutUploadAction(UserData userData)
        {
            _UserData = userData;
            _Transfer = new DataTransporter(userData);
            _Transfer.OnInitUploadFiles += new DataTransporter.InitUploadFiles(_Transfer_OnInitDownloadFiles);
            _Transfer.OnUploadingFiles += new DataTransporter.UploadingFiles(_Transfer_OnDownloadingFiles);


        }

        protected override EnumFinishState ProcessAction()
        {

            // Packs LocalOutDir\layout into LocalOutDir\zip; the zip folder is created first,
            // since the packer is pointed there to write out.zip.
            _UserData.LocalFilesZipOutDir = Path.Combine(_UserData.LocalOutDir, "zip");
            _UserData.LocalFilesOutDir = Path.Combine(_UserData.LocalOutDir, "layout");

            Directory.CreateDirectory(_UserData.LocalFilesZipOutDir);

            PackingData(
                _UserData.LocalFilesOutDir,
                _UserData.LocalFilesZipOutDir);

            RunFinishSubAction();

            Next(EnumAction.LOGIN.ToString(), (long)1, out _Cancel);

            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.SHOPLOGIN);

            RunFinishSubAction();

            Next(EnumAction.REMOTEPACKING.ToString(), (long)1, out _Cancel);

            // Placed in UserData.ActionParams before the UNPACKINGDATA request: target folder
            // layout and unpacking state 1.
            _UserData.ActionParams["unpackfileto"] = "layout";
            _UserData.ActionParams["unpackingstate"] = "1";

            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.UNPACKINGDATA);

            RunFinishSubAction();

            // LocalFilesZipOutDir now names the file itself, e.g. LocalOutDir\zip\out.zip, so the
            // delete below takes its directory name and removes LocalOutDir\zip.
            _UserData.LocalFilesZipOutDir = Path.Combine(_UserData.LocalFilesZipOutDir, "out.zip");
            _Transfer.UploadFile(_UserData.LocalFilesZipOutDir, _UserData.RemoteExportOutFile);

            // The zip folder that holds out.zip is removed here.
            Directory.Delete(Path.GetDirectoryName(_UserData.LocalFilesZipOutDir), true);

            RunFinishSubAction();
 
            return EnumFinishState.OK_FINISH;

        }


        public void PackingData(string Source, string Destination)
        {
            DataPacking dataPacking = new DataPacking();
            dataPacking.Comprime = true;
            dataPacking.Directory = Destination;
            dataPacking.ZipFile = "out.zip";
            dataPacking.OnOperation += new DataPacking.RunOperation(dataPacking_OnOperation);
            dataPacking.Pack(Source);
        }

        public void dataPacking_OnOperation(long position, long count, string filename, out bool cancel)
        {
            // The first packer callback only opens DATAPACKING with the total count; later ones
            // report position and file name. packingInit is never reset, so a second PackingData
            // call on the same instance opens no new step.
            if (!packingInit)
            {
                Next(EnumAction.DATAPACKING.ToString(), count, out cancel);
                packingInit = true;
            }
            else
            {
                Progress(position, filename, out _Cancel);
                cancel = _Cancel;
            }
        }


        /// <summary>
        /// Subscribed to the transporter's OnUploadingFiles, so it reports upload progress and
        /// returns the shared cancel flag.
        /// </summary>
        public void _Transfer_OnDownloadingFiles(long Position, out bool Cancel, string Name)
        {

            Progress(Position, Name, out _Cancel);
            Cancel = _Cancel;
        }

        public void _Transfer_OnInitDownloadFiles(long Count)
        {

            Next(EnumAction.DOWNLOAD.ToString(), Count, out _Cancel);
        }

    }
}
