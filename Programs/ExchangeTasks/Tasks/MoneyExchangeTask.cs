/*
 * Specializes the exchange-task base class: createManager returns a new MoneyConnectorManager
 * built from the passed infrastructure, and TextPrefix returns the fixed string MoneyTask.
 */
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.Money;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Úloha MoneyExchange: výměna dat s Money S3 přes MoneyConnectorManager.
    /// </summary>
    public class MoneyExchangeTask : BaseESExchangeTask
    {
        protected override DataConnectorManager createManager(DesignerInfrastructure infrastructure)
        {
            return new MoneyConnectorManager(infrastructure);
        }

        protected override string TextPrefix
        {
            get { return "MoneyTask"; }
        }
    }
}
