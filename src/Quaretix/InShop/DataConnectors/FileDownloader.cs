/*
 * Starts asynchronous file downloads and tracks how many were requested, finished and failed, so
 * callers can poll the counts or block until all are done. Download registers each absolute URI
 * once, raises a count event and starts either a WebClient file download or a WebRequest whose
 * response is copied to disk. Both completion paths end in DownloadCompleted. The counters, the
 * URI table, the error map and the last error share one lock object. A manual-reset event is reset
 * whenever a download is added and set when the finished count catches up with the requested
 * count.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Quaretix.InShop.DataConnectors
{
  public class FileDownloader
  {
    /// <summary>
    /// Chooses the transport in the full Download overload; WebRequest_Async and XmlData follow the
    /// same path.
    /// </summary>
    public enum eDownloadType
    {
      WebClient_FileAsync = 1,
      WebRequest_Async = 2,
      XmlData = 3
    }

    public FileDownloader() { }

    private object _lock = new object();
    /// <summary>
    /// _cFile counts accepted requests, _cFileDownloaded counts completions of any outcome and
    /// _cFileDownloadedErr the failed or cancelled subset; all three are read and written only
    /// inside _lock.
    /// </summary>
    private int _cFile = 0;
    private int _cFileDownloaded = 0;
    private int _cFileDownloadedErr = 0;
    private string _lastError = string.Empty;

    /// <summary>
    /// Maps a URL to the full text of its first error; only the WebClient path supplies a URL, so
    /// request-based failures never land here.
    /// </summary>
    private Dictionary<string, string> _fileErrors = new Dictionary<string, string>();
    /// <summary>
    /// Maps each absolute URI to its assigned local path, so a repeated request returns the earlier
    /// path without downloading again.
    /// </summary>
    private Hashtable _htFiles = new Hashtable();

    #region Public Properties

    public int CountFileForDownload
    {
      get
      {
        lock (_lock)
        {
          return _cFile;
        }
      }
    }
    public int CountFileDownloaded
    {
      get
      {
        lock (_lock)
        {
          return _cFileDownloaded;
        }
      }
    }
    public int CountFileDownloadedWithError
    {
      get
      {
        lock (_lock)
        {
          return _cFileDownloadedErr;
        }
      }
    }
    public int CountFileDownloadedWithSuccess
    {
      get
      {
        lock (_lock)
        {
          return _cFileDownloaded - _cFileDownloadedErr;
        }
      }
    }
    public string LastError
    {
      get
      {
        lock (_lock)
        {
          return _lastError;
        }
      }
    }

    #endregion

    public string StrActualState
    {
      get
      {
        lock (_lock)
        {
          return "CountFileForDownload(" + _cFile + ") Success(" + (_cFileDownloaded - _cFileDownloadedErr) + ") Error(" + _cFileDownloadedErr + ") LastError: " + LastError;
        }
      }
    }

    #region Public Events
    public event EventHandler<DownloadFilesEventArgs> DownloadFilesCountChanged;
    public event EventHandler<DownloadFilesEventArgs> DownloadedFilesCountChanged;
    #endregion

    #region Public Methods

    /// <summary>
    /// Takes the file name from the last segment of the URL path, e.g. a path ending in
    /// /files/report.xml gives report.xml.
    /// </summary>
    public string Download(string url, string downloadPath)
    {
      Uri uri = new Uri(url);
      string filename = Path.GetFileName(uri.LocalPath);
      return Download(uri, downloadPath, filename, eDownloadType.WebClient_FileAsync, 0);
    }
    public string Download(Uri uri, string downloadPath, string filename, eDownloadType downType, int timeout)
    {
      // An empty name, as when the URL path ends in a slash, becomes a GUID with the .down
      // extension.
      if (string.IsNullOrEmpty(filename))
      {
        filename = string.Format("{0}.down", Guid.NewGuid());
      }

      string fullPath = Path.Combine(Path.GetFullPath(downloadPath), filename);
      lock (_lock)
      {
        if (!_htFiles.ContainsKey(uri.AbsoluteUri))
        {
          try
          {
            _cFile++;
            // Reset before the download starts, so a waiter cannot pass while this file is still
            // pending.
            _AllDonwloaded.Reset();
            _htFiles.Add(uri.AbsoluteUri, fullPath);
            if (DownloadFilesCountChanged != null)
            {
              DownloadFilesCountChanged(this, new DownloadFilesEventArgs(_cFile, _cFileDownloaded, _cFileDownloadedErr));
            }

            switch (downType)
            {
              case eDownloadType.WebClient_FileAsync:
                WebClient webClient = new WebClient();
                webClient.DownloadFileCompleted += DownloadFileCompleted;
                // Stores the source URL on the client so the completion handler can read it back
                // for the error map.
                webClient.QueryString.Add("InternalFileURL", uri.ToString());
                webClient.DownloadFileAsync(uri, fullPath);
                break;
              case eDownloadType.WebRequest_Async:
              case eDownloadType.XmlData:
                WebRequest request = WebRequest.Create(uri);
                request.Timeout = timeout;
                DownloadAsyncObject asyncObj = new DownloadAsyncObject(request, fullPath);
                request.BeginGetResponse(new AsyncCallback(DownloadRequestCompleted), asyncObj);
                break;
            }

            return fullPath;
          }
          catch
          {
            // A failed start undoes the registration so the URI can be requested again, and
            // signals waiters if nothing else is pending: with 2 requested and 2 done, a failing
            // third brings the count back to 2 and sets the event.
            _cFile--;
            _htFiles.Remove(uri.AbsoluteUri);
            if (DownloadFilesCountChanged != null)
            {
              DownloadFilesCountChanged(this, new DownloadFilesEventArgs(_cFile, _cFileDownloaded, _cFileDownloadedErr));
            }
            if (_cFile == _cFileDownloaded)
              _AllDonwloaded.Set();

            return string.Empty;
          }
        }
        else
        {
          return (string)_htFiles[uri.AbsoluteUri];
        }
      }
    }
    #endregion

    /// <summary>
    /// Common end step for both transports: counts the file as finished, and as failed on error or
    /// cancellation, recording the message and, when a URL is known, the full error text.
    /// </summary>
    private void DownloadCompleted(Exception Error, bool bCancelled, string URL)
    {
      lock (_lock)
      {
        if (Error != null || bCancelled)
        {
          _cFileDownloadedErr++;
          if (!string.IsNullOrEmpty(Error.Message))
          {
            _lastError = Error.Message;
            if (!string.IsNullOrEmpty(URL))
            {
              if (!_fileErrors.ContainsKey(URL))
              {
                _fileErrors.Add(URL, Error.ToString());
              }
            }
          }
        }
        _cFileDownloaded++;
        if (DownloadedFilesCountChanged != null)
        {
          DownloadedFilesCountChanged(this, new DownloadFilesEventArgs(_cFile, _cFileDownloaded, _cFileDownloadedErr));
        }
        // Wakes waiters once every accepted download has completed, e.g. on the 4th completion of
        // 4 requests.
        if (_cFile == _cFileDownloaded)
          _AllDonwloaded.Set();
      }
    }

    private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
      string url = string.Empty;
      try
      {
        // If the URL cannot be read back, it stays empty and no per-URL error is recorded.
        url = ((WebClient)sender).QueryString["InternalFileURL"];
      }
      catch { }

      Exception error = e.Error;
      bool bCancelled = e.Cancelled;

      DownloadCompleted(error, bCancelled, url);
    }
    /// <summary>
    /// Runs as the request callback. Any failure while ending the request, creating the file or
    /// copying the data becomes the reported error, with cancelled false and no URL.
    /// </summary>
    private void DownloadRequestCompleted(IAsyncResult asyncResult)
    {
      Exception error = null;
      try
      {
        DownloadAsyncObject asyncObj = (DownloadAsyncObject)asyncResult.AsyncState;
        WebRequest request = (WebRequest)asyncObj.Object1;
        string fullPath = (string)asyncObj.Object2;

        WebResponse response = request.EndGetResponse(asyncResult);
        using (Stream responseStream = response.GetResponseStream())
        {
          using (FileStream fileStream = new FileStream(fullPath, FileMode.Create))
          {
            responseStream.CopyTo(fileStream);
          }
        }
      }
      catch (Exception ex)
      {
        error = ex;
      }

      DownloadCompleted(error, false, null);
    }

    public bool IsAllDownloaded()
    {
      lock (_lock)
      {
        return _cFile == _cFileDownloaded;
      }
    }
    public bool WaitingForAllDownloaded()
    {
      return _AllDonwloaded.WaitOne();
    }
    public bool WaitingForAllDownloaded(TimeSpan timeout)
    {
      return _AllDonwloaded.WaitOne(timeout);
    }
    /// <summary>
    /// Builds one message line per recorded URL error into a new list, taken under the lock.
    /// </summary>
    public List<string> GetErrors()
    {
      List<string> result = new List<string>();

      lock (_lock)
      {
        foreach (string URL in _fileErrors.Keys)
        {
          string exception = _fileErrors[URL];
          result.Add("Download file from \"" + URL + "\" exceprion: " + exception);
        }
      }
      return result;
    }

    /// <summary>
    /// One handle per FileDownloader instance. It starts signalled, so
    /// waiting with nothing requested returns at once.
    /// </summary>
    private ManualResetEvent _AllDonwloaded = new ManualResetEvent(true);
    /// <summary>
    /// Untyped pair passed as the async state: Object1 holds the WebRequest, Object2 the target
    /// file path.
    /// </summary>
    class DownloadAsyncObject
    {
      public DownloadAsyncObject(object o1, object o2)
      {
        Object1 = o1;
        Object2 = o2;
      }
      private object _object1;
      private object _object2;
      public object Object1
      {
        get { return _object1; }
        private set { _object1 = value; }
      }
      public object Object2
      {
        get { return _object2; }
        private set { _object2 = value; }
      }
    }
  }
}
