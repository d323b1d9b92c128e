/*
 * Calls a SOAP web service's GetCAInfo operation, either blocking or in the background, and
 * carries its reply as a CAInfo that includes a ServiceState. The blocking path packs login and
 * password into an object array for Invoke and casts the first returned element. The background
 * path passes the same array to InvokeAsync with a cached callback. That callback raises
 * GetCAInfoCompleted with a GetCAInfoCompletedEventArgs wrapping the results, error, cancel flag
 * and user state. A handler must be attached before the call finishes, since a completion with no
 * subscriber is dropped.
 */
namespace Quaretix.InShop.Designer.Modules.DashBoard.caconnectservice {
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Client of the shop's CAConnect/Service.asmx (state of the shop's service account); the
    /// caller sets Url from the shop settings.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceSoap", Namespace="http://tempuri.org/")]
    public partial class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Created on the first background call and reused afterwards, so every GetCAInfoAsync call
        /// on this instance completes through the same delegate.
        /// </summary>
        private System.Threading.SendOrPostCallback GetCAInfoOperationCompleted;
        
        public event GetCAInfoCompletedEventHandler GetCAInfoCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetCAInfo", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CAInfo GetCAInfo(string login, string password) {
            // The array order (login, password) must match the operation's parameter order,
            // because Invoke serializes the values by position.
            object[] results = this.Invoke("GetCAInfo", new object[] {
                        login,
                        password});
            // Element 0 holds the operation's single return value; a SOAP fault is thrown by
            // Invoke as an exception and never reaches this cast.
            return ((CAInfo)(results[0]));
        }
        
        public void GetCAInfoAsync(string login, string password) {
            this.GetCAInfoAsync(login, password, null);
        }
        
        public void GetCAInfoAsync(string login, string password, object userState) {
            // Lazy creation of the callback; later calls skip this and reuse the stored delegate.
            if ((this.GetCAInfoOperationCompleted == null)) {
                this.GetCAInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCAInfoOperationCompleted);
            }
            this.InvokeAsync("GetCAInfo", new object[] {
                        login,
                        password}, this.GetCAInfoOperationCompleted, userState);
        }
        
        private void OnGetCAInfoOperationCompleted(object arg) {
            // With no subscriber the completion is ignored, including any error it carries.
            if ((this.GetCAInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCAInfoCompleted(this, new GetCAInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// userState must be the same object that was passed to GetCAInfoAsync, since it identifies
        /// which pending call to cancel.
        /// </summary>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class CAInfo {
        
        public string ServiceName;
        
        public string AccountLogin;
        
        public bool IsDemo;
        
        public ServiceState State;
        
        public System.DateTime DemoTo;
        
        public System.DateTime DueFrom;
        
        public System.DateTime InvoiceTill;
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum ServiceState {
        
        normal,
        
        demo,
        
        preparing,
        
        stop_warning,
        
        stopped,
        
        stoppedByUser,
    }
    
    public delegate void GetCAInfoCompletedEventHandler(object sender, GetCAInfoCompletedEventArgs e);
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetCAInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Internal, so only this client's completion callback builds these arguments, from the
        /// InvokeCompletedEventArgs it receives.
        /// </summary>
        internal GetCAInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public CAInfo Result {
            get {
                // Throws before the cast if the call failed or was cancelled, so a handler should
                // check Error and Cancelled before reading Result.
                this.RaiseExceptionIfNecessary();
                return ((CAInfo)(this.results[0]));
            }
        }
    }
}
