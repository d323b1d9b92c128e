/*
 * A SOAP client for a conversion web service, offering synchronous Login, GetServerMoneySvrGarbage
 * and LogOut calls plus the classes their results travel in. Each method passes its arguments to
 * SoapHttpClientProtocol.Invoke using the document/literal wrapped binding declared in its
 * attribute, then casts the first element of the returned array to the declared type. The
 * constructor takes the service address from application settings. The completed-event argument
 * classes hold a result array from an asynchronous call and rethrow any stored error when Result
 * is read. Warning 1591, for missing XML doc comments, is disabled here and restored at the end.
 */
#pragma warning disable 1591

namespace Quaretix.InShop.DataExchange.WebServices {
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP client of the shop's MoneyConnectorConvertor.asmx (server side of the Money connector's
    /// conversion); the address is the setting DataExchanger_WebServices_MoneyConnectorConvertor
    /// unless the caller sets Url.
    /// </summary>
    [System.Web.Services.WebServiceBindingAttribute(Name="MoneyConnectorConvertorSoap", Namespace="http://tempuri.org/")]
    public partial class MoneyConnectorConvertor : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public MoneyConnectorConvertor() {
            // The address is read once, at construction. A later change to the setting does not
            // affect this instance, while assigning Url after construction overrides it.
            this.Url = global::Quaretix.InShop.DataExchange.Properties.Settings.Default.DataExchanger_WebServices_MoneyConnectorConvertor;
        }

        /// <summary>
        /// With the wrapped style, the parameter names user and password become element names
        /// inside the Login request, so renaming a parameter changes the message the service
        /// receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Login", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RequestResult Login(string user, string password) {
            // Invoke serializes the array in order against the method's parameters. A SOAP fault
            // returned by the service is thrown from here as a SoapException.
            object[] results = this.Invoke("Login", new object[] {
                        user,
                        password});
            // The deserialized return element is always at index 0 of the results array.
            return ((RequestResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetServerMoneySvrGarbage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetServerMoneySvrGarbage() {
            // An empty argument array sends a Login-style wrapper element with no children.
            object[] results = this.Invoke("GetServerMoneySvrGarbage", new object[0]);
            return ((string[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/LogOut", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RequestResult LogOut() {
            // LogOut takes no arguments and returns the same result type as Login.
            object[] results = this.Invoke("LogOut", new object[0]);
            return ((RequestResult)(results[0]));
        }
    }

    /// <summary>Result of a request of the service; Error is empty when it succeeded.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class RequestResult {
        /// <summary>
        /// XmlSerializer maps this public read/write property to an Error element in the service
        /// namespace.
        /// </summary>
        public string Error { get; set; }
    }

    public partial class ServerConvertCompletedEventArgs : AsyncCompletedEventArgs {
        /// <summary>
        /// Holds the deserialized return values, with the result at index 0.
        /// </summary>
        private object[] results;

        internal ServerConvertCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                // RaiseExceptionIfNecessary throws InvalidOperationException when the call was
                // cancelled, or a TargetInvocationException that wraps the stored error. Result
                // can therefore only be read after a successful call.
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class LoginCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal LoginCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }

    public partial class IsServerConvertRequireCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal IsServerConvertRequireCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// The stored object is unboxed directly to bool, so it must be a boolean.
        /// </summary>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    public partial class GetServerMoneySvrGarbageCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetServerMoneySvrGarbageCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Returns the array as it was deserialized, with no copy made.
        /// </summary>
        public string[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public partial class LogOutCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal LogOutCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public RequestResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RequestResult)(this.results[0]));
            }
        }
    }
}

#pragma warning restore 1591
