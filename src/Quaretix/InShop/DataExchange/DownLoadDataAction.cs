/*
 * Asks the remote shop to pack its data, downloads the resulting zip files and unpacks them
 * locally as three steps, but only when the exchange configuration has child nodes. The
 * transporter comes from the caller and the constructor hooks its download events, while
 * DataPacking calls back through dataPacking_OnOperation. Each handler passes the shared _Cancel
 * answer back to its caller.
 */
using System;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    public class DownLoadDataAction : BaseExchangeAction
    {
        /// <summary>
        /// The three steps are remote packing, download, opened by the transporter's init event,
        /// and unpacking, opened by the first packer callback.
        /// </summary>
        private const int MAX_STEPS = 3;

        private UserData _UserData;
        private ExchangeConfig _ExchCfg;
        private DataTransporter _Transfer;
         bool unPackingInit = false;

         public DownLoadDataAction( UserData userData,  DataTransporter transfer, ExchangeConfig ExchCfg)
        {
            _ExchCfg = ExchCfg;
            _UserData = userData;
            _Transfer = transfer;
            _Transfer.OnDownloadingFiles += new DataTransporter.DownloadingFiles(_Transfer_OnDownloadingFiles);
            _Transfer.OnInitDownloadFiles += new DataTransporter.InitDownloadFiles(_Transfer_OnInitDownloadFiles);
        }

         protected override void Load()
        {
            _Count = MAX_STEPS;
            base.Load();
        }

         protected override EnumFinishState ProcessAction()
        {
            // With no child nodes in the configuration nothing is sent and End is returned.
            if (_ExchCfg.Configuration.ChildNodes.Count > 0)
            {
                Next(EnumAction.REMOTEPACKING.ToString(), 1, out _Cancel, EnumFinishState.Empty);
                if (Cancel) 
                    return EnumFinishState.Cancel;
                _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.PACKINGDATA, null);
                RunFinishSubAction(EnumFinishState.End);
                if (Cancel)
                    return EnumFinishState.Cancel;
                _Transfer.DownloadFiles(_UserData.RemoteZipOutDir, _UserData.LocalZipInDir);
                RunFinishSubAction(EnumFinishState.End);
                if (Cancel) return EnumFinishState.Cancel;
                UnPackingData(_UserData.LocalZipInDir, _UserData.LocalInDir);
                RunFinishSubAction(EnumFinishState.End);
                if (Cancel) 
                    return EnumFinishState.Cancel;
            }
            return EnumFinishState.End;           
        }

        /// <summary>
        /// Unpacks Source into Destination with Comprime set to true; unPackingInit is reset first
        /// so that the first callback opens the unpacking step.
        /// </summary>
        public void UnPackingData(string Source, string Destination)
        {

            DataPacking dataPacking = new DataPacking();
            dataPacking.AllowLongPathNames = _UserData.AllowLongPathNames;
            unPackingInit = false;
            dataPacking.Comprime = true;
            dataPacking.Directory = Destination;
            dataPacking.OnOperation += new DataPacking.RunOperation(dataPacking_OnOperation);
            dataPacking.UnPack(Source);
        }

        public void _Transfer_OnDownloadingFiles(long Position, out bool Cancel, string Name)
        {
            FileProgressInfo Info = new FileProgressInfo(Position);
            Progress(Position, Name, Info, out _Cancel);
            Cancel = _Cancel;
        }

        public void _Transfer_OnInitDownloadFiles(long Count)
        {
            Next(EnumAction.DOWNLOAD.ToString(), Count, out _Cancel, EnumFinishState.End);
        }

        public void dataPacking_OnOperation(long position, long count, string filename, out bool cancel)
        {
            // The first callback opens the UNPACKING step with the count it reports, and later
            // callbacks report the position and file name.
            if (!unPackingInit)
            {
                Next(EnumAction.UNPACKING.ToString(), count, out _Cancel, EnumFinishState.End);
                unPackingInit = true;
            }
            else
            {
                FileProgressInfo Info = new FileProgressInfo(position);
                Progress(position, filename, Info, out _Cancel);
            }
            // The answer stored in the shared field above is what the packer sees.
            cancel = _Cancel;
        }

    }
}
