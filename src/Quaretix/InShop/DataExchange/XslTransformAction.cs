/*
 * Runs the configured XSL transformations as one exchange action, with each transformation shown
 * as a sub-action. Load sets the progress total and builds a table with one row per
 * transformation. ProcessAction configures an XslTransformWorker from the user data and subscribes
 * to its before and after events, which drive Next and RunFinishSubAction. It then copies the
 * worker's errors and messages back onto the action.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    class XslTransformAction: BaseExchangeAction
    {
        private List<MainExchanger.ObjectTable> _Table = null;

        public List<MainExchanger.ObjectTable> Table
        {
            // Reading Table before Load has run calls Load, which also runs the base Load.
            get
            {//hack - počet položek Table může být využíván, ale pokud není nastaven, je zde pro jistotu vytvořen
                if (_Table == null) Load();
                return _Table;
            }
        }
        UserData _UserData = null;
		ExchangeConfig _ExchCfg = null;

        public XslTransformAction(UserData UserData)
        {
            _UserData = UserData;            
        }

        protected override void Load()
        {
            _Count = _UserData.XslTransformations.Count;
            // The table is built only once, so later Load calls keep the existing rows and their
            // GUIDs.
            if (_Table == null)
                _Table = createObjectTable();
            base.Load();
        }



        private List<MainExchanger.ObjectTable> createObjectTable()
        {
            List<MainExchanger.ObjectTable> table = new List<MainExchanger.ObjectTable>(_Count);
            MainExchanger.ObjectTable child;
            foreach (XslTransformationData item in _UserData.XslTransformations)
            {
                child = new MainExchanger.ObjectTable();
                child.ConfigName = item.Name;
                child.Description = item.Description;
                // Each row gets a fresh GUID, so the rows differ between instances even for the
                // same configuration.
                child.guid = Guid.NewGuid();
                table.Add(child);
            }
            return table;
        }

        protected override EnumFinishState ProcessAction()
        {
            XslTransformWorker worker = new XslTransformWorker();
            try
            {
                worker.BeforeTransformation += new BeforeTransformationDelegate(Worker_BeforeTransformation);
                worker.AfterTransformation += new AfterTransformationDelegate(Worker_AfterTransformation);
                worker.AllowLongPathNames = _UserData.AllowLongPathNames;
                worker.XslInputDir = _UserData.XslInputDir;
                worker.XslTransformationTemplatesDir = _UserData.XslTransformationTemplatesDir;
                worker.XslOutputDir = _UserData.XslOutputDir;

                EnumFinishState state = worker.ProcessTransformations(_UserData.XslTransformations);
                //if stopped because of error, store errors here
                if (state == EnumFinishState.Error || state == EnumFinishState.Failed) Error = worker.Error;
                foreach (string item in worker.Messages) Notes.Add(item);
                return state;
            }
            finally
            {
                // Unsubscribing with new delegate instances works because delegates compare equal
                // by target and method.
                worker.BeforeTransformation -= new BeforeTransformationDelegate(Worker_BeforeTransformation);
                worker.AfterTransformation -= new AfterTransformationDelegate(Worker_AfterTransformation);                
            }
        }

        #region XsltWorker events
        private void Worker_BeforeTransformation(object sender, BeforeTransformationEventArgs args)
        {
            // Cancellation from Next is written straight into the event args, so the worker sees
            // it before starting the transformation.
            Next(args.TransformationName, 50, out args.Cancel, EnumFinishState.Finished);
        }

        private void Worker_AfterTransformation(object sender, AfterTransformationEventArgs args)
        {
            // The worker's per-transformation state becomes the finish state of the matching
            // sub-action.
            RunFinishSubAction(args.State);
        }
        #endregion
    }
}
