/*
 * Exposes the operations of the ExchangeLoginSoap service contract (import and export state, data
 * import, packing and unpacking, background generation, CSS minimizing, export finishing and
 * login) to callers in up to three styles: blocking calls, Begin/End pairs built on IAsyncResult,
 * and an event-based XxxAsync method with a matching Completed event. Every blocking, Begin and
 * End member forwards straight to base.Channel, the proxy that ClientBase keeps for the contract,
 * so no work or checking happens on this side. For the event style, each XxxAsync method hands
 * three cached delegates and a boxed argument array to ClientBase.InvokeAsync. InvokeAsync calls
 * OnBeginXxx to unpack the array and start the call, OnEndXxx to wrap the reply in a one-element
 * array, and OnXxxCompleted to raise the event. The only state these methods share is the
 * per-operation delegate fields and the Completed events.
 */
namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {
    using System.ServiceModel;
    using System.Xml;
    
    
    public partial class ExchangeLoginSoapClient : System.ServiceModel.ClientBase<ExchangeLoginSoap>, ExchangeLoginSoap {
        /// <summary>
        /// Starts GetImportState without blocking the caller. The callback runs when the reply
        /// arrives, and the returned IAsyncResult must then be passed to EndGetImportState to
        /// obtain the reply. The Advanced attribute hides this member from the default completion
        /// list in editors, which steers callers toward GetImportStateAsync.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetImportState(string ExchangerID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetImportState(ExchangerID, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a call begun by BeginGetImportState and returns the reply as a raw XmlNode. It
        /// blocks if the reply has not come yet, and communication or service faults are thrown
        /// from this call rather than from the Begin call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.Xml.XmlNode EndGetImportState(System.IAsyncResult result) {
            return base.Channel.EndGetImportState(result);
        }
        
        /// <summary>
        /// Adapts InvokeAsync's untyped form back to the typed Begin call. inValues is the array
        /// built in GetImportStateAsync, so index 0 must hold the exchanger id string.
        /// </summary>
        private System.IAsyncResult OnBeginGetImportState(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string ExchangerID = ((string)(inValues[0]));
            return this.BeginGetImportState(ExchangerID, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the single XmlNode reply in a one-element array because InvokeAsync carries
        /// results as object[]. GetImportStateCompletedEventArgs reads its result from index 0 of
        /// this array.
        /// </summary>
        private object[] OnEndGetImportState(System.IAsyncResult result) {
            System.Xml.XmlNode retVal = this.EndGetImportState(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Invoked through the SynchronizationContext that InvokeAsync captured when the call
        /// started, so on a UI thread the handlers run on that thread. The state is an
        /// InvokeAsyncCompletedEventArgs whose Results, Error, Cancelled and UserState are copied
        /// into the typed arguments. If nothing is subscribed, the result and any error are
        /// silently dropped.
        /// </summary>
        private void OnGetImportStateCompleted(object state) {
            if ((this.GetImportStateCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetImportStateCompleted(this, new GetImportStateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Passes a null userState, so handlers cannot use UserState to tell overlapping
        /// GetImportState calls apart.
        /// </summary>
        public void GetImportStateAsync(string ExchangerID) {
            this.GetImportStateAsync(ExchangerID, null);
        }
        
        public void GetImportStateAsync(string ExchangerID, object userState) {
            // Each of the three delegates is created on the first call and stored in a field, and
            // later calls on this client reuse the stored delegates instead of allocating new
            // ones.
            if ((this.onBeginGetImportStateDelegate == null)) {
                this.onBeginGetImportStateDelegate = new BeginOperationDelegate(this.OnBeginGetImportState);
            }
            if ((this.onEndGetImportStateDelegate == null)) {
                this.onEndGetImportStateDelegate = new EndOperationDelegate(this.OnEndGetImportState);
            }
            if ((this.onGetImportStateCompletedDelegate == null)) {
                this.onGetImportStateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetImportStateCompleted);
            }
            // Returns at once. An exception raised inside EndGetImportState does not reach this
            // caller; InvokeAsync reports it through the Error property of the
            // GetImportStateCompleted event instead.
            base.InvokeAsync(this.onBeginGetImportStateDelegate, new object[] {
                        ExchangerID}, this.onEndGetImportStateDelegate, this.onGetImportStateCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Blocks until the service answers and returns its reply as an unparsed XmlNode, leaving
        /// the reading of its content to the caller.
        /// </summary>
        public System.Xml.XmlNode GetExportState(string ExchangerID) {
            return base.Channel.GetExportState(ExchangerID);
        }
        
        /// <summary>
        /// Like BeginGetImportState, the returned IAsyncResult must go to EndGetExportState to
        /// collect the XmlNode reply or the fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetExportState(string ExchangerID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetExportState(ExchangerID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.Xml.XmlNode EndGetExportState(System.IAsyncResult result) {
            return base.Channel.EndGetExportState(result);
        }
        
        /// <summary>
        /// Index 0 holds the exchanger id, which matches the one-element array that
        /// GetExportStateAsync passes to InvokeAsync.
        /// </summary>
        private System.IAsyncResult OnBeginGetExportState(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string ExchangerID = ((string)(inValues[0]));
            return this.BeginGetExportState(ExchangerID, callback, asyncState);
        }
        
        /// <summary>
        /// The one-element array puts the reply at Results[0], which is the slot
        /// GetExportStateCompletedEventArgs reads.
        /// </summary>
        private object[] OnEndGetExportState(System.IAsyncResult result) {
            System.Xml.XmlNode retVal = this.EndGetExportState(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetExportStateCompleted with the result, error, cancel flag and user token that
        /// InvokeAsync collected. With no subscriber, the reply is lost.
        /// </summary>
        private void OnGetExportStateCompleted(object state) {
            if ((this.GetExportStateCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetExportStateCompleted(this, new GetExportStateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetExportStateAsync(string ExchangerID) {
            this.GetExportStateAsync(ExchangerID, null);
        }
        
        /// <summary>
        /// userState comes back unchanged as the event's UserState, which lets a handler match a
        /// completion to the call that started it.
        /// </summary>
        public void GetExportStateAsync(string ExchangerID, object userState) {
            if ((this.onBeginGetExportStateDelegate == null)) {
                this.onBeginGetExportStateDelegate = new BeginOperationDelegate(this.OnBeginGetExportState);
            }
            if ((this.onEndGetExportStateDelegate == null)) {
                this.onEndGetExportStateDelegate = new EndOperationDelegate(this.OnEndGetExportState);
            }
            if ((this.onGetExportStateCompletedDelegate == null)) {
                this.onGetExportStateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetExportStateCompleted);
            }
            // Packs the exchanger id into the array that OnBeginGetExportState later unpacks by
            // position.
            base.InvokeAsync(this.onBeginGetExportStateDelegate, new object[] {
                        ExchangerID}, this.onEndGetExportStateDelegate, this.onGetExportStateCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Sends the data file name, the XmlNode configuration, the exchanger id, the object type
        /// and the action name in a single request. The values are passed through unchanged, so
        /// null or empty strings reach the service as they are.
        /// </summary>
        public RequestResult ImportData(string DataFile, System.Xml.XmlNode Config, string ExchangerID, string ISObjectType, string ActionName) {
            return base.Channel.ImportData(DataFile, Config, ExchangerID, ISObjectType, ActionName);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginImportData(string DataFile, System.Xml.XmlNode Config, string ExchangerID, string ISObjectType, string ActionName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginImportData(DataFile, Config, ExchangerID, ISObjectType, ActionName, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndImportData(System.IAsyncResult result) {
            return base.Channel.EndImportData(result);
        }
        
        /// <summary>
        /// The casts follow the array order from ImportDataAsync: 0 DataFile, 1 Config, 2
        /// ExchangerID, 3 ISObjectType, 4 ActionName. For example, ImportDataAsync("a.xml", cfg,
        /// "7", "Order", "Add") arrives here as ["a.xml", cfg, "7", "Order", "Add"]. Putting a
        /// string into slot 1 would throw InvalidCastException, but swapping two string slots would
        /// send the wrong values with no error.
        /// </summary>
        private System.IAsyncResult OnBeginImportData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string DataFile = ((string)(inValues[0]));
            System.Xml.XmlNode Config = ((System.Xml.XmlNode)(inValues[1]));
            string ExchangerID = ((string)(inValues[2]));
            string ISObjectType = ((string)(inValues[3]));
            string ActionName = ((string)(inValues[4]));
            return this.BeginImportData(DataFile, Config, ExchangerID, ISObjectType, ActionName, callback, asyncState);
        }
        
        /// <summary>
        /// Places the RequestResult at index 0, which is where ImportDataCompletedEventArgs expects
        /// to find it.
        /// </summary>
        private object[] OnEndImportData(System.IAsyncResult result) {
            RequestResult retVal = this.EndImportData(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Surfaces the result on the captured context. Handlers should check Error and Cancelled
        /// before reading the result from the event arguments.
        /// </summary>
        private void OnImportDataCompleted(object state) {
            if ((this.ImportDataCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ImportDataCompleted(this, new ImportDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ImportDataAsync(string DataFile, System.Xml.XmlNode Config, string ExchangerID, string ISObjectType, string ActionName) {
            this.ImportDataAsync(DataFile, Config, ExchangerID, ISObjectType, ActionName, null);
        }
        
        /// <summary>
        /// Reuses the cached delegates, so repeated imports allocate only the argument array and
        /// the async state per call.
        /// </summary>
        public void ImportDataAsync(string DataFile, System.Xml.XmlNode Config, string ExchangerID, string ISObjectType, string ActionName, object userState) {
            if ((this.onBeginImportDataDelegate == null)) {
                this.onBeginImportDataDelegate = new BeginOperationDelegate(this.OnBeginImportData);
            }
            if ((this.onEndImportDataDelegate == null)) {
                this.onEndImportDataDelegate = new EndOperationDelegate(this.OnEndImportData);
            }
            if ((this.onImportDataCompletedDelegate == null)) {
                this.onImportDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnImportDataCompleted);
            }
            // The order of this array is the contract with OnBeginImportData, so any new parameter
            // must be added at the same index in both places.
            base.InvokeAsync(this.onBeginImportDataDelegate, new object[] {
                        DataFile,
                        Config,
                        ExchangerID,
                        ISObjectType,
                        ActionName}, this.onEndImportDataDelegate, this.onImportDataCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the exchange id, source, destination, user id, password and nest id unchanged
        /// in a single request, and returns the service's RequestResult.
        /// </summary>
        public RequestResult UnPackingDataEx(string ExchangeID, string source, string dest, string userid, string password, string NestID) {
            return base.Channel.UnPackingDataEx(ExchangeID, source, dest, userid, password, NestID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginUnPackingDataEx(string ExchangeID, string source, string dest, string userid, string password, string NestID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUnPackingDataEx(ExchangeID, source, dest, userid, password, NestID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndUnPackingDataEx(System.IAsyncResult result) {
            return base.Channel.EndUnPackingDataEx(result);
        }
        
        /// <summary>
        /// Slots 0 to 5 are ExchangeID, source, dest, userid, password and NestID, in the order
        /// UnPackingDataExAsync builds them. Every slot is a string, so a reordering compiles and
        /// runs but sends, for example, the password in place of the destination.
        /// </summary>
        private System.IAsyncResult OnBeginUnPackingDataEx(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string ExchangeID = ((string)(inValues[0]));
            string source = ((string)(inValues[1]));
            string dest = ((string)(inValues[2]));
            string userid = ((string)(inValues[3]));
            string password = ((string)(inValues[4]));
            string NestID = ((string)(inValues[5]));
            return this.BeginUnPackingDataEx(ExchangeID, source, dest, userid, password, NestID, callback, asyncState);
        }
        
        /// <summary>
        /// Boxes the RequestResult into the single-element result array that InvokeAsync hands on
        /// to the completion callback.
        /// </summary>
        private object[] OnEndUnPackingDataEx(System.IAsyncResult result) {
            RequestResult retVal = this.EndUnPackingDataEx(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Builds UnPackingDataExCompletedEventArgs from the collected state, but only when a
        /// handler is subscribed.
        /// </summary>
        private void OnUnPackingDataExCompleted(object state) {
            if ((this.UnPackingDataExCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UnPackingDataExCompleted(this, new UnPackingDataExCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UnPackingDataExAsync(string ExchangeID, string source, string dest, string userid, string password, string NestID) {
            this.UnPackingDataExAsync(ExchangeID, source, dest, userid, password, NestID, null);
        }
        
        /// <summary>
        /// Builds the six-element array in the same order OnBeginUnPackingDataEx reads it, then
        /// hands it to InvokeAsync.
        /// </summary>
        public void UnPackingDataExAsync(string ExchangeID, string source, string dest, string userid, string password, string NestID, object userState) {
            if ((this.onBeginUnPackingDataExDelegate == null)) {
                this.onBeginUnPackingDataExDelegate = new BeginOperationDelegate(this.OnBeginUnPackingDataEx);
            }
            if ((this.onEndUnPackingDataExDelegate == null)) {
                this.onEndUnPackingDataExDelegate = new EndOperationDelegate(this.OnEndUnPackingDataEx);
            }
            if ((this.onUnPackingDataExCompletedDelegate == null)) {
                this.onUnPackingDataExCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUnPackingDataExCompleted);
            }
            base.InvokeAsync(this.onBeginUnPackingDataExDelegate, new object[] {
                        ExchangeID,
                        source,
                        dest,
                        userid,
                        password,
                        NestID}, this.onEndUnPackingDataExDelegate, this.onUnPackingDataExCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Single-argument unpacking request that sends only the exchange id. The blocking call
        /// waits for the service's RequestResult.
        /// </summary>
        public RequestResult UnPackingData(string ExchangeID) {
            return base.Channel.UnPackingData(ExchangeID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginUnPackingData(string ExchangeID, System.AsyncCallback callback, object asyncState) {
            // Begin half of UnPackingData; pair it with EndUnPackingData.
            return base.Channel.BeginUnPackingData(ExchangeID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndUnPackingData(System.IAsyncResult result) {
            return base.Channel.EndUnPackingData(result);
        }
        
        /// <summary>
        /// Reads the exchange id from slot 0 of the array built by UnPackingDataAsync.
        /// </summary>
        private System.IAsyncResult OnBeginUnPackingData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string ExchangeID = ((string)(inValues[0]));
            return this.BeginUnPackingData(ExchangeID, callback, asyncState);
        }
        
        private object[] OnEndUnPackingData(System.IAsyncResult result) {
            RequestResult retVal = this.EndUnPackingData(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// A null check on UnPackingDataCompleted guards the raise, so calls with no subscriber
        /// finish without notice.
        /// </summary>
        private void OnUnPackingDataCompleted(object state) {
            if ((this.UnPackingDataCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UnPackingDataCompleted(this, new UnPackingDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UnPackingDataAsync(string ExchangeID) {
            this.UnPackingDataAsync(ExchangeID, null);
        }
        
        /// <summary>
        /// Creates the begin, end and completed delegates on first use, then starts the call
        /// through InvokeAsync.
        /// </summary>
        public void UnPackingDataAsync(string ExchangeID, object userState) {
            if ((this.onBeginUnPackingDataDelegate == null)) {
                this.onBeginUnPackingDataDelegate = new BeginOperationDelegate(this.OnBeginUnPackingData);
            }
            if ((this.onEndUnPackingDataDelegate == null)) {
                this.onEndUnPackingDataDelegate = new EndOperationDelegate(this.OnEndUnPackingData);
            }
            if ((this.onUnPackingDataCompletedDelegate == null)) {
                this.onUnPackingDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUnPackingDataCompleted);
            }
            base.InvokeAsync(this.onBeginUnPackingDataDelegate, new object[] {
                        ExchangeID}, this.onEndUnPackingDataDelegate, this.onUnPackingDataCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Sends an exchange id and a directory string to the service and returns its
        /// RequestResult. The directory is passed on as text; this side never opens or checks any
        /// folder.
        /// </summary>
        public RequestResult PackFolder(string ExchangeID, string directory) {
            return base.Channel.PackFolder(ExchangeID, directory);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginPackFolder(string ExchangeID, string directory, System.AsyncCallback callback, object asyncState) {
            // Non-blocking form of PackFolder; EndPackFolder yields the RequestResult.
            return base.Channel.BeginPackFolder(ExchangeID, directory, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndPackFolder(System.IAsyncResult result) {
            return base.Channel.EndPackFolder(result);
        }
        
        /// <summary>
        /// Slot 0 is the exchange id and slot 1 is the directory, matching the two-element array
        /// from PackFolderAsync.
        /// </summary>
        private System.IAsyncResult OnBeginPackFolder(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string ExchangeID = ((string)(inValues[0]));
            string directory = ((string)(inValues[1]));
            return this.BeginPackFolder(ExchangeID, directory, callback, asyncState);
        }
        
        /// <summary>
        /// The reply goes to index 0 for PackFolderCompletedEventArgs.
        /// </summary>
        private object[] OnEndPackFolder(System.IAsyncResult result) {
            RequestResult retVal = this.EndPackFolder(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Forwards the outcome of the PackFolder call to PackFolderCompleted subscribers on the
        /// captured context.
        /// </summary>
        private void OnPackFolderCompleted(object state) {
            if ((this.PackFolderCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.PackFolderCompleted(this, new PackFolderCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void PackFolderAsync(string ExchangeID, string directory) {
            this.PackFolderAsync(ExchangeID, directory, null);
        }
        
        /// <summary>
        /// Passes ExchangeID before directory. This order must match the way OnBeginPackFolder
        /// reads the array.
        /// </summary>
        public void PackFolderAsync(string ExchangeID, string directory, object userState) {
            if ((this.onBeginPackFolderDelegate == null)) {
                this.onBeginPackFolderDelegate = new BeginOperationDelegate(this.OnBeginPackFolder);
            }
            if ((this.onEndPackFolderDelegate == null)) {
                this.onEndPackFolderDelegate = new EndOperationDelegate(this.OnEndPackFolder);
            }
            if ((this.onPackFolderCompletedDelegate == null)) {
                this.onPackFolderCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPackFolderCompleted);
            }
            base.InvokeAsync(this.onBeginPackFolderDelegate, new object[] {
                        ExchangeID,
                        directory}, this.onEndPackFolderDelegate, this.onPackFolderCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Blocking packing request keyed only by the exchange id.
        /// </summary>
        public RequestResult PackingData(string ExchangeID) {
            return base.Channel.PackingData(ExchangeID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginPackingData(string ExchangeID, System.AsyncCallback callback, object asyncState) {
            // Starts PackingData; callback fires on completion, and EndPackingData must be called
            // to read the result.
            return base.Channel.BeginPackingData(ExchangeID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndPackingData(System.IAsyncResult result) {
            return base.Channel.EndPackingData(result);
        }
        
        /// <summary>
        /// The single slot holds the exchange id from PackingDataAsync.
        /// </summary>
        private System.IAsyncResult OnBeginPackingData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string ExchangeID = ((string)(inValues[0]));
            return this.BeginPackingData(ExchangeID, callback, asyncState);
        }
        
        /// <summary>
        /// The one-element result array feeds PackingDataCompletedEventArgs.
        /// </summary>
        private object[] OnEndPackingData(System.IAsyncResult result) {
            RequestResult retVal = this.EndPackingData(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises PackingDataCompleted only when handlers are attached.
        /// </summary>
        private void OnPackingDataCompleted(object state) {
            if ((this.PackingDataCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.PackingDataCompleted(this, new PackingDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void PackingDataAsync(string ExchangeID) {
            this.PackingDataAsync(ExchangeID, null);
        }
        
        /// <summary>
        /// The cached delegates and a one-element argument array drive the call through
        /// InvokeAsync.
        /// </summary>
        public void PackingDataAsync(string ExchangeID, object userState) {
            if ((this.onBeginPackingDataDelegate == null)) {
                this.onBeginPackingDataDelegate = new BeginOperationDelegate(this.OnBeginPackingData);
            }
            if ((this.onEndPackingDataDelegate == null)) {
                this.onEndPackingDataDelegate = new EndOperationDelegate(this.OnEndPackingData);
            }
            if ((this.onPackingDataCompletedDelegate == null)) {
                this.onPackingDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPackingDataCompleted);
            }
            base.InvokeAsync(this.onBeginPackingDataDelegate, new object[] {
                        ExchangeID}, this.onEndPackingDataDelegate, this.onPackingDataCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Blocking request that takes only the exchange id and returns the service's
        /// RequestResult.
        /// </summary>
        public RequestResult InitImport(string ExchangeID) {
            return base.Channel.InitImport(ExchangeID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginInitImport(string ExchangeID, System.AsyncCallback callback, object asyncState) {
            // Asynchronous start of InitImport, finished with EndInitImport.
            return base.Channel.BeginInitImport(ExchangeID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndInitImport(System.IAsyncResult result) {
            return base.Channel.EndInitImport(result);
        }
        
        /// <summary>
        /// Reads the exchange id from slot 0.
        /// </summary>
        private System.IAsyncResult OnBeginInitImport(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string ExchangeID = ((string)(inValues[0]));
            return this.BeginInitImport(ExchangeID, callback, asyncState);
        }
        
        /// <summary>
        /// Puts the InitImport reply at Results[0].
        /// </summary>
        private object[] OnEndInitImport(System.IAsyncResult result) {
            RequestResult retVal = this.EndInitImport(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Converts the generic completion state into InitImportCompletedEventArgs for subscribers.
        /// </summary>
        private void OnInitImportCompleted(object state) {
            if ((this.InitImportCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.InitImportCompleted(this, new InitImportCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void InitImportAsync(string ExchangeID) {
            this.InitImportAsync(ExchangeID, null);
        }
        
        /// <summary>
        /// userState travels untouched through InvokeAsync and reappears as UserState on the event.
        /// </summary>
        public void InitImportAsync(string ExchangeID, object userState) {
            if ((this.onBeginInitImportDelegate == null)) {
                this.onBeginInitImportDelegate = new BeginOperationDelegate(this.OnBeginInitImport);
            }
            if ((this.onEndInitImportDelegate == null)) {
                this.onEndInitImportDelegate = new EndOperationDelegate(this.OnEndInitImport);
            }
            if ((this.onInitImportCompletedDelegate == null)) {
                this.onInitImportCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInitImportCompleted);
            }
            base.InvokeAsync(this.onBeginInitImportDelegate, new object[] {
                        ExchangeID}, this.onEndInitImportDelegate, this.onInitImportCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Takes no arguments at all, so the request carries no identifying data and returns a
        /// RequestResult.
        /// </summary>
        public RequestResult GenerateBackgrounds() {
            return base.Channel.GenerateBackgrounds();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGenerateBackgrounds(System.AsyncCallback callback, object asyncState) {
            // Begin half of GenerateBackgrounds, which takes only the callback and state.
            return base.Channel.BeginGenerateBackgrounds(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndGenerateBackgrounds(System.IAsyncResult result) {
            return base.Channel.EndGenerateBackgrounds(result);
        }
        
        /// <summary>
        /// Never reads inValues. This is what allows GenerateBackgroundsAsync to pass null instead
        /// of an array.
        /// </summary>
        private System.IAsyncResult OnBeginGenerateBackgrounds(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGenerateBackgrounds(callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the RequestResult in the one-element array that
        /// GenerateBackgroundsCompletedEventArgs reads.
        /// </summary>
        private object[] OnEndGenerateBackgrounds(System.IAsyncResult result) {
            RequestResult retVal = this.EndGenerateBackgrounds(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GenerateBackgroundsCompleted with the collected result, error and user state.
        /// </summary>
        private void OnGenerateBackgroundsCompleted(object state) {
            if ((this.GenerateBackgroundsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GenerateBackgroundsCompleted(this, new GenerateBackgroundsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GenerateBackgroundsAsync() {
            this.GenerateBackgroundsAsync(null);
        }
        
        public void GenerateBackgroundsAsync(object userState) {
            if ((this.onBeginGenerateBackgroundsDelegate == null)) {
                this.onBeginGenerateBackgroundsDelegate = new BeginOperationDelegate(this.OnBeginGenerateBackgrounds);
            }
            if ((this.onEndGenerateBackgroundsDelegate == null)) {
                this.onEndGenerateBackgroundsDelegate = new EndOperationDelegate(this.OnEndGenerateBackgrounds);
            }
            if ((this.onGenerateBackgroundsCompletedDelegate == null)) {
                this.onGenerateBackgroundsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGenerateBackgroundsCompleted);
            }
            // Passes null as the argument array because the operation has no parameters and
            // OnBeginGenerateBackgrounds ignores it.
            base.InvokeAsync(this.onBeginGenerateBackgroundsDelegate, null, this.onEndGenerateBackgroundsDelegate, this.onGenerateBackgroundsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Unlike the other operations here, this one returns a MinimizeRequestResult rather than a
        /// RequestResult, and its completion event carries that type. The force flag is sent to the
        /// service as given.
        /// </summary>
        public MinimizeRequestResult MinimizeCss(bool force) {
            return base.Channel.MinimizeCss(force);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginMinimizeCss(bool force, System.AsyncCallback callback, object asyncState) {
            // Starts MinimizeCss; EndMinimizeCss returns the MinimizeRequestResult.
            return base.Channel.BeginMinimizeCss(force, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public MinimizeRequestResult EndMinimizeCss(System.IAsyncResult result) {
            return base.Channel.EndMinimizeCss(result);
        }
        
        /// <summary>
        /// The bool was boxed when MinimizeCssAsync built the array, so this cast unboxes it. For
        /// example, MinimizeCssAsync(true) stores a boxed true in slot 0, and it arrives here as
        /// true. Any other type in that slot would throw InvalidCastException.
        /// </summary>
        private System.IAsyncResult OnBeginMinimizeCss(object[] inValues, System.AsyncCallback callback, object asyncState) {
            bool force = ((bool)(inValues[0]));
            return this.BeginMinimizeCss(force, callback, asyncState);
        }
        
        /// <summary>
        /// Stores the MinimizeRequestResult at index 0 for MinimizeCssCompletedEventArgs.
        /// </summary>
        private object[] OnEndMinimizeCss(System.IAsyncResult result) {
            MinimizeRequestResult retVal = this.EndMinimizeCss(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises MinimizeCssCompleted when at least one handler is attached.
        /// </summary>
        private void OnMinimizeCssCompleted(object state) {
            if ((this.MinimizeCssCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.MinimizeCssCompleted(this, new MinimizeCssCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void MinimizeCssAsync(bool force) {
            this.MinimizeCssAsync(force, null);
        }
        
        /// <summary>
        /// Boxes force into a one-element array for OnBeginMinimizeCss to unbox.
        /// </summary>
        public void MinimizeCssAsync(bool force, object userState) {
            if ((this.onBeginMinimizeCssDelegate == null)) {
                this.onBeginMinimizeCssDelegate = new BeginOperationDelegate(this.OnBeginMinimizeCss);
            }
            if ((this.onEndMinimizeCssDelegate == null)) {
                this.onEndMinimizeCssDelegate = new EndOperationDelegate(this.OnEndMinimizeCss);
            }
            if ((this.onMinimizeCssCompletedDelegate == null)) {
                this.onMinimizeCssCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnMinimizeCssCompleted);
            }
            base.InvokeAsync(this.onBeginMinimizeCssDelegate, new object[] {
                        force}, this.onEndMinimizeCssDelegate, this.onMinimizeCssCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Sends the exchange id and an integer State to the service. The integer is passed through
        /// unchanged, so its meaning is fixed by the service.
        /// </summary>
        public RequestResult FinishExportFromServer(string ExchangeID, int State) {
            return base.Channel.FinishExportFromServer(ExchangeID, State);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginFinishExportFromServer(string ExchangeID, int State, System.AsyncCallback callback, object asyncState) {
            // Non-blocking start of FinishExportFromServer; EndFinishExportFromServer finishes it.
            return base.Channel.BeginFinishExportFromServer(ExchangeID, State, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndFinishExportFromServer(System.IAsyncResult result) {
            return base.Channel.EndFinishExportFromServer(result);
        }
        
        /// <summary>
        /// Slot 0 is the exchange id string and slot 1 is the State, boxed as an int by
        /// FinishExportFromServerAsync. Unboxing needs an exact int: a boxed long in that slot,
        /// such as 2L, would throw InvalidCastException even though the value fits.
        /// </summary>
        private System.IAsyncResult OnBeginFinishExportFromServer(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string ExchangeID = ((string)(inValues[0]));
            int State = ((int)(inValues[1]));
            return this.BeginFinishExportFromServer(ExchangeID, State, callback, asyncState);
        }
        
        /// <summary>
        /// Puts the RequestResult at index 0 for FinishExportFromServerCompletedEventArgs.
        /// </summary>
        private object[] OnEndFinishExportFromServer(System.IAsyncResult result) {
            RequestResult retVal = this.EndFinishExportFromServer(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Converts the InvokeAsync state into typed event arguments for
        /// FinishExportFromServerCompleted.
        /// </summary>
        private void OnFinishExportFromServerCompleted(object state) {
            if ((this.FinishExportFromServerCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.FinishExportFromServerCompleted(this, new FinishExportFromServerCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void FinishExportFromServerAsync(string ExchangeID, int State) {
            this.FinishExportFromServerAsync(ExchangeID, State, null);
        }
        
        /// <summary>
        /// ExchangeID goes first and State second, the same order OnBeginFinishExportFromServer
        /// reads.
        /// </summary>
        public void FinishExportFromServerAsync(string ExchangeID, int State, object userState) {
            if ((this.onBeginFinishExportFromServerDelegate == null)) {
                this.onBeginFinishExportFromServerDelegate = new BeginOperationDelegate(this.OnBeginFinishExportFromServer);
            }
            if ((this.onEndFinishExportFromServerDelegate == null)) {
                this.onEndFinishExportFromServerDelegate = new EndOperationDelegate(this.OnEndFinishExportFromServer);
            }
            if ((this.onFinishExportFromServerCompletedDelegate == null)) {
                this.onFinishExportFromServerCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnFinishExportFromServerCompleted);
            }
            base.InvokeAsync(this.onBeginFinishExportFromServerDelegate, new object[] {
                        ExchangeID,
                        State}, this.onEndFinishExportFromServerDelegate, this.onFinishExportFromServerCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the user id, password and nest id as given and returns the service's
        /// RequestResult, which carries the outcome of the login attempt.
        /// </summary>
        public RequestResult SimpleLogin(string UserID, string Password, string NestID) {
            return base.Channel.SimpleLogin(UserID, Password, NestID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSimpleLogin(string UserID, string Password, string NestID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSimpleLogin(UserID, Password, NestID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndSimpleLogin(System.IAsyncResult result) {
            return base.Channel.EndSimpleLogin(result);
        }
    }
}
