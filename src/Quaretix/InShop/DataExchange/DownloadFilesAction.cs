/*
 * Downloads the file attachments that the server prepares and unpacks them locally, as one step of
 * an exchange. ProcessAction asks the server to pack the files, downloads the zip folder and
 * fileinfos.xml, then unpacks the zips. It closes a sub-action after each phase and returns
 * CANCELED when the shared _Cancel flag is set. The transporter and packer callbacks open the
 * DOWNLOAD and UNPACKING sub-steps and forward progress; each returns the cancel flag, so a user
 * cancel stops the transfer or the unpacking.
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
    public class DownloadFilesAction : BaseExchangeAction
    {
        private const int MAX_STEPS = 1;

        private UserData _UserData;
        private DataTransporter _Transfer;
        private ExchangeConfig _ExchCfg;
        protected override void Load()
        {
            _Count = MAX_STEPS;
            base.Load();
        }

        private bool unPackingInit = false;

        public DownloadFilesAction(UserData userData, ExchangeConfig ExchCfg)
        {
            _ExchCfg = ExchCfg;
            _UserData = userData;
            _Transfer = new DataTransporter(userData);
            _Transfer.OnInitDownloadFiles += new Quaretix.InShop.DataTransfer.DataTransporter.InitDownloadFiles(_Transfer_OnInitDownloadFiles);
            _Transfer.OnDownloadingFiles += new Quaretix.InShop.DataTransfer.DataTransporter.DownloadingFiles(_Transfer_OnDownloadingFiles);
        }

        protected override EnumFinishState ProcessAction()
        {
            // With no configured objects there is nothing to fetch, so the action finishes OK
            // without contacting the server.
            if (_ExchCfg.Configuration.ChildNodes.Count > 0)
            {

                Next(EnumAction.REMOTEPACKING.ToString(), (long)1, out _Cancel);

                _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.PACKINGADDINGFILES, null);

                RunFinishSubAction();

                if (_Cancel)
                    return EnumFinishState.CANCELED;

                // Zips land in LocalInDir\files and are unpacked into LocalInDir\files\files; for
                // LocalInDir C:\d\in\x that gives C:\d\in\x\files and C:\d\in\x\files\files. The
                // unpack target is created first, and fileinfos.xml is saved beside the unpacked
                // files.
                _UserData.LocalFilesZipInDir = Path.Combine(_UserData.LocalInDir, "files");
                _UserData.LocalFilesInDir = Path.Combine(_UserData.LocalFilesZipInDir,"files");
                Directory.CreateDirectory(_UserData.LocalFilesInDir);
                _Transfer.DownloadFiles(_UserData.RemoteOutDir + "\\files\\zip", _UserData.LocalFilesZipInDir);
                _Transfer.DownloadFile(_UserData.RemoteOutDir + "\\files\\fileinfos.xml",Path.Combine(_UserData.LocalFilesInDir,"fileinfos.xml"));

                RunFinishSubAction();

                if (_Cancel)
                    return EnumFinishState.CANCELED;

                UnPackingData(_UserData.LocalFilesZipInDir, _UserData.LocalFilesInDir);

                RunFinishSubAction();

                if (_Cancel)
                    return EnumFinishState.CANCELED;

            }
            return EnumFinishState.OK_FINISH;

        }

        public void UnPackingData(string Source, string Destination)
        {
            DataPacking dataPacking = new DataPacking();
            dataPacking.AllowLongPathNames = _UserData.AllowLongPathNames;
            // Reset so that the first callback of this unpack run opens the UNPACKING sub-step
            // again.
            unPackingInit = false;
            dataPacking.Comprime = true;
            dataPacking.Directory = Destination;
            dataPacking.OnOperation += new DataPacking.RunOperation(dataPacking_OnOperation);
            dataPacking.UnPack(Source);
        }

        public void dataPacking_OnOperation(long position, long count, string filename, out bool cancel)
        {
            // The first packer callback only opens the step with the total count; its position is
            // not reported as progress.
            if (!unPackingInit)
            {
                Next(EnumAction.UNPACKING.ToString(), count, out cancel, EnumFinishState.OK_FINISH);
                unPackingInit = true;
            }
            else
            {
                FileProgressInfo info = new FileProgressInfo(position);
                Progress(position, filename, info, out _Cancel);
                cancel = _Cancel;
            }
        }

        public void _Transfer_OnDownloadingFiles(long Position, out bool Cancel, string Name)
        {

            FileProgressInfo info = new FileProgressInfo(Position);
            Progress(Position, Name, info, out _Cancel);
            Cancel = _Cancel;
        }

        /// <summary>
        /// The transporter raises this with the file count before downloading; it opens the
        /// DOWNLOAD sub-step.
        /// </summary>
        public void _Transfer_OnInitDownloadFiles(long Count)
        {

            Next(EnumAction.DOWNLOAD.ToString(), Count, out _Cancel, EnumFinishState.OK_FINISH);
        }
    }
}
