using System;

namespace Quaretix.InShop.Modules.Events
{
	/// <summary>
	/// Events of the data exchange. Handlers are found by name on this interface and called with
	/// the sender and the event arguments.
	/// </summary>
	public interface IExchangeEventProcessor2 : IInshopEventProcessor
	{
		InShopModuleEventProcessorResult OnFinishServerImport(object Sender, ExchangeEventArgs EventArgs);
		InShopModuleEventProcessorResult BeforeClearCache(object Sender, ExchangeEventArgs EventArgs);
		InShopModuleEventProcessorResult AfterClearCache(object Sender, ExchangeEventArgs EventArgs);
		InShopModuleEventProcessorResult AfterGenerateFriendlyUrl(object Sender, ExchangeEventArgs EventArgs);
		InShopModuleEventProcessorResult AfterGeneratePriceOrdering(object Sender, ExchangeEventArgs EventArgs);
		InShopModuleEventProcessorResult AfterGenerateInLevels(object Sender, ExchangeEventArgs EventArgs);
	}

	public class ExchangeEventArgs : InshopEventArgs
	{
	}
}
