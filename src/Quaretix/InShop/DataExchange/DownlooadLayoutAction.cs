/*
 * Runs the layout download as a chain of steps. Each stage opens a step, either through Next or
 * through a transporter or packer callback, then runs, closes the step with RunFinishSubAction and
 * checks _Cancel. The Next and Progress calls fill _Cancel from the listener. The shared
 * DataTransporter reports downloads through the two handlers hooked in the constructor. The
 * DataPacking instance reports unpacking through dataPacking_OnOperation, where the unPackingInit
 * flag turns the first callback into a new step. OnClassification decides where each extracted
 * file goes.
 */
using System;
using System.Web;
using System.IO;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Logs in, downloads the inshoptodemin.zip layout from the shop over HTTP, unpacks it into the
    /// local layout folder, then fetches the remote layout files into the same folder.
    /// </summary>
    public class DownlooadLayoutAction : BaseExchangeAction
    {
        private const int MAX_STEPS = 1;

        private UserData _UserData;
        private DataTransporter _Transfer;

        protected override void Load()
        {
            // Only the step count is set; base.Load is not called here.
            _Count = MAX_STEPS;
        }

        private bool unPackingInit = false;

        /// <summary>
        /// The transporter comes from the caller, so from here on its download events also reach
        /// this action's handlers; nothing in this class detaches them.
        /// </summary>
        public DownlooadLayoutAction(UserData userData, DataTransporter Transfer)
        {
            _UserData = userData;
            _Transfer = Transfer;
            _Transfer.OnInitDownloadFiles += new DataTransporter.InitDownloadFiles(_Transfer_OnInitDownloadFiles);
            _Transfer.OnDownloadingFiles += new DataTransporter.DownloadingFiles(_Transfer_OnDownloadingFiles);
        }

        protected override EnumFinishState ProcessAction()
        {
            Next(EnumAction.LOGIN.ToString(), (long)1, out _Cancel);

            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.SHOPLOGIN);

            RunFinishSubAction();

            // _Cancel was last filled by the LOGIN Next call, since the login request itself does
            // not touch it.
            if (_Cancel)
                return EnumFinishState.CANCELED;

            _Transfer.DownloadViaURL(_UserData.WWWAddress + "/inshop/administration/layouts/layouts/inshoptodemin.zip", Path.Combine(_UserData.LocalInDir, "inshoptodemin.zip"));

            RunFinishSubAction();

            if (_Cancel)
                return EnumFinishState.CANCELED;

            // If cancel is requested during unpacking, the archive is still deleted before the
            // following check returns CANCELED.
            UnPackingData(Path.Combine(_UserData.LocalInDir, "inshoptodemin.zip"), _UserData.LocalLayoutInShopInDir);
            // The archive is deleted only after it has been unpacked.
            File.Delete(Path.Combine(_UserData.LocalInDir, "inshoptodemin.zip"));
            RunFinishSubAction();

            if (_Cancel)
                return EnumFinishState.CANCELED;

            _Transfer.DownloadFiles(_UserData.RemoteLayoutOutDir, _UserData.LocalLayoutInShopInDir);

            RunFinishSubAction();

            if (_Cancel)
                return EnumFinishState.CANCELED;

            return EnumFinishState.OK_FINISH;

        }

        public void UnPackingData(string Source, string Destination)
        {
            DataPacking dataPacking = new DataPacking();
            dataPacking.AllowLongPathNames = _UserData.AllowLongPathNames;
            // Reset so that the first OnOperation callback of this unpack opens a new UNPACKING
            // step.
            unPackingInit = false;
            dataPacking.Comprime = true;
            dataPacking.File = Source;
            dataPacking.Directory = Destination;
            dataPacking.OnOperation += new DataPacking.RunOperation(dataPacking_OnOperation);
            // The target folder of each extracted file comes from OnClassification.
            dataPacking.ClassifyExtractedFiles += new DataPacking.DataPackingClassification(OnClassification);
            dataPacking.UnPack(Source);
        }


        /// <summary>
        /// Places each extracted file one level above the path the packer proposes.
        /// </summary>
        private void OnClassification(
                string filename,
                string filepath,
                out string ClassifiedDir)
        {
            // Path.Combine leaves ".." in the string; the parent is resolved only when the path is
            // used.
            ClassifiedDir = Path.Combine(filepath, "..");

        }

        public void dataPacking_OnOperation(long position, long count, string filename, out bool cancel)
        {
            if (!unPackingInit)
            {
                // The listener's cancel flag goes straight to the packer here and is not stored in
                // _Cancel.
                Next(EnumAction.UNPACKING.ToString(), count, out cancel);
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

            Next(EnumAction.DOWNLOAD.ToString(), Count, out _Cancel);
        }
    }
}
