/*
 * A SOAP client for the shop's auction web service, built on SoapHttpClientProtocol. Each public
 * method sends its arguments, in order, through Invoke under the operation name and unpacks the
 * returned object array. In every method the first element is the RequestResult; for
 * verifikujAukci the second element is the price. The constructor takes the address from the
 * application settings, and a caller can replace it by setting Url before a call.
 */
#pragma warning disable 1591

namespace Quaretix.InShop.Modules.Aukro {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP client of the shop's aukroservice3.asmx (the shop server's side of the Aukro exchange);
    /// its nested RequestResult is the answer of every operation; the address is the setting Aukro_AukroService3_AukroService3 unless the caller sets Url.
    /// </summary>
    [System.Web.Services.WebServiceBindingAttribute(Name="AukroService3Soap", Namespace="http://tempuri.org/")]
    public partial class AukroService3 : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public AukroService3() {
            // Default endpoint from the settings. Url can still be changed afterwards on the
            // instance.
            this.Url = global::Quaretix.InShop.Modules.Aukro.Properties.Settings.Default.Aukro_AukroService3_AukroService3;
        }

        /// <summary>
        /// Document/literal wrapped style: the SOAP action, the wrapper namespaces and the method
        /// and parameter names make up the message, so they must match the service definition.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/verifikujAukci", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RequestResult verifikujAukci(string userName, string auctionUID, out float price) {
            object[] results = this.Invoke("verifikujAukci", new object[] {
                        userName,
                        auctionUID});
            // The out value comes back as the second array element, and the direct cast requires
            // it to be a boxed float.
            price = ((float)(results[1]));
            return ((RequestResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/vystavAukci", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RequestResult vystavAukci(string userName, string auctionUID) {
            object[] results = this.Invoke("vystavAukci", new object[] {
                        userName,
                        auctionUID});
            // Takes only the RequestResult; this operation returns no out values.
            return ((RequestResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/generateOrders", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RequestResult generateOrders(string userName) {
            object[] results = this.Invoke("generateOrders", new object[] {
                        userName});
            return ((RequestResult)(results[0]));
        }

        /// <summary>Result of a request of the service; Error holds the message when Result is false.</summary>
        [System.SerializableAttribute()]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
        public partial class RequestResult {
            /// <summary>
            /// XmlSerializer maps both properties from elements of the response, and Error is read
            /// when Result is false.
            /// </summary>
            public bool Result { get; set; }
            public string Error { get; set; }
        }
    }
}
