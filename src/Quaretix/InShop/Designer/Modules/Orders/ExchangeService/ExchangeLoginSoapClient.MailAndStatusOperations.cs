namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {

    public partial class ExchangeLoginSoapClient : System.ServiceModel.ClientBase<ExchangeLoginSoap>, ExchangeLoginSoap {
        
        /// <summary>
        /// Each operation in this client comes in three forms: a blocking call, a Begin/End pair,
        /// and an event-based *Async method paired with a *Completed event. The blocking form waits
        /// on base.Channel until the reply arrives. Transport errors and SOAP faults surface as
        /// exceptions, not inside the returned RequestResult.
        /// </summary>
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult SendPersonalizeInfoMail(string[] AccountGroups) {
            return base.Channel.SendPersonalizeInfoMail(AccountGroups);
        }
        
        /// <summary>
        /// The Advanced state hides this from IntelliSense where that filter is on. The
        /// IAsyncResult returned here must be passed to EndSendPersonalizeInfoMail to collect the
        /// reply or the fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSendPersonalizeInfoMail(string[] AccountGroups, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendPersonalizeInfoMail(AccountGroups, callback, asyncState);
        }
        
        /// <summary>
        /// Any fault from the call is rethrown here, not in Begin. The result must come from
        /// BeginSendPersonalizeInfoMail; one from another operation's Begin does not match this
        /// End.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndSendPersonalizeInfoMail(System.IAsyncResult result) {
            return base.Channel.EndSendPersonalizeInfoMail(result);
        }
        
        /// <summary>
        /// ClientBase calls this from InvokeAsync with the array built in
        /// SendPersonalizeInfoMailAsync. Index 0 must stay the account group array, so the two
        /// places change together. asyncState here is ClientBase's own operation context, not the
        /// caller's userState, and it must be passed through untouched.
        /// </summary>
        private System.IAsyncResult OnBeginSendPersonalizeInfoMail(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // The cast accepts null, so a null AccountGroups reaches the service as null.
            string[] AccountGroups = ((string[])(inValues[0]));
            return this.BeginSendPersonalizeInfoMail(AccountGroups, callback, asyncState);
        }
        
        /// <summary>
        /// The single reply is wrapped in a one-element array because ClientBase hands this array
        /// to the completion callback as Results. The completed event args are built from that
        /// array. If End throws, ClientBase captures the exception as Error instead of letting it
        /// escape.
        /// </summary>
        private object[] OnEndSendPersonalizeInfoMail(System.IAsyncResult result) {
            Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult retVal = this.EndSendPersonalizeInfoMail(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// This runs through the SendOrPostCallback, so it is posted to the synchronization context
        /// captured when the async call started. When started from a UI thread, that is the UI
        /// thread. With no subscriber, the result and any error are dropped without notice.
        /// </summary>
        private void OnSendPersonalizeInfoMailCompleted(object state) {
            if ((this.SendPersonalizeInfoMailCompleted != null)) {
                // The cast holds because ClientBase passes its InvokeAsyncCompletedEventArgs as
                // the state. Passing any other object here throws InvalidCastException.
                System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.SendPersonalizeInfoMailCompleted(this, new SendPersonalizeInfoMailCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// A null user state means concurrent calls cannot be told apart by UserState in the
        /// completed event.
        /// </summary>
        public void SendPersonalizeInfoMailAsync(string[] AccountGroups) {
            this.SendPersonalizeInfoMailAsync(AccountGroups, null);
        }
        
        /// <summary>
        /// Nothing from the service call throws out of this method. Failures, including ones raised
        /// while starting the call, arrive in the Error property of
        /// SendPersonalizeInfoMailCompleted. The three delegates are created on first use and kept
        /// on the instance, so later calls reuse them.
        /// </summary>
        public void SendPersonalizeInfoMailAsync(string[] AccountGroups, object userState) {
            if ((this.onBeginSendPersonalizeInfoMailDelegate == null)) {
                this.onBeginSendPersonalizeInfoMailDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginSendPersonalizeInfoMail);
            }
            if ((this.onEndSendPersonalizeInfoMailDelegate == null)) {
                this.onEndSendPersonalizeInfoMailDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.EndOperationDelegate(this.OnEndSendPersonalizeInfoMail);
            }
            if ((this.onSendPersonalizeInfoMailCompletedDelegate == null)) {
                this.onSendPersonalizeInfoMailCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendPersonalizeInfoMailCompleted);
            }
            // The array order is the contract with OnBeginSendPersonalizeInfoMail, which reads
            // index 0.
            base.InvokeAsync(this.onBeginSendPersonalizeInfoMailDelegate, new object[] {
                        AccountGroups}, this.onEndSendPersonalizeInfoMailDelegate, this.onSendPersonalizeInfoMailCompletedDelegate, userState);
        }
        
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult SendInfoMail() {
            return base.Channel.SendInfoMail();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSendInfoMail(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendInfoMail(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndSendInfoMail(System.IAsyncResult result) {
            return base.Channel.EndSendInfoMail(result);
        }
        
        /// <summary>
        /// inValues is ignored because SendInfoMailAsync passes null for this parameterless
        /// operation. Indexing it would throw.
        /// </summary>
        private System.IAsyncResult OnBeginSendInfoMail(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginSendInfoMail(callback, asyncState);
        }
        
        private object[] OnEndSendInfoMail(System.IAsyncResult result) {
            Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult retVal = this.EndSendInfoMail(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSendInfoMailCompleted(object state) {
            if ((this.SendInfoMailCompleted != null)) {
                System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.SendInfoMailCompleted(this, new SendInfoMailCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SendInfoMailAsync() {
            this.SendInfoMailAsync(null);
        }
        
        public void SendInfoMailAsync(object userState) {
            if ((this.onBeginSendInfoMailDelegate == null)) {
                this.onBeginSendInfoMailDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginSendInfoMail);
            }
            if ((this.onEndSendInfoMailDelegate == null)) {
                this.onEndSendInfoMailDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.EndOperationDelegate(this.OnEndSendInfoMail);
            }
            if ((this.onSendInfoMailCompletedDelegate == null)) {
                this.onSendInfoMailCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendInfoMailCompleted);
            }
            // null is passed instead of an empty array, which suits OnBeginSendInfoMail because it
            // never reads the argument array.
            base.InvokeAsync(this.onBeginSendInfoMailDelegate, null, this.onEndSendInfoMailDelegate, this.onSendInfoMailCompletedDelegate, userState);
        }
        
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult SendInfoMailEx(string domain, bool wait) {
            return base.Channel.SendInfoMailEx(domain, wait);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSendInfoMailEx(string domain, bool wait, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendInfoMailEx(domain, wait, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndSendInfoMailEx(System.IAsyncResult result) {
            return base.Channel.EndSendInfoMailEx(result);
        }
        
        /// <summary>
        /// domain sits at index 0 and wait at index 1, matching the array in SendInfoMailExAsync.
        /// </summary>
        private System.IAsyncResult OnBeginSendInfoMailEx(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string domain = ((string)(inValues[0]));
            // This unboxes index 1, so it must hold a boxed bool. A null or a boxed value of
            // another type throws InvalidCastException or NullReferenceException. That failure is
            // reported through SendInfoMailExCompleted's Error, not to the caller of
            // SendInfoMailExAsync.
            bool wait = ((bool)(inValues[1]));
            return this.BeginSendInfoMailEx(domain, wait, callback, asyncState);
        }
        
        private object[] OnEndSendInfoMailEx(System.IAsyncResult result) {
            Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult retVal = this.EndSendInfoMailEx(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSendInfoMailExCompleted(object state) {
            if ((this.SendInfoMailExCompleted != null)) {
                System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.SendInfoMailExCompleted(this, new SendInfoMailExCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SendInfoMailExAsync(string domain, bool wait) {
            this.SendInfoMailExAsync(domain, wait, null);
        }
        
        public void SendInfoMailExAsync(string domain, bool wait, object userState) {
            if ((this.onBeginSendInfoMailExDelegate == null)) {
                this.onBeginSendInfoMailExDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginSendInfoMailEx);
            }
            if ((this.onEndSendInfoMailExDelegate == null)) {
                this.onEndSendInfoMailExDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.EndOperationDelegate(this.OnEndSendInfoMailEx);
            }
            if ((this.onSendInfoMailExCompletedDelegate == null)) {
                this.onSendInfoMailExCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendInfoMailExCompleted);
            }
            // wait is boxed into the array here. Swapping the two entries would make the bool
            // unboxing at index 1 fail.
            base.InvokeAsync(this.onBeginSendInfoMailExDelegate, new object[] {
                        domain,
                        wait}, this.onEndSendInfoMailExDelegate, this.onSendInfoMailExCompletedDelegate, userState);
        }
        
        /// <summary>
        /// recipients is one string, passed through unchanged. Any splitting of several addresses
        /// happens outside this client.
        /// </summary>
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult TestSendInfoMail(string recipients) {
            return base.Channel.TestSendInfoMail(recipients);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginTestSendInfoMail(string recipients, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginTestSendInfoMail(recipients, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndTestSendInfoMail(System.IAsyncResult result) {
            return base.Channel.EndTestSendInfoMail(result);
        }
        
        private System.IAsyncResult OnBeginTestSendInfoMail(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string recipients = ((string)(inValues[0]));
            return this.BeginTestSendInfoMail(recipients, callback, asyncState);
        }
        
        private object[] OnEndTestSendInfoMail(System.IAsyncResult result) {
            Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult retVal = this.EndTestSendInfoMail(result);
            return new object[] {
                    retVal};
        }
        
        private void OnTestSendInfoMailCompleted(object state) {
            if ((this.TestSendInfoMailCompleted != null)) {
                System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.TestSendInfoMailCompleted(this, new TestSendInfoMailCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void TestSendInfoMailAsync(string recipients) {
            this.TestSendInfoMailAsync(recipients, null);
        }
        
        public void TestSendInfoMailAsync(string recipients, object userState) {
            if ((this.onBeginTestSendInfoMailDelegate == null)) {
                this.onBeginTestSendInfoMailDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginTestSendInfoMail);
            }
            if ((this.onEndTestSendInfoMailDelegate == null)) {
                this.onEndTestSendInfoMailDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.EndOperationDelegate(this.OnEndTestSendInfoMail);
            }
            if ((this.onTestSendInfoMailCompletedDelegate == null)) {
                this.onTestSendInfoMailCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnTestSendInfoMailCompleted);
            }
            base.InvokeAsync(this.onBeginTestSendInfoMailDelegate, new object[] {
                        recipients}, this.onEndTestSendInfoMailDelegate, this.onTestSendInfoMailCompletedDelegate, userState);
        }
        
        /// <summary>
        /// name, password and directory go to the service exactly as given; this client does no
        /// validation or trimming.
        /// </summary>
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult UpgradeData(string name, string password, string directory) {
            return base.Channel.UpgradeData(name, password, directory);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginUpgradeData(string name, string password, string directory, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpgradeData(name, password, directory, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndUpgradeData(System.IAsyncResult result) {
            return base.Channel.EndUpgradeData(result);
        }
        
        /// <summary>
        /// All three values are strings. Swapping their order in UpgradeDataAsync would still cast
        /// without error but send each value to the wrong parameter, so indices 0, 1 and 2 must
        /// stay name, password and directory.
        /// </summary>
        private System.IAsyncResult OnBeginUpgradeData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string name = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string directory = ((string)(inValues[2]));
            return this.BeginUpgradeData(name, password, directory, callback, asyncState);
        }
        
        private object[] OnEndUpgradeData(System.IAsyncResult result) {
            Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult retVal = this.EndUpgradeData(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUpgradeDataCompleted(object state) {
            if ((this.UpgradeDataCompleted != null)) {
                System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.UpgradeDataCompleted(this, new UpgradeDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpgradeDataAsync(string name, string password, string directory) {
            this.UpgradeDataAsync(name, password, directory, null);
        }
        
        public void UpgradeDataAsync(string name, string password, string directory, object userState) {
            if ((this.onBeginUpgradeDataDelegate == null)) {
                this.onBeginUpgradeDataDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginUpgradeData);
            }
            if ((this.onEndUpgradeDataDelegate == null)) {
                this.onEndUpgradeDataDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.EndOperationDelegate(this.OnEndUpgradeData);
            }
            if ((this.onUpgradeDataCompletedDelegate == null)) {
                this.onUpgradeDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpgradeDataCompleted);
            }
            // The order name, password, directory here is what OnBeginUpgradeData reads back by
            // position.
            base.InvokeAsync(this.onBeginUpgradeDataDelegate, new object[] {
                        name,
                        password,
                        directory}, this.onEndUpgradeDataDelegate, this.onUpgradeDataCompletedDelegate, userState);
        }
        
        /// <summary>
        /// This returns ModuleStatus, not RequestResult, so GetModuleStatusCompletedEventArgs
        /// carries a ModuleStatus in its single-element Results array.
        /// </summary>
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ModuleStatus GetModuleStatus(string ModuleName) {
            return base.Channel.GetModuleStatus(ModuleName);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetModuleStatus(string ModuleName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetModuleStatus(ModuleName, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ModuleStatus EndGetModuleStatus(System.IAsyncResult result) {
            return base.Channel.EndGetModuleStatus(result);
        }
        
        private System.IAsyncResult OnBeginGetModuleStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Index 0 is the only argument, so GetModuleStatusAsync must always build a
            // one-element array.
            string ModuleName = ((string)(inValues[0]));
            return this.BeginGetModuleStatus(ModuleName, callback, asyncState);
        }
        
        private object[] OnEndGetModuleStatus(System.IAsyncResult result) {
            Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ModuleStatus retVal = this.EndGetModuleStatus(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetModuleStatusCompleted(object state) {
            if ((this.GetModuleStatusCompleted != null)) {
                System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetModuleStatusCompleted(this, new GetModuleStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetModuleStatusAsync(string ModuleName) {
            this.GetModuleStatusAsync(ModuleName, null);
        }
        
        public void GetModuleStatusAsync(string ModuleName, object userState) {
            if ((this.onBeginGetModuleStatusDelegate == null)) {
                this.onBeginGetModuleStatusDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginGetModuleStatus);
            }
            if ((this.onEndGetModuleStatusDelegate == null)) {
                this.onEndGetModuleStatusDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.EndOperationDelegate(this.OnEndGetModuleStatus);
            }
            if ((this.onGetModuleStatusCompletedDelegate == null)) {
                this.onGetModuleStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetModuleStatusCompleted);
            }
            base.InvokeAsync(this.onBeginGetModuleStatusDelegate, new object[] {
                        ModuleName}, this.onEndGetModuleStatusDelegate, this.onGetModuleStatusCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Parameterless like SendInfoMail, so its async path passes a null argument array as well.
        /// </summary>
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult CompleteInfoMailSending() {
            return base.Channel.CompleteInfoMailSending();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginCompleteInfoMailSending(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCompleteInfoMailSending(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult EndCompleteInfoMailSending(System.IAsyncResult result) {
            return base.Channel.EndCompleteInfoMailSending(result);
        }
        
        private System.IAsyncResult OnBeginCompleteInfoMailSending(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // inValues is null for this operation and is never read.
            return this.BeginCompleteInfoMailSending(callback, asyncState);
        }
        
        private object[] OnEndCompleteInfoMailSending(System.IAsyncResult result) {
            Quaretix.InShop.Designer.Modules.Orders.ExchangeService.RequestResult retVal = this.EndCompleteInfoMailSending(result);
            return new object[] {
                    retVal};
        }
        
        private void OnCompleteInfoMailSendingCompleted(object state) {
            if ((this.CompleteInfoMailSendingCompleted != null)) {
                System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.CompleteInfoMailSendingCompleted(this, new CompleteInfoMailSendingCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CompleteInfoMailSendingAsync() {
            this.CompleteInfoMailSendingAsync(null);
        }
        
        public void CompleteInfoMailSendingAsync(object userState) {
            if ((this.onBeginCompleteInfoMailSendingDelegate == null)) {
                this.onBeginCompleteInfoMailSendingDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginCompleteInfoMailSending);
            }
            if ((this.onEndCompleteInfoMailSendingDelegate == null)) {
                this.onEndCompleteInfoMailSendingDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.EndOperationDelegate(this.OnEndCompleteInfoMailSending);
            }
            if ((this.onCompleteInfoMailSendingCompletedDelegate == null)) {
                this.onCompleteInfoMailSendingCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCompleteInfoMailSendingCompleted);
            }
            // null replaces the argument array because OnBeginCompleteInfoMailSending ignores it.
            base.InvokeAsync(this.onBeginCompleteInfoMailSendingDelegate, null, this.onEndCompleteInfoMailSendingDelegate, this.onCompleteInfoMailSendingCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Despite the name, this form blocks until the service replies. The returned string is the
        /// whole reply, passed through as is.
        /// </summary>
        public string ImportDataAsynchronously(string DataFile, System.Xml.XmlNode Config, string ExchangerID, string ISObjectType, string ActionName) {
            return base.Channel.ImportDataAsynchronously(DataFile, Config, ExchangerID, ISObjectType, ActionName);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginImportDataAsynchronously(string DataFile, System.Xml.XmlNode Config, string ExchangerID, string ISObjectType, string ActionName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginImportDataAsynchronously(DataFile, Config, ExchangerID, ISObjectType, ActionName, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndImportDataAsynchronously(System.IAsyncResult result) {
            return base.Channel.EndImportDataAsynchronously(result);
        }
        
        /// <summary>
        /// Five values are read back in the order ImportDataAsynchronouslyAsync stores them. Only
        /// index 1 is not a string, so a reordering among the string arguments would cast cleanly
        /// and still send wrong values.
        /// </summary>
        private System.IAsyncResult OnBeginImportDataAsynchronously(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string DataFile = ((string)(inValues[0]));
            // Index 1 must be an XmlNode or null. Any other object throws InvalidCastException
            // here, which is reported through ImportDataAsynchronouslyCompleted's Error.
            System.Xml.XmlNode Config = ((System.Xml.XmlNode)(inValues[1]));
            string ExchangerID = ((string)(inValues[2]));
            string ISObjectType = ((string)(inValues[3]));
            string ActionName = ((string)(inValues[4]));
            return this.BeginImportDataAsynchronously(DataFile, Config, ExchangerID, ISObjectType, ActionName, callback, asyncState);
        }
        
        private object[] OnEndImportDataAsynchronously(System.IAsyncResult result) {
            // The string reply is wrapped like the other results, so a null reply becomes a
            // one-element array holding null.
            string retVal = this.EndImportDataAsynchronously(result);
            return new object[] {
                    retVal};
        }
        
        private void OnImportDataAsynchronouslyCompleted(object state) {
            if ((this.ImportDataAsynchronouslyCompleted != null)) {
                System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.ImportDataAsynchronouslyCompleted(this, new ImportDataAsynchronouslyCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ImportDataAsynchronouslyAsync(string DataFile, System.Xml.XmlNode Config, string ExchangerID, string ISObjectType, string ActionName) {
            this.ImportDataAsynchronouslyAsync(DataFile, Config, ExchangerID, ISObjectType, ActionName, null);
        }
        
        public void ImportDataAsynchronouslyAsync(string DataFile, System.Xml.XmlNode Config, string ExchangerID, string ISObjectType, string ActionName, object userState) {
            if ((this.onBeginImportDataAsynchronouslyDelegate == null)) {
                this.onBeginImportDataAsynchronouslyDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginImportDataAsynchronously);
            }
            if ((this.onEndImportDataAsynchronouslyDelegate == null)) {
                this.onEndImportDataAsynchronouslyDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.EndOperationDelegate(this.OnEndImportDataAsynchronously);
            }
            if ((this.onImportDataAsynchronouslyCompletedDelegate == null)) {
                this.onImportDataAsynchronouslyCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnImportDataAsynchronouslyCompleted);
            }
            // The array order DataFile, Config, ExchangerID, ISObjectType, ActionName must match
            // the indices read in OnBeginImportDataAsynchronously. Config is stored in the array
            // as a reference.
            base.InvokeAsync(this.onBeginImportDataAsynchronouslyDelegate, new object[] {
                        DataFile,
                        Config,
                        ExchangerID,
                        ISObjectType,
                        ActionName}, this.onEndImportDataAsynchronouslyDelegate, this.onImportDataAsynchronouslyCompletedDelegate, userState);
        }
        
        /// <summary>
        /// MaxWaitTimeForAction is passed through without a range check. Zero or negative values
        /// reach the service unchanged.
        /// </summary>
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AsyncActionState GetAsyncActionState(string AsyncActionID, int MaxWaitTimeForAction) {
            return base.Channel.GetAsyncActionState(AsyncActionID, MaxWaitTimeForAction);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetAsyncActionState(string AsyncActionID, int MaxWaitTimeForAction, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAsyncActionState(AsyncActionID, MaxWaitTimeForAction, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AsyncActionState EndGetAsyncActionState(System.IAsyncResult result) {
            return base.Channel.EndGetAsyncActionState(result);
        }
        
        private System.IAsyncResult OnBeginGetAsyncActionState(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string AsyncActionID = ((string)(inValues[0]));
            // Index 1 must hold a boxed int. A boxed long, short or null throws instead of
            // converting, and the failure reaches GetAsyncActionStateCompleted's Error.
            int MaxWaitTimeForAction = ((int)(inValues[1]));
            return this.BeginGetAsyncActionState(AsyncActionID, MaxWaitTimeForAction, callback, asyncState);
        }
        
        private object[] OnEndGetAsyncActionState(System.IAsyncResult result) {
            Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AsyncActionState retVal = this.EndGetAsyncActionState(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetAsyncActionStateCompleted(object state) {
            if ((this.GetAsyncActionStateCompleted != null)) {
                System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetAsyncActionStateCompleted(this, new GetAsyncActionStateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetAsyncActionStateAsync(string AsyncActionID, int MaxWaitTimeForAction) {
            this.GetAsyncActionStateAsync(AsyncActionID, MaxWaitTimeForAction, null);
        }
        
        public void GetAsyncActionStateAsync(string AsyncActionID, int MaxWaitTimeForAction, object userState) {
            if ((this.onBeginGetAsyncActionStateDelegate == null)) {
                this.onBeginGetAsyncActionStateDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginGetAsyncActionState);
            }
            if ((this.onEndGetAsyncActionStateDelegate == null)) {
                this.onEndGetAsyncActionStateDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.EndOperationDelegate(this.OnEndGetAsyncActionState);
            }
            if ((this.onGetAsyncActionStateCompletedDelegate == null)) {
                this.onGetAsyncActionStateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAsyncActionStateCompleted);
            }
            // MaxWaitTimeForAction is boxed here as an int, which is the only type the unboxing in
            // OnBeginGetAsyncActionState accepts.
            base.InvokeAsync(this.onBeginGetAsyncActionStateDelegate, new object[] {
                        AsyncActionID,
                        MaxWaitTimeForAction}, this.onEndGetAsyncActionStateDelegate, this.onGetAsyncActionStateCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Parameterless call returning ExchangeStatus. Faults throw here, as with the other
        /// blocking forms.
        /// </summary>
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeStatus GetExchangeStatus() {
            return base.Channel.GetExchangeStatus();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetExchangeStatus(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetExchangeStatus(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeStatus EndGetExchangeStatus(System.IAsyncResult result) {
            return base.Channel.EndGetExchangeStatus(result);
        }
        
        private System.IAsyncResult OnBeginGetExchangeStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // inValues is null because GetExchangeStatusAsync passes no arguments.
            return this.BeginGetExchangeStatus(callback, asyncState);
        }
        
        private object[] OnEndGetExchangeStatus(System.IAsyncResult result) {
            Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeStatus retVal = this.EndGetExchangeStatus(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetExchangeStatusCompleted(object state) {
            if ((this.GetExchangeStatusCompleted != null)) {
                System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetExchangeStatusCompleted(this, new GetExchangeStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetExchangeStatusAsync() {
            this.GetExchangeStatusAsync(null);
        }
        
        public void GetExchangeStatusAsync(object userState) {
            if ((this.onBeginGetExchangeStatusDelegate == null)) {
                this.onBeginGetExchangeStatusDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginGetExchangeStatus);
            }
            if ((this.onEndGetExchangeStatusDelegate == null)) {
                this.onEndGetExchangeStatusDelegate = new System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.Orders.ExchangeService.ExchangeLoginSoap>.EndOperationDelegate(this.OnEndGetExchangeStatus);
            }
            if ((this.onGetExchangeStatusCompletedDelegate == null)) {
                this.onGetExchangeStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetExchangeStatusCompleted);
            }
            // null argument array, matching OnBeginGetExchangeStatus, which does not read it.
            base.InvokeAsync(this.onBeginGetExchangeStatusDelegate, null, this.onEndGetExchangeStatusDelegate, this.onGetExchangeStatusCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Returns AppVersion from the service. Nothing is cached, so each call makes a round trip.
        /// </summary>
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AppVersion GetAppVersion() {
            return base.Channel.GetAppVersion();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetAppVersion(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAppVersion(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Quaretix.InShop.Designer.Modules.Orders.ExchangeService.AppVersion EndGetAppVersion(System.IAsyncResult result) {
            return base.Channel.EndGetAppVersion(result);
        }
        
        private System.IAsyncResult OnBeginGetAppVersion(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // inValues is ignored for this parameterless operation. asyncState is ClientBase's
            // operation context and must be passed on unchanged so the completion can be matched
            // to the right call.
            return this.BeginGetAppVersion(callback, asyncState);
        }
    }
}
