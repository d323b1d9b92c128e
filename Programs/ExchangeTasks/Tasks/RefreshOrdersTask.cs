using System;
using System.IO;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Úloha RefreshOrders: synchronizace objednávek a zákazníků s prodejnou (odeslání změn
    /// z Manageru na server a stažení nových dat ze serveru). ResultContext je jméno souboru
    /// protokolu ve složce datových výměn.
    /// </summary>
    public class RefreshOrdersTask : BaseExchangeTask
    {
        private const string ExchangeType = "CUSTOMERS_ORDERS";

        protected override TaskRunResultEnum RunTask(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask)
        {
            MainExchanger exchanger = createExchanger(EnumExchangeMethod.Synchronisation, RunID, scheduledTask);
            try
            {
                string protocolFolder = getProtocolFolder();
                if (!Directory.Exists(protocolFolder))
                    Directory.CreateDirectory(protocolFolder);
                ResultContext = String.Format("RefreshOrders_{0}.xml", DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"));
                exchanger.UserData.ProtocolPath = Path.Combine(protocolFolder, ResultContext);
                exchanger.UserData.ExportType = ExchangeType;
                exchanger.UserData.WithPictures = false;
                return runExchanger(exchanger, exchanger.SynchronisationData);
            }
            finally
            {
                ((IDisposable)exchanger).Dispose();
            }
        }
    }
}
