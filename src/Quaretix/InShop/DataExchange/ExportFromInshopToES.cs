/*
 * Runs the data connector's export to the e-shop as a blocking action. ProcessAction starts the
 * export, then polls once a second until a connector event sets Completed. The begin, completed
 * and failed handlers open and close sub-steps and record the outcome in state; on success they
 * also store each last-export time in the database. Connector events therefore decide both when
 * ProcessAction returns and what it returns.
 */
using System;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using System.Threading;
using System.Data;
using System.Data.SqlClient;

namespace Quaretix.InShop.DataExchange
{
    public class ExportFromInshopToES : BaseExchangeAction
    {

        private UserData _Data;
        private ExchangeConfig _ExchCfg;
        private BusinessCore _Core;

        private DataConnector _DataConnector = null;
        private bool Completed = false;

        private EnumFinishState state = EnumFinishState.NONE;

        public ExportFromInshopToES(UserData data, ExchangeConfig exchCfg, BusinessCore Core)
        {
            _Core = Core;
            _Data = data;
            _ExchCfg = exchCfg;

            _DataConnector = data.DataConnector;
            // The handlers are attached to the shared connector from UserData, so its events drive
            // this action's progress and its finish.
            _DataConnector.ExecuteBegin += new EventHandler<ExecutedBeginEventArgs>(DataConnector_ExecuteBegin);
            _DataConnector.ExecuteCompleted += new EventHandler<ExecutedCompletedEventArgs>(DataConnector_ExecuteCompleted);
            _DataConnector.ExecuteFailed += new EventHandler<ExecutedFailEventArgs>(DataConnector_ExecuteFailed);
        }
        protected override void Load()
        {
            // Two steps: ExecuteBegin opens a sub-step only for GET and WORKSPACE.
            _Count = 2;
            base.Load();
        }
        protected override EnumFinishState ProcessAction()
        {
            _DataConnector.ExecuteExport();
            while (!Completed)
            {
                Thread.Sleep(1000);
            }

            return state;


        }

        void DataConnector_ExecuteBegin(object sender, ExecutedBeginEventArgs e)
        {
            switch (e.ActionIdentifier)
            {
                case ActionsIdentifier.GET:
                    Next("DC_" + e.ActionIdentifier.ToString(), (long)1, out _Cancel);
                    break;
                case ActionsIdentifier.WORKSPACE:
                    Next("DC_" + e.ActionIdentifier.ToString(), (long)1, out _Cancel, EnumFinishState.OK_FINISH);
                    break;
            }
            // Passes the action's Cancel value back to the connector for every identifier,
            // including those that open no step.
            e.CancelRequired = Cancel;
        }

        void DataConnector_ExecuteCompleted(object sender, ExecutedCompletedEventArgs e)
        {

            switch (e.ActionIdentifier)
            {
                case ActionsIdentifier.SYNC:
                case ActionsIdentifier.WORKSPACE:
                    // SYNC and WORKSPACE close their step as an error when the connector reports
                    // INCOMPLETED or FAIL; all other identifiers close OK.
                    if (e.State == States.INCOMPLETED || e.State == States.FAIL)
                        RunFinishSubAction(EnumFinishState.ERROR_FINISH);
                    else
                        RunFinishSubAction(EnumFinishState.OK_FINISH);
                    break;
                default:
                    RunFinishSubAction(EnumFinishState.OK_FINISH);
                    break;
            }

            // Only the event flagged as the end of the whole run sets the result and releases the
            // polling loop in ProcessAction.
            if (e.IsExecuteCompleted)
            {

                if (e.State == States.SUCCESS)
                {
                    // Each key is written upper-cased with the ES_EXPORT_ prefix, e.g. key
                    // products becomes ES_EXPORT_PRODUCTS, and its value is read under the
                    // upper-cased key.
                    foreach (string item in _Data.ESLastExports.Keys)
                        WriteExportForObject(string.Format("ES_EXPORT_{0}", item.ToUpper()), _Data.ESLastExports[item.ToUpper()]);
                }

                Completed = true;
                switch (e.State)
                {
                    case States.SUCCESS:
                        state = EnumFinishState.OK_FINISH;
                        break;
                    case States.INCOMPLETED:
                        state = EnumFinishState.ERROR_FINISH;
                        break;
                    case States.FAIL:
                        state = EnumFinishState.FAIL_FINISH;
                        break;
                    default:
                        state = EnumFinishState.NONE;
                        break;
                }

                DataConnectorLogerClient.LogRecord(_DataConnector, _Data.ConfigTable.WWWAddress, "Export", e);
            }
        }
        void DataConnector_ExecuteFailed(object sender, ExecutedFailEventArgs e)
        {
            Completed = true;
            // A storno exception from the connector is treated as a user cancel; any other failure
            // ends as FAIL_FINISH.
            state = e.Exception is Quaretix.InShop.DataConnectors.Exceptions.ExecutedStornoException ? EnumFinishState.CANCELED : EnumFinishState.FAIL_FINISH;
            RunFinishSubAction(state);
        }
        private void WriteExportForObject(string key, DateTime value)
        {
            // Stores the time as yyyy-MM-ddTHH:mm:ss text through the [SVR_Insert_Garbage]
            // procedure, so fractions of a second and the time zone are dropped.
            _Core.DBEngineMod.ExecuteReader(CommandType.StoredProcedure, "[SVR_Insert_Garbage]", new SqlParameter("@strKey", key), new SqlParameter("@strValue", value.ToString("yyyy-MM-ddTHH:mm:ss")));
        }

    }
}
