/*
 * Tests whether a web address answers HTTP, either by blocking on a request to a full URL or
 * asynchronously from a bare host name. The asynchronous path runs isDomainOKAsync, then
 * dnsLookupCompleeted, then startHttpRequest, then getResponseFinished. A private context object
 * carries the name, the caller's state and the request between these callbacks. Results reach
 * subscribers through DomainCheckFinished on a callback thread. Each request has a 2000 ms limit,
 * which a thread-pool wait enforces for the asynchronous call.
 */
using System;
using System.Net;
using System.Threading;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile.Aliases
{
    #region Třída pro zjištění přístupnosti domény

    /// <summary>
    /// Carries one finished asynchronous check: the name tested, its outcome, and the caller's
    /// userState returned unchanged so results can be matched to requests.
    /// </summary>
    public class DomainCheckEventArgs : EventArgs
    {
        public String Domain;
        public ResultDomainFunctionality CheckResult;
        public object userState;
    }

    /// <summary>
    /// Zajistuje asynchronní test HTTP stránek domén
    /// </summary>
    public class DomainFunctionality
    {
        /// <summary>
        /// Raised by getResponseFinished or DnsLookupFailed; isDomainOK never raises it.
        /// </summary>
        public event EventHandler<DomainCheckEventArgs> DomainCheckFinished;

        /// <summary>
        /// Metoda synchronně otestuje dostupnost webové stránky na zadané adrese.
        /// </summary>
        /// <param name="domain">adresa stránky</param>
        public ResultDomainFunctionality isDomainOK(string domain)
        {
            ResultDomainFunctionality result = new ResultDomainFunctionality();
            // Stays false unless GetResponse returns.
            result.Result = false;

            try
            {
                WebRequest req = WebRequest.Create(domain);
                req.Timeout = 2000;
                // GetResponse throws for error status codes, so reaching the block means success;
                // redirects are followed because AllowAutoRedirect keeps its default here.
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    result.Result = true;
                }
            }
            catch (Exception exc)
            {
                result.Result = false;
                // Kept so the caller can see why the check failed.
                result.ex = exc;
            }

            return result;
        }

        /// <summary>
        /// Metoda otestuje globální dostupnost webové stránky z http://domain
        /// Test je asynchronní a v případě, že DomainCheckFinished!=null bude po skončení testu vyvolaná událost.
        /// </summary>
        /// <param name="domain">http://domain</param>        
        /// <param name="userState">tento objekt je zpět vrácen v parametru události DomainCheckFinished</param>
        public void isDomainOKAsync(string domain, object userState)
        {
            // The request slot stays null until startHttpRequest fills it.
            RequestContext ret = new RequestContext(domain, null, userState);
            try
            {
                // Only checks that the name resolves before the HTTP step. An exception thrown
                // while starting the lookup is caught here, so no event follows for that call.
                Dns.BeginGetHostAddresses(domain, new AsyncCallback(dnsLookupCompleeted), ret);
            }
            catch (Exception)
            {
            }
        }

        private void startHttpRequest(string domain, RequestContext ctx)
        {
            try
            {
                // With AllowAutoRedirect off, a redirect answer is taken as the response itself
                // rather than followed.
                WebRequest webReq = WebRequest.Create("http://" + domain);
                (webReq as HttpWebRequest).AllowAutoRedirect = false;

                // Stored so getResponseFinished can call EndGetResponse on this same request.
                ctx.request = webReq;
                webReq.Timeout = 2000;
                IAsyncResult ar = webReq.BeginGetResponse(new AsyncCallback(getResponseFinished), ctx);
                // Timeout does not limit BeginGetResponse, so this wait aborts the request if the
                // handle is not signalled within 2000 ms; the final true makes it fire at most
                // once.
                ThreadPool.RegisterWaitForSingleObject(ar.AsyncWaitHandle, new WaitOrTimerCallback(requestTimedOut), webReq, webReq.Timeout, true);
            }
            catch (Exception)
            {
                // Rethrown so dnsLookupCompleeted's catch reports it through DnsLookupFailed.
                throw;
            }
        }

        private static void requestTimedOut(object state, bool timedOut)
        {
            // False means the response arrived in time and nothing is needed.
            if (timedOut)
            {
                WebRequest req = state as WebRequest;
                if (req != null)
                {
                    // Aborting completes the pending call, so getResponseFinished runs,
                    // EndGetResponse throws a WebException, and the check is reported as failed.
                    req.Abort();
                }
            }
        }

        private void dnsLookupCompleeted(IAsyncResult asyncResult)
        {
            bool failed = false;
            object userState = null;
            string domain = String.Empty;

            try
            {
                // Name and state are copied before the lookup result is read, so the catch can
                // still report them.
                RequestContext ctx = asyncResult.AsyncState as RequestContext;
                if (ctx != null)
                {
                    domain = ctx.domain;
                    userState = ctx.userState;
                }

                // Throws if the name did not resolve, sending control to the catch.
                IPAddress[] ip = Dns.EndGetHostAddresses(asyncResult);

                // An exception from starting the request also lands in the catch below and gets
                // the DNS-failure message.
                startHttpRequest(domain, ctx);
            }
            catch (Exception exc)
            {
                DnsLookupFailed(domain, exc, userState);
            }
        }

        private void DnsLookupFailed(string domain, Exception ex, object userState)
        {
            // With no subscriber the failure is dropped.
            if (DomainCheckFinished != null)
            {
                ResultDomainFunctionality err = new ResultDomainFunctionality();
                err.Result = false;
                // The original exception becomes the inner one; the message names the domain in
                // quotes, then appends the original message.
                err.ex = new Exception(String.Format("Chyba při překladu doménového jména '{0}': " + ex.Message, domain), ex);

                DomainCheckEventArgs checkArgs = new DomainCheckEventArgs();
                checkArgs.CheckResult = err;
                checkArgs.userState = userState;
                checkArgs.Domain = domain;

                DomainCheckFinished(this, checkArgs);
            }
        }

        private void getResponseFinished(IAsyncResult asyncResult)
        {
            object userState = null;
            String domain = string.Empty;

            ResultDomainFunctionality result = new ResultDomainFunctionality();

            try
            {
                RequestContext ctx = (RequestContext)asyncResult.AsyncState;
                domain = ctx.domain;
                userState = ctx.userState;
                WebRequest req = ctx.request;
                // Throws for an error status, a failed connection, or an abort by requestTimedOut;
                // Close releases the connection.
                WebResponse resp = req.EndGetResponse(asyncResult);
                resp.Close();

                result.Result = true;
            }
            catch (WebException ex)
            {
                result.Result = false;
                result.ex = ex;
            }
            catch (Exception ex)
            {
                result.Result = false;
                result.ex = ex;
            }

            // Runs on the callback thread, so handlers that touch UI controls must marshal to the
            // UI thread.
            if (DomainCheckFinished != null)
            {
                DomainCheckEventArgs checkArgs = new DomainCheckEventArgs();
                checkArgs.CheckResult = result;
                checkArgs.userState = userState;
                checkArgs.Domain = domain;
                DomainCheckFinished(this, checkArgs);
            }
        }


        /// <summary>
        /// Per-call state passed as AsyncState through the DNS and HTTP callbacks.
        /// </summary>
        private class RequestContext
        {
            public WebRequest request;
            public string domain;
            public object userState;

            public RequestContext(string domain, WebRequest request, object userState)
            {
                this.request = request;
                this.domain = domain;
                this.userState = userState;
            }
        }
    }

    #endregion

    #region Třída pro zobrazení zjištění přístupnosti domény

    /// <summary>
    /// Result is false until set; ex is filled only on failure and stays null after success.
    /// </summary>
    public class ResultDomainFunctionality
    {
        private bool result;
        /// <summary>
        /// Výsledek je true, pokud byla doména togolabně přístupná z pohledu http
        /// Výsledek je false, pokud doména nebyla globálně přístupná a nebo došlo k DNS chybě
        /// </summary>
        public bool Result
        {
            get { return result; }
            set { result = value; }
        }

        Exception _ex;
        /// <summary>
        /// Obsahuje důvod, proč test doménu proč test domény skončil nezdarem.
        /// </summary>
        public Exception ex
        {
            get { return _ex; }
            set { _ex = value; }
        }
    }

    #endregion
}
