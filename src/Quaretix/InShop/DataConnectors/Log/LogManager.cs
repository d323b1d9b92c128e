using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Quaretix.InShop.DataConnectors.Log.File;

namespace Quaretix.InShop.DataConnectors.Log
{
	public class LogManagerEventArgs : EventArgs
	{
		private string _logFolder;

		public LogManagerEventArgs(string logFolder)
		{
			_logFolder = logFolder;
		}

		/// <summary>Folder of the finished run's log.</summary>
		public string LogFolder
		{
			get { return _logFolder; }
		}
	}

	/// <summary>
	/// Entity of a run written in the log with the mode it was exchanged in.
	/// </summary>
	public class ExchangeEntityInfo
	{
		public string Name { get; set; }
		public Mode Mode { get; set; }
	}

	/// <summary>
	/// Log of the running data connector exchange: a folder per run under the configured log
	/// folder with the text log (log.txt) and copies of the files of the run (BackupFolder).
	/// Without a started run messages go nowhere.
	/// </summary>
	public static class LogManager
	{
		public delegate void LogManagerEventHandler(LogManagerEventArgs e);

		/// <summary>Raised when a run's log is closed.</summary>
		public static event LogManagerEventHandler LogFinish;

		private const string LogFileName = "log.txt";
		private static readonly object _lock = new object();
		private static string _currentFolder;
		private static bool _backupEnabled;

		public static string CurrentFolder
		{
			get { return _currentFolder; }
		}

		/// <summary>
		/// Opens the log of a run in a new folder under the log folder of the service; returns the
		/// folder (null when the service is off).
		/// </summary>
		public static string Start(Configurations.LogService service, string connectorName, DataStoreInfo dataStore)
		{
			lock (_lock)
			{
				_currentFolder = null;
				if (service == null || !service.IsEnable || string.IsNullOrEmpty(service.Folder)) return null;
				_backupEnabled = service.IsBackupEnable;
				// a run folder given by the caller is used, otherwise a new one is made
				if (!string.IsNullOrEmpty(service.CurrentFolder) && service.CurrentFolder != service.Folder)
					_currentFolder = service.CurrentFolder;
				else
					_currentFolder = Path.Combine(service.Folder, DateTime.Now.ToString("yyyyMMdd_HHmmss_fff"));
				Directory.CreateDirectory(_currentFolder);
				service.CurrentFolder = _currentFolder;
			}
			Write("Info", "Start", connectorName, null);
			if (dataStore != null)
				Write("Info", "Start", string.Format("DataStore: {0} / {1} / {2}", dataStore.DBServerName, dataStore.DBName, dataStore.ShopName), null);
			return _currentFolder;
		}

		/// <summary>
		/// Closes the log of the run and raises LogFinish.
		/// </summary>
		public static void Finish(string result)
		{
			string folder = _currentFolder;
			if (folder == null) return;
			Write("Info", "Finish", result, null);
			lock (_lock) _currentFolder = null;
			LogManagerEventHandler handler = LogFinish;
			if (handler != null) handler(new LogManagerEventArgs(folder));
		}

		public static void LogMessage(MessageType type, string message)
		{
			LogMessage(type, message, null);
		}

		public static void LogMessage(MessageType type, string message, Exception exception)
		{
			Write(type.ToString(), "Connector", message, exception);
		}

		public static void DataProviderMessage(MessageType type, string message)
		{
			DataProviderMessage(type, message, null);
		}

		public static void DataProviderMessage(MessageType type, string message, Exception exception)
		{
			Write(type.ToString(), "DataProvider", message, exception);
		}

		public static void TransformMessage(string message)
		{
			TransformMessage(MessageType.Info, message, null);
		}

		public static void TransformMessage(MessageType type, string message)
		{
			TransformMessage(type, message, null);
		}

		public static void TransformMessage(MessageType type, string message, Exception exception)
		{
			Write(type.ToString(), "Transform", message, exception);
		}

		/// <summary>Notes one transformation (source, stylesheet, target).</summary>
		public static void Transform(string source, string stylesheet, string target)
		{
			Write("Info", "Transform", string.Format("{0} -> [{1}] -> {2}", source, stylesheet, target), null);
		}

		public static void AddExchangeEntityInfo(ExchangeEntityInfo info)
		{
			Write("Info", "Entity", string.Format("{0}: {1}", info.Name, info.Mode), null);
		}

		/// <summary>Copies the file into the sub-folder of the run's log.</summary>
		public static void BackupFile(BackupFolder folder, string file)
		{
			string current = _currentFolder;
			if (current == null || !_backupEnabled || string.IsNullOrEmpty(file) || !System.IO.File.Exists(file)) return;
			try
			{
				string dir = Path.Combine(current, folder.ToString());
				Directory.CreateDirectory(dir);
				string target = Path.Combine(dir, Path.GetFileName(file));
				if (System.IO.File.Exists(target))
					target = Path.Combine(dir, Path.GetFileNameWithoutExtension(file) + "_" + DateTime.Now.Ticks + Path.GetExtension(file));
				System.IO.File.Copy(file, target);
			}
			catch (Exception e)
			{
				Write("Warning", "Backup", file + ": " + e.Message, null);
			}
		}

		private static void Write(string type, string source, string message, Exception exception)
		{
			lock (_lock)
			{
				if (_currentFolder == null) return;
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}\t{3}", DateTime.Now, type, source, message);
				if (exception != null) sb.Append("\t").Append(exception.ToString().Replace(Environment.NewLine, " | "));
				System.IO.File.AppendAllText(Path.Combine(_currentFolder, LogFileName), sb.ToString() + Environment.NewLine, Encoding.UTF8);
			}
		}
	}
}
