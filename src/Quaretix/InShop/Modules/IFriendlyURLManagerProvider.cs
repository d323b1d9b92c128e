/*
 * Exposes the current friendly URL manager through a single read-only property.
 */
namespace Quaretix.InShop.Modules
{
	public interface IFriendlyURLManagerProvider
	{
		IFriendlyURLManager Current { get; }
	}
}
