/*
 * Shared state for the external-shop wizard pages. It holds the language manager, the designer
 * infrastructure and the currently chosen shop, which starts as `None`. Texts are looked up in the
 * "ExternalShops" resource under "shop.key", with a fallback value. `CheckFileExists` checks local
 * paths synchronously. For http(s) URLs it sends an asynchronous HEAD request and reports the
 * result through a handler from the response callback.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop;

namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop
{
    public class WizardPageInfrastructure
    {
        private LanguageManager _languageManager;
        private DesignerInfrastructure _designerInfrastructure;

        public WizardPageInfrastructure(LanguageManager LanguageManager, DesignerInfrastructure DesignerInfrastructure)
        {
            _languageManager = LanguageManager;
            _designerInfrastructure = DesignerInfrastructure;

            ActualExternalShop = ExternalShopNames.None;
        }

        public LanguageManager LanguageManager { get { return _languageManager; } }

        public DesignerInfrastructure DesignerInfrastructure { get { return _designerInfrastructure; } }



        public ExternalShopNames ActualExternalShop { get; set; }

        /// <summary>
        /// For example, `getESText("Base", "PageTitle", "x")` asks for "Base.PageTitle" in
        /// "ExternalShops". A null or empty result, or a null language manager, yields "x".
        /// </summary>
        public string getESText(string shop, string key, string def)
        {
            if (_languageManager != null)
            {
                string ret = _languageManager.GetString("ExternalShops", shop + "." + key);
                if (string.IsNullOrEmpty(ret)) return def; else return ret;
            }
            else return def;
        }

        /// <summary>
        /// Returns true or false for local paths. It returns null for an absolute http or https
        /// URL, whose answer arrives later through `handler` on the callback thread, which may not
        /// be the caller's thread. Relative paths and other URI schemes go through `File.Exists`.
        /// </summary>
        public bool? CheckFileExists(string path, EventHandler<FileCheckEventArgs> handler)
        {
            Uri uriResult;
            bool isHttp = Uri.TryCreate(path, UriKind.Absolute, out uriResult)
                && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);

            if (isHttp)
            {
                var request = WebRequest.Create(path) as HttpWebRequest;
                // HEAD asks only for headers, so a large remote file is not downloaded just to
                // test that it exists.
                request.Method = "HEAD";

                // Carries the URL, the request and the handler across the async boundary to
                // `request_getResponse`.
                var state = new RequestState();
                state.Request = request;
                state.Url = path;
                state.Handler = handler;

                request.BeginGetResponse(new AsyncCallback(request_getResponse), state);
                return null;
            }
            else
            {
                try
                {
                    if (File.Exists(path)) return true;
                    else return false;
                }
                catch (IOException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// On success, the handler receives the response as its sender and the response is closed
        /// in `finally`, so the handler must not use it after returning. `HttpWebRequest` throws
        /// `WebException` for error statuses such as 404. That path closes the error response and
        /// calls the handler with the request as sender, `FileExists` false and `Error` set.
        /// </summary>
        private void request_getResponse(IAsyncResult asyncResult)
        {
            if (asyncResult.IsCompleted)
            {
                RequestState state = asyncResult.AsyncState as RequestState;

                try
                {
                    var response = state.Request.EndGetResponse(asyncResult) as HttpWebResponse;
                    var url = state.Url;
                    // Only status OK or Found counts as existing; any other non-error status gives
                    // false.
                    bool exists = (response.StatusCode == HttpStatusCode.Found || response.StatusCode == HttpStatusCode.OK);

                    if (state.Handler != null)
                    {
                        var args = new FileCheckEventArgs();
                        args.FilePath = url;
                        args.FileExists = exists;
                        try
                        {
                            state.Handler(response, args);
                        }
                        finally
                        {
                            response.Close();
                        }
                    }
                    else
                    {
                        response.Close();
                    }
                }
                catch (Exception ex)
                {
                    var url = state.Url;
                    bool exists = false;
                    WebException wex = ex as WebException;
                    if (wex != null && wex.Response != null)
                        wex.Response.Close();

                    if (state.Handler != null)
                    {
                        var args = new FileCheckEventArgs();
                        args.FilePath = url;
                        args.FileExists = exists;
                        args.Error = ex;

                        state.Handler(state.Request, args);
                    }
                }
            }
        }

        private class RequestState
        {
            public string Url;
            public HttpWebRequest Request;
            public EventHandler<FileCheckEventArgs> Handler;
        }

        /// <summary>
        /// `Error` stays null when the request completed; `FileExists` is false whenever `Error` is
        /// set.
        /// </summary>
        public class FileCheckEventArgs : EventArgs
        {
            public string FilePath;
            public bool FileExists;
            public Exception Error;
        }

        public string getESText(string shop, string key)
        {
            return getESText(shop, key, string.Empty);
        }

        public string getBaseText(string key, string def)
        {
            // Base texts are the "Base" prefix of the same resource.
            return getESText("Base", key, def);
        }

        public string getBaseText(string key)
        {
            // A missing base text becomes an empty string.
            return getBaseText(key, string.Empty);
        }
    }
}
