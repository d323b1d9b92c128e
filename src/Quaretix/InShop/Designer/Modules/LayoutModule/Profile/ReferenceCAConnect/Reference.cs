/*
 * Calls the CAConnect SOAP service to read a shop's domain aliases, domain settings and domain
 * redirections, and to write one redirection. Each read has a blocking method that returns the
 * typed result and an Async variant. The Async variant starts InvokeAsync with a completion
 * callback that is created lazily and then cached. When the call finishes, the callback wraps the
 * raw InvokeCompletedEventArgs in a typed event-args class and raises the matching Completed
 * event. The plain result classes carry an IsLoggedIn flag and an array of entries, and the
 * service fills them when it deserializes the response.
 */
namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect {
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Protocols;

    /// <summary>
    /// Client of the CAConnect service (the shop's domain aliases and domain settings); callers set
    /// Url to the service address from the shop settings.
    /// </summary>
    [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://tempuri.org/")]
    public class Service : SoapHttpClientProtocol {

        /// <summary>
        /// Each callback is created on the first Async call of its operation and reused afterwards,
        /// so repeated calls do not allocate a new delegate.
        /// </summary>
        private SendOrPostCallback getAliasesOperationCompleted;
        private SendOrPostCallback getSettingDomainOperationCompleted;
        private SendOrPostCallback getDomainRedirectionOperationCompleted;

        public Service() {
            // The constructor takes the address from application settings; setting Url afterwards
            // overrides it for every later call.
            this.Url = global::Quaretix.InShop.Designer.Modules.LayoutModule.Profile.Properties.Settings.Default.LayoutModuleProfile_ReferenceCAConnect_Service;
        }

        public event GetAliasesCompletedEventHandler GetAliasesCompleted;
        public event GetSettingDomainCompletedEventHandler GetSettingDomainCompleted;
        public event GetDomainRedirectionCompletedEventHandler GetDomainRedirectionCompleted;

        /// <summary>
        /// Invoke returns the response parts as an object array, and element 0 holds the method's
        /// return value, which is cast to the declared result type.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetAliases")]
        public AliasesResult GetAliases(string userName, string password) {
            return (AliasesResult)this.Invoke("GetAliases", new object[] { userName, password })[0];
        }

        public void GetAliasesAsync(string userName, string password) {
            if (this.getAliasesOperationCompleted == null)
                this.getAliasesOperationCompleted = new SendOrPostCallback(this.onGetAliasesOperationCompleted);
            // The user state is always null, so UserState in the completion event is null and two
            // overlapping calls of the same operation cannot be told apart by it.
            this.InvokeAsync("GetAliases", new object[] { userName, password }, this.getAliasesOperationCompleted, null);
        }

        private void onGetAliasesOperationCompleted(object arg) {
            // With no subscriber the outcome is discarded, including any error the call produced.
            if (this.GetAliasesCompleted != null) {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.GetAliasesCompleted(this, new GetAliasesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://tempuri.org/GetSettingDomain")]
        public SettingDomainResult GetSettingDomain(string userName, string password, string domain) {
            return (SettingDomainResult)this.Invoke("GetSettingDomain", new object[] { userName, password, domain })[0];
        }

        public void GetSettingDomainAsync(string userName, string password, string domain) {
            if (this.getSettingDomainOperationCompleted == null)
                this.getSettingDomainOperationCompleted = new SendOrPostCallback(this.onGetSettingDomainOperationCompleted);
            this.InvokeAsync("GetSettingDomain", new object[] { userName, password, domain }, this.getSettingDomainOperationCompleted, null);
        }

        private void onGetSettingDomainOperationCompleted(object arg) {
            if (this.GetSettingDomainCompleted != null) {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.GetSettingDomainCompleted(this, new GetSettingDomainCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://tempuri.org/GetDomainRedirection")]
        public DomainRedirectionResult GetDomainRedirection(string userName, string password, string domain) {
            return (DomainRedirectionResult)this.Invoke("GetDomainRedirection", new object[] { userName, password, domain })[0];
        }

        /// <summary>
        /// Unlike the three reads, this write has no Async variant and always blocks until the
        /// service answers.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/SetDomainRedirection")]
        public bool SetDomainRedirection(string userName, string password, DomainRedirectionSetting setting) {
            return (bool)this.Invoke("SetDomainRedirection", new object[] { userName, password, setting })[0];
        }

        public void GetDomainRedirectionAsync(string userName, string password, string domain) {
            if (this.getDomainRedirectionOperationCompleted == null)
                this.getDomainRedirectionOperationCompleted = new SendOrPostCallback(this.onGetDomainRedirectionOperationCompleted);
            this.InvokeAsync("GetDomainRedirection", new object[] { userName, password, domain }, this.getDomainRedirectionOperationCompleted, null);
        }

        private void onGetDomainRedirectionOperationCompleted(object arg) {
            if (this.GetDomainRedirectionCompleted != null) {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.GetDomainRedirectionCompleted(this, new GetDomainRedirectionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }

    /// <summary>
    /// The numeric values follow declaration order, from NULL as 0 to UNDEFINE as 4, so inserting
    /// or reordering members changes the numbers that value casts rely on.
    /// </summary>
    public enum Status {
        NULL,
        OK,
        WARNING,
        ERROR,
        UNDEFINE,
    }

    public class Aliases {
        public string AliasName;
        public bool IsDeleted;
        public string Message;
        public Status StatusDomain;
    }

    public class SettingDomains {
        public string Domain;
        public string StrStartConditions;
    }

    /// <summary>
    /// The same shape is sent to SetDomainRedirection and returned in the list of
    /// DomainRedirectionResult, so a read entry can be edited and written back.
    /// </summary>
    public class DomainRedirectionSetting {
        public bool UseDefaultDomainRedirection;
        public bool UseDefaultProtocolRedirection;
        public string Domain;
        public short DomainRedirectionType;
        public short ProtocolRedirectionType;
        public string TargetDomain;
    }

    public class AliasesResult {
        public bool IsLoggedIn;
        public Aliases[] ListAliases;
    }

    public class SettingDomainResult {
        public bool IsLoggedIn;
        public SettingDomains[] ListSettingDomain;
    }

    public class DomainRedirectionResult {
        public bool IsLoggedIn;
        public DomainRedirectionSetting[] ListDomainRedirection;
    }

    public delegate void GetAliasesCompletedEventHandler(object sender, GetAliasesCompletedEventArgs e);
    public delegate void GetSettingDomainCompletedEventHandler(object sender, GetSettingDomainCompletedEventArgs e);
    public delegate void GetDomainRedirectionCompletedEventHandler(object sender, GetDomainRedirectionCompletedEventArgs e);

    /// <summary>
    /// The raw results array is kept unchanged; the typed Result property reads element 0 only when
    /// asked.
    /// </summary>
    public class GetAliasesCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The constructor is internal, so only the client's completion handlers in this assembly
        /// create these arguments.
        /// </summary>
        internal GetAliasesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public AliasesResult Result {
            get {
                // AsyncCompletedEventArgs throws here when the call failed or was cancelled, so
                // reading Result in those cases raises an exception instead of returning a value.
                this.RaiseExceptionIfNecessary();
                return (AliasesResult)this.results[0];
            }
        }
    }

    /// <summary>
    /// It follows the same pattern as GetAliasesCompletedEventArgs, with Result cast to
    /// SettingDomainResult.
    /// </summary>
    public class GetSettingDomainCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetSettingDomainCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public SettingDomainResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return (SettingDomainResult)this.results[0];
            }
        }
    }

    /// <summary>
    /// It follows the same pattern again, with Result cast to DomainRedirectionResult.
    /// </summary>
    public class GetDomainRedirectionCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetDomainRedirectionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public DomainRedirectionResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return (DomainRedirectionResult)this.results[0];
            }
        }
    }
}
