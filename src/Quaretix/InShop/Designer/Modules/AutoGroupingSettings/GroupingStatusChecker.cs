/*
 * Logs in to the shop's exchange web service and then asks it, asynchronously, for the
 * auto-grouping status. StartCheck builds the binding and client, performs a blocking login,
 * copies the session cookie from the login response onto the next request, and starts the status
 * call. client_finished completes that call and reports the status or an error through
 * OnStatusFinished. The client field is shared by both methods, so StartCheck must run before any
 * callback.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings
{
    /// <summary>
    /// Service class for controlling the state of status generation
    /// </summary>
    class GroupingStatusChecker
    {
        /// <summary>
        /// Created on the first StartCheck and reused afterwards, so later calls keep the first
        /// binding and address.
        /// </summary>
        ExchangeLoginSoapClient client;

        /// <summary>
        /// Raised from the asynchronous callback, so handlers may run on a thread other than the
        /// one that called StartCheck.
        /// </summary>
        public event EventHandler<GroupingStatusEventArgs> OnStatusFinished;

        /// <summary>
        /// Starts checking of generating statuses
        /// </summary>
        /// <returns></returns>
        internal bool StartCheck()
        {
            //web service
            string user = InstanceInfo.Infrastructure.ShopInfo.ExchangeUser;
            string pass = InstanceInfo.Infrastructure.ShopInfo.ExchangePassword;

            string url2 = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("exchange.asmx");
            if (url2.StartsWith("http://http"))
                url2 = url2.Substring(7);

            EndpointAddress serviceAddress = new EndpointAddress(url2);
            BasicHttpBinding binding = new BasicHttpBinding();

            binding.AllowCookies = true;
            if (InstanceInfo.Infrastructure.ShopInfo.HTTPSIsEnabled)
                binding.Security.Mode = BasicHttpSecurityMode.Transport;

            if (client == null)
            {
                client = new ExchangeLoginSoapClient(binding, serviceAddress);
            }
            
            using (OperationContextScope scope = new OperationContextScope(client.InnerChannel))
            {
                // Blocks until the login completes; on false nothing further is sent and the
                // method returns false.
                bool result = client.SimpleLogin(user, pass, "0").Result;

                if (result)
                {
                    // Pull the HTTP response headers and save the cookie. The IncomingMessageProperties 
                    // holds the object instantiated when binding.AllowCookies == true.  
                    HttpResponseMessageProperty response = (HttpResponseMessageProperty)OperationContext.Current.IncomingMessageProperties[HttpResponseMessageProperty.Name];
                    string cookie = response.Headers["Set-Cookie"];

                    // Add a HTTP header with the cookie.
                    HttpRequestMessageProperty request = new HttpRequestMessageProperty();
                    request.Headers.Add(HttpRequestHeader.Cookie, cookie);
                    // Added within this scope, so the status request issued next carries the login
                    // cookie.
                    OperationContext.Current.OutgoingMessageProperties.Add(HttpRequestMessageProperty.Name, request);

                    client.BeginGetAutoGroupingStatus(new AsyncCallback(client_finished), null);

                    // True means the status request was started, not that a status has arrived.
                    return true;
                }
            }
            
            return false;
        }

        private void client_finished(IAsyncResult result)
        {
            if(result.IsCompleted == true)
            {
                object statusres = null;

                string error = string.Empty;
                try
                {
                    statusres = client.EndGetAutoGroupingStatus(result);
                }
                catch (Exception e)
                {
                    // Any failure in ending the call is reported only as its message, with Status
                    // left null.
                    error = e.Message;
                }
                

                if (OnStatusFinished != null)
                {
                    GroupingStatusEventArgs args = new GroupingStatusEventArgs();
                    args.Status = statusres as AutoGroupingStatus;
                    args.Error = error;

                    OnStatusFinished(this, args);
                }
            }
            else
            {
                if (OnStatusFinished != null)
                {
                    // Passes empty arguments, with neither status nor error set.
                    GroupingStatusEventArgs args = new GroupingStatusEventArgs();
                    OnStatusFinished(this, args);
                }
            }
        }
    }
}
