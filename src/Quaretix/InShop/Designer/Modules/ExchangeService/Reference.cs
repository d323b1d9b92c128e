namespace Quaretix.InShop.Designer.Modules.ExchangeService {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AutoGroupingResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AppVersion))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ModuleStatus))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ImportStateResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MinimizeRequestResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LastDownloadRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CheckProductGroupingResult))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RequestResult : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool resultField;
        
        private string errorField;
        
        private string errorTypeField;
        
        private string messageField;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
                this.RaisePropertyChanged("Result");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
                this.RaisePropertyChanged("Error");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ErrorType {
            get {
                return this.errorTypeField;
            }
            set {
                this.errorTypeField = value;
                this.RaisePropertyChanged("ErrorType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
                this.RaisePropertyChanged("Message");
            }
        }

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ExchangeStatus : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string exchangerIDField;
        
        private bool isRunningField;
        
        private System.DateTime lastClientActivityField;
        
        private bool asyncActionIsRunningField;
        
        private string asyncActionIDField;
        
        private string asyncActionNameField;
        
        private System.DateTime asyncActionStartTimeField;
        
        private AsyncActionStateEnum asyncActionStateField;
        
        private System.Nullable<AsyncActionResultStateEnum> asyncActionResultStateField;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string ExchangerID {
            get {
                return this.exchangerIDField;
            }
            set {
                this.exchangerIDField = value;
                this.RaisePropertyChanged("ExchangerID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool IsRunning {
            get {
                return this.isRunningField;
            }
            set {
                this.isRunningField = value;
                this.RaisePropertyChanged("IsRunning");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public System.DateTime LastClientActivity {
            get {
                return this.lastClientActivityField;
            }
            set {
                this.lastClientActivityField = value;
                this.RaisePropertyChanged("LastClientActivity");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool AsyncActionIsRunning {
            get {
                return this.asyncActionIsRunningField;
            }
            set {
                this.asyncActionIsRunningField = value;
                this.RaisePropertyChanged("AsyncActionIsRunning");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string AsyncActionID {
            get {
                return this.asyncActionIDField;
            }
            set {
                this.asyncActionIDField = value;
                this.RaisePropertyChanged("AsyncActionID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string AsyncActionName {
            get {
                return this.asyncActionNameField;
            }
            set {
                this.asyncActionNameField = value;
                this.RaisePropertyChanged("AsyncActionName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public System.DateTime AsyncActionStartTime {
            get {
                return this.asyncActionStartTimeField;
            }
            set {
                this.asyncActionStartTimeField = value;
                this.RaisePropertyChanged("AsyncActionStartTime");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public AsyncActionStateEnum AsyncActionState {
            get {
                return this.asyncActionStateField;
            }
            set {
                this.asyncActionStateField = value;
                this.RaisePropertyChanged("AsyncActionState");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=8)]
        public System.Nullable<AsyncActionResultStateEnum> AsyncActionResultState {
            get {
                return this.asyncActionResultStateField;
            }
            set {
                this.asyncActionResultStateField = value;
                this.RaisePropertyChanged("AsyncActionResultState");
            }
        }

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
