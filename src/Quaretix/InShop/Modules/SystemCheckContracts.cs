namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Outcome of one system check run.
	/// </summary>
	public interface ISystemCheckRunResult
	{
		int Result { get; }
		string Error { get; }
		string Message { get; }
	}

	/// <summary>
	/// A system check run as a class instead of a module action.
	/// </summary>
	public interface ISystemChecker
	{
		ISystemCheckRunResult PerformCheck(InShopModuleParametersTable parameters);
	}
}
