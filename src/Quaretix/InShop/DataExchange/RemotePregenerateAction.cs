/*
 * Asks the remote shop to run jobs after an export, chosen by substrings of ExportType: level
 * generation, price ordering, cache clearing, order-state mails, friendly URLs and template
 * precompiling. Each job goes through RunWWWAction, which opens a step, sends one request and
 * closes the step. A failing job is recorded instead of thrown, so the later jobs still run and
 * the action ends with Error. Cancel is checked between the jobs.
 */
using System;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;
using System.Web;

namespace Quaretix.InShop.DataExchange
{
    public class RemotePregenerateAction : BaseExchangeAction
    {
        /// <summary>
        /// One step for each possible job; most exports run fewer.
        /// </summary>
        private const int MAX_STEPS = 6;
        private DataTransporter _Transfer;
        private UserData _UserData;
        private BusinessCore _Core;

         protected override void Load()
        {
            _Count = MAX_STEPS;
            base.Load();
        }
        string error = string.Empty;
         /// <summary>
         /// Set to true at the start of ProcessAction and to false by any failed job; it decides
         /// between End and Error.
         /// </summary>
         bool allright = true;

         public RemotePregenerateAction(DataTransporter Transfer, UserData UserData, BusinessCore core)
        {
            _Transfer = Transfer;
            _UserData = UserData;
            _Core = core;
        }

         /// <summary>
         /// Only the first failure is kept in Error; the step then closes as Error and returns
         /// Error, which the caller passes as the previous state of the next step.
         /// </summary>
         private EnumFinishState RunWWWAction(DataTransporter.EnumWWWAction action, string actionName, int Step, EnumFinishState Previous)
        {
            try
            {
                Next(actionName, 1, out _Cancel, Previous);
                _Transfer.SendWWWRequest(action, null);
                RunFinishSubAction(EnumFinishState.End);
                return EnumFinishState.End;
                
            }
            catch (Exception e)
            {
                if (Error == null) 
                    Error = e;
                RunFinishSubAction(EnumFinishState.Error);
                allright = false;
                return EnumFinishState.Error;
            }
        }

        /// <summary>
        /// Sets the core's active profile, then copies each property of the
        /// MailChangeOrderStateToCustomer tag into ActionParams under a lower-cased "orderstate_"
        /// key, so a property "Shipped" becomes "orderstate_shipped"; with no tag only the profile
        /// changes.
        /// </summary>
        private void AddMailingConfig()
        {
            LayoutModule.LayoutModule lay = new LayoutModule.LayoutModule(_Core.DBEngineMod, _Core.LogModule, _Core.Cache, _Core);            
            LayoutModule.Tag changeOrderState = lay.GetTag("MailChangeOrderStateToCustomer");
            _Core.ActiveProfile = new LayoutModule.Profile(_Core, _UserData.ActiveProfile, _Core.UserSession.UserNest.IDNest, true);  

            if (changeOrderState != null)
                for (int i = 0; i < changeOrderState.TagProperties.Count; i++)
                {
                    _UserData.ActionParams[("OrderState_" + changeOrderState.TagProperties[i].Name).ToLower()] = changeOrderState.TagProperties[i].GetTagPropertyValue();
                }


        }

        /// <summary>
        /// True only for exports whose ExportType, upper-cased and with a leading "_" and then
        /// "SETTINGS_" removed, is exactly CUSTOMERS_ORDERS; for example
        /// "_settings_customers_orders" qualifies.
        /// </summary>
        private bool getIsOrdersSynchronization()
        {
            string s = _UserData.ExportType;
            if (string.IsNullOrEmpty(s))
                return false;
            s = s.ToUpper();
            if (s.StartsWith("_"))
                s = s.Substring(1);
            if (s.StartsWith("SETTINGS_"))
                s = s.Substring(9);
            if (s == "CUSTOMERS_ORDERS")
            {
                if (_UserData.ExchangeMode == DataTransfer.EnumExchangeMode.Export)
                    return true;
            }

            return false;
        }
        protected override EnumFinishState ProcessAction()
        {
            allright = true;

            EnumFinishState state = EnumFinishState.Empty;

            // These checks use a case-sensitive Contains on the raw ExportType, unlike the
            // normalized check in getIsOrdersSynchronization.
            if (_UserData.ExportType.Contains("CATALOGUE"))
            {
                state = RunWWWAction(DataTransporter.EnumWWWAction.GENERATEINLEVELS, EnumAction.GENERATEINLEVELS.ToString(), 1, EnumFinishState.Empty);
            }

            if (Cancel)
                return EnumFinishState.Cancel;

            if (_UserData.ExportType.Contains("CATALOGUE"))
            {
                state = RunWWWAction(DataTransporter.EnumWWWAction.ORDERINGBYPRICE, EnumAction.ORDERINGBYPRICE.ToString(), 2, state);
            }

            if (Cancel)
                return EnumFinishState.Cancel;

            bool runCachClear = true;
            bool runGenerateUrl = true;

            // Order synchronization skips URL generation, and also skips cache clearing when no
            // files were exported; a STORE export clears the cache but skips URL generation.
            bool isImportOrdersSync = getIsOrdersSynchronization();
            if (isImportOrdersSync)
            {
                if (_UserData.ExportedFilesCount == 0)
                    runCachClear = false;
                runGenerateUrl = false;
            }
            else
            {
                if (_UserData.ExportType == "STORE")
                {
                    runCachClear = true;
                    runGenerateUrl = false; //url generated in store rebuilding
                }
            }

            if (runCachClear)
            {
                state = RunWWWAction(DataTransporter.EnumWWWAction.CLARCACHE, EnumAction.CLEARCACHE.ToString(), 3, state);
            }

            if (Cancel)
                return EnumFinishState.Cancel;

            if (_UserData.ExportType.Contains("ORDERS"))
            {
                // ActionParams is filled with the mail settings before the mail request is sent.
                AddMailingConfig();
                state = RunWWWAction(DataTransporter.EnumWWWAction.SENDMAILABOUTORDERSTATECHANGE, EnumAction.SENDMAILABOUTORDERSTATECHANGE.ToString(), 4, state);
            }

            if (Cancel)
                return EnumFinishState.Cancel;
            // Friendly URLs are not generated for mailing exports.
            if (!_UserData.ExportType.Contains("MAILING") && runGenerateUrl)
            {
                state = RunWWWAction(DataTransporter.EnumWWWAction.GENERATEFRIENDLYURL, EnumAction.GENERATEFRIENDLYURL.ToString(), 5, state);
            }

            if (Cancel)
                return EnumFinishState.Cancel;

            // Templates are precompiled for layout, mailing or webconfig exports, or whenever
            // TemplatePrecompileRequired is set.
            if (_UserData.ExportType.Contains("LAYOUT") || _UserData.ExportType.Contains("MAILING") || _UserData.ExportType.Contains("WEBCONFIG") || _UserData.TemplatePrecompileRequired)
            {
                state = RunWWWAction(DataTransporter.EnumWWWAction.PRECOMPILETEMPLATE, EnumAction.PRECOMPILETEMPLATE.ToString(), 6, state);
            }

            // The result follows allright, not state, so one failed job anywhere returns Error.
            if (allright)
                return EnumFinishState.End;
            else
                return EnumFinishState.Error;
        }
     
    }
}
