/*
 * Specializes the exchange-task base class: createManager returns a new
 * UniversalXMLConnectorManager built from the given infrastructure, and TextPrefix returns the
 * fixed string UniversalXMLTask, with no other logic.
 */
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.UniversalXML;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Úloha UniversalXMLExchange: výměna dat s Universal XML přes UniversalXMLConnectorManager.
    /// </summary>
    public class UniversalXMLExchangeTask : BaseESExchangeTask
    {
        protected override DataConnectorManager createManager(DesignerInfrastructure infrastructure)
        {
            return new UniversalXMLConnectorManager(infrastructure);
        }

        protected override string TextPrefix
        {
            get { return "UniversalXMLTask"; }
        }
    }
}
