/*
 * Waits for the user data's file downloader to finish and turns its outcome into a finish state.
 * The constructor subscribes to the downloader's count-changed event, so progress keeps updating
 * while ProcessAction blocks; Load first sets the step's total and the count already downloaded.
 */
#region

using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataTransfer;

#endregion

namespace Quaretix.InShop.DataExchange
{
  public class ImportDownloadFilesWaiting : BaseExchangeAction
  {
    private UserData _Data;
    private ExchangeConfig _ExchCfg;
    private BusinessCore _Core;

    public ImportDownloadFilesWaiting(UserData data, ExchangeConfig exchCfg, BusinessCore Core)
    {
      _Core = Core;
      _Data = data;
      _ExchCfg = exchCfg;
      _fileDownloader = data.DataConnector.FileDownloader;
      // Subscribing here, before Load runs, means every count change during the wait is reported.
      _fileDownloader.DownloadedFilesCountChanged += FileDownloader_DownloadedFilesCountChanged;
    }

    private FileDownloader _fileDownloader = null;

    protected override void Load()
    {
      Next ("Waiting", _fileDownloader.CountFileForDownload, out _Cancel);
      Progress (_fileDownloader.CountFileDownloaded, "", out _Cancel);
      base.Load ();
    }

    protected override EnumFinishState ProcessAction()
    {
      // Blocks until all queued files are done; meanwhile progress arrives through the event
      // handler below.
      _fileDownloader.WaitingForAllDownloaded ();

      if (_fileDownloader.CountFileDownloadedWithError != 0)
      {
        foreach (var err in _fileDownloader.GetErrors ())
          Protocol.WriteError ("Download file", err); 
        
        // With 3 successes and 2 failures this returns warning; only when nothing succeeded is it
        // error.
        if (_fileDownloader.CountFileDownloadedWithSuccess > 0)
          return EnumFinishState.warning;
        else
          return EnumFinishState.error;
      }
      else return EnumFinishState.ok;
    }

    /// <summary>
    /// Forwards the downloader's new downloaded count as progress.
    /// </summary>
    void FileDownloader_DownloadedFilesCountChanged(object sender, DownloadFilesEventArgs e)
    {
      Progress(e.CountFileDownloaded, "",out  _Cancel);
    }
  }
}
