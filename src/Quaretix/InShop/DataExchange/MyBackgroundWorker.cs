/*
 * A BackgroundWorker that turns exchange-action events into progress reports. Each action_*
 * handler builds the matching MainExchanger args, wraps them with the sending action in an
 * ActionStructure and passes that through ReportProgress. ProgressChanged subscribers therefore
 * receive every init, next, progress, preloading and finish event. The handlers with a cancel
 * output return CancellationPending, so CancelAsync on this worker cancels the running action.
 */
using System;
using System.ComponentModel;


namespace Quaretix.InShop.DataExchange
{
    class MyBackgroundWorker : BackgroundWorker
    {
        public EnumAction ActiveAction;
        private BaseExchangeAction _Action = null;
        public BaseExchangeAction Action
        {
            get { return _Action; }
            set { _Action = value; }
        }
        /// <summary>
        /// Hides the base method: it raises ProgressChanged directly on the calling thread, without
        /// the base class's WorkerReportsProgress check and without posting to the creating
        /// context.
        /// </summary>
        public void ReportProgress(int percentProgress, Object userState)
        {
            ProgressChangedEventArgs e = new ProgressChangedEventArgs(percentProgress, userState);

            OnProgressChanged(e);

        } // ReportProgress		

        public void action_OnInitAction(BaseExchangeAction sender)
        {
            MainExchanger.InitActionArgs e = new MainExchanger.InitActionArgs();

            ActionStructure Arg = new ActionStructure();
            Arg._Action = sender;
            Arg.EventArgs = e;
            e.GuidAction = sender.Guid;
            e.MaxValue = sender.Count;

            // Only these two action types supply a table; for any other action UserData stays
            // null.
            if (sender is LocalExportAction)
                e.UserData = (sender as LocalExportAction).Table;
            if (sender is RemoteImportAction)
                e.UserData = (sender as RemoteImportAction).Table;

            ReportProgress(0, Arg);
        }

        public void action_OnFinishAction(BaseExchangeAction sender)
        {
            MainExchanger.FinishActionArgs e = new MainExchanger.FinishActionArgs(sender.FinishState, sender.Guid);

            ActionStructure Arg = new ActionStructure();
            Arg._Action = sender;
            Arg.EventArgs = e;

            ReportProgress(0, Arg);
        }

        public void action_OnNext(BaseExchangeAction sender, string ActionName, out bool Cancel, Int64 Count, EnumFinishState PreviousState)
        {
            MainExchanger.NextActionArgs e = new MainExchanger.NextActionArgs();

            ActionStructure Arg = new ActionStructure();
            Arg._Action = sender;
            Arg.EventArgs = e;
            e.Action = ActionName;
            e.MaxActionValue = Count;
            e.ParentGuid = sender.Guid;
            e.PreviousState = PreviousState;

            // Cursor picks the action's current table entry, and that entry's Guid becomes the
            // sub-step key.
            if (sender is LocalExportAction)
                e.Guid = (sender as LocalExportAction).Table[sender.Cursor].guid;
            if (sender is RemoteImportAction)
                e.Guid = (sender as RemoteImportAction).Table[sender.Cursor].Guid;

            // An entry without a Guid, or a sender of another type, gets a fresh Guid so later
            // events still have a distinct key.
            if (e.Guid == Guid.Empty)
                e.Guid = Guid.NewGuid();


            ReportProgress(0, Arg);
            // Set after reporting, so the later Processing, Preloading and FinishSubAction events
            // of this action carry the sub-step's Guid.
            sender.CurrentGuid = e.Guid;
            Cancel = CancellationPending;
        }

        public void action_FinishSubAction(BaseExchangeAction sender, EnumFinishState State)
        {
            ActionStructure Arg = new ActionStructure();
            Arg._Action = sender;
            MainExchanger.FinishSubActionArgs e = new MainExchanger.FinishSubActionArgs();
            Arg.EventArgs = e;
            e.ParentGuid = sender.Guid;
            e.State = State;
            e.Guid = sender.CurrentGuid;

            // Reports 100 as the percentage when a sub-step closes.
            ReportProgress(100, Arg);
        }

        public void action_OnProcessing(BaseExchangeAction sender, Int64 Position, string Description, object Details, out bool Cancel)
        {
            Cancel = false;

            ActionStructure Arg = new ActionStructure();
            Arg._Action = sender;
            MainExchanger.ProgressActionArgs e = new MainExchanger.ProgressActionArgs();
            Arg.EventArgs = e;
            e.Description = Description;
            e.Position = Position;
            e.Guid = sender.CurrentGuid;
            e.Details = Details;

            // The position is also passed as the percentage value; the full long value stays in
            // the args.
            ReportProgress((int)e.Position, Arg);
            Cancel = CancellationPending;
        }

        public void action_OnPreloading(BaseExchangeAction sender, Int64 Position, Int64 maxCount, string Description, out bool Cancel)
        {
            Cancel = false;

            ActionStructure Arg = new ActionStructure();
            Arg._Action = sender;
            MainExchanger.ProgressPreloadingActionArgs e = new MainExchanger.ProgressPreloadingActionArgs();
            Arg.EventArgs = e;
            e.Description = Description;
            e.Position = Position;
            e.Guid = sender.CurrentGuid;

            ReportProgress((int)e.Position, Arg);
            Cancel = CancellationPending;
        }

        protected object SyncRoot = new object();
    }

    /// <summary>
    /// Carries the sending action together with its event args through the userState of
    /// ReportProgress.
    /// </summary>
    public class ActionStructure
    {
        public BaseExchangeAction _Action;
        public EventArgs EventArgs;
    }
}
