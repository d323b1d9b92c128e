/*
 * Client-side types for calling the shop's exchange SOAP service: the RequestResult base that
 * results derive from, the enums carried in replies, the ExchangeLoginSoap contract and
 * ExchangeLoginSoapClient. Each client method passes its arguments straight to base.Channel, which
 * ClientBase builds from the binding and endpoint address given to the constructor, and returns
 * the channel's reply unchanged. The two auto-grouping operations come both as a blocking call and
 * as a Begin/End pair. A Begin call has to be finished by the matching End call with the
 * IAsyncResult it returned. SimpleLogin exists only as a blocking call.
 */
namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange {
    
    
    /// <summary>
    /// XmlInclude lets XmlSerializer read and write each listed type wherever a RequestResult is
    /// declared, so a reply can carry the derived result; the Order values fix the element order
    /// Result, Error, ErrorType, Message.
    /// </summary>
    [System.SerializableAttribute()]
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

        /// <summary>
        /// Each setter stores the value and then raises PropertyChanged with the property's name,
        /// also when the new value equals the old one.
        /// </summary>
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
            // The handler is copied to a local first, so a handler removed on another thread
            // between the null check and the call cannot cause a call on null.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class DictionaryEntry {
        
        /// <summary>
        /// Key and Value are typed as object, so XmlSerializer can only handle values whose types
        /// it knows from the contract.
        /// </summary>
        public object Key;
        
        public object Value;
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum AsyncActionStateEnum {
        Waiting,
        Running,
        Finished,
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum AsyncActionResultStateEnum {
        /// <summary>
        /// The @ prefix allows the keywords true and false as member names, so the serialized
        /// values are the words true and false.
        /// </summary>
        @true,
        @false,
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum MinimizeResultEnum {
        SOURCENOTFOUND,
        SKIPPED,
        FAILED,
        UNCHANGED,
        MINIMIZED,
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum EnumAGServiceStatus {
        NOT_SET,
        ACTIVE,
        INACTIVE,
        MODULE_NOT_REGISTERED,
    }
    
    /// <summary>
    /// Has the same members in the same order as EnumAGServiceStatus, but it is a separate type, so
    /// a value of one becomes the other only by a cast of the underlying number.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum EnumModuleStatus {
        NOT_SET,
        ACTIVE,
        INACTIVE,
        MODULE_NOT_REGISTERED,
    }
    
    /// <summary>
    /// The operations of the shop's exchange.asmx this module calls.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Exchange.ExchangeLoginSoap")]
    public interface ExchangeLoginSoap {
        
        /// <summary>
        /// ReplyAction "*" accepts a reply with any action; SupportFaults makes SOAP faults be read
        /// with XmlSerializer as well.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SimpleLogin", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RequestResult SimpleLogin(string UserID, string Password, string NestID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAutoGroupingStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AutoGroupingStatus GetAutoGroupingStatus();
        
        /// <summary>
        /// Shares its Action with the blocking GetAutoGroupingStatus, so WCF treats this Begin/End
        /// pair as the same operation on the wire.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetAutoGroupingStatus", ReplyAction="*")]
        System.IAsyncResult BeginGetAutoGroupingStatus(System.AsyncCallback callback, object asyncState);
        
        AutoGroupingStatus EndGetAutoGroupingStatus(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DoAutoGrouping", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AutoGroupingResult DoAutoGrouping();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/DoAutoGrouping", ReplyAction="*")]
        System.IAsyncResult BeginDoAutoGrouping(System.AsyncCallback callback, object asyncState);
        
        AutoGroupingResult EndDoAutoGrouping(System.IAsyncResult result);
    }
    
    public partial class ExchangeLoginSoapClient : System.ServiceModel.ClientBase<ExchangeLoginSoap>, ExchangeLoginSoap {
        
        /// <summary>
        /// Only this constructor is defined, so the caller must always supply both the binding and
        /// the endpoint address.
        /// </summary>
        public ExchangeLoginSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public RequestResult SimpleLogin(string UserID, string Password, string NestID) {
            return base.Channel.SimpleLogin(UserID, Password, NestID);
        }
        
        public AutoGroupingStatus GetAutoGroupingStatus() {
            return base.Channel.GetAutoGroupingStatus();
        }
        
        /// <summary>
        /// Returns without waiting; the callback receives the IAsyncResult, which must be passed to
        /// EndGetAutoGroupingStatus to get the status or the failure of the call.
        /// </summary>
        public System.IAsyncResult BeginGetAutoGroupingStatus(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAutoGroupingStatus(callback, asyncState);
        }
        
        public AutoGroupingStatus EndGetAutoGroupingStatus(System.IAsyncResult result) {
            return base.Channel.EndGetAutoGroupingStatus(result);
        }
        
        public AutoGroupingResult DoAutoGrouping() {
            return base.Channel.DoAutoGrouping();
        }
        
        /// <summary>
        /// Pairs with EndDoAutoGrouping in the same way; calling End before the call is complete
        /// blocks until the reply arrives.
        /// </summary>
        public System.IAsyncResult BeginDoAutoGrouping(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDoAutoGrouping(callback, asyncState);
        }
        
        public AutoGroupingResult EndDoAutoGrouping(System.IAsyncResult result) {
            return base.Channel.EndDoAutoGrouping(result);
        }
    }
}
