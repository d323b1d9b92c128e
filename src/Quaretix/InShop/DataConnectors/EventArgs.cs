using System;
using System.ComponentModel;

namespace Quaretix.InShop.DataConnectors
{
	/// <summary>
	/// Event data carrying one value.
	/// </summary>
	public class EventArgs<T> : System.EventArgs
	{
		public T Value;

		public EventArgs(T value)
		{
			Value = value;
		}
	}

	public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

	/// <summary>
	/// Progress of a long step: position of MaxCount; a handler may set Cancel.
	/// </summary>
	public class ProgressEventArgs : ProgressChangedEventArgs
	{
		public int MaxCount;
		public bool Cancel;

		public ProgressEventArgs(int position, int maxCount, object userState)
			: base(position, userState)
		{
			MaxCount = maxCount;
		}
	}

	/// <summary>
	/// Counts of a FileDownloader: files to download, downloaded and failed.
	/// </summary>
	public class DownloadFilesEventArgs : System.EventArgs
	{
		public int CountFileForDownload { get; private set; }
		public int CountFileDownloaded { get; private set; }
		public int CountFileDownloadedWithError { get; private set; }

		public DownloadFilesEventArgs(int countFileForDownload, int countFileDownloaded, int countFileDownloadedWithError)
		{
			CountFileForDownload = countFileForDownload;
			CountFileDownloaded = countFileDownloaded;
			CountFileDownloadedWithError = countFileDownloadedWithError;
		}
	}

	/// <summary>
	/// Object told about the steps of a data connector run (ListenerTypes of the configuration).
	/// </summary>
	public interface IDataConnectorListener
	{
		void ExecuteBeginHandler(object sender, ExecutedBeginEventArgs e);
		void ExecuteCompletedHandler(object sender, ExecutedCompletedEventArgs e);
		void ExecuteFailedHandler(object sender, ExecutedFailEventArgs e);
	}
}
