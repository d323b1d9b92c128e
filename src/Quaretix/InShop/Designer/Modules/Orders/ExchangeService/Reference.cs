namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ForceGenerateFriendlyUrl", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class ForceGenerateFriendlyUrlRequest {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ForceGenerateFriendlyUrlResponse", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class ForceGenerateFriendlyUrlResponse {
        private RequestResult forceGenerateFriendlyUrlResultField;
        
        /// <remarks/>
        public RequestResult ForceGenerateFriendlyUrlResult {
            get {
                return this.forceGenerateFriendlyUrlResultField;
            }
            set {
                this.forceGenerateFriendlyUrlResultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SendMailAboutOrderStateChanges", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class SendMailAboutOrderStateChangesRequest {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SendMailAboutOrderStateChangesResponse", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class SendMailAboutOrderStateChangesResponse {
        private RequestResult sendMailAboutOrderStateChangesResultField;
        
        /// <remarks/>
        public RequestResult SendMailAboutOrderStateChangesResult {
            get {
                return this.sendMailAboutOrderStateChangesResultField;
            }
            set {
                this.sendMailAboutOrderStateChangesResultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SendMailAboutOrderStateChangesEx", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class SendMailAboutOrderStateChangesExRequest {
        private DictionaryEntry[] actionParamsField;
        
        /// <remarks/>
        public DictionaryEntry[] ActionParams {
            get {
                return this.actionParamsField;
            }
            set {
                this.actionParamsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SendMailAboutOrderStateChangesExResponse", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class SendMailAboutOrderStateChangesExResponse {
        private RequestResult sendMailAboutOrderStateChangesExResultField;
        
        /// <remarks/>
        public RequestResult SendMailAboutOrderStateChangesExResult {
            get {
                return this.sendMailAboutOrderStateChangesExResultField;
            }
            set {
                this.sendMailAboutOrderStateChangesExResultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ForceGenerateXmlForSearchEngines", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class ForceGenerateXmlForSearchEnginesRequest {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ForceGenerateXmlForSearchEnginesResponse", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class ForceGenerateXmlForSearchEnginesResponse {
        private RequestResult forceGenerateXmlForSearchEnginesResultField;
        
        /// <remarks/>
        public RequestResult ForceGenerateXmlForSearchEnginesResult {
            get {
                return this.forceGenerateXmlForSearchEnginesResultField;
            }
            set {
                this.forceGenerateXmlForSearchEnginesResultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ForceGenerateAvailabilityFeed", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class ForceGenerateAvailabilityFeedRequest {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ForceGenerateAvailabilityFeedResponse", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class ForceGenerateAvailabilityFeedResponse {
        private RequestResult forceGenerateAvailabilityFeedResultField;
        
        /// <remarks/>
        public RequestResult ForceGenerateAvailabilityFeedResult {
            get {
                return this.forceGenerateAvailabilityFeedResultField;
            }
            set {
                this.forceGenerateAvailabilityFeedResultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ForceGenerateSqlViewDataFeed", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class ForceGenerateSqlViewDataFeedRequest {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ForceGenerateSqlViewDataFeedResponse", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class ForceGenerateSqlViewDataFeedResponse {
        private RequestResult forceGenerateSqlViewDataFeedResultField;
        
        /// <remarks/>
        public RequestResult ForceGenerateSqlViewDataFeedResult {
            get {
                return this.forceGenerateSqlViewDataFeedResultField;
            }
            set {
                this.forceGenerateSqlViewDataFeedResultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="GenerateXmlForSearchEngines", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class GenerateXmlForSearchEnginesRequest {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="GenerateXmlForSearchEnginesResponse", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class GenerateXmlForSearchEnginesResponse {
        private RequestResult generateXmlForSearchEnginesResultField;
        
        /// <remarks/>
        public RequestResult GenerateXmlForSearchEnginesResult {
            get {
                return this.generateXmlForSearchEnginesResultField;
            }
            set {
                this.generateXmlForSearchEnginesResultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SendPersonalizeInfoMailTest", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class SendPersonalizeInfoMailTestRequest {
        private string useridField;
        
        private string passwordField;
        
        /// <remarks/>
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        /// <remarks/>
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SendPersonalizeInfoMailTestResponse", Namespace="http://www.vendor.example/WebsiteManagement/Exchange/")]
    public partial class SendPersonalizeInfoMailTestResponse {
        private RequestResult sendPersonalizeInfoMailTestResultField;
        
        /// <remarks/>
        public RequestResult SendPersonalizeInfoMailTestResult {
            get {
                return this.sendPersonalizeInfoMailTestResultField;
            }
            set {
                this.sendPersonalizeInfoMailTestResultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ExchangeLoginSoapChannel : ExchangeLoginSoap, System.ServiceModel.IClientChannel {
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ForceGenerateFriendlyUrlCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ForceGenerateFriendlyUrlCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SendMailAboutOrderStateChangesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SendMailAboutOrderStateChangesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SendMailAboutOrderStateChangesExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SendMailAboutOrderStateChangesExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ForceGenerateXmlForSearchEnginesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ForceGenerateXmlForSearchEnginesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ForceGenerateAvailabilityFeedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ForceGenerateAvailabilityFeedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ForceGenerateSqlViewDataFeedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ForceGenerateSqlViewDataFeedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GenerateXmlForSearchEnginesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GenerateXmlForSearchEnginesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SendPersonalizeInfoMailTestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SendPersonalizeInfoMailTestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public partial class ExchangeLoginSoapClient : System.ServiceModel.ClientBase<ExchangeLoginSoap>, ExchangeLoginSoap {
        
        /// <remarks/>
        public void GenerateFriendlyUrlAsync(object userState) {
            if ((this.onBeginGenerateFriendlyUrlDelegate == null)) {
                this.onBeginGenerateFriendlyUrlDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginGenerateFriendlyUrl);
            }
            if ((this.onEndGenerateFriendlyUrlDelegate == null)) {
                this.onEndGenerateFriendlyUrlDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndGenerateFriendlyUrl);
            }
            if ((this.onGenerateFriendlyUrlCompletedDelegate == null)) {
                this.onGenerateFriendlyUrlCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGenerateFriendlyUrlCompleted);
            }
            base.InvokeAsync(this.onBeginGenerateFriendlyUrlDelegate, null, this.onEndGenerateFriendlyUrlDelegate, this.onGenerateFriendlyUrlCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public RequestResult ForceGenerateFriendlyUrl() {
            return base.Channel.ForceGenerateFriendlyUrl();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginForceGenerateFriendlyUrl(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginForceGenerateFriendlyUrl(callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndForceGenerateFriendlyUrl(System.IAsyncResult result) {
            return base.Channel.EndForceGenerateFriendlyUrl(result);
        }
        
        private System.IAsyncResult OnBeginForceGenerateFriendlyUrl(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginForceGenerateFriendlyUrl(callback, asyncState);
        }
        
        private object[] OnEndForceGenerateFriendlyUrl(System.IAsyncResult result) {
            RequestResult retVal = this.EndForceGenerateFriendlyUrl(result);
            return new object[] {
                    retVal};
        }
        
        private void OnForceGenerateFriendlyUrlCompleted(object state) {
            if ((this.ForceGenerateFriendlyUrlCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.ForceGenerateFriendlyUrlCompleted(this, new ForceGenerateFriendlyUrlCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void ForceGenerateFriendlyUrlAsync() {
            this.ForceGenerateFriendlyUrlAsync(null);
        }
        
        /// <remarks/>
        public void ForceGenerateFriendlyUrlAsync(object userState) {
            if ((this.onBeginForceGenerateFriendlyUrlDelegate == null)) {
                this.onBeginForceGenerateFriendlyUrlDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginForceGenerateFriendlyUrl);
            }
            if ((this.onEndForceGenerateFriendlyUrlDelegate == null)) {
                this.onEndForceGenerateFriendlyUrlDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndForceGenerateFriendlyUrl);
            }
            if ((this.onForceGenerateFriendlyUrlCompletedDelegate == null)) {
                this.onForceGenerateFriendlyUrlCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnForceGenerateFriendlyUrlCompleted);
            }
            base.InvokeAsync(this.onBeginForceGenerateFriendlyUrlDelegate, null, this.onEndForceGenerateFriendlyUrlDelegate, this.onForceGenerateFriendlyUrlCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public RequestResult SendMailAboutOrderStateChanges() {
            return base.Channel.SendMailAboutOrderStateChanges();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSendMailAboutOrderStateChanges(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendMailAboutOrderStateChanges(callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndSendMailAboutOrderStateChanges(System.IAsyncResult result) {
            return base.Channel.EndSendMailAboutOrderStateChanges(result);
        }
        
        private System.IAsyncResult OnBeginSendMailAboutOrderStateChanges(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginSendMailAboutOrderStateChanges(callback, asyncState);
        }
        
        private object[] OnEndSendMailAboutOrderStateChanges(System.IAsyncResult result) {
            RequestResult retVal = this.EndSendMailAboutOrderStateChanges(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSendMailAboutOrderStateChangesCompleted(object state) {
            if ((this.SendMailAboutOrderStateChangesCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.SendMailAboutOrderStateChangesCompleted(this, new SendMailAboutOrderStateChangesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void SendMailAboutOrderStateChangesAsync() {
            this.SendMailAboutOrderStateChangesAsync(null);
        }
        
        /// <remarks/>
        public void SendMailAboutOrderStateChangesAsync(object userState) {
            if ((this.onBeginSendMailAboutOrderStateChangesDelegate == null)) {
                this.onBeginSendMailAboutOrderStateChangesDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginSendMailAboutOrderStateChanges);
            }
            if ((this.onEndSendMailAboutOrderStateChangesDelegate == null)) {
                this.onEndSendMailAboutOrderStateChangesDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndSendMailAboutOrderStateChanges);
            }
            if ((this.onSendMailAboutOrderStateChangesCompletedDelegate == null)) {
                this.onSendMailAboutOrderStateChangesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendMailAboutOrderStateChangesCompleted);
            }
            base.InvokeAsync(this.onBeginSendMailAboutOrderStateChangesDelegate, null, this.onEndSendMailAboutOrderStateChangesDelegate, this.onSendMailAboutOrderStateChangesCompletedDelegate, userState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendMailAboutOrderStateChangesExResponse ExchangeLoginSoap.SendMailAboutOrderStateChangesEx(SendMailAboutOrderStateChangesExRequest request) {
            return base.Channel.SendMailAboutOrderStateChangesEx(request);
        }
        
        /// <remarks/>
        public RequestResult SendMailAboutOrderStateChangesEx(DictionaryEntry[] ActionParams) {
            SendMailAboutOrderStateChangesExRequest inValue = new SendMailAboutOrderStateChangesExRequest();
            inValue.ActionParams = ActionParams;
            SendMailAboutOrderStateChangesExResponse retVal = ((ExchangeLoginSoap)(this)).SendMailAboutOrderStateChangesEx(inValue);
            return retVal.SendMailAboutOrderStateChangesExResult;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ExchangeLoginSoap.BeginSendMailAboutOrderStateChangesEx(SendMailAboutOrderStateChangesExRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendMailAboutOrderStateChangesEx(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSendMailAboutOrderStateChangesEx(DictionaryEntry[] ActionParams, System.AsyncCallback callback, object asyncState) {
            SendMailAboutOrderStateChangesExRequest inValue = new SendMailAboutOrderStateChangesExRequest();
            inValue.ActionParams = ActionParams;
            return ((ExchangeLoginSoap)(this)).BeginSendMailAboutOrderStateChangesEx(inValue, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendMailAboutOrderStateChangesExResponse ExchangeLoginSoap.EndSendMailAboutOrderStateChangesEx(System.IAsyncResult result) {
            return base.Channel.EndSendMailAboutOrderStateChangesEx(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndSendMailAboutOrderStateChangesEx(System.IAsyncResult result) {
            SendMailAboutOrderStateChangesExResponse retVal = ((ExchangeLoginSoap)(this)).EndSendMailAboutOrderStateChangesEx(result);
            return retVal.SendMailAboutOrderStateChangesExResult;
        }
        
        private System.IAsyncResult OnBeginSendMailAboutOrderStateChangesEx(object[] inValues, System.AsyncCallback callback, object asyncState) {
            DictionaryEntry[] ActionParams = ((DictionaryEntry[])(inValues[0]));
            return this.BeginSendMailAboutOrderStateChangesEx(ActionParams, callback, asyncState);
        }
        
        private object[] OnEndSendMailAboutOrderStateChangesEx(System.IAsyncResult result) {
            RequestResult retVal = this.EndSendMailAboutOrderStateChangesEx(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSendMailAboutOrderStateChangesExCompleted(object state) {
            if ((this.SendMailAboutOrderStateChangesExCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.SendMailAboutOrderStateChangesExCompleted(this, new SendMailAboutOrderStateChangesExCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void SendMailAboutOrderStateChangesExAsync(DictionaryEntry[] ActionParams) {
            this.SendMailAboutOrderStateChangesExAsync(ActionParams, null);
        }
        
        /// <remarks/>
        public void SendMailAboutOrderStateChangesExAsync(DictionaryEntry[] ActionParams, object userState) {
            if ((this.onBeginSendMailAboutOrderStateChangesExDelegate == null)) {
                this.onBeginSendMailAboutOrderStateChangesExDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginSendMailAboutOrderStateChangesEx);
            }
            if ((this.onEndSendMailAboutOrderStateChangesExDelegate == null)) {
                this.onEndSendMailAboutOrderStateChangesExDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndSendMailAboutOrderStateChangesEx);
            }
            if ((this.onSendMailAboutOrderStateChangesExCompletedDelegate == null)) {
                this.onSendMailAboutOrderStateChangesExCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendMailAboutOrderStateChangesExCompleted);
            }
            base.InvokeAsync(this.onBeginSendMailAboutOrderStateChangesExDelegate, new object[] {
                        ActionParams}, this.onEndSendMailAboutOrderStateChangesExDelegate, this.onSendMailAboutOrderStateChangesExCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public RequestResult ForceGenerateXmlForSearchEngines() {
            return base.Channel.ForceGenerateXmlForSearchEngines();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginForceGenerateXmlForSearchEngines(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginForceGenerateXmlForSearchEngines(callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndForceGenerateXmlForSearchEngines(System.IAsyncResult result) {
            return base.Channel.EndForceGenerateXmlForSearchEngines(result);
        }
        
        private System.IAsyncResult OnBeginForceGenerateXmlForSearchEngines(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginForceGenerateXmlForSearchEngines(callback, asyncState);
        }
        
        private object[] OnEndForceGenerateXmlForSearchEngines(System.IAsyncResult result) {
            RequestResult retVal = this.EndForceGenerateXmlForSearchEngines(result);
            return new object[] {
                    retVal};
        }
        
        private void OnForceGenerateXmlForSearchEnginesCompleted(object state) {
            if ((this.ForceGenerateXmlForSearchEnginesCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.ForceGenerateXmlForSearchEnginesCompleted(this, new ForceGenerateXmlForSearchEnginesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void ForceGenerateXmlForSearchEnginesAsync() {
            this.ForceGenerateXmlForSearchEnginesAsync(null);
        }
        
        /// <remarks/>
        public void ForceGenerateXmlForSearchEnginesAsync(object userState) {
            if ((this.onBeginForceGenerateXmlForSearchEnginesDelegate == null)) {
                this.onBeginForceGenerateXmlForSearchEnginesDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginForceGenerateXmlForSearchEngines);
            }
            if ((this.onEndForceGenerateXmlForSearchEnginesDelegate == null)) {
                this.onEndForceGenerateXmlForSearchEnginesDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndForceGenerateXmlForSearchEngines);
            }
            if ((this.onForceGenerateXmlForSearchEnginesCompletedDelegate == null)) {
                this.onForceGenerateXmlForSearchEnginesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnForceGenerateXmlForSearchEnginesCompleted);
            }
            base.InvokeAsync(this.onBeginForceGenerateXmlForSearchEnginesDelegate, null, this.onEndForceGenerateXmlForSearchEnginesDelegate, this.onForceGenerateXmlForSearchEnginesCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public RequestResult ForceGenerateAvailabilityFeed() {
            return base.Channel.ForceGenerateAvailabilityFeed();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginForceGenerateAvailabilityFeed(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginForceGenerateAvailabilityFeed(callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndForceGenerateAvailabilityFeed(System.IAsyncResult result) {
            return base.Channel.EndForceGenerateAvailabilityFeed(result);
        }
        
        private System.IAsyncResult OnBeginForceGenerateAvailabilityFeed(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginForceGenerateAvailabilityFeed(callback, asyncState);
        }
        
        private object[] OnEndForceGenerateAvailabilityFeed(System.IAsyncResult result) {
            RequestResult retVal = this.EndForceGenerateAvailabilityFeed(result);
            return new object[] {
                    retVal};
        }
        
        private void OnForceGenerateAvailabilityFeedCompleted(object state) {
            if ((this.ForceGenerateAvailabilityFeedCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.ForceGenerateAvailabilityFeedCompleted(this, new ForceGenerateAvailabilityFeedCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void ForceGenerateAvailabilityFeedAsync() {
            this.ForceGenerateAvailabilityFeedAsync(null);
        }
        
        /// <remarks/>
        public void ForceGenerateAvailabilityFeedAsync(object userState) {
            if ((this.onBeginForceGenerateAvailabilityFeedDelegate == null)) {
                this.onBeginForceGenerateAvailabilityFeedDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginForceGenerateAvailabilityFeed);
            }
            if ((this.onEndForceGenerateAvailabilityFeedDelegate == null)) {
                this.onEndForceGenerateAvailabilityFeedDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndForceGenerateAvailabilityFeed);
            }
            if ((this.onForceGenerateAvailabilityFeedCompletedDelegate == null)) {
                this.onForceGenerateAvailabilityFeedCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnForceGenerateAvailabilityFeedCompleted);
            }
            base.InvokeAsync(this.onBeginForceGenerateAvailabilityFeedDelegate, null, this.onEndForceGenerateAvailabilityFeedDelegate, this.onForceGenerateAvailabilityFeedCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public RequestResult ForceGenerateSqlViewDataFeed() {
            return base.Channel.ForceGenerateSqlViewDataFeed();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginForceGenerateSqlViewDataFeed(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginForceGenerateSqlViewDataFeed(callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndForceGenerateSqlViewDataFeed(System.IAsyncResult result) {
            return base.Channel.EndForceGenerateSqlViewDataFeed(result);
        }
        
        private System.IAsyncResult OnBeginForceGenerateSqlViewDataFeed(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginForceGenerateSqlViewDataFeed(callback, asyncState);
        }
        
        private object[] OnEndForceGenerateSqlViewDataFeed(System.IAsyncResult result) {
            RequestResult retVal = this.EndForceGenerateSqlViewDataFeed(result);
            return new object[] {
                    retVal};
        }
        
        private void OnForceGenerateSqlViewDataFeedCompleted(object state) {
            if ((this.ForceGenerateSqlViewDataFeedCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.ForceGenerateSqlViewDataFeedCompleted(this, new ForceGenerateSqlViewDataFeedCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void ForceGenerateSqlViewDataFeedAsync() {
            this.ForceGenerateSqlViewDataFeedAsync(null);
        }
        
        /// <remarks/>
        public void ForceGenerateSqlViewDataFeedAsync(object userState) {
            if ((this.onBeginForceGenerateSqlViewDataFeedDelegate == null)) {
                this.onBeginForceGenerateSqlViewDataFeedDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginForceGenerateSqlViewDataFeed);
            }
            if ((this.onEndForceGenerateSqlViewDataFeedDelegate == null)) {
                this.onEndForceGenerateSqlViewDataFeedDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndForceGenerateSqlViewDataFeed);
            }
            if ((this.onForceGenerateSqlViewDataFeedCompletedDelegate == null)) {
                this.onForceGenerateSqlViewDataFeedCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnForceGenerateSqlViewDataFeedCompleted);
            }
            base.InvokeAsync(this.onBeginForceGenerateSqlViewDataFeedDelegate, null, this.onEndForceGenerateSqlViewDataFeedDelegate, this.onForceGenerateSqlViewDataFeedCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public RequestResult GenerateXmlForSearchEngines() {
            return base.Channel.GenerateXmlForSearchEngines();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGenerateXmlForSearchEngines(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGenerateXmlForSearchEngines(callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndGenerateXmlForSearchEngines(System.IAsyncResult result) {
            return base.Channel.EndGenerateXmlForSearchEngines(result);
        }
        
        private System.IAsyncResult OnBeginGenerateXmlForSearchEngines(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGenerateXmlForSearchEngines(callback, asyncState);
        }
        
        private object[] OnEndGenerateXmlForSearchEngines(System.IAsyncResult result) {
            RequestResult retVal = this.EndGenerateXmlForSearchEngines(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGenerateXmlForSearchEnginesCompleted(object state) {
            if ((this.GenerateXmlForSearchEnginesCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GenerateXmlForSearchEnginesCompleted(this, new GenerateXmlForSearchEnginesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GenerateXmlForSearchEnginesAsync() {
            this.GenerateXmlForSearchEnginesAsync(null);
        }
        
        /// <remarks/>
        public void GenerateXmlForSearchEnginesAsync(object userState) {
            if ((this.onBeginGenerateXmlForSearchEnginesDelegate == null)) {
                this.onBeginGenerateXmlForSearchEnginesDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginGenerateXmlForSearchEngines);
            }
            if ((this.onEndGenerateXmlForSearchEnginesDelegate == null)) {
                this.onEndGenerateXmlForSearchEnginesDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndGenerateXmlForSearchEngines);
            }
            if ((this.onGenerateXmlForSearchEnginesCompletedDelegate == null)) {
                this.onGenerateXmlForSearchEnginesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGenerateXmlForSearchEnginesCompleted);
            }
            base.InvokeAsync(this.onBeginGenerateXmlForSearchEnginesDelegate, null, this.onEndGenerateXmlForSearchEnginesDelegate, this.onGenerateXmlForSearchEnginesCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public RequestResult SendPersonalizeInfoMailTest(string userid, string password) {
            return base.Channel.SendPersonalizeInfoMailTest(userid, password);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSendPersonalizeInfoMailTest(string userid, string password, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendPersonalizeInfoMailTest(userid, password, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RequestResult EndSendPersonalizeInfoMailTest(System.IAsyncResult result) {
            return base.Channel.EndSendPersonalizeInfoMailTest(result);
        }
        
        private System.IAsyncResult OnBeginSendPersonalizeInfoMailTest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string userid = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            return this.BeginSendPersonalizeInfoMailTest(userid, password, callback, asyncState);
        }
        
        private object[] OnEndSendPersonalizeInfoMailTest(System.IAsyncResult result) {
            RequestResult retVal = this.EndSendPersonalizeInfoMailTest(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSendPersonalizeInfoMailTestCompleted(object state) {
            if ((this.SendPersonalizeInfoMailTestCompleted != null)) {
                System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ExchangeLoginSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.SendPersonalizeInfoMailTestCompleted(this, new SendPersonalizeInfoMailTestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void SendPersonalizeInfoMailTestAsync(string userid, string password) {
            this.SendPersonalizeInfoMailTestAsync(userid, password, null);
        }
        
        /// <remarks/>
        public void SendPersonalizeInfoMailTestAsync(string userid, string password, object userState) {
            if ((this.onBeginSendPersonalizeInfoMailTestDelegate == null)) {
                this.onBeginSendPersonalizeInfoMailTestDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.BeginOperationDelegate(this.OnBeginSendPersonalizeInfoMailTest);
            }
            if ((this.onEndSendPersonalizeInfoMailTestDelegate == null)) {
                this.onEndSendPersonalizeInfoMailTestDelegate = new System.ServiceModel.ClientBase<ExchangeLoginSoap>.EndOperationDelegate(this.OnEndSendPersonalizeInfoMailTest);
            }
            if ((this.onSendPersonalizeInfoMailTestCompletedDelegate == null)) {
                this.onSendPersonalizeInfoMailTestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendPersonalizeInfoMailTestCompleted);
            }
            base.InvokeAsync(this.onBeginSendPersonalizeInfoMailTestDelegate, new object[] {
                        userid,
                        password}, this.onEndSendPersonalizeInfoMailTestDelegate, this.onSendPersonalizeInfoMailTestCompletedDelegate, userState);
        }
    }
}
