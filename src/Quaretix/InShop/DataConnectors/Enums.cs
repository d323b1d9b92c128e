namespace Quaretix.InShop.DataConnectors
{
	/// <summary>
	/// Result of a data connector step.
	/// </summary>
	public enum States
	{
		Undefine,
		NotExecuted,
		SelectCompleted,
		UpdateCompleted,
		Ended,
		Ok,
		Success,
		SUCCESS,
		Successful,
		RunSuccessComplete,
		Warning,
		INCOMPLETED,
		Error,
		Failed,
		FAIL,
		RunCompleteFailed
	}

	/// <summary>
	/// How an exchange entity is transferred; None = not transferred.
	/// </summary>
	public enum Mode
	{
		None,
		True,
		OnReverse,
		All,
		AllMirror,
		AllWithFiles,
		AllWithFilesMirror,
		OnlyChange,
		OnlyChangeMirror,
		OnlyChangeWithFiles,
		OnlyChangeWithFilesMirror,
		FullMirror,
		IncrementalMirror,
		FullAbsentation,
		IncrementalAbsentation,
		Create,
		Update,
		Append,
		Remove
	}

	/// <summary>
	/// Steps of a data connector run reported in its events.
	/// </summary>
	public enum ActionsIdentifier
	{
		InitialConfig,
		WORKSPACE,
		GET,
		DataProviderSelectData,
		TransformData,
		DataProviderUpdateData,
		SYNC,
		ImportExec
	}
}
