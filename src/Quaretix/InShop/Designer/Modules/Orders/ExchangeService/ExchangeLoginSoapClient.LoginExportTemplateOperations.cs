namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {
    using System;
    
    
    public partial class ExchangeLoginSoapClient : System.ServiceModel.ClientBase<ExchangeLoginSoap>, ExchangeLoginSoap {
        
        private System.IAsyncResult OnBeginSimpleLogin(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // The indexes here must match the order of the array built in SimpleLoginAsync. All
            // three values are strings, so a swapped order would not fail a cast; it would send
            // the password in the place of another field.
            string UserID = ((string)(inValues[0]));
            string Password = ((string)(inValues[1]));
            string NestID = ((string)(inValues[2]));
            return this.BeginSimpleLogin(UserID, Password, NestID, callback, asyncState);
        }
        
        private object[] OnEndSimpleLogin(System.IAsyncResult result) {
            RequestResult retVal = this.EndSimpleLogin(result);
            // The single-element array becomes e.Results in OnSimpleLoginCompleted and is handed
            // to SimpleLoginCompletedEventArgs, so the RequestResult must stay at index 0. If
            // EndSimpleLogin throws, ClientBase reports the exception as the completed event's
            // Error rather than producing this array.
            return new object[] {
                    retVal};
        }

        private void OnSimpleLoginCompleted(object state) {
            // ClientBase posts this callback to the synchronization context captured when
            // InvokeAsync was called, so handlers run on that context. With no subscriber, both
            // the result and any error of the call are dropped without notice.
            if ((this.SimpleLoginCompleted != null)) {
                // The state object is the InvokeAsyncCompletedEventArgs that ClientBase builds for
                // callbacks registered through InvokeAsync, which is the only way this method is
                // wired up.
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.SimpleLoginCompleted(this, new SimpleLoginCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SimpleLoginAsync(string UserID, string Password, string NestID) {
            // Passes a null userState. Callers that start several logins before earlier ones
            // complete need the overload with userState to tell the completions apart.
            this.SimpleLoginAsync(UserID, Password, NestID, null);
        }
        
        /// <summary>
        /// Starts the call and returns at once; the outcome arrives only through
        /// SimpleLoginCompleted. Exceptions from the service are delivered there as Error, not
        /// thrown from this method.
        /// </summary>
        public void SimpleLoginAsync(string UserID, string Password, string NestID, object userState) {
            // The three delegates are created on first use and kept in fields, so repeated calls
            // reuse them. They carry no per-call data; each call's values travel in the argument
            // array and userState instead.
            if ((this.onBeginSimpleLoginDelegate == null)) {
                this.onBeginSimpleLoginDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginSimpleLogin);
            }
            if ((this.onEndSimpleLoginDelegate == null)) {
                this.onEndSimpleLoginDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndSimpleLogin);
            }
            if ((this.onSimpleLoginCompletedDelegate == null)) {
                this.onSimpleLoginCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSimpleLoginCompleted);
            }
            // The argument order in this array must stay in step with the indexes read in
            // OnBeginSimpleLogin.
            this.InvokeAsync(this.onBeginSimpleLoginDelegate, new object[] {
                        UserID,
                        Password,
                        NestID}, this.onEndSimpleLoginDelegate, this.onSimpleLoginCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Synchronous call over the shared channel; ClientBase opens it on first use. Service
        /// faults and communication errors reach the caller as exceptions.
        /// </summary>
        public RequestResult ClearCache() {
            return base.Channel.ClearCache();
        }
        
        /// <summary>
        /// Hidden from IntelliSense in favour of the event-based ClearCacheAsync. Every call must
        /// be matched by EndClearCache with the same IAsyncResult to obtain the result or the
        /// exception.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginClearCache(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginClearCache(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndClearCache(System.IAsyncResult result) {
            return base.Channel.EndClearCache(result);
        }
        
        /// <summary>
        /// inValues is null for this operation, because ClearCacheAsync passes no arguments, and it
        /// is not read.
        /// </summary>
        private System.IAsyncResult OnBeginClearCache(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginClearCache(callback, asyncState);
        }
        
        private object[] OnEndClearCache(System.IAsyncResult result) {
            RequestResult retVal = this.EndClearCache(result);
            return new object[] {
                    retVal};
        }

        private void OnClearCacheCompleted(object state) {
            if ((this.ClearCacheCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.ClearCacheCompleted(this, new ClearCacheCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ClearCacheAsync() {
            this.ClearCacheAsync(null);
        }
        
        public void ClearCacheAsync(object userState) {
            if ((this.onBeginClearCacheDelegate == null)) {
                this.onBeginClearCacheDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginClearCache);
            }
            if ((this.onEndClearCacheDelegate == null)) {
                this.onEndClearCacheDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndClearCache);
            }
            if ((this.onClearCacheCompletedDelegate == null)) {
                this.onClearCacheCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnClearCacheCompleted);
            }
            // The operation takes no arguments, so null goes in place of the value array.
            this.InvokeAsync(this.onBeginClearCacheDelegate, null, this.onEndClearCacheDelegate, this.onClearCacheCompletedDelegate, userState);
        }
        
        /// <summary>
        /// All ten values go to the service as given. ExchangeMode and ExchangeDirect are plain
        /// ints with no range check on this side, and null strings are passed through unchanged.
        /// </summary>
        public RequestResult Login(string UserID, string Password, string NestID, int ExchangeMode, int ExchangeDirect, string ExchangeType, string ExchangeID, string ClientComputerName, string ClientUserName, string ManagerVersion) {
            return base.Channel.Login(UserID, Password, NestID, ExchangeMode, ExchangeDirect, ExchangeType, ExchangeID, ClientComputerName, ClientUserName, ManagerVersion);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginLogin(string UserID, string Password, string NestID, int ExchangeMode, int ExchangeDirect, string ExchangeType, string ExchangeID, string ClientComputerName, string ClientUserName, string ManagerVersion, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLogin(UserID, Password, NestID, ExchangeMode, ExchangeDirect, ExchangeType, ExchangeID, ClientComputerName, ClientUserName, ManagerVersion, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndLogin(System.IAsyncResult result) {
            return base.Channel.EndLogin(result);
        }
        
        private System.IAsyncResult OnBeginLogin(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Each index mirrors a position in the array LoginAsync passes to InvokeAsync. Ten
            // values of mixed type travel through one object[], so a reordering either throws
            // InvalidCastException when unboxing index 3 or 4, or silently swaps two string
            // fields.
            string UserID = ((string)(inValues[0]));
            string Password = ((string)(inValues[1]));
            string NestID = ((string)(inValues[2]));
            // Unboxing requires the boxed value to be exactly an int. A null or another numeric
            // type in this slot throws instead of converting, so the array must carry these values
            // as int.
            int ExchangeMode = ((int)(inValues[3]));
            int ExchangeDirect = ((int)(inValues[4]));
            string ExchangeType = ((string)(inValues[5]));
            string ExchangeID = ((string)(inValues[6]));
            string ClientComputerName = ((string)(inValues[7]));
            string ClientUserName = ((string)(inValues[8]));
            string ManagerVersion = ((string)(inValues[9]));
            return this.BeginLogin(UserID, Password, NestID, ExchangeMode, ExchangeDirect, ExchangeType, ExchangeID, ClientComputerName, ClientUserName, ManagerVersion, callback, asyncState);
        }
        
        private object[] OnEndLogin(System.IAsyncResult result) {
            // OnLoginCompleted passes this array to LoginCompletedEventArgs, so the RequestResult
            // must stay at index 0.
            RequestResult retVal = this.EndLogin(result);
            return new object[] {
                    retVal};
        }

        private void OnLoginCompleted(object state) {
            // Runs on the context captured by LoginAsync. Without a handler, a failed login goes
            // unreported.
            if ((this.LoginCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.LoginCompleted(this, new LoginCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void LoginAsync(string UserID, string Password, string NestID, int ExchangeMode, int ExchangeDirect, string ExchangeType, string ExchangeID, string ClientComputerName, string ClientUserName, string ManagerVersion) {
            this.LoginAsync(UserID, Password, NestID, ExchangeMode, ExchangeDirect, ExchangeType, ExchangeID, ClientComputerName, ClientUserName, ManagerVersion, null);
        }
        
        public void LoginAsync(string UserID, string Password, string NestID, int ExchangeMode, int ExchangeDirect, string ExchangeType, string ExchangeID, string ClientComputerName, string ClientUserName, string ManagerVersion, object userState) {
            if ((this.onBeginLoginDelegate == null)) {
                this.onBeginLoginDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginLogin);
            }
            if ((this.onEndLoginDelegate == null)) {
                this.onEndLoginDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndLogin);
            }
            if ((this.onLoginCompletedDelegate == null)) {
                this.onLoginCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLoginCompleted);
            }
            // The order of this array is the contract with OnBeginLogin. Adding, removing or
            // moving a parameter means changing both places, and the two must still agree on ten
            // entries.
            this.InvokeAsync(this.onBeginLoginDelegate, new object[] {
                        UserID,
                        Password,
                        NestID,
                        ExchangeMode,
                        ExchangeDirect,
                        ExchangeType,
                        ExchangeID,
                        ClientComputerName,
                        ClientUserName,
                        ManagerVersion}, this.onEndLoginDelegate, this.onLoginCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Returns a LastDownloadRequest rather than a RequestResult, so its completed event args
        /// carry that type.
        /// </summary>
        public LastDownloadRequest GetLastExport(string ExchangeType) {
            return base.Channel.GetLastExport(ExchangeType);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetLastExport(string ExchangeType, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetLastExport(ExchangeType, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public LastDownloadRequest EndGetLastExport(System.IAsyncResult result) {
            return base.Channel.EndGetLastExport(result);
        }
        
        private System.IAsyncResult OnBeginGetLastExport(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string ExchangeType = ((string)(inValues[0]));
            return this.BeginGetLastExport(ExchangeType, callback, asyncState);
        }
        
        private object[] OnEndGetLastExport(System.IAsyncResult result) {
            // LastDownloadRequest goes to index 0 of the result array read by
            // GetLastExportCompletedEventArgs.
            LastDownloadRequest retVal = this.EndGetLastExport(result);
            return new object[] {
                    retVal};
        }

        private void OnGetLastExportCompleted(object state) {
            if ((this.GetLastExportCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetLastExportCompleted(this, new GetLastExportCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetLastExportAsync(string ExchangeType) {
            this.GetLastExportAsync(ExchangeType, null);
        }
        
        public void GetLastExportAsync(string ExchangeType, object userState) {
            if ((this.onBeginGetLastExportDelegate == null)) {
                this.onBeginGetLastExportDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginGetLastExport);
            }
            if ((this.onEndGetLastExportDelegate == null)) {
                this.onEndGetLastExportDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndGetLastExport);
            }
            if ((this.onGetLastExportCompletedDelegate == null)) {
                this.onGetLastExportCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetLastExportCompleted);
            }
            this.InvokeAsync(this.onBeginGetLastExportDelegate, new object[] {
                        ExchangeType}, this.onEndGetLastExportDelegate, this.onGetLastExportCompletedDelegate, userState);
        }
        
        /// <summary>
        /// DateFrom is passed as given. This client does no conversion to UTC or local time, and
        /// Config is sent as the node it receives.
        /// </summary>
        public RequestResult ExportData(int Mode, System.Xml.XmlNode Config, string ExchangeID, System.DateTime DateFrom, string ISObjectType, bool WithPictures) {
            return base.Channel.ExportData(Mode, Config, ExchangeID, DateFrom, ISObjectType, WithPictures);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginExportData(int Mode, System.Xml.XmlNode Config, string ExchangeID, System.DateTime DateFrom, string ISObjectType, bool WithPictures, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginExportData(Mode, Config, ExchangeID, DateFrom, ISObjectType, WithPictures, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndExportData(System.IAsyncResult result) {
            return base.Channel.EndExportData(result);
        }
        
        private System.IAsyncResult OnBeginExportData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Positions follow the array in ExportDataAsync. Indexes 0, 3 and 5 unbox int,
            // DateTime and bool, which must be stored as exactly those types. The XmlNode and the
            // strings at 1, 2 and 4 only need to be of the right reference type or null.
            int Mode = ((int)(inValues[0]));
            System.Xml.XmlNode Config = ((System.Xml.XmlNode)(inValues[1]));
            string ExchangeID = ((string)(inValues[2]));
            System.DateTime DateFrom = ((System.DateTime)(inValues[3]));
            string ISObjectType = ((string)(inValues[4]));
            bool WithPictures = ((bool)(inValues[5]));
            return this.BeginExportData(Mode, Config, ExchangeID, DateFrom, ISObjectType, WithPictures, callback, asyncState);
        }
        
        /// <summary>
        /// A single RequestResult at index 0 is what ExportDataCompletedEventArgs receives.
        /// </summary>
        private object[] OnEndExportData(System.IAsyncResult result) {
            RequestResult retVal = this.EndExportData(result);
            return new object[] {
                    retVal};
        }

        private void OnExportDataCompleted(object state) {
            // Export results and errors reach callers only through ExportDataCompleted. Nothing
            // else records them if no handler is attached.
            if ((this.ExportDataCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.ExportDataCompleted(this, new ExportDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ExportDataAsync(int Mode, System.Xml.XmlNode Config, string ExchangeID, System.DateTime DateFrom, string ISObjectType, bool WithPictures) {
            this.ExportDataAsync(Mode, Config, ExchangeID, DateFrom, ISObjectType, WithPictures, null);
        }
        
        public void ExportDataAsync(int Mode, System.Xml.XmlNode Config, string ExchangeID, System.DateTime DateFrom, string ISObjectType, bool WithPictures, object userState) {
            if ((this.onBeginExportDataDelegate == null)) {
                this.onBeginExportDataDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginExportData);
            }
            if ((this.onEndExportDataDelegate == null)) {
                this.onEndExportDataDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndExportData);
            }
            if ((this.onExportDataCompletedDelegate == null)) {
                this.onExportDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnExportDataCompleted);
            }
            // Mode, DateFrom and WithPictures are boxed here and unboxed by position in
            // OnBeginExportData, so their types and slots must not change independently.
            this.InvokeAsync(this.onBeginExportDataDelegate, new object[] {
                        Mode,
                        Config,
                        ExchangeID,
                        DateFrom,
                        ISObjectType,
                        WithPictures}, this.onEndExportDataDelegate, this.onExportDataCompletedDelegate, userState);
        }
        
        /// <summary>
        /// The parameter here is ExchangerID, while ExportData and Login take ExchangeID. Both are
        /// passed to the service as plain strings under their own names.
        /// </summary>
        public RequestResult PackingAddingFiles(string ExchangerID) {
            return base.Channel.PackingAddingFiles(ExchangerID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginPackingAddingFiles(string ExchangerID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPackingAddingFiles(ExchangerID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndPackingAddingFiles(System.IAsyncResult result) {
            return base.Channel.EndPackingAddingFiles(result);
        }
        
        /// <summary>
        /// Only index 0 is read. PackingAddingFilesAsync always builds a one-element array.
        /// </summary>
        private System.IAsyncResult OnBeginPackingAddingFiles(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string ExchangerID = ((string)(inValues[0]));
            return this.BeginPackingAddingFiles(ExchangerID, callback, asyncState);
        }
        
        private object[] OnEndPackingAddingFiles(System.IAsyncResult result) {
            RequestResult retVal = this.EndPackingAddingFiles(result);
            return new object[] {
                    retVal};
        }

        private void OnPackingAddingFilesCompleted(object state) {
            if ((this.PackingAddingFilesCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.PackingAddingFilesCompleted(this, new PackingAddingFilesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void PackingAddingFilesAsync(string ExchangerID) {
            this.PackingAddingFilesAsync(ExchangerID, null);
        }
        
        public void PackingAddingFilesAsync(string ExchangerID, object userState) {
            if ((this.onBeginPackingAddingFilesDelegate == null)) {
                this.onBeginPackingAddingFilesDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginPackingAddingFiles);
            }
            if ((this.onEndPackingAddingFilesDelegate == null)) {
                this.onEndPackingAddingFilesDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndPackingAddingFiles);
            }
            if ((this.onPackingAddingFilesCompletedDelegate == null)) {
                this.onPackingAddingFilesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPackingAddingFilesCompleted);
            }
            this.InvokeAsync(this.onBeginPackingAddingFilesDelegate, new object[] {
                        ExchangerID}, this.onEndPackingAddingFilesDelegate, this.onPackingAddingFilesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Takes the same three credentials as SimpleLogin and passes them to the service
        /// unchanged.
        /// </summary>
        public RequestResult TestWebService(string UserID, string Password, string NestID) {
            return base.Channel.TestWebService(UserID, Password, NestID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginTestWebService(string UserID, string Password, string NestID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginTestWebService(UserID, Password, NestID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndTestWebService(System.IAsyncResult result) {
            return base.Channel.EndTestWebService(result);
        }
        
        /// <summary>
        /// Same positional order as OnBeginSimpleLogin: user, password, then NestID, all strings,
        /// so an order mismatch would not throw.
        /// </summary>
        private System.IAsyncResult OnBeginTestWebService(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string UserID = ((string)(inValues[0]));
            string Password = ((string)(inValues[1]));
            string NestID = ((string)(inValues[2]));
            return this.BeginTestWebService(UserID, Password, NestID, callback, asyncState);
        }
        
        private object[] OnEndTestWebService(System.IAsyncResult result) {
            RequestResult retVal = this.EndTestWebService(result);
            return new object[] {
                    retVal};
        }

        private void OnTestWebServiceCompleted(object state) {
            if ((this.TestWebServiceCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.TestWebServiceCompleted(this, new TestWebServiceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void TestWebServiceAsync(string UserID, string Password, string NestID) {
            this.TestWebServiceAsync(UserID, Password, NestID, null);
        }
        
        public void TestWebServiceAsync(string UserID, string Password, string NestID, object userState) {
            if ((this.onBeginTestWebServiceDelegate == null)) {
                this.onBeginTestWebServiceDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginTestWebService);
            }
            if ((this.onEndTestWebServiceDelegate == null)) {
                this.onEndTestWebServiceDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndTestWebService);
            }
            if ((this.onTestWebServiceCompletedDelegate == null)) {
                this.onTestWebServiceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnTestWebServiceCompleted);
            }
            this.InvokeAsync(this.onBeginTestWebServiceDelegate, new object[] {
                        UserID,
                        Password,
                        NestID}, this.onEndTestWebServiceDelegate, this.onTestWebServiceCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Returns an ImportStateResult rather than a RequestResult. OnEndGetImportStatus places it
        /// at index 0 for GetImportStatusCompletedEventArgs.
        /// </summary>
        public ImportStateResult GetImportStatus(string ExchangerID) {
            return base.Channel.GetImportStatus(ExchangerID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetImportStatus(string ExchangerID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetImportStatus(ExchangerID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ImportStateResult EndGetImportStatus(System.IAsyncResult result) {
            return base.Channel.EndGetImportStatus(result);
        }
        
        private System.IAsyncResult OnBeginGetImportStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string ExchangerID = ((string)(inValues[0]));
            return this.BeginGetImportStatus(ExchangerID, callback, asyncState);
        }
        
        private object[] OnEndGetImportStatus(System.IAsyncResult result) {
            ImportStateResult retVal = this.EndGetImportStatus(result);
            return new object[] {
                    retVal};
        }

        private void OnGetImportStatusCompleted(object state) {
            if ((this.GetImportStatusCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetImportStatusCompleted(this, new GetImportStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetImportStatusAsync(string ExchangerID) {
            this.GetImportStatusAsync(ExchangerID, null);
        }
        
        /// <summary>
        /// Each call to this overload starts a separate request. Overlapping polls complete in
        /// whatever order the service answers, so userState is the way to match a completion to its
        /// request.
        /// </summary>
        public void GetImportStatusAsync(string ExchangerID, object userState) {
            if ((this.onBeginGetImportStatusDelegate == null)) {
                this.onBeginGetImportStatusDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginGetImportStatus);
            }
            if ((this.onEndGetImportStatusDelegate == null)) {
                this.onEndGetImportStatusDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndGetImportStatus);
            }
            if ((this.onGetImportStatusCompletedDelegate == null)) {
                this.onGetImportStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetImportStatusCompleted);
            }
            this.InvokeAsync(this.onBeginGetImportStatusDelegate, new object[] {
                        ExchangerID}, this.onEndGetImportStatusDelegate, this.onGetImportStatusCompletedDelegate, userState);
        }
        
        public RequestResult PrecompileTemplates() {
            return base.Channel.PrecompileTemplates();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginPrecompileTemplates(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPrecompileTemplates(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndPrecompileTemplates(System.IAsyncResult result) {
            return base.Channel.EndPrecompileTemplates(result);
        }
        
        /// <summary>
        /// inValues is unused because PrecompileTemplatesAsync passes null.
        /// </summary>
        private System.IAsyncResult OnBeginPrecompileTemplates(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginPrecompileTemplates(callback, asyncState);
        }
        
        private object[] OnEndPrecompileTemplates(System.IAsyncResult result) {
            RequestResult retVal = this.EndPrecompileTemplates(result);
            return new object[] {
                    retVal};
        }

        private void OnPrecompileTemplatesCompleted(object state) {
            if ((this.PrecompileTemplatesCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.PrecompileTemplatesCompleted(this, new PrecompileTemplatesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void PrecompileTemplatesAsync() {
            this.PrecompileTemplatesAsync(null);
        }
        
        public void PrecompileTemplatesAsync(object userState) {
            if ((this.onBeginPrecompileTemplatesDelegate == null)) {
                this.onBeginPrecompileTemplatesDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginPrecompileTemplates);
            }
            if ((this.onEndPrecompileTemplatesDelegate == null)) {
                this.onEndPrecompileTemplatesDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndPrecompileTemplates);
            }
            if ((this.onPrecompileTemplatesCompletedDelegate == null)) {
                this.onPrecompileTemplatesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPrecompileTemplatesCompleted);
            }
            // No arguments, so the value array is null and OnBeginPrecompileTemplates ignores it.
            this.InvokeAsync(this.onBeginPrecompileTemplatesDelegate, null, this.onEndPrecompileTemplatesDelegate, this.onPrecompileTemplatesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// force and ExchangerID are forwarded to the service unchanged.
        /// </summary>
        public RequestResult PrecompileTemplatesEx(bool force, string ExchangerID) {
            return base.Channel.PrecompileTemplatesEx(force, ExchangerID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginPrecompileTemplatesEx(bool force, string ExchangerID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPrecompileTemplatesEx(force, ExchangerID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndPrecompileTemplatesEx(System.IAsyncResult result) {
            return base.Channel.EndPrecompileTemplatesEx(result);
        }
        
        private System.IAsyncResult OnBeginPrecompileTemplatesEx(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Order matches the array in PrecompileTemplatesExAsync: the bool comes first, then
            // the id. Reversing one side only makes the bool unboxing throw.
            bool force = ((bool)(inValues[0]));
            string ExchangerID = ((string)(inValues[1]));
            return this.BeginPrecompileTemplatesEx(force, ExchangerID, callback, asyncState);
        }
        
        private object[] OnEndPrecompileTemplatesEx(System.IAsyncResult result) {
            RequestResult retVal = this.EndPrecompileTemplatesEx(result);
            return new object[] {
                    retVal};
        }

        private void OnPrecompileTemplatesExCompleted(object state) {
            if ((this.PrecompileTemplatesExCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.PrecompileTemplatesExCompleted(this, new PrecompileTemplatesExCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void PrecompileTemplatesExAsync(bool force, string ExchangerID) {
            this.PrecompileTemplatesExAsync(force, ExchangerID, null);
        }
        
        /// <summary>
        /// Like the other async starters, this returns before the service runs. Both arguments are
        /// boxed into the array that OnBeginPrecompileTemplatesEx unpacks by index.
        /// </summary>
        public void PrecompileTemplatesExAsync(bool force, string ExchangerID, object userState) {
            if ((this.onBeginPrecompileTemplatesExDelegate == null)) {
                this.onBeginPrecompileTemplatesExDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginPrecompileTemplatesEx);
            }
            if ((this.onEndPrecompileTemplatesExDelegate == null)) {
                this.onEndPrecompileTemplatesExDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndPrecompileTemplatesEx);
            }
            if ((this.onPrecompileTemplatesExCompletedDelegate == null)) {
                this.onPrecompileTemplatesExCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPrecompileTemplatesExCompleted);
            }
            this.InvokeAsync(this.onBeginPrecompileTemplatesExDelegate, new object[] {
                        force,
                        ExchangerID}, this.onEndPrecompileTemplatesExDelegate, this.onPrecompileTemplatesExCompletedDelegate, userState);
        }
        
        public RequestResult GenerateFriendlyUrl() {
            return base.Channel.GenerateFriendlyUrl();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGenerateFriendlyUrl(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGenerateFriendlyUrl(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndGenerateFriendlyUrl(System.IAsyncResult result) {
            return base.Channel.EndGenerateFriendlyUrl(result);
        }
        
        /// <summary>
        /// inValues is not read. The operation takes only the callback and state that ClientBase
        /// supplies.
        /// </summary>
        private System.IAsyncResult OnBeginGenerateFriendlyUrl(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGenerateFriendlyUrl(callback, asyncState);
        }
        
        private object[] OnEndGenerateFriendlyUrl(System.IAsyncResult result) {
            // A single RequestResult at index 0 is what GenerateFriendlyUrlCompletedEventArgs
            // receives.
            RequestResult retVal = this.EndGenerateFriendlyUrl(result);
            return new object[] {
                    retVal};
        }

        private void OnGenerateFriendlyUrlCompleted(object state) {
            // Completion is posted to the caller's synchronization context. Without a subscriber,
            // the outcome is discarded.
            if ((this.GenerateFriendlyUrlCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GenerateFriendlyUrlCompleted(this, new GenerateFriendlyUrlCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GenerateFriendlyUrlAsync() {
            // Passes a null userState, so concurrent calls cannot be told apart in
            // GenerateFriendlyUrlCompleted.
            this.GenerateFriendlyUrlAsync(null);
        }
    }
}
