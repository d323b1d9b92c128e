/*
 * Fills in the two members BaseESExchangeTask lets each exchange task override: the connector
 * manager, here a MoneySxConnectorManager built on the given infrastructure, and the prefix under
 * which this task's texts are named.
 */
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.MoneySx;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Úloha MoneySxExchange: výměna dat s Money Sx (S4/S5) přes MoneySxConnectorManager.
    /// </summary>
    public class MoneySxExchangeTask : BaseESExchangeTask
    {
        protected override DataConnectorManager createManager(DesignerInfrastructure infrastructure)
        {
            return new MoneySxConnectorManager(infrastructure);
        }

        protected override string TextPrefix
        {
            get { return "MoneySxTask"; }
        }
    }
}
