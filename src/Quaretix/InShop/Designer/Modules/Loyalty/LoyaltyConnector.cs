/*
 * Wraps a loyalty web-service proxy in one object that signs in when it is built and then forwards
 * point changes and account suspend or resume requests for lists of account IDs. The constructor
 * gives the proxy a cookie container, sets its address and logs in, in that order, so the later
 * calls go out on the same proxy and its cookies. The point-changing calls each send a freshly
 * built transaction filter with the request.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Web;

using LoyaltyConnector.LoyaltyService;

#region Helpers

/// <summary>
/// helper class połączenia z LoyaltyService
/// </summary>
namespace Quaretix.InShop.Designer.Modules.Loyalty
{
    public class LoyaltyConnector
    {
        private LoyaltyService _LoyaltyService = new LoyaltyService();

        private string _ServerUser = string.Empty;
        private string _ServerPassword = string.Empty;
        private string _ShopDomain = string.Empty;

        public LoyaltyConnector(string serviceUrl, string user, string password)
        {
            // The cookie container has to be in place before Login so that any cookies the login
            // returns are kept and sent again with later calls.
            _LoyaltyService.CookieContainer = new CookieContainer();
            // The address is set before Login so that the login goes to the adjusted address.
            url = serviceUrl;
            _LoyaltyService.Login(user, password);
        }

        public string url
        {
            get
            {
                return _LoyaltyService.Url;
            }
            set
            {
                // A value that lacks the service file name, compared without case, is treated as a
                // host and placed into the fixed http path under inshop/WebServices; a value that
                // contains it is used as given.
                if (value == null || !value.ToLower().Contains("loyaltyservice.asmx")) _LoyaltyService.Url = string.Format("http://{0}/inshop/WebServices/LoyaltyService.asmx", value);
                else _LoyaltyService.Url = value;
            }
        }

        /// <summary>
        /// Returns a new object on each call, with all four transaction states switched on, page 1
        /// and 100 transactions per page.
        /// </summary>
        public LoyaltyTransactionFilterSetting getTransactionsFilterSetting()
        {
            LoyaltyTransactionFilterSetting transactionsFilterSetting = new LoyaltyTransactionFilterSetting();
            transactionsFilterSetting.Committed = true;
            transactionsFilterSetting.Prepared = true;
            transactionsFilterSetting.Canceled = true;
            transactionsFilterSetting.NotValid = true;
            transactionsFilterSetting.Page = 1;
            transactionsFilterSetting.TransacionsPerPage = 100;
            return transactionsFilterSetting;
        }

        public LoyaltyAccountRequestResult[] setValues(string[] uniqueIDs, double value, bool cancelWaiting, string remark)
        {
            return _LoyaltyService.setAccountsPointsValues(uniqueIDs, value, remark, cancelWaiting, getTransactionsFilterSetting());
        }

        public LoyaltyAccountRequestResult[] makeTransactions(string[] uniqueIDs, double value, string remark)
        {
            // An empty string is passed in the argument that follows the remark.
            return _LoyaltyService.makeDeposits(uniqueIDs, value, remark, string.Empty, getTransactionsFilterSetting());
        }

        public LoyaltyRequestResult[] suspendAccounts(string[] uniqueIDs, string remark)
        {
            return _LoyaltyService.SuspendAccounts(uniqueIDs, remark);
        }

        public LoyaltyRequestResult[] resumeAccounts(string[] uniqueIDs, string remark)
        {
            return _LoyaltyService.ResumeAccounts(uniqueIDs, remark);
        }

    }
}

#endregion Helpers
