/*
 * Calls the loyalty SOAP web service synchronously. Each proxy method packs its arguments into an
 * object array in parameter order, passes it with the operation name to
 * SoapHttpClientProtocol.Invoke, and casts the first element of the returned array to its result
 * type. The SoapDocumentMethod attribute on each method supplies the SOAPAction URI, and the
 * binding attribute names the service namespace. The filter setting class travels as a serialized
 * argument of the points and deposit calls. The completion argument classes only pass an
 * exception, a cancel flag and a user state on to their base.
 */
namespace LoyaltyConnector.LoyaltyService {
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;

    /// <summary>
    /// Client of the shop's LoyaltyService.asmx; LoyaltyConnector sets Url (from the shop settings)
    /// and a cookie container before Login.
    /// </summary>
    [WebServiceBinding(Name = "LoyaltyServiceSoap", Namespace = "http://tempuri.org/")]
    public class LoyaltyService : SoapHttpClientProtocol {

        /// <summary>
        /// When a CookieContainer is set on the proxy, cookies from this response are kept and sent
        /// with later calls made through the same instance.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/Login")]
        public RequestResult Login(string user, string password) {
            // Invoke returns the return value first, followed by any out values. A SOAP fault
            // comes back as a thrown SoapException, not as a null result.
            return (RequestResult)Invoke("Login", new object[] { user, password })[0];
        }

        /// <summary>
        /// The one value, remark, flag and filter are sent once, together with the whole array of
        /// IDs. The length and order of the result array are whatever the service returns.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/setAccountsPointsValues")]
        public LoyaltyAccountRequestResult[] setAccountsPointsValues(string[] uniqueIDs, double value, string remark, bool cancelWaiting, LoyaltyTransactionFilterSetting filterSetting) {
            // The array must follow the method's parameter order, because Invoke matches the
            // values to the SOAP message parts by position.
            return (LoyaltyAccountRequestResult[])Invoke("setAccountsPointsValues", new object[] { uniqueIDs, value, remark, cancelWaiting, filterSetting })[0];
        }

        /// <summary>
        /// It has the same shape as setAccountsPointsValues, except that an order ID string takes
        /// the place of the cancelWaiting flag.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/makeDeposits")]
        public LoyaltyAccountRequestResult[] makeDeposits(string[] uniqueIDs, double value, string remark, string orderID, LoyaltyTransactionFilterSetting filterSetting) {
            return (LoyaltyAccountRequestResult[])Invoke("makeDeposits", new object[] { uniqueIDs, value, remark, orderID, filterSetting })[0];
        }

        /// <summary>
        /// It returns LoyaltyRequestResult, not the account result type that the points and deposit
        /// calls use.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/SuspendAccounts")]
        public LoyaltyRequestResult[] SuspendAccounts(string[] uniqueIDs, string remark) {
            return (LoyaltyRequestResult[])Invoke("SuspendAccounts", new object[] { uniqueIDs, remark })[0];
        }

        /// <summary>
        /// This mirrors SuspendAccounts: the same arguments and result type, but a different
        /// operation name and SOAPAction.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/ResumeAccounts")]
        public LoyaltyRequestResult[] ResumeAccounts(string[] uniqueIDs, string remark) {
            return (LoyaltyRequestResult[])Invoke("ResumeAccounts", new object[] { uniqueIDs, remark })[0];
        }
    }

    public class RequestResult {
    }

    public class LoyaltyRequestResult {
    }

    public class LoyaltyAccountRequestResult {
    }

    /// <summary>
    /// XmlSerializer writes these public fields as elements named after the fields. Renaming any
    /// field therefore changes the message the service receives.
    /// </summary>
    public class LoyaltyTransactionFilterSetting {
        public bool Committed;
        public bool Prepared;
        public bool Canceled;
        public bool NotValid;
        public int Page;
        public int TransacionsPerPage;
    }

    /// <summary>
    /// This class and every similar class below only forward the exception, the cancel flag and the
    /// user state to AsyncCompletedEventArgs. None of them adds a result property.
    /// </summary>
    public class CreateAccountCompletedEventArgs : AsyncCompletedEventArgs {
        public CreateAccountCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class DisableAccountsCompletedEventArgs : AsyncCompletedEventArgs {
        public DisableAccountsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class HelloWorldCompletedEventArgs : AsyncCompletedEventArgs {
        public HelloWorldCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class LogOutCompletedEventArgs : AsyncCompletedEventArgs {
        public LogOutCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class LoginCompletedEventArgs : AsyncCompletedEventArgs {
        public LoginCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class ResumeAccountCompletedEventArgs : AsyncCompletedEventArgs {
        public ResumeAccountCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class ResumeAccountsCompletedEventArgs : AsyncCompletedEventArgs {
        public ResumeAccountsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class SuspendAccountCompletedEventArgs : AsyncCompletedEventArgs {
        public SuspendAccountCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class SuspendAccountsCompletedEventArgs : AsyncCompletedEventArgs {
        public SuspendAccountsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class cancelPointsToOrderCompletedEventArgs : AsyncCompletedEventArgs {
        public cancelPointsToOrderCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class commitPointsToOrderCompletedEventArgs : AsyncCompletedEventArgs {
        public commitPointsToOrderCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class getAccountSummaryCompletedEventArgs : AsyncCompletedEventArgs {
        public getAccountSummaryCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class getAccountToCommitCompletedEventArgs : AsyncCompletedEventArgs {
        public getAccountToCommitCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class getOrderSummary2CompletedEventArgs : AsyncCompletedEventArgs {
        public getOrderSummary2CompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class getOrderSummaryCompletedEventArgs : AsyncCompletedEventArgs {
        public getOrderSummaryCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class makeDepositCompletedEventArgs : AsyncCompletedEventArgs {
        public makeDepositCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class makeDepositsCompletedEventArgs : AsyncCompletedEventArgs {
        public makeDepositsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class setAccountPointsValuesCompletedEventArgs : AsyncCompletedEventArgs {
        public setAccountPointsValuesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class setAccountsPointsValuesCompletedEventArgs : AsyncCompletedEventArgs {
        public setAccountsPointsValuesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    public class setTransactionStateFilterCompletedEventArgs : AsyncCompletedEventArgs {
        public setTransactionStateFilterCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
}
