namespace Quaretix.InShop.DataConnectors.Log
{
	public enum MessageType
	{
		Info,
		Warning,
		Error,
		/// <summary>Written to the log and added to the messages of the run.</summary>
		LogAndAdd
	}

	/// <summary>
	/// Sub-folders of the log folder where the files of a run are kept.
	/// </summary>
	public enum BackupFolder
	{
		Sent,
		FailedSend,
		Receive,
		ImportArchive,
		StyleSheet,
		Backup
	}
}
