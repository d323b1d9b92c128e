/*
 * Specializes the exchange-task base class: createManager returns a new MoneyS5ConnectorManager
 * built from the given infrastructure, and TextPrefix returns the fixed string MoneyS5Task.
 */
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.MoneyS5;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Úloha MoneyS5Exchange: výměna dat s Money S5 přes MoneyS5ConnectorManager.
    /// </summary>
    public class MoneyS5ExchangeTask : BaseESExchangeTask
    {
        protected override DataConnectorManager createManager(DesignerInfrastructure infrastructure)
        {
            return new MoneyS5ConnectorManager(infrastructure);
        }

        protected override string TextPrefix
        {
            get { return "MoneyS5Task"; }
        }
    }
}
