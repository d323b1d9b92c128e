namespace Quaretix.InShop.Designer.Modules {
	/// <summary>
	/// Outcome of a data transfer reported by TransferEventArgs: Completed (OperationFinished)
	/// without errors, Finished with errors, Interrupted by the user, Cancelled, or Error.
	/// </summary>
	public enum TransferStatus {
		Completed,
		OperationFinished = Completed,
		Finished,
		Interrupted,
		Cancelled,
		Error
	}
}
