/*
 * Marks an alias domain as deleted on the shop's own web service with a form-encoded POST and
 * signals completion through RemoveDomainComplete. AsyncDeleteDomain stores the domain in a field
 * and starts the request. GetRequestStreamCallback writes a body built from that field and from
 * the credentials read when the object was created, then starts reading the response.
 * GetResponseCallback checks the reply text and raises the event. A failure at any step is shown
 * in a message box and ends the chain without raising the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Threading;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    class RemoveDomain
    {
        //Event on complete remove domain 
        private EventHandler<EventArgs> removeDomainComplete;
        /// <summary>
        /// Subscribe and unsubscribe use compare-and-swap retry loops, so concurrent changes to the
        /// handler list are not lost.
        /// </summary>
        public event EventHandler<EventArgs> RemoveDomainComplete {
            add { 
                EventHandler<EventArgs> expected;
                EventHandler<EventArgs> removeDomainComplete = this.removeDomainComplete; 
                do {
                    expected = removeDomainComplete;
                    EventHandler<EventArgs> updated = (EventHandler<EventArgs>)Delegate.Combine(expected, value);
                    removeDomainComplete = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.removeDomainComplete, updated, expected);
                }
                while (removeDomainComplete != expected);
            }
            remove {
                EventHandler<EventArgs> expected;
                EventHandler<EventArgs> removeDomainComplete = this.removeDomainComplete; 
                do {
                    expected = removeDomainComplete;
                    EventHandler<EventArgs> updated = (EventHandler<EventArgs>)Delegate.Remove(expected, value);
                    removeDomainComplete = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.removeDomainComplete, updated, expected);
                }
                while (removeDomainComplete != expected);
            }
        }

        //domain to remove
        private string deleteDomain = "";
       
        //web service information
        private string ExchangeUser = InstanceInfo.Infrastructure.ShopInfo.ExchangeUser;
        /// <summary>
        /// Both credentials are read from ShopInfo once, when the instance is created; later
        /// changes in ShopInfo are not seen by this instance.
        /// </summary>
        private string ExchangePassword = InstanceInfo.Infrastructure.ShopInfo.ExchangePassword;
     
        /// <summary>
        /// Remove domain from setting and delete all overridden domain templates
        /// </summary>
        /// <param name="deleteDomain">domain to remove</param>
        public void AsyncDeleteDomain(string deleteDomain)
        {
            // The service base address is the shop's own domain, with the scheme chosen by its
            // HTTPS setting.
            string setDomain = getSetDomain();
            // Stored in a field because GetRequestStreamCallback builds the body later, from the
            // value held at that moment.
            this.deleteDomain = deleteDomain;
            try
            {
                System.Net.HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(setDomain + "/inshop/caconnect/service.asmx/SetIsDeletedAliasDomain");
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                httpWebRequest.Method = "POST";
                // Returns immediately; the request object travels as the async state into
                // GetRequestStreamCallback.
                httpWebRequest.BeginGetRequestStream(new System.AsyncCallback(GetRequestStreamCallback), httpWebRequest);
            }
            catch (Exception ex) { System.Windows.Forms.MessageBox.Show(ex.ToString(), "ConnectHttpWebRequest"); }
        }

        //callback function por GetRequestStream in Async mode
        private void GetRequestStreamCallback(IAsyncResult asynchronousResult)
        {
            HttpWebRequest httpWebRequest = null;
            try
            {
                httpWebRequest = (System.Net.HttpWebRequest)asynchronousResult.AsyncState;
                System.IO.Stream postData = httpWebRequest.EndGetRequestStream(asynchronousResult);
                // Each value is percent-escaped, so an & or = inside a value stays part of that
                // value; e.g. a domain "a b" is sent as bareDomain=a%20b. A null value is sent as
                // empty.
                string xml = "userName=" + Uri.EscapeDataString(ExchangeUser ?? string.Empty) + "&password=" + Uri.EscapeDataString(ExchangePassword ?? string.Empty) + "&bareDomain=" + Uri.EscapeDataString(deleteDomain ?? string.Empty) + "&isDeleted=True";
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(xml);
                postData.Write(bytes, 0, bytes.Length);
                // Closing the stream completes the body before the response is requested.
                postData.Close();
                httpWebRequest.BeginGetResponse(new System.AsyncCallback(GetResponseCallback), httpWebRequest);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        //callback function por GetResponse in Async mode
        private void GetResponseCallback(IAsyncResult asynchronousResult)
        {
            HttpWebRequest httpWebRequest = null;
            try
            {
                httpWebRequest = (HttpWebRequest)asynchronousResult.AsyncState;
                using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.EndGetResponse(asynchronousResult))
                {
                    using (System.IO.Stream responseStream = httpResponse.GetResponseStream())
                    {
                        using (System.IO.StreamReader readStream = new System.IO.StreamReader(responseStream))
                        {
                            string ret = readStream.ReadToEnd();
                            // Success is judged by a plain substring search in the reply, so any
                            // other reply text, including a differently formatted true, shows the
                            // error box.
                            if (ret.IndexOf("<Result>true</Result>") == -1)
                            {
                                System.Windows.Forms.MessageBox.Show("Chyba při mazaní domény", "Chyba");
                            }

                            // Raised after both success and a false reply, with null event data;
                            // subscribers run on the thread that completed the response, not
                            // necessarily the UI thread.
                            if (removeDomainComplete != null) {
                                removeDomainComplete(this, null);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Return set domain web service name
        /// </summary>
        private string getSetDomain()
        {
            string setDomain = ""; 
            string currDomain = InstanceInfo.Infrastructure.ShopInfo.Domain;
            bool isHTTPS = InstanceInfo.Infrastructure.ShopInfo.HTTPSIsEnabled;
            
            if (isHTTPS)
            {
                setDomain = "https://" + currDomain;
            }
            else
            {
                setDomain = "http://" + currDomain;
            }
            return setDomain;
        }
    }
}
