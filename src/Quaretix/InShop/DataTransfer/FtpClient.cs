/*
 * Wraps FtpWebRequest for creating directory chains, listing folders, querying sizes and streaming
 * uploads and downloads, with progress events, cancellation and retrying variants. Every request
 * is built by CreateRequest from the ConfigTable held in UserData, so the address, credentials,
 * FTPS, passive mode and proxy are applied the same way to each call. A transfer raises Init, then
 * one progress event per buffer with an out Cancel flag, and Finish only if it completes. A
 * cancelled transfer returns quietly without Finish. The Try variants repeat a whole transfer
 * after a one-second pause when a WebException occurs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace Quaretix.InShop.DataTransfer
{
	/// <summary>
	/// FTP transfers of the exchange (FtpWebRequest) against the address and login of the ConfigTable.
	/// Paths are relative to that address; backslashes are taken as slashes.
	/// </summary>
	public class FtpClient
	{
		/// <summary>
		/// Position is the cumulative byte count so far. Setting Cancel to true stops the transfer
		/// after the current block.
		/// </summary>
		public delegate void InitUploadFile(long Count, string Name);
		public delegate void UploadingFile(long Position, out bool Cancel);
		public delegate void FinishUploadFile();
		public delegate void InitDownloadFile(long Count, string Name);
		public delegate void DownloadingFile(long Position, out bool Cancel);
		public delegate void FinishDownloadFile();

		public event InitUploadFile OnInitUploadFile;
		public event UploadingFile OnUploadingFile;
		public event FinishUploadFile OnFinishUploadFile;
		public event InitDownloadFile OnInitDownloadFile;
		public event DownloadingFile OnDownloadingFile;
		public event FinishDownloadFile OnFinishDownloadFile;

		/// <summary>
		/// Each progress event covers at most one 32 KB block. A 100,000-byte file reports 32768,
		/// 65536, 98304 and then 100000.
		/// </summary>
		private const int BufferSize = 32768;
		/// <summary>
		/// The ConfigTable is read on every request, so a change to its settings applies from the
		/// next request on.
		/// </summary>
		private UserData _UserData;

		public bool KeepAlive { get; set; } = true;
		public bool Passive { get; set; } = true;
		/// <summary>
		/// When no proxy settings are set, the request's Proxy is null, which makes FtpWebRequest
		/// connect directly instead of through the system proxy.
		/// </summary>
		public ProxySettings ProxySettings { get; set; }

		public FtpClient(UserData userData)
		{
			_UserData = userData;
		}

		private FtpWebRequest CreateRequest(string path, string method)
		{
			// The trailing slash of the address and the leading slash of the path are both
			// trimmed, so exactly one slash joins them. For example, "root/" plus "\in\a.zip"
			// becomes "root/in/a.zip".
			string address = _UserData.ConfigTable.FtpAddress.TrimEnd('/');
			path = path.Replace('\\', '/');
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(address + "/" + path.TrimStart('/'));
			request.Method = method;
			request.Credentials = new NetworkCredential(_UserData.ConfigTable.FtpUID, _UserData.ConfigTable.FtpPassword);
			request.UsePassive = Passive;
			request.KeepAlive = KeepAlive;
			// Binary mode keeps files byte-exact, with no line-ending conversion.
			request.UseBinary = true;
			request.EnableSsl = _UserData.ConfigTable.FTPSIsEnabled;
			request.Proxy = ProxySettings == null ? null : ProxySettings.FTPProxy;
			return request;
		}

		public void MakeDirectory(string path)
		{
			// every level is created; a level that exists already answers with an error, which is skipped
			string[] parts = path.Replace('\\', '/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			// The path grows one level at a time. "in\x\y" sends MKD for /in, then /in/x, then
			// /in/x/y.
			string current = String.Empty;
			foreach (string part in parts)
			{
				current += "/" + part;
				try
				{
					using (FtpWebResponse response = (FtpWebResponse)CreateRequest(current, WebRequestMethods.Ftp.MakeDirectory).GetResponse()) { }
				}
				catch (WebException e)
				{
					FtpWebResponse response = e.Response as FtpWebResponse;
					// Only status 550 is tolerated. Any other FTP status, or a failure that has no
					// FTP response at all, is rethrown and stops the remaining levels.
					if (response == null || response.StatusCode != FtpStatusCode.ActionNotTakenFileUnavailable) throw;
				}
			}
		}

		public string[] ListDirectory(string path)
		{
			return ListDirectory(path, false);
		}

		public string[] ListDirectory(string path, bool details)
		{
			List<string> result = new List<string>();
			// With details, the server's raw listing lines are returned unchanged. Without
			// details, only bare names are returned.
			FtpWebRequest request = CreateRequest(path, details ? WebRequestMethods.Ftp.ListDirectoryDetails : WebRequestMethods.Ftp.ListDirectory);
			using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					// Blank lines are skipped, so an empty folder yields an empty array rather
					// than one empty name.
					if (line.Trim() == String.Empty) continue;
					// some servers list names with the folder in front
					result.Add(details ? line : Path.GetFileName(line.Replace('\\', '/').TrimEnd('/')));
				}
			}
			return result.ToArray();
		}

		public int GetFileSize(string path)
		{
			using (FtpWebResponse response = (FtpWebResponse)CreateRequest(path, WebRequestMethods.Ftp.GetFileSize).GetResponse())
			{
				// The size is the ContentLength the server reports for the SIZE command.
				return (int)response.ContentLength;
			}
		}

		public void UploadFile(string source, string destination)
		{
			FtpWebRequest request = CreateRequest(destination, WebRequestMethods.Ftp.UploadFile);
			using (FileStream input = File.OpenRead(source))
			{
				// ContentLength must be set before GetRequestStream opens the data connection.
				request.ContentLength = input.Length;
				// Init receives the total byte count and the bare source file name.
				if (OnInitUploadFile != null) OnInitUploadFile(input.Length, Path.GetFileName(source));
				byte[] buffer = new byte[BufferSize];
				long position = 0;
				bool cancel = false;
				using (Stream output = request.GetRequestStream())
				{
					int read;
					// Cancel is checked before each read, so a block that has been read is always
					// written before the handler can stop the loop.
					while (!cancel && (read = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						output.Write(buffer, 0, read);
						position += read;
						if (OnUploadingFile != null) OnUploadingFile(position, out cancel);
					}
				}
				if (cancel)
				{
					// After Abort the method returns normally without raising Finish, so a caller
					// can only tell a cancel apart through its own handler.
					request.Abort();
					return;
				}
				// Closing the request stream ends the upload. GetResponse then waits for the
				// server's final reply and throws a WebException if the server rejected the file.
				using (FtpWebResponse response = (FtpWebResponse)request.GetResponse()) { }
			}
			if (OnFinishUploadFile != null) OnFinishUploadFile();
		}

		public void DownloadFile(string source, string destination, bool overwrite)
		{
			// If the destination exists and overwrite is false, the method returns without any
			// event. Otherwise the old file is deleted first.
			if (File.Exists(destination))
			{
				if (!overwrite) return;
				File.Delete(destination);
			}
			long size = 0;
			// The size only feeds the Init event. If SIZE fails, the size stays 0 and the download
			// still proceeds.
			try { size = GetFileSize(source); }
			catch (WebException) { }
			// Unlike upload, Init reports the destination file name.
			if (OnInitDownloadFile != null) OnInitDownloadFile(size, Path.GetFileName(destination));
			bool cancel = false;
			FtpWebRequest request = CreateRequest(source, WebRequestMethods.Ftp.DownloadFile);
			using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
			using (Stream input = response.GetResponseStream())
			using (FileStream output = File.Create(destination))
			{
				byte[] buffer = new byte[BufferSize];
				long position = 0;
				int read;
				while (!cancel && (read = input.Read(buffer, 0, buffer.Length)) > 0)
				{
					output.Write(buffer, 0, read);
					position += read;
					if (OnDownloadingFile != null) OnDownloadingFile(position, out cancel);
				}
			}
			// The partial file is deleted only after the using block has closed it, since an open
			// FileStream would block the delete.
			if (cancel)
			{
				File.Delete(destination);
				return;
			}
			if (OnFinishDownloadFile != null) OnFinishDownloadFile();
		}

		/// <summary>
		/// Uploads; a failed transfer is tried again up to tries times, the last error is thrown.
		/// </summary>
		public void TryUploadFile(string source, string destination, int tries)
		{
			// Attempts are counted from 1. With tries set to 3, the first two failures each wait
			// one second and the third failure is rethrown, while tries of 0 or 1 means a single
			// attempt. Only a WebException is retried; other errors propagate at once, and a
			// cancelled upload returns normally, so it is not retried.
			for (int i = 1; ; i++)
			{
				try
				{
					UploadFile(source, destination);
					return;
				}
				catch (WebException)
				{
					if (i >= tries) throw;
					Thread.Sleep(1000);
				}
			}
		}

		/// <summary>
		/// Follows the same retry rule as TryUploadFile, rerunning the whole DownloadFile, size
		/// query included, on each attempt.
		/// </summary>
		public void TryDownloadFile(string source, string destination, bool overwrite, int tries)
		{
			for (int i = 1; ; i++)
			{
				try
				{
					DownloadFile(source, destination, overwrite);
					return;
				}
				catch (WebException)
				{
					if (i >= tries) throw;
					Thread.Sleep(1000);
				}
			}
		}
	}
}
