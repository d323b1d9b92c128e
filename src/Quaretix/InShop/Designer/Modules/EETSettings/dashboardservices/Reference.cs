/*
 * Calls a SOAP web service that logs in and lists, sends, cancels and manages transfer records of
 * orders, and defines the types its arguments and replies are serialized as. Each operation packs
 * its arguments into an object array in the service's parameter order, passes it to Invoke and
 * casts element 0 of the results; operations returning nothing ignore the results.
 * EETListOrderRecords alone also has a background form, which routes its completion through one
 * cached callback to the EETListOrderRecordsCompleted event. Replies carry Result, Error and
 * Message texts for the caller to check.
 */
namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices {
    
    
    /// <summary>
    /// Client of the shop's dashboardservices.asmx (EET registration of sales); the caller sets
    /// Url from the shop settings and logs in with SimpleLogin first.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="DashBoardServicesSoap", Namespace="http://tempuri.org/")]
    public partial class DashBoardServices : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Created on the first EETListOrderRecordsAsync call and reused for all later ones on this
        /// instance.
        /// </summary>
        private System.Threading.SendOrPostCallback EETListOrderRecordsOperationCompleted;
        
        public event EETListOrderRecordsCompletedEventHandler EETListOrderRecordsCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SimpleLogin", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultResponse SimpleLogin(string UserID, string Password, string NestID) {
            // The three values go in the order UserID, Password, NestID; Invoke matches them to
            // the operation's parameters by position.
            object[] results = this.Invoke("SimpleLogin", new object[] {
                        UserID,
                        Password,
                        NestID});
            // The reply reports the outcome in Result with Error and Message texts; only a SOAP
            // fault makes Invoke throw instead.
            return ((ResultResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/EETGetLastTestRecord", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EETListRecordsResult EETGetLastTestRecord() {
            // The operation takes no arguments, so an empty array is passed.
            object[] results = this.Invoke("EETGetLastTestRecord", new object[] {});
            return ((EETListRecordsResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/EETSetTempInactiveMode", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void EETSetTempInactiveMode(int minutes, string remark) {
            // Returns nothing, so the only sign of failure is an exception thrown by Invoke on a
            // fault.
            this.Invoke("EETSetTempInactiveMode", new object[] {
                        minutes,
                        remark});
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/EETResetQueueWarnings", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void EETResetQueueWarnings() {
            // Same as above: no arguments, no reply, and failure shows only as an exception.
            this.Invoke("EETResetQueueWarnings", new object[] {});
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/EETManualSendTransferForOrder", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EETResult EETManualSendTransferForOrder(string orderUniqueID, string transferDate, string amount, string amountVAT1, string amountVAT2, string amountVAT3, bool force, EnumEetTransferReason reason, string insertedBy, string terminalID) {
            // The transfer date and the amounts are sent as strings, so the caller's formatting
            // decides the exact text the service receives; force and reason are typed values
            // serialized by the XML serializer.
            object[] results = this.Invoke("EETManualSendTransferForOrder", new object[] {
                        orderUniqueID,
                        transferDate,
                        amount,
                        amountVAT1,
                        amountVAT2,
                        amountVAT3,
                        force,
                        reason,
                        insertedBy,
                        terminalID});
            return ((EETResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/EETSendCancelTransferForOrder", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EETResult EETSendCancelTransferForOrder(string orderUniqueID, bool placeSales, System.DateTime transferDate, EnumEetTransferReason reason, string insertedBy, string remark) {
            // Here transferDate is a DateTime, so the serializer formats it, unlike the string
            // date of the manual send above.
            object[] results = this.Invoke("EETSendCancelTransferForOrder", new object[] {
                        orderUniqueID,
                        placeSales,
                        transferDate,
                        reason,
                        insertedBy,
                        remark});
            return ((EETResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/EETSendForOrder", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EETResult EETSendForOrder(string orderUniqueID, bool force, EnumEetTransferReason reason, string insertedBy, string remark) {
            // Takes no amounts, only the order's ID with force, reason, author and remark.
            object[] results = this.Invoke("EETSendForOrder", new object[] {
                        orderUniqueID,
                        force,
                        reason,
                        insertedBy,
                        remark});
            return ((EETResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/EETListOrderRecords", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EETListRecordsResult EETListOrderRecords(string orderUniqueID) {
            // Returns one EETListRecordsResult whose TransferRecords hold the order's records.
            object[] results = this.Invoke("EETListOrderRecords", new object[] {
                        orderUniqueID});
            return ((EETListRecordsResult)(results[0]));
        }
        
        public void EETListOrderRecordsAsync(string orderUniqueID) {
            this.EETListOrderRecordsAsync(orderUniqueID, null);
        }
        
        public void EETListOrderRecordsAsync(string orderUniqueID, object userState) {
            // Same lazy creation of the shared callback as for the other background calls of this
            // client.
            if ((this.EETListOrderRecordsOperationCompleted == null)) {
                this.EETListOrderRecordsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEETListOrderRecordsOperationCompleted);
            }
            // userState travels with the call and comes back in the completion arguments, where it
            // tells concurrent calls apart.
            this.InvokeAsync("EETListOrderRecords", new object[] {
                        orderUniqueID}, this.EETListOrderRecordsOperationCompleted, userState);
        }
        
        private void OnEETListOrderRecordsOperationCompleted(object arg) {
            // Without a subscriber the result and any error of the background call are dropped.
            if ((this.EETListOrderRecordsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EETListOrderRecordsCompleted(this, new EETListOrderRecordsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ResultResponse {
        
        /// <summary>
        /// Filled from the XML reply; a missing element leaves the field at its default, false or
        /// null.
        /// </summary>
        public bool Result;
        
        public string Error;
        
        public string Message;
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class KeyValue {
        
        public string Key;
        
        public string Value;
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class EETResult {
        
        public bool Result;
        
        public string Error;
        
        public string Message;
        
        /// <summary>
        /// Extra values of the reply as key and value text pairs, or null when the reply has none.
        /// </summary>
        public KeyValue[] Parameters;
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class EETListRecordsResult {
        
        public bool Result;
        
        public string Error;
        
        public string Message;
        
        public KeyValue[] Parameters;
        
        /// <summary>
        /// Null or empty when the reply lists no records; iterate only after checking.
        /// </summary>
        public EETRecordInfo[] TransferRecords;
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class EETRecordInfo {
        
        /// <summary>
        /// Field names are the XML element names the serializer matches, so renaming this lowercase
        /// guid, or any other field, stops it being read.
        /// </summary>
        public System.Guid guid;
        
        public string ProviderCode;
        
        public System.DateTime CreatedOn;
        
        public System.DateTime TransferDate;
        
        public string TransferDocID;
        
        public EetTransferRecordState State;
        
        public double AmountNoVAT;
        
        public double AmountVAT1;
        
        public double AmountVAT2;
        
        public double AmountVAT3;
        
        public double VAT1;
        
        public double VAT2;
        
        public double VAT3;
        
        public double PaidAmount;
        
        public double OriginalAmount;
        
        public string OriginalCurrency;
        
        public double RateToMainCurrency;
        
        public string FIK;
        
        public string BKP;
        
        public string PKP;
        
        public string Errors;
        
        public string Warnings;
        
        public bool IsWarning;
        
        public bool IsPostponed;
        
        /// <summary>
        /// Mode is a plain short whose values are not defined by any enum here.
        /// </summary>
        public short Mode;
        
        public System.DateTime SendOn;
        
        public bool IsTest;
        
        public System.DateTime ServerDate;
        
        public bool ServerAsTest;
        
        public bool InPlaygroundMode;
        
        public string Remark;
        
        /// <summary>
        /// Reason arrives as a short rather than EnumEetTransferReason; casting it maps, for
        /// example, 4 to ORDERCANCELLED and 1000 to OTHER.
        /// </summary>
        public short Reason;
        
        /// <summary>
        /// Tells automatic inserts from manual ones; UNKNOWN is what a new object holds before it
        /// is filled.
        /// </summary>
        public EnumEetInsertMethod InsertMethod;
        
        public string InsertedBy;
        
        public EetTransferType TransferType;
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class EETRecordLogInfo {
        
        /// <summary>
        /// Same shape as EETRecordInfo's status fields, plus the log entry's integer ID, Message
        /// and Response texts.
        /// </summary>
        public int IDTransferRecordLog;
        
        public string TransferDocID;
        
        public bool IsPostponed;
        
        public bool IsTest;
        
        public bool ServerAsTest;
        
        public System.DateTime CreatedOn;
        
        public System.DateTime SendOn;
        
        public double PaidAmount;
        
        public string PKP;
        
        public string BKP;
        
        public System.DateTime TransferDate;
        
        public string FIK;
        
        public EetTransferRecordState State;
        
        public string Errors;
        
        public string Warnings;
        
        public string Message;
        
        public string Response;
    }
    
    /// <summary>
    /// The XML serializer reads and writes these members by name, so renaming one or changing its
    /// case breaks the exchange, while their order only sets the underlying numbers.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum EetTransferRecordState {
        
        /// <summary>
        /// First member, so a new EETRecordInfo's State is UNKNOWN until a reply fills it.
        /// </summary>
        UNKNOWN,
        
        INSERTED,
        
        WAITING,
        
        SUCCESS,
        
        CREATION_FAILED,
        
        CALL_FAILED,
        
        INVALID_RESULT,
        
        RESULT_MISMATCH,
        
        CALL_TIMEOUT,
        
        REQUEST_DENIED,
        
        CANCELLED,
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum EetTransferType {
        
        /// <summary>
        /// TEST is value 0, so an unfilled TransferType reads as TEST rather than UNDEFINED.
        /// </summary>
        TEST,
        
        UNDEFINED,
        
        INCOMEFORORDER,
        
        ORDERCANCEL,
        
        CHANGE,
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum EnumEetInsertMethod {
        
        UNKNOWN,
        
        AUTO,
        
        MANUAL,
    }
    
    /// <summary>
    /// Serialized by name like the other enums, but the explicit numbers also matter where a reason
    /// is carried as a short, as in EETRecordInfo.Reason.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum EnumEetTransferReason {
        /// <summary>
        /// Value 0 and so the default of any field of this type; CustomTransferData sets it
        /// explicitly too.
        /// </summary>
        UNDEFINED = 0,
        ORDERSUBMIT = 1,
        PAYMENTCHANGE = 2,
        ONLINEPAYMENTFAILED = 3,
        ORDERCANCELLED = 4,
        ORDERUNEXECUTABLE = 5,
        DELIVERYCHANGED = 6,
        CONTENTCHANGED = 7,
        ORDERNOTDELIVERED = 8,
        PAYMENTNOTACCEPTED = 9,
        TRANSFERRECORDMISSING = 10,
        /// <summary>
        /// Not contiguous with the others: a reason number between 11 and 999 has no named member.
        /// </summary>
        OTHER = 1000,
    }
    
    /// <summary>
    /// Handlers receive this client as sender and read the reply through e.Result.
    /// </summary>
    public delegate void EETListOrderRecordsCompletedEventHandler(object sender, EETListOrderRecordsCompletedEventArgs e);
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class EETListOrderRecordsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Built only by this client's completion callback, which passes on the results, error,
        /// cancel flag and user state of the call.
        /// </summary>
        internal EETListOrderRecordsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public EETListRecordsResult Result {
            get {
                // Throws if the call failed or was cancelled, before element 0 is cast, so check
                // Error and Cancelled first.
                this.RaiseExceptionIfNecessary();
                return ((EETListRecordsResult)(this.results[0]));
            }
        }
    }
}
