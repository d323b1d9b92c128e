/*
 * A SOAP client for an external protocol service, with one synchronous operation. That operation
 * sends two protocol texts, a reply address, a subject, a note, a snapshot of the exchange
 * connection settings and a sender login, and returns a ProtocolSendingError. DataExchnageSettings
 * is serialized into the request as XML in the service namespace. The completed-event argument
 * classes carry results of asynchronous calls and rethrow a stored error when Result is read.
 * Warning 1591 is suppressed for these undocumented public members.
 */
#pragma warning disable 1591

namespace Quaretix.InShop.DataExchange.cz.inshop.www {
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP client of the hotline's protocol service (an outside server); its address is the
    /// setting DataExchange_cz_inshop_www_SendProtocolService.
    /// </summary>
    [System.Web.Services.WebServiceBindingAttribute(Name="SendProtocolServiceSoap", Namespace="http://shop-service.example/")]
    public partial class SendProtocolService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public SendProtocolService() {
            // The address comes from application settings at construction. Setting Url afterwards
            // overrides it for this instance.
            this.Url = global::Quaretix.InShop.DataExchange.Properties.Settings.Default.DataExchange_cz_inshop_www_SendProtocolService;
        }

        /// <summary>
        /// Under the wrapped literal style, each of the eight parameter names becomes a child
        /// element of the request, so renaming or reordering parameters changes the wire message.
        /// The action and namespaces must match those the service declares.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://shop-service.example/SendProtocolToHotline", RequestNamespace="http://shop-service.example/", ResponseNamespace="http://shop-service.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProtocolSendingError SendProtocolToHotline(string protocol, string secondProtocol, string email, string subject, string note, DataExchnageSettings settings, string sender, string password) {
            // The array order must match the parameter order, because Invoke maps values to
            // parameters by position.
            object[] results = this.Invoke("SendProtocolToHotline", new object[] {
                        protocol,
                        secondProtocol,
                        email,
                        subject,
                        note,
                        settings,
                        sender,
                        password});
            // The service's reply object is taken from index 0 and cast. A SOAP fault surfaces as
            // a SoapException from Invoke instead.
            return ((ProtocolSendingError)(results[0]));
        }
    }

    /// <summary>Connection settings of the warehouse sent with a protocol (no passwords).</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://shop-service.example/")]
    public partial class DataExchnageSettings {
        /// <summary>
        /// XmlSerializer writes each public get/set property as an element with the same name, and
        /// the type keeps its class name in the service namespace, so renaming any of them changes
        /// the message.
        /// </summary>
        public string FTPServer { get; set; }
        public string LoginName { get; set; }
        public string WWWAddress { get; set; }
        public string ExchangeLoginName { get; set; }
    }

    public partial class SendProtocolToHotlineCompletedEventArgs : AsyncCompletedEventArgs {
        /// <summary>
        /// Holds the deserialized return values of the completed call, with the result at index 0.
        /// </summary>
        private object[] results;

        internal SendProtocolToHotlineCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ProtocolSendingError Result {
            get {
                // Throws InvalidOperationException if the call was cancelled, or a
                // TargetInvocationException wrapping the call's error, before any result is
                // returned.
                this.RaiseExceptionIfNecessary();
                return ((ProtocolSendingError)(this.results[0]));
            }
        }
    }

    public partial class GetSMTPCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetSMTPCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// The result is cast to string, so a missing value comes back as null.
        /// </summary>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class GetHotlineEmailCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetHotlineEmailCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class SendProtocolCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal SendProtocolCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ProtocolSendingError Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ProtocolSendingError)(this.results[0]));
            }
        }
    }

    public partial class SendProtocolToHotlineTestCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal SendProtocolToHotlineTestCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ProtocolSendingError Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ProtocolSendingError)(this.results[0]));
            }
        }
    }
}

#pragma warning restore 1591
