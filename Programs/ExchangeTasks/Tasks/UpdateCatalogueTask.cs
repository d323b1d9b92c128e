/*
 * Uploads the catalogue through the shared exchanger. RunTask creates an Upload exchanger and
 * makes sure the protocol folder exists. It stores the timestamped protocol file name in
 * ResultContext, sets the export type and mode, and runs UploadToServer through runExchanger. The
 * exchanger is disposed in finally, including when runExchanger returns Cancelled or throws.
 */
using System;
using System.IO;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Úloha UpdateCatalogue: odeslání katalogu z Manageru na server. Num1 = 1 odešle celý
    /// katalog, jinak jen změny; Num2 = 1 včetně souborů (obrázků). ResultContext je jméno souboru
    /// protokolu ve složce datových výměn.
    /// </summary>
    public class UpdateCatalogueTask : BaseExchangeTask
    {
        private const string ExchangeType = "CATALOGUE";

        protected override TaskRunResultEnum RunTask(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask)
        {
            // Only the exact value 1 switches these options on. For example, Num1 = 2 still
            // uploads changes only.
            bool modeAll = task.Num1 == 1;
            bool withFiles = task.Num2 == 1;
            MainExchanger exchanger = createExchanger(EnumExchangeMethod.Upload, RunID, scheduledTask);
            try
            {
                string protocolFolder = getProtocolFolder();
                if (!Directory.Exists(protocolFolder))
                    Directory.CreateDirectory(protocolFolder);
                // The timestamp has one-second resolution; the name is also what ResultContext
                // reports.
                ResultContext = String.Format("UpdateCatalogue_{0}.xml", DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"));
                exchanger.UserData.ProtocolPath = Path.Combine(protocolFolder, ResultContext);
                exchanger.UserData.ExportType = ExchangeType;
                exchanger.UserData.ExchangeMode = modeAll ? EnumExchangeMode.All : EnumExchangeMode.Export;
                // In changes-only mode, only changed files are sent.
                exchanger.UserData.OnlyChangedFiles = !modeAll;
                // The delegate captures withFiles. runExchanger invokes it once the exchanger is
                // registered, then waits for completion.
                return runExchanger(exchanger, delegate { exchanger.UploadToServer(withFiles); });
            }
            finally
            {
                ((IDisposable)exchanger).Dispose();
            }
        }
    }
}
