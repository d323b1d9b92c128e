/*
 * Runs a configurable set of data checkers as one exchange action and reports each checker as a
 * sub-action. The constructor reads the dataExchange/dataCheckAction configuration section and
 * creates each listed checker type through reflection, passing the core and user data.
 * ProcessAction then walks every checker in configuration order, including disabled ones, and
 * collects the failures. Any failure ends the run with an exception that aggregates every failure
 * reason.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Text;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    public class DataCheckAction : BaseExchangeAction
    {
        private List<IDataChecker> errorDataChecker = null;

        public DataCheckAction(BusinessCore businessCore,UserData userData) :this(businessCore,userData,true){}
        /// <param name="isContextCheck">Plný kontext checkeru</param>
        public DataCheckAction(BusinessCore businessCore, UserData userData,bool isContextCheck)
        {
            DataCheckActionSection section = ConfigurationManager.GetSection("dataExchange/dataCheckAction") as DataCheckActionSection;
            if (section == null) {
                isEnable = false;
            }
            else {
                isEnable = section.IsEnable; foreach (DataCheckerElement item in section.DataCheckers) {
                    IDataChecker instance = (IDataChecker)Activator.CreateInstance(Type.GetType(item.Type, false), new object[] { businessCore, userData });
                    instance.IsEnable = item.IsEnable;
                    instance.Name = item.Name;
                    checkers.Add(instance);
                    if (instance.IsEnable) activeCheckers.Add(instance);
                }
            }
            this.businessCore = businessCore;
            this.userData = userData;
            this.isContextCheck = isContextCheck;
        }

        private List<IDataChecker> checkers = new List<IDataChecker>();
        private List<IDataChecker> activeCheckers = new List<IDataChecker>();
        private BusinessCore businessCore;
        private UserData userData;
        private bool isEnable;
        private bool isContextCheck;

        public ReadOnlyCollection<IDataChecker> AllDataChecker { get { return new ReadOnlyCollection<IDataChecker>(checkers); } }
        public ReadOnlyCollection<IDataChecker> ActiveDataChecker { get { return new ReadOnlyCollection<IDataChecker>(activeCheckers); } }
        /// <summary>
        /// This is filled only by ProcessAction, so it reflects the most recent run.
        /// </summary>
        public ReadOnlyCollection<IDataChecker> ErrorDataChecker { get { return new ReadOnlyCollection<IDataChecker>(errorDataChecker); } }

        protected override void Load()
        {
            // The progress total counts disabled checkers too, because ProcessAction reports each
            // of them as a Disabled sub-action.
            _Count = checkers.Count;
            base.Load();
        }

        protected override EnumFinishState ProcessAction()
        {
            // The failure list is reset at the start of every run, before the enabled check, so a
            // disabled run leaves it empty.
            errorDataChecker = new List<IDataChecker>();
            StringBuilder sb = new StringBuilder();
            if (!isEnable) return EnumFinishState.Disabled;

            foreach (IDataChecker dataChecker in checkers)
            {
                // Next is called before each checker, and cancellation is checked through its out
                // flag before the checker runs.
                Next(dataChecker.Name, checkers.Count,out _Cancel, EnumFinishState.Performed); 
                if (_Cancel) return EnumFinishState.Cancel;
                if (!dataChecker.IsEnable) { RunFinishSubAction(EnumFinishState.Disabled); continue; }
                if (dataChecker.CheckData(isContextCheck)) RunFinishSubAction(EnumFinishState.Finished); 
                else 
                {
                    RunFinishSubAction(EnumFinishState.Error);                    
                    errorDataChecker.Add(dataChecker);
                    sb.AppendLine(String.Format("{0} : {1}", dataChecker.Name, dataChecker.FailedReason));
                }
            }
            // Failures are raised as one exception with a line per checker, "Name : reason",
            // instead of a returned Error state. For example, two failing checkers give a two-line
            // message.
            if (errorDataChecker.Count > 0) throw new Exception(sb.ToString());
           
            return EnumFinishState.Finished;
            
        }
    }
}
