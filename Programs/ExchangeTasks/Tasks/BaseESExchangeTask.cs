/*
 * Runs an exchange with an economic system through a data connector. RunTask reads ESTaskData and
 * creates a temporary designer infrastructure, which is disposed at the end. It gets schema paths
 * and a prepared connector from the subclass's manager and builds the list of agendas from the
 * import and export flags. It then prepares one log folder per run and runs the agendas in turn
 * through runAgend. runAgend sets the connector's per-entity mode and drives a MainExchanger. The
 * last non-success result wins, and the loop stops on any result other than Success or WithErrors,
 * or when stopping is requested.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Základ úloh výměny s ekonomickým systémem: parametry úlohy (ESTaskData) přenese na datový
    /// konektor připravený správcem konektoru podle uloženého nastavení a pro každou zvolenou
    /// agendu spustí MainExchanger (import z ES do Manageru nebo export z Manageru do ES).
    /// ResultContext je jméno logovací složky běhu konektoru.
    /// </summary>
    public abstract class BaseESExchangeTask : BaseExchangeTask
    {
        /// <summary>
        /// Správce konektoru daného ES.
        /// </summary>
        protected abstract DataConnectorManager createManager(DesignerInfrastructure infrastructure);

        /// <summary>
        /// Předpona textů úlohy v tabulce "ScheduledTasks" (např. "MoneyS5Task").
        /// </summary>
        protected abstract string TextPrefix { get; }

        /// <summary>
        /// One unit of exchange. ExchangeType labels the exchanger run and the protocol file,
        /// SchemaPath is the manager's schema for that direction, and EntityName selects which
        /// connector mode property gets enabled.
        /// </summary>
        private class Agend
        {
            public string ExchangeType;
            public string SchemaPath;
            public string EntityName;

            public Agend(string exchangeType, string schemaPath, string entityName)
            {
                ExchangeType = exchangeType;
                SchemaPath = schemaPath;
                EntityName = entityName;
            }
        }

        protected override TaskRunResultEnum RunTask(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask)
        {
            ESTaskData data = new ESTaskData(task);
            DesignerInfrastructure di = Infrastructure.createDesignerInfrastructure();
            try
            {
                DataConnectorManager manager = createManager(di);
                List<Agend> agends = new List<Agend>();
                // For import, catalogue and store are mutually exclusive, and catalogue wins when
                // both are set. Export only offers orders and customers, so the catalogue and
                // store flags are ignored there.
                if (data.Import)
                {
                    if (data.Catalog)
                        agends.Add(new Agend("CATALOGUE", manager.CatalogueImportSchemaPath, "ImportProduct"));
                    else if (data.Store)
                        agends.Add(new Agend("STORE", manager.StoreStatesImportSchemaPath, "ImportProduct"));
                    if (data.Orders)
                        agends.Add(new Agend("ORDERS", manager.OrdersImportSchemaPath, "ImportOrder"));
                    if (data.Customers)
                        agends.Add(new Agend("CUSTOMERS", manager.CustomerImportSchemaPath, "ImportCustomer"));
                }
                else
                {
                    if (data.Orders)
                        agends.Add(new Agend("ORDERS", manager.OrdersExportSchemaPath, "ExportOrder"));
                    if (data.Customers)
                        agends.Add(new Agend("CUSTOMERS", manager.CustomerExportSchemaPath, "ExportCustomer"));
                }
                // Reports Misconfigured before any connector is prepared; the text is tried with
                // the subclass prefix first, then under the generic key.
                if (agends.Count == 0)
                {
                    _message = getText(TextPrefix + ".NoAgendaSelected", getText("NoAgendaSelected", "Není zvolena žádná agenda"));
                    return TaskRunResultEnum.Misconfigured;
                }

                ValidResult validResult;
                // A null connector means the saved settings are not usable; any validation
                // messages are appended, joined by "; ".
                DataConnector connector = manager.GetPreparedConnector(out validResult);
                if (connector == null)
                {
                    _message = getText(TextPrefix + ".TaskParametersMissing", getText("TaskParametersMissing", "Nejsou nastaveny potřebné parametry úkolu"));
                    if (validResult != null && validResult.Count > 0)
                        _message += " " + String.Join("; ", validResult.ToArray());
                    return TaskRunResultEnum.Misconfigured;
                }

                // One log folder is shared by all agendas of this run; each agenda writes its own
                // protocol file into it.
                string runFolder = prepareLogFolder(connector);
                TaskRunResultEnum result = TaskRunResultEnum.Success;
                foreach (Agend agend in agends)
                {
                    // Stopping is checked before each agenda; returning Cancelled discards any
                    // results gathered so far.
                    if (isStopping())
                        return TaskRunResultEnum.Cancelled;
                    // Example: with orders and customers, if orders returns WithErrors the loop
                    // continues, and a Success from customers leaves the result WithErrors. Any
                    // other non-success result ends the loop at once.
                    TaskRunResultEnum agendResult = runAgend(connector, data, agend, runFolder, RunID, scheduledTask);
                    if (agendResult != TaskRunResultEnum.Success)
                        result = agendResult;
                    if (result != TaskRunResultEnum.Success && result != TaskRunResultEnum.WithErrors)
                        break;
                }
                return result;
            }
            finally
            {
                // Runs on every return path, including Misconfigured and Cancelled.
                di.Dispose();
            }
        }

        /// <summary>
        /// Běh konektoru loguje do nové složky pojmenované časem spuštění; vrací složku pro
        /// protokoly výměny.
        /// </summary>
        private string prepareLogFolder(DataConnector connector)
        {
            // If the connector's log service is enabled and has a folder, the run folder goes
            // under it and CurrentFolder is pointed there, so connector logs and protocols share
            // one folder. Otherwise the run folder goes under getProtocolFolder().
            Quaretix.InShop.DataConnectors.Configurations.LogService logService = connector.Configuration.LogService;
            // The name is day-month-year-hour-minute-second, so runs started in the same second
            // share one folder; ResultContext gets only this name, not the full path.
            string runFolderName = DateTime.Now.ToString("dd-MM-yyyy-HH-mm-ss");
            string runFolder;
            if (logService != null && logService.IsEnable && !String.IsNullOrEmpty(logService.Folder))
            {
                runFolder = Path.Combine(logService.Folder, runFolderName);
                logService.CurrentFolder = runFolder;
            }
            else
                runFolder = Path.Combine(getProtocolFolder(), runFolderName);
            if (!Directory.Exists(runFolder))
                Directory.CreateDirectory(runFolder);
            ResultContext = runFolderName;
            return runFolder;
        }

        /// <summary>
        /// Export looks only at ModeIsAll, giving All or OnlyChange, and ignores WithFiles and
        /// Mirror. Import combines the three flags into one of eight modes; for example, ModeIsAll
        /// false, WithFiles true and Mirror false gives OnlyChangeWithFiles.
        /// </summary>
        private static Mode getMode(ESTaskData data)
        {
            if (data.Export)
                return data.ModeIsAll ? Mode.All : Mode.OnlyChange;
            if (data.ModeIsAll)
            {
                if (data.WithFiles)
                    return data.Mirror ? Mode.AllWithFilesMirror : Mode.AllWithFiles;
                return data.Mirror ? Mode.AllMirror : Mode.All;
            }
            if (data.WithFiles)
                return data.Mirror ? Mode.OnlyChangeWithFilesMirror : Mode.OnlyChangeWithFiles;
            return data.Mirror ? Mode.OnlyChangeMirror : Mode.OnlyChange;
        }

        private TaskRunResultEnum runAgend(DataConnector connector, ESTaskData data, Agend agend, string runFolder, int RunID, ScheduledTask scheduledTask)
        {
            Mode mode = getMode(data);
            // Exactly one entity property receives the mode and the rest are reset to None. The
            // same connector is reused across agendas, so otherwise the previous agenda's entity
            // would run again.
            connector.ImportProduct = agend.EntityName == "ImportProduct" ? mode : Mode.None;
            connector.ImportOrder = agend.EntityName == "ImportOrder" ? mode : Mode.None;
            connector.ImportCustomer = agend.EntityName == "ImportCustomer" ? mode : Mode.None;
            connector.ExportOrder = agend.EntityName == "ExportOrder" ? mode : Mode.None;
            connector.ExportCustomer = agend.EntityName == "ExportCustomer" ? mode : Mode.None;

            // A new exchanger is created for each agenda and disposed in the finally block below.
            MainExchanger exchanger = createExchanger(data.Import ? EnumExchangeMethod.ImportFromESToInShop : EnumExchangeMethod.ExportFromInShopToES, RunID, scheduledTask);
            try
            {
                exchanger.UserData.DataConnector = connector;
                exchanger.UserData.IsEsExchange = true;
                exchanger.UserData.ExportType = agend.ExchangeType;
                // Each agenda gets its own protocol file; for example, ORDERS writes
                // protocol_orders.xml in the run folder.
                exchanger.UserData.ProtocolPath = Path.Combine(runFolder, String.Format("protocol_{0}.xml", agend.ExchangeType.ToLower()));
                if (data.Import)
                {
                    exchanger.UserData.ImportXmlDocument = agend.SchemaPath;
                    // Pictures are imported only for the catalogue agenda and only when the task
                    // asks for files.
                    exchanger.UserData.WithPictures = data.WithFiles && agend.ExchangeType == "CATALOGUE";
                    // Import reads from the connector's import target location; export writes to
                    // its export source location.
                    string inputDir = connector.Configuration.Channels.Import.Locations.TargetDataLocation;
                    return runExchanger(exchanger, delegate { exchanger.ImportFromESToInShop(inputDir); });
                }
                else
                {
                    exchanger.UserData.ExportXmlDocument = agend.SchemaPath;
                    // Export passes only All or Export, following the same ModeIsAll flag that
                    // getMode used.
                    exchanger.UserData.ExchangeMode = data.ModeIsAll ? EnumExchangeMode.All : EnumExchangeMode.Export;
                    exchanger.UserData.DestDir = connector.Configuration.Channels.Export.Locations.SourceDataLocation;
                    return runExchanger(exchanger, exchanger.ExportFromInShopToES);
                }
            }
            finally
            {
                ((IDisposable)exchanger).Dispose();
            }
        }
    }
}
