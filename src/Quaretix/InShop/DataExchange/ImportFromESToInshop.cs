/*
 * Runs an import through the user's DataConnector and maps its events onto two steps.
 * ProcessAction starts the import and then checks Completed once a second until the completed or
 * failed handler sets it, and it returns the state those handlers chose. The begin handler opens
 * steps and passes the cancel flag back to the connector.
 */
using System;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.BusinessLayer;


namespace Quaretix.InShop.DataExchange
{
    public class ImportFromESToInshop : BaseExchangeAction
    {
        private UserData _Data;
        private ExchangeConfig _ExchCfg;
        private DataConnector _DataConnector;
        private BusinessCore _Core;

        private bool Completed = false;
        private EnumFinishState state = EnumFinishState.Empty;

        public ImportFromESToInshop(UserData data, ExchangeConfig exchCfg, BusinessCore Core)
        {
            _Core = Core;
            _Data = data;
            _ExchCfg = exchCfg;

            _DataConnector = data.DataConnector;

            _DataConnector.ExecuteBegin += new EventHandler<ExecutedBeginEventArgs>(DataConnector_ExecuteBegin);
            _DataConnector.ExecuteCompleted += new EventHandler<ExecutedCompletedEventArgs>(DataConnector_ExecuteCompleted);
            _DataConnector.ExecuteFailed += new EventHandler<ExecutedFailEventArgs>(DataConnector_ExecuteFailed);
        }

        protected override void Load()
        {
            _Count = 2;
            base.Load();
        }

        protected override EnumFinishState ProcessAction()
        {
            // ProcessAction returns only after a handler sets Completed; an ExecuteCompleted event
            // with IsExecuteCompleted false keeps it waiting.
            _DataConnector.ExecuteImport();

            while (!Completed)
            {
                System.Threading.Thread.Sleep(1000);
            }

            return state;
        }

        private void DataConnector_ExecuteBegin(object sender, ExecutedBeginEventArgs e)
        {
            // Only ImportExec and InitialConfig open a step, named with the "DC_" prefix; other
            // identifiers only get the cancel answer.
            switch (e.ActionIdentifier)
            {
                case ActionsIdentifier.ImportExec:
                    Next("DC_" + e.ActionIdentifier.ToString(), 1, out _Cancel, EnumFinishState.Empty);
                    break;

                case ActionsIdentifier.InitialConfig:
                    Next("DC_" + e.ActionIdentifier.ToString(), 1, out _Cancel, EnumFinishState.End);
                    break;
            }
            // The cancel flag goes back to the connector through CancelRequired.
            e.CancelRequired = Cancel;
        }

        private void DataConnector_ExecuteCompleted(object sender, ExecutedCompletedEventArgs e)
        {
            // A step is closed only when the sender is a DataConnector that does not implement
            // IContinuousDataAccessProvider.
            if ((sender is DataConnector) && !(sender is IContinuousDataAccessProvider))
                RunFinishSubAction(EnumFinishState.End);

            if (e.IsExecuteCompleted)
            {
                state = EnumFinishState.End;
                Completed = true;

                DataConnectorLogerClient.LogRecord(_DataConnector, _Data.ConfigTable.WWWAddress, "Import", e);
            }
        }

        private void DataConnector_ExecuteFailed(object sender, ExecutedFailEventArgs e)
        {
            // An ExecutedStornoException maps to Cancel, and any other exception to Error.
            state = e.Exception is Quaretix.InShop.DataConnectors.Exceptions.ExecutedStornoException ? EnumFinishState.Cancel : EnumFinishState.Error;

            Completed = true;
            if ((sender is DataConnector) && !(sender is IContinuousDataAccessProvider))
                RunFinishSubAction(state);            
        }
    }
}
