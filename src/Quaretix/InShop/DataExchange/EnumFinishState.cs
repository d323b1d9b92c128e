namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// How an exchange run, an action or a step ended. The parts of the exchange name the states
	/// in their own words; all of them are here, grouped by meaning.
	/// </summary>
	public enum EnumFinishState
	{
		// no result yet / step done without a verdict
		Unknown,
		None,
		NONE,
		UNDEFINED,
		Empty,
		efsNone,
		efsNext,
		finExecution,
		Performed,
		End,
		Completed,
		FINISH,
		Finished,
		FINISHED,
		NormalFinish,
		NoException,

		// success
		OK,
		ok,
		OK_FINISH,
		Success,
		SUCCESS,
		Successfull,
		Succeeded,
		FINISHSUCCESS,
		finSuccess,
		efsOK,

		// finished with warnings / skipped
		Warning,
		warning,
		WarningFinish,
		finWarnings,
		OKWithErrors,
		WITHERRORS,
		FINISHEDWITHERROR,
		Ignored,
		finIgnored,
		SKIPPED,
		efsSkipped,
		Disabled,

		// failed
		Error,
		error,
		ERROR,
		ErrorFinish,
		ERROR_FINISH,
		FAIL_FINISH,
		Failed,
		efsError,
		efsFailure,
		CriticalError,
		Exception,
		WithException,
		Timeout,
		Denied,
		DeniedAcces,

		// cancelled
		Cancel,
		CANCEL,
		Canceled,
		CANCELED,
		Cancelled,
		CANCELLED,
		CanceledByImportAction,
		CanceledWithError,
		UserCancel,
		finUserBreak,
		efsUserInterapt,
		Aborted
	}
}
