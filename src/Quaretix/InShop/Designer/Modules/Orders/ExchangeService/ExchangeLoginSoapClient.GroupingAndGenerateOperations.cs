namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {
    using System;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ExchangeLoginSoapClient : System.ServiceModel.ClientBase<ExchangeLoginSoap>, ExchangeLoginSoap {
        /// <summary>
        /// Runs when the service call finishes and turns the reply into the object array that
        /// InvokeAsync stores as Results. EndGetAppVersion rethrows any fault or communication
        /// error, and InvokeAsync then reports that exception as Error instead of Results. The
        /// value sits in slot 0, and the typed completed args are built from this array, so adding
        /// or reordering slots changes what subscribers receive.
        /// </summary>
        private object[] OnEndGetAppVersion(System.IAsyncResult result) {
            AppVersion retVal = this.EndGetAppVersion(result);
            return new object[] {
                    retVal};
        }

        /// <summary>
        /// InvokeAsync posts this callback through the synchronization context captured when the
        /// call started, so in a UI application subscribers run on the UI thread. With no
        /// subscriber attached, the result and any error are dropped without notice.
        /// </summary>
        private void OnGetAppVersionCompleted(object state) {
            if ((this.GetAppVersionCompleted != null)) {
                // InvokeAsync always passes its own InvokeAsyncCompletedEventArgs as state, and
                // the cast relies on that.
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetAppVersionCompleted(this, new GetAppVersionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Same as the overload with a null userState, so the completed event reports null as
        /// UserState.
        /// </summary>
        public void GetAppVersionAsync() {
            this.GetAppVersionAsync(null);
        }
        
        /// <summary>
        /// Starts the call and returns at once; the outcome arrives only through
        /// GetAppVersionCompleted. userState comes back unchanged as UserState in that event, which
        /// lets a subscriber tell overlapping calls apart.
        /// </summary>
        public void GetAppVersionAsync(object userState) {
            // The three delegates are created on first use and cached for the lifetime of this
            // client instance, so later calls reuse them. If two threads race here, each may
            // create a delegate; this is harmless because both wrap the same method.
            if ((this.onBeginGetAppVersionDelegate == null)) {
                this.onBeginGetAppVersionDelegate = new BeginOperationDelegate(this.OnBeginGetAppVersion);
            }
            if ((this.onEndGetAppVersionDelegate == null)) {
                this.onEndGetAppVersionDelegate = new EndOperationDelegate(this.OnEndGetAppVersion);
            }
            if ((this.onGetAppVersionCompletedDelegate == null)) {
                this.onGetAppVersionCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAppVersionCompleted);
            }
            // The operation takes no arguments, so inValues is passed as null.
            base.InvokeAsync(this.onBeginGetAppVersionDelegate, null, this.onEndGetAppVersionDelegate, this.onGetAppVersionCompletedDelegate, userState);
        }

        /// <summary>
        /// Blocks the calling thread until the reply or a fault arrives. Errors surface here as
        /// exceptions, not through the completed event.
        /// </summary>
        public AutoGroupingStatus GetAutoGroupingStatus() {
            return base.Channel.GetAutoGroupingStatus();
        }

        /// <summary>
        /// Hidden from IntelliSense at Advanced level. Callers normally use the blocking method or
        /// the Async/Completed pair, and the pair is built on these Begin/End methods.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetAutoGroupingStatus(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAutoGroupingStatus(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public AutoGroupingStatus EndGetAutoGroupingStatus(System.IAsyncResult result) {
            return base.Channel.EndGetAutoGroupingStatus(result);
        }

        /// <summary>
        /// inValues is ignored: the operation has no parameters and GetAutoGroupingStatusAsync
        /// passes null.
        /// </summary>
        private System.IAsyncResult OnBeginGetAutoGroupingStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGetAutoGroupingStatus(callback, asyncState);
        }
        
        private object[] OnEndGetAutoGroupingStatus(System.IAsyncResult result) {
            AutoGroupingStatus retVal = this.EndGetAutoGroupingStatus(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Same shape as OnGetAppVersionCompleted: unwrap the InvokeAsync args and raise the typed
        /// event. With no subscriber, the outcome is dropped.
        /// </summary>
        private void OnGetAutoGroupingStatusCompleted(object state) {
            if ((this.GetAutoGroupingStatusCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetAutoGroupingStatusCompleted(this, new GetAutoGroupingStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetAutoGroupingStatusAsync() {
            this.GetAutoGroupingStatusAsync(null);
        }
        
        public void GetAutoGroupingStatusAsync(object userState) {
            if ((this.onBeginGetAutoGroupingStatusDelegate == null)) {
                this.onBeginGetAutoGroupingStatusDelegate = new BeginOperationDelegate(this.OnBeginGetAutoGroupingStatus);
            }
            if ((this.onEndGetAutoGroupingStatusDelegate == null)) {
                this.onEndGetAutoGroupingStatusDelegate = new EndOperationDelegate(this.OnEndGetAutoGroupingStatus);
            }
            if ((this.onGetAutoGroupingStatusCompletedDelegate == null)) {
                this.onGetAutoGroupingStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAutoGroupingStatusCompleted);
            }
            base.InvokeAsync(this.onBeginGetAutoGroupingStatusDelegate, null, this.onEndGetAutoGroupingStatusDelegate, this.onGetAutoGroupingStatusCompletedDelegate, userState);
        }

        public AutoGroupingResult DoAutoGrouping() {
            return base.Channel.DoAutoGrouping();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginDoAutoGrouping(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDoAutoGrouping(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public AutoGroupingResult EndDoAutoGrouping(System.IAsyncResult result) {
            return base.Channel.EndDoAutoGrouping(result);
        }

        private System.IAsyncResult OnBeginDoAutoGrouping(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginDoAutoGrouping(callback, asyncState);
        }
        
        private object[] OnEndDoAutoGrouping(System.IAsyncResult result) {
            AutoGroupingResult retVal = this.EndDoAutoGrouping(result);
            return new object[] {
                    retVal};
        }
        
        private void OnDoAutoGroupingCompleted(object state) {
            if ((this.DoAutoGroupingCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.DoAutoGroupingCompleted(this, new DoAutoGroupingCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DoAutoGroupingAsync() {
            this.DoAutoGroupingAsync(null);
        }
        
        public void DoAutoGroupingAsync(object userState) {
            if ((this.onBeginDoAutoGroupingDelegate == null)) {
                this.onBeginDoAutoGroupingDelegate = new BeginOperationDelegate(this.OnBeginDoAutoGrouping);
            }
            if ((this.onEndDoAutoGroupingDelegate == null)) {
                this.onEndDoAutoGroupingDelegate = new EndOperationDelegate(this.OnEndDoAutoGrouping);
            }
            if ((this.onDoAutoGroupingCompletedDelegate == null)) {
                this.onDoAutoGroupingCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDoAutoGroupingCompleted);
            }
            base.InvokeAsync(this.onBeginDoAutoGroupingDelegate, null, this.onEndDoAutoGroupingDelegate, this.onDoAutoGroupingCompletedDelegate, userState);
        }

        /// <summary>
        /// catalogueNumber is sent as given; nothing on this side checks it for null or format.
        /// </summary>
        public CheckProductGroupingResult CheckProductAutoGrouping(string catalogueNumber) {
            return base.Channel.CheckProductAutoGrouping(catalogueNumber);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginCheckProductAutoGrouping(string catalogueNumber, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckProductAutoGrouping(catalogueNumber, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public CheckProductGroupingResult EndCheckProductAutoGrouping(System.IAsyncResult result) {
            return base.Channel.EndCheckProductAutoGrouping(result);
        }
        
        private System.IAsyncResult OnBeginCheckProductAutoGrouping(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Slot 0 holds the catalogue number packed by CheckProductAutoGroupingAsync. A null
            // catalogue number passes through as null, because a cast to string accepts null.
            string catalogueNumber = ((string)(inValues[0]));
            return this.BeginCheckProductAutoGrouping(catalogueNumber, callback, asyncState);
        }
        
        private object[] OnEndCheckProductAutoGrouping(System.IAsyncResult result) {
            CheckProductGroupingResult retVal = this.EndCheckProductAutoGrouping(result);
            return new object[] {
                    retVal};
        }
        
        private void OnCheckProductAutoGroupingCompleted(object state) {
            if ((this.CheckProductAutoGroupingCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.CheckProductAutoGroupingCompleted(this, new CheckProductAutoGroupingCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CheckProductAutoGroupingAsync(string catalogueNumber) {
            this.CheckProductAutoGroupingAsync(catalogueNumber, null);
        }
        
        /// <summary>
        /// Only one set of cached delegates exists per client. Each call gets its own inValues
        /// array and userState, so overlapping calls differ only by the userState the caller
        /// supplies.
        /// </summary>
        public void CheckProductAutoGroupingAsync(string catalogueNumber, object userState) {
            if ((this.onBeginCheckProductAutoGroupingDelegate == null)) {
                this.onBeginCheckProductAutoGroupingDelegate = new BeginOperationDelegate(this.OnBeginCheckProductAutoGrouping);
            }
            if ((this.onEndCheckProductAutoGroupingDelegate == null)) {
                this.onEndCheckProductAutoGroupingDelegate = new EndOperationDelegate(this.OnEndCheckProductAutoGrouping);
            }
            if ((this.onCheckProductAutoGroupingCompletedDelegate == null)) {
                this.onCheckProductAutoGroupingCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCheckProductAutoGroupingCompleted);
            }
            // The one-element array is the only way the argument reaches
            // OnBeginCheckProductAutoGrouping; InvokeAsync passes it on as inValues.
            base.InvokeAsync(this.onBeginCheckProductAutoGroupingDelegate, new object[] {
                        catalogueNumber}, this.onEndCheckProductAutoGroupingDelegate, this.onCheckProductAutoGroupingCompletedDelegate, userState);
        }

        public LastDownloadRequest GetLastOrdersDownloadDate() {
            return base.Channel.GetLastOrdersDownloadDate();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetLastOrdersDownloadDate(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetLastOrdersDownloadDate(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public LastDownloadRequest EndGetLastOrdersDownloadDate(System.IAsyncResult result) {
            return base.Channel.EndGetLastOrdersDownloadDate(result);
        }

        private System.IAsyncResult OnBeginGetLastOrdersDownloadDate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGetLastOrdersDownloadDate(callback, asyncState);
        }
        
        private object[] OnEndGetLastOrdersDownloadDate(System.IAsyncResult result) {
            LastDownloadRequest retVal = this.EndGetLastOrdersDownloadDate(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetLastOrdersDownloadDateCompleted(object state) {
            if ((this.GetLastOrdersDownloadDateCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetLastOrdersDownloadDateCompleted(this, new GetLastOrdersDownloadDateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetLastOrdersDownloadDateAsync() {
            this.GetLastOrdersDownloadDateAsync(null);
        }
        
        public void GetLastOrdersDownloadDateAsync(object userState) {
            if ((this.onBeginGetLastOrdersDownloadDateDelegate == null)) {
                this.onBeginGetLastOrdersDownloadDateDelegate = new BeginOperationDelegate(this.OnBeginGetLastOrdersDownloadDate);
            }
            if ((this.onEndGetLastOrdersDownloadDateDelegate == null)) {
                this.onEndGetLastOrdersDownloadDateDelegate = new EndOperationDelegate(this.OnEndGetLastOrdersDownloadDate);
            }
            if ((this.onGetLastOrdersDownloadDateCompletedDelegate == null)) {
                this.onGetLastOrdersDownloadDateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetLastOrdersDownloadDateCompleted);
            }
            base.InvokeAsync(this.onBeginGetLastOrdersDownloadDateDelegate, null, this.onEndGetLastOrdersDownloadDateDelegate, this.onGetLastOrdersDownloadDateCompletedDelegate, userState);
        }

        public AppVersionInfo GetVersion() {
            return base.Channel.GetVersion();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetVersion(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetVersion(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public AppVersionInfo EndGetVersion(System.IAsyncResult result) {
            return base.Channel.EndGetVersion(result);
        }

        private System.IAsyncResult OnBeginGetVersion(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGetVersion(callback, asyncState);
        }
        
        private object[] OnEndGetVersion(System.IAsyncResult result) {
            AppVersionInfo retVal = this.EndGetVersion(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetVersionCompleted(object state) {
            if ((this.GetVersionCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetVersionCompleted(this, new GetVersionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetVersionAsync() {
            this.GetVersionAsync(null);
        }
        
        public void GetVersionAsync(object userState) {
            if ((this.onBeginGetVersionDelegate == null)) {
                this.onBeginGetVersionDelegate = new BeginOperationDelegate(this.OnBeginGetVersion);
            }
            if ((this.onEndGetVersionDelegate == null)) {
                this.onEndGetVersionDelegate = new EndOperationDelegate(this.OnEndGetVersion);
            }
            if ((this.onGetVersionCompletedDelegate == null)) {
                this.onGetVersionCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetVersionCompleted);
            }
            base.InvokeAsync(this.onBeginGetVersionDelegate, null, this.onEndGetVersionDelegate, this.onGetVersionCompletedDelegate, userState);
        }

        public string HelloWorld() {
            return base.Channel.HelloWorld();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginHelloWorld(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginHelloWorld(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndHelloWorld(System.IAsyncResult result) {
            return base.Channel.EndHelloWorld(result);
        }

        private System.IAsyncResult OnBeginHelloWorld(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginHelloWorld(callback, asyncState);
        }
        
        private object[] OnEndHelloWorld(System.IAsyncResult result) {
            string retVal = this.EndHelloWorld(result);
            return new object[] {
                    retVal};
        }
        
        private void OnHelloWorldCompleted(object state) {
            if ((this.HelloWorldCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.HelloWorldCompleted(this, new HelloWorldCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void HelloWorldAsync() {
            this.HelloWorldAsync(null);
        }
        
        public void HelloWorldAsync(object userState) {
            if ((this.onBeginHelloWorldDelegate == null)) {
                this.onBeginHelloWorldDelegate = new BeginOperationDelegate(this.OnBeginHelloWorld);
            }
            if ((this.onEndHelloWorldDelegate == null)) {
                this.onEndHelloWorldDelegate = new EndOperationDelegate(this.OnEndHelloWorld);
            }
            if ((this.onHelloWorldCompletedDelegate == null)) {
                this.onHelloWorldCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnHelloWorldCompleted);
            }
            base.InvokeAsync(this.onBeginHelloWorldDelegate, null, this.onEndHelloWorldDelegate, this.onHelloWorldCompletedDelegate, userState);
        }

        public void SetLoggingPriority(LoggingPriority LoggingPriority) {
            base.Channel.SetLoggingPriority(LoggingPriority);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSetLoggingPriority(LoggingPriority LoggingPriority, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSetLoggingPriority(LoggingPriority, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndSetLoggingPriority(System.IAsyncResult result) {
            base.Channel.EndSetLoggingPriority(result);
        }

        private System.IAsyncResult OnBeginSetLoggingPriority(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // The local has the same name as the enum type, so inside its own initializer the bare
            // name would mean the variable; that is why the cast spells out the full type name.
            // The unboxing cast needs the exact enum type or its underlying type, which holds
            // because SetLoggingPriorityAsync boxes the enum argument unchanged.
            LoggingPriority LoggingPriority = ((Quaretix.InShop.Designer.Modules.Orders.ExchangeService.LoggingPriority)(inValues[0]));
            return this.BeginSetLoggingPriority(LoggingPriority, callback, asyncState);
        }
        
        /// <summary>
        /// The operation returns nothing, so there is no result array. The completed handler builds
        /// plain AsyncCompletedEventArgs and never reads Results. End is still called so that a
        /// fault from the service is caught by InvokeAsync and reaches the Error property.
        /// </summary>
        private object[] OnEndSetLoggingPriority(System.IAsyncResult result) {
            this.EndSetLoggingPriority(result);
            return null;
        }
        
        private void OnSetLoggingPriorityCompleted(object state) {
            if ((this.SetLoggingPriorityCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                // The args carry only error, cancellation and user state, because the operation
                // returns no value.
                this.SetLoggingPriorityCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// The enum is boxed into the inValues array, and OnBeginSetLoggingPriority unboxes it with
        /// the same enum type.
        /// </summary>
        public void SetLoggingPriorityAsync(LoggingPriority LoggingPriority) {
            this.SetLoggingPriorityAsync(LoggingPriority, null);
        }
        
        public void SetLoggingPriorityAsync(LoggingPriority LoggingPriority, object userState) {
            if ((this.onBeginSetLoggingPriorityDelegate == null)) {
                this.onBeginSetLoggingPriorityDelegate = new BeginOperationDelegate(this.OnBeginSetLoggingPriority);
            }
            if ((this.onEndSetLoggingPriorityDelegate == null)) {
                this.onEndSetLoggingPriorityDelegate = new EndOperationDelegate(this.OnEndSetLoggingPriority);
            }
            if ((this.onSetLoggingPriorityCompletedDelegate == null)) {
                this.onSetLoggingPriorityCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSetLoggingPriorityCompleted);
            }
            base.InvokeAsync(this.onBeginSetLoggingPriorityDelegate, new object[] {
                        LoggingPriority}, this.onEndSetLoggingPriorityDelegate, this.onSetLoggingPriorityCompletedDelegate, userState);
        }

        /// <summary>
        /// State goes to the service as a plain int, with no range check on this side.
        /// </summary>
        public RequestResult FinishExchange(string ExchangerID, int State) {
            return base.Channel.FinishExchange(ExchangerID, State);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginFinishExchange(string ExchangerID, int State, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFinishExchange(ExchangerID, State, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndFinishExchange(System.IAsyncResult result) {
            return base.Channel.EndFinishExchange(result);
        }

        private System.IAsyncResult OnBeginFinishExchange(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string ExchangerID = ((string)(inValues[0]));
            // Slot positions follow the array built in FinishExchangeAsync: slot 0 is the
            // exchanger id and slot 1 the state. Unboxing to int throws InvalidCastException if
            // the slots are swapped or the boxed value is not an int, so both places must change
            // together.
            int State = ((int)(inValues[1]));
            return this.BeginFinishExchange(ExchangerID, State, callback, asyncState);
        }
        
        private object[] OnEndFinishExchange(System.IAsyncResult result) {
            RequestResult retVal = this.EndFinishExchange(result);
            return new object[] {
                    retVal};
        }
        
        private void OnFinishExchangeCompleted(object state) {
            if ((this.FinishExchangeCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.FinishExchangeCompleted(this, new FinishExchangeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Same as the overload with a null userState.
        /// </summary>
        public void FinishExchangeAsync(string ExchangerID, int State) {
            this.FinishExchangeAsync(ExchangerID, State, null);
        }
        
        public void FinishExchangeAsync(string ExchangerID, int State, object userState) {
            if ((this.onBeginFinishExchangeDelegate == null)) {
                this.onBeginFinishExchangeDelegate = new BeginOperationDelegate(this.OnBeginFinishExchange);
            }
            if ((this.onEndFinishExchangeDelegate == null)) {
                this.onEndFinishExchangeDelegate = new EndOperationDelegate(this.OnEndFinishExchange);
            }
            if ((this.onFinishExchangeCompletedDelegate == null)) {
                this.onFinishExchangeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnFinishExchangeCompleted);
            }
            // The order of this array fixes the indices read back in OnBeginFinishExchange. For
            // example, { "X", 3 } arrives as ExchangerID "X" and State 3.
            base.InvokeAsync(this.onBeginFinishExchangeDelegate, new object[] {
                        ExchangerID,
                        State}, this.onEndFinishExchangeDelegate, this.onFinishExchangeCompletedDelegate, userState);
        }

        public RequestResult GenerateInLevels() {
            return base.Channel.GenerateInLevels();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGenerateInLevels(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGenerateInLevels(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndGenerateInLevels(System.IAsyncResult result) {
            return base.Channel.EndGenerateInLevels(result);
        }

        private System.IAsyncResult OnBeginGenerateInLevels(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGenerateInLevels(callback, asyncState);
        }
        
        private object[] OnEndGenerateInLevels(System.IAsyncResult result) {
            RequestResult retVal = this.EndGenerateInLevels(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGenerateInLevelsCompleted(object state) {
            if ((this.GenerateInLevelsCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GenerateInLevelsCompleted(this, new GenerateInLevelsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GenerateInLevelsAsync() {
            this.GenerateInLevelsAsync(null);
        }
        
        public void GenerateInLevelsAsync(object userState) {
            if ((this.onBeginGenerateInLevelsDelegate == null)) {
                this.onBeginGenerateInLevelsDelegate = new BeginOperationDelegate(this.OnBeginGenerateInLevels);
            }
            if ((this.onEndGenerateInLevelsDelegate == null)) {
                this.onEndGenerateInLevelsDelegate = new EndOperationDelegate(this.OnEndGenerateInLevels);
            }
            if ((this.onGenerateInLevelsCompletedDelegate == null)) {
                this.onGenerateInLevelsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGenerateInLevelsCompleted);
            }
            base.InvokeAsync(this.onBeginGenerateInLevelsDelegate, null, this.onEndGenerateInLevelsDelegate, this.onGenerateInLevelsCompletedDelegate, userState);
        }

        public void GenerateInLevelsEx() {
            base.Channel.GenerateInLevelsEx();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGenerateInLevelsEx(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGenerateInLevelsEx(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndGenerateInLevelsEx(System.IAsyncResult result) {
            base.Channel.EndGenerateInLevelsEx(result);
        }

        private System.IAsyncResult OnBeginGenerateInLevelsEx(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGenerateInLevelsEx(callback, asyncState);
        }
        
        /// <summary>
        /// As in OnEndSetLoggingPriority, End is called only to complete the call and surface
        /// errors; null stands for "no results".
        /// </summary>
        private object[] OnEndGenerateInLevelsEx(System.IAsyncResult result) {
            this.EndGenerateInLevelsEx(result);
            return null;
        }
        
        private void OnGenerateInLevelsExCompleted(object state) {
            if ((this.GenerateInLevelsExCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                // Plain AsyncCompletedEventArgs, because GenerateInLevelsEx returns no value.
                this.GenerateInLevelsExCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GenerateInLevelsExAsync() {
            this.GenerateInLevelsExAsync(null);
        }
        
        public void GenerateInLevelsExAsync(object userState) {
            if ((this.onBeginGenerateInLevelsExDelegate == null)) {
                this.onBeginGenerateInLevelsExDelegate = new BeginOperationDelegate(this.OnBeginGenerateInLevelsEx);
            }
            if ((this.onEndGenerateInLevelsExDelegate == null)) {
                this.onEndGenerateInLevelsExDelegate = new EndOperationDelegate(this.OnEndGenerateInLevelsEx);
            }
            if ((this.onGenerateInLevelsExCompletedDelegate == null)) {
                this.onGenerateInLevelsExCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGenerateInLevelsExCompleted);
            }
            base.InvokeAsync(this.onBeginGenerateInLevelsExDelegate, null, this.onEndGenerateInLevelsExDelegate, this.onGenerateInLevelsExCompletedDelegate, userState);
        }

        public RequestResult GenerateOrderingQByPrice() {
            return base.Channel.GenerateOrderingQByPrice();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGenerateOrderingQByPrice(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGenerateOrderingQByPrice(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndGenerateOrderingQByPrice(System.IAsyncResult result) {
            return base.Channel.EndGenerateOrderingQByPrice(result);
        }

        private System.IAsyncResult OnBeginGenerateOrderingQByPrice(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGenerateOrderingQByPrice(callback, asyncState);
        }
        
        private object[] OnEndGenerateOrderingQByPrice(System.IAsyncResult result) {
            RequestResult retVal = this.EndGenerateOrderingQByPrice(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGenerateOrderingQByPriceCompleted(object state) {
            if ((this.GenerateOrderingQByPriceCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GenerateOrderingQByPriceCompleted(this, new GenerateOrderingQByPriceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GenerateOrderingQByPriceAsync() {
            this.GenerateOrderingQByPriceAsync(null);
        }
        
        public void GenerateOrderingQByPriceAsync(object userState) {
            if ((this.onBeginGenerateOrderingQByPriceDelegate == null)) {
                this.onBeginGenerateOrderingQByPriceDelegate = new BeginOperationDelegate(this.OnBeginGenerateOrderingQByPrice);
            }
            if ((this.onEndGenerateOrderingQByPriceDelegate == null)) {
                this.onEndGenerateOrderingQByPriceDelegate = new EndOperationDelegate(this.OnEndGenerateOrderingQByPrice);
            }
            if ((this.onGenerateOrderingQByPriceCompletedDelegate == null)) {
                this.onGenerateOrderingQByPriceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGenerateOrderingQByPriceCompleted);
            }
            base.InvokeAsync(this.onBeginGenerateOrderingQByPriceDelegate, null, this.onEndGenerateOrderingQByPriceDelegate, this.onGenerateOrderingQByPriceCompletedDelegate, userState);
        }

        /// <summary>
        /// Returns the reply as an untyped XmlNode; reading its structure is left to the caller.
        /// </summary>
        public System.Xml.XmlNode GetImportState(string ExchangerID) {
            return base.Channel.GetImportState(ExchangerID);
        }
    }
}
