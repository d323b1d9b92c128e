namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// A tag that can give its output before the page is rendered.
	/// </summary>
	public interface IInShopPrecompilableTag
	{
		object Precompile(IBaseShopManager sm, InShopModuleParametersTable pars);
	}

	/// <summary>
	/// Outcome of precompiling the tags of a page.
	/// </summary>
	public class InShopTagPrecompilationResult
	{
	}
}
