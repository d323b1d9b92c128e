/*
 * Specializes the exchange-task base class: createManager returns a new PohodaConnectorManager
 * built from the given infrastructure, and TextPrefix returns the fixed string PohodaTask.
 */
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.Pohoda;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Úloha PohodaExchange: výměna dat s Pohoda přes PohodaConnectorManager.
    /// </summary>
    public class PohodaExchangeTask : BaseESExchangeTask
    {
        protected override DataConnectorManager createManager(DesignerInfrastructure infrastructure)
        {
            return new PohodaConnectorManager(infrastructure);
        }

        protected override string TextPrefix
        {
            get { return "PohodaTask"; }
        }
    }
}
