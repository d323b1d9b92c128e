/*
 * Wraps a SOAP exchange web service proxy for the shop's data transfer: most methods lazily create
 * one shared proxy through InitSoapObject, forward a single call to it and return the server's
 * answer. The proxy takes its address from the user's config table and its HTTP proxy from
 * ProxySettings. It keeps one cookie container, so cookies set by a login call go along on later
 * calls. Import starts a server-side asynchronous action and polls it until finished. Export
 * starts an event-based async call and spins in a message-pumping loop until ExportDataResult is
 * filled, handing progress XML from both paths to OnRequestProcessing subscribers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.Utils;
using System.Xml;
using System.Net;
using Quaretix.InShop.Misc.General;
using ExchangeNS = global::DataTransfer.testinshop20;


namespace Quaretix.InShop.DataTransfer
{
    public class WWWClient
    {
        private UserData _UserData;
        private ProxySettings _ProxySettings;
        /// <summary>
        /// Must be set before the first service call, because InitSoapObject reads WWWProxy from it
        /// when creating the proxy. Changing it afterwards does not reach an existing proxy.
        /// </summary>
        public ProxySettings ProxySettings
        {
            get { return _ProxySettings; }
            set { _ProxySettings = value; }
        }
        public WWWClient(UserData userData)
        {
            _UserData = userData;
        }

        /// <summary>
        /// Stored in the shared config table rather than in this class; the proxy Url is read from
        /// that table only when the proxy is first created.
        /// </summary>
        public string WWWAdress
        {
            set
            {
                _UserData.ConfigTable.WWWAddress = value;
            }
            get
            {
                return _UserData.ConfigTable.WWWAddress;
            }
        }

        /// <summary>
        /// ExportDataResult is the export loop's signal: null means the export is still pending,
        /// and the first non-null value ends the loop.
        /// </summary>
        ExchangeNS.RequestResult ImportDataResult;
        ExchangeNS.RequestResult ExportDataResult;
        /// <summary>
        /// Subscribers receive progress or state XML; the node can be null when an export state
        /// callback fails.
        /// </summary>
        public delegate void RequestProcessing(System.Xml.XmlNode UserData);
        public event RequestProcessing OnRequestProcessing;

        private bool _KeepAliveEnabled = true;
        /// <summary>
        /// Applied to the live proxy at once if it exists; otherwise InitSoapObject copies the
        /// value when it creates the proxy.
        /// </summary>
        public bool KeepAliveEnabled
        {
            get
            {
                return _KeepAliveEnabled;
            }
            set
            {
                _KeepAliveEnabled = value;
                if (exchRequest != null)
                    exchRequest.KeepAliveEnabled = _KeepAliveEnabled;
            }
        }

        bool isCompleted = false;
        /// <summary>
        /// Created lazily and reused by every forwarding call; null until the first InitSoapObject.
        /// </summary>
        ExchangeNS.ExchangeLogin exchRequest = null;
        /// <summary>
        /// Set by GetExportStateCompletedEventHandler; while true, ExportData skips its periodic
        /// state polls.
        /// </summary>
        private bool _IsExportStateRunning = false;
        # region Komunikace s webservisou
        /// <summary>
        /// Vrati stav posledni stahovane varky
        /// </summary>
        internal ExchangeNS.LastDownloadRequest GetLastExport(string ExchangeType)
        {
            // Each forwarding method ensures the shared proxy exists before calling it, and
            // returns the server's answer unchanged.
            InitSoapObject();
            return exchRequest.GetLastExport(ExchangeType);
        }

        internal ExchangeNS.RequestResult ShopLogin(string UserID, string Password, string NestID, int ExchangeMode, int ExchangeDirect, string ExchangeType, string ExchangeID, string ClientComputerName, string ClientUserName, string ManagerVersion)
        {
            InitSoapObject();
            return exchRequest.Login(UserID, Password, NestID, ExchangeMode, ExchangeDirect, ExchangeType, ExchangeID, ClientComputerName, ClientUserName, ManagerVersion);
        }
        internal ExchangeNS.RequestResult SetExchangeEncryptionKey(string ExchangeID, string key)
        {
            InitSoapObject();
            return exchRequest.SetExchangeEncryptionKey(ExchangeID, key);
        }
        
        internal ExchangeNS.ImportStateResult GetImportStatus(string ExchangeID)
        {
            InitSoapObject();
            return exchRequest.GetImportStatus(ExchangeID);
        }
        internal ExchangeNS.RequestResult FinishUpload(string ExchangeID, int State)
        {
            InitSoapObject();
            return exchRequest.FinishExchange(ExchangeID, State);
        }
        #endregion Komunikace s webservisou
        private void UpdateProgress(System.Xml.XmlNode Node)
        {
            if (OnRequestProcessing != null)
                OnRequestProcessing(Node);
        }
        /// <summary>
        /// Retries only on web failures, recognised anywhere in the InnerException chain; other
        /// exceptions are rethrown at once. The first retry waits 5 s and later ones 10 s, and the
        /// 11th web failure throws. That gives at most 10 retries and about 95 s of waiting (5 + 9
        /// × 10). Uses exchRequest directly, so a proxy must already exist.
        /// </summary>
        private ExchangeNS.AsyncActionState GetAsyncActionState(string AsyncActionID, int MaxWaitTime)
        {
            bool secondCompleted = false;
            #region DP-1
            int SleepTime = 5000;
            int webExceptionCount = 0;
            ExchangeNS.AsyncActionState asyncRes = null;
            do
            {
                try
                {
                    asyncRes = exchRequest.GetAsyncActionState(AsyncActionID, MaxWaitTime);
                    secondCompleted = true;
                }
                catch (Exception E)
                {
                    if (!IsWebException(E))
                        throw E;
                    secondCompleted = false;
                    webExceptionCount++;
                    if (webExceptionCount > 10)
                        throw new Exception("Can't get status of async import/export - GetAsyncActionStatus failed " + webExceptionCount.ToString() + " times.", E);
                    System.Threading.Thread.Sleep(SleepTime);
                    SleepTime = 10000;
                }
            } while (!secondCompleted);
            #endregion DP-1
            return asyncRes;
        }

        /// <summary>
        /// Checks E and then each inner exception in turn; true as soon as one is a WebException,
        /// false once the chain ends.
        /// </summary>
        private bool IsWebException(Exception E)
        {
            bool webexception = false;
            do
            {
                webexception = E is System.Net.WebException;
                if (webexception)
                    return true;
                E = E.InnerException;
            } while (E != null);

            return false;
        }

        #region Import
        /// <summary>
        /// Clears ImportDataResult and starts the import on the server, which returns an operation
        /// id. It then blocks in GetAsyncActionResult until the server reports that action
        /// finished.
        /// </summary>
        internal ExchangeNS.RequestResult ImportRequest(string DataFile, XmlNode config, string ExchangerID, string ISObjectType, string ActionName)
        {
            ImportDataResult = null;
            InitSoapObject();
            string operationUID = exchRequest.ImportDataAsynchronously(DataFile, config, ExchangerID, ISObjectType, ActionName);
            return GetAsyncActionResult(operationUID);
        }

        internal ExchangeNS.RequestResult GetAsyncActionResult(string AsyncActionID)
        {
            XmlNode ProgressNode = null;
            ExchangeNS.AsyncActionState resultState;
            do
            {
                resultState = GetAsyncActionState(AsyncActionID, 5000);

                UpdateProgress(resultState.Progress);
            } while (!resultState.Finished);
            ExchangeNS.RequestResult result = new ExchangeNS.RequestResult();
            result.Result = resultState.ResultState == ExchangeNS.AsyncActionResultStateEnum.@true;
            result.Error = resultState.Error;
            return result;
        }

        /// <summary>
        /// Reading e.Result throws when the async call failed or was cancelled. The catch turns
        /// that into a failed result carrying the full exception text.
        /// </summary>
        public void ImportDataCompleted(object sender, ExchangeNS.ImportDataCompletedEventArgs e)
        {
            try
            {
                ImportDataResult = e.Result;
            }
            catch (Exception E)
            {
                ImportDataResult = new ExchangeNS.RequestResult();
                ImportDataResult.Error = GetExceptionErrorString(E);
                ImportDataResult.Result = false;
            }
        }
        #endregion Import

        internal ExchangeNS.RequestResult InitImport(string ExchangeID)
        {
            InitSoapObject();
            return exchRequest.InitImport(ExchangeID);
        }

        internal ExchangeNS.RequestResult SimpleLogin(string UserID, string Password, string NestID)
        {
            InitSoapObject();
            return exchRequest.SimpleLogin(UserID, Password, NestID);
        }

        internal ExchangeNS.RequestResult PackingAddingFiles(string ExchangerID)
        {
            InitSoapObject();
            return exchRequest.PackingAddingFiles(ExchangerID);
        }

        /// <summary>
        /// The flag is set before e.Result is read, so even a failed callback stops ExportData's
        /// own 15-second polls from then on. If reading e.Result throws, subscribers get null.
        /// </summary>
        public void GetExportStateCompletedEventHandler(object sender, ExchangeNS.GetExportStateCompletedEventArgs e)
        {
            XmlNode result = null;
            try
            {
                _IsExportStateRunning = true;
                result = e.Result.Clone();
            }
            catch (Exception)
            {
                result = null;
            }

            if (OnRequestProcessing != null)
                OnRequestProcessing(result);

        }
        

        #region Export

        /// <summary>
        /// Exportuje data
        /// </summary>
        internal ExchangeNS.RequestResult ExportData(int Mode, string ExchangeID, XmlNode Config, DateTime DateFrom, string ISObjectType, bool WithPictures)
        {
            // Starts the export as an event-based async call on exchRequest, then loops every 100
            // ms until ExportDataResult is set. It is set either by ExportDataCompleted or by
            // three polls showing the finished state.
            ExportDataResult = null;
            InitSoapObject();
            // State polls go through this second proxy, which shares the Url, cookies, proxy and
            // timeout, so they don't run on exchRequest while it carries the pending ExportDataAsync call.
            ExchangeNS.ExchangeLogin exchRequest1 = new ExchangeNS.ExchangeLogin();
            exchRequest1.Url = exchRequest.Url;
            exchRequest1.CookieContainer = exchRequest.CookieContainer;
            exchRequest1.Proxy = exchRequest.Proxy;
            exchRequest1.Timeout = exchRequest.Timeout;
            // Removing before adding leaves exactly one subscription on the reused proxy, so
            // repeated exports do not run the handler several times.
            exchRequest.ExportDataCompleted -= new ExchangeNS.ExportDataCompletedEventHandler(ExportDataCompleted);
            exchRequest.ExportDataCompleted += new ExchangeNS.ExportDataCompletedEventHandler(ExportDataCompleted);
            exchRequest.ExportDataAsync(Mode, Config, ExchangeID, DateFrom, ISObjectType, WithPictures);
            // ticks counts loop time in ms from 100. Polls fire when it is a multiple of 15000, so
            // the first comes on the 150th iteration, about 15 s in, and then every 15 s.
            long ticks = 100;
            System.Threading.Thread.Sleep(100);
            exchRequest.GetExportStateCompleted += new ExchangeNS.GetExportStateCompletedEventHandler(GetExportStateCompletedEventHandler);
            XmlNode node;
            int errorcount = 0;
            int StateExportIsFinished = 0;
            while (ExportDataResult == null)
            {
                System.Threading.Thread.Sleep(100);
                //Jen jednou z 15 sekund
                if (ticks % 15000 == 0 && !_IsExportStateRunning)
                {
                    try
                    {
                        node = exchRequest1.GetExportState(ExchangeID);
                        if (OnRequestProcessing != null)
                            OnRequestProcessing(node);
                        errorcount = 0;

                        // Config.Name selects which child of the STATE node is compared.
                        bool isExportFinished = getIsExportFinishedFromState(Config.Name,node);
                        if (isExportFinished == true)
                        {
                            // The counter is not reset by an unfinished poll, so three finished
                            // polls in total end the loop, at least about 45 s in. Abort stops the
                            // pending ExportDataAsync call, and any completion event that follows
                            // returns early because a result is already set.
                            StateExportIsFinished++;
                            if (StateExportIsFinished == 3)
                            {
                                ExportDataResult = new ExchangeNS.RequestResult();
                                ExportDataResult.Result = true;
                                ExportDataResult.Message = "Dokonceni stanoveno podle dosazeneho poctu";
                                exchRequest.Abort();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // errorcount resets after each successful poll, so only 11 consecutive
                        // failures rethrow and end the export.
                        errorcount++;
                        if (errorcount > 10)
                            throw;
                    }
                }
                ticks += 100;
                // Pumps the Windows Forms message queue. When this runs on the UI thread, the
                // event-based completion is posted through that thread's synchronization context,
                // so ExportDataCompleted can only run and end the loop while this pumps.
                System.Windows.Forms.Application.DoEvents();
            }
            // A last synchronous state read after the loop gives subscribers the final progress.
            // Both handlers are then detached so a later export starts with none attached.
            node = exchRequest.GetExportState(ExchangeID);
            exchRequest.GetExportStateCompleted -= GetExportStateCompletedEventHandler;
            exchRequest.ExportDataCompleted -= new ExchangeNS.ExportDataCompletedEventHandler(ExportDataCompleted);
            if (OnRequestProcessing != null)
                OnRequestProcessing(node);
            return ExportDataResult;
        }

        /// <summary>
        /// Finished means the STATE element has a child named actionName whose COUNT and POSITION
        /// attributes convert to the same non-negative number. That element is either node itself
        /// (name compared case-insensitively) or node's STATE child. For example, COUNT="250" with
        /// POSITION="250" is finished and POSITION="120" is not, while a COUNT that converts to the
        /// -1 default fails. Null input, an empty name or any exception gives false.
        /// </summary>
        private bool getIsExportFinishedFromState(string actionName, XmlNode node)
        {
            if (node == null || string.IsNullOrEmpty(actionName))
                return false;
            try
            {

                XmlNode stateNode = node;
                if (node.Name.ToUpper() != "STATE")
                    stateNode = node.SelectSingleNode("STATE");



                if (stateNode != null)
                {
                    XmlNode _ObjectNode = stateNode.SelectSingleNode(actionName);
                    if (_ObjectNode != null)
                    {
                        string _ObjectNode_Count = StaticFunctions.GetAttributeValue(_ObjectNode, "COUNT");
                        string _ObjectNode_Position = StaticFunctions.GetAttributeValue(_ObjectNode, "POSITION");
                        if (string.IsNullOrEmpty(_ObjectNode_Count) == false && string.IsNullOrEmpty(_ObjectNode_Position) == false)
                        {
                            int node_count = StaticFunctions.ConvertToInt(_ObjectNode_Count, -1);
                            int node_position = StaticFunctions.ConvertToInt(_ObjectNode_Position, -1);
                            if (node_count >= 0 && node_count == node_position)
                                return true;
                        }
                    }
                }
            }
            catch 
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Joins message, stack trace and source, then appends up to 10 inner exceptions, each on a
        /// new line with its message and stack trace; deeper ones are dropped.
        /// </summary>
        private string GetExceptionErrorString(Exception E)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(E.Message);
            sb.Append(E.StackTrace);
            sb.Append(" Source=");
            sb.Append(E.Source);
            int count = 0;
            Exception currEx = E.InnerException;
            while (currEx != null && count < 10)
            {
                sb.Append("\r\nInnerException=");
                sb.Append(currEx.Message);
                sb.Append(currEx.StackTrace);
                currEx = currEx.InnerException;
                count++;
            }
            return sb.ToString();
        }
        /// <summary>
        /// The first result wins: if finish detection already set ExportDataResult, this returns.
        /// Otherwise an error becomes a failed result with the exception text, and cancellation
        /// gives Error "Cancelled". A null server result becomes a failed "Unknown" result, so
        /// every other path leaves a non-null value that stops the export loop.
        /// </summary>
        public void ExportDataCompleted(object sender, ExchangeNS.ExportDataCompletedEventArgs e)
        {
            try
            {
                if (ExportDataResult != null)
                    return;
                if (e.Error != null)
                {
                    ExportDataResult = new ExchangeNS.RequestResult();
                    ExportDataResult.Result = false;
                    ExportDataResult.Error = GetExceptionErrorString(e.Error);
                }
                else
                {
                    if (e.Cancelled)
                    {
                        ExportDataResult = new ExchangeNS.RequestResult();
                        ExportDataResult.Result = false;
                        ExportDataResult.Error = "Cancelled";
                    }
                    else
                        ExportDataResult = e.Result;
                }
                if (ExportDataResult == null)
                {
                    ExportDataResult = new ExchangeNS.RequestResult();
                    ExportDataResult.Result = false;
                    ExportDataResult.Error = "Unknown";
                    ExportDataResult.Message = "Udalost ExportDataCompleted vyvolana";
                }
            }
            catch (Exception E)
            {
                ExportDataResult = new ExchangeNS.RequestResult();
                ExportDataResult.Error = GetExceptionErrorString(E);
                ExportDataResult.Result = false;
            }
        }
        #endregion Export

        internal ExchangeNS.RequestResult UnPackingData(string ExchangeID)
        {
            InitSoapObject();
            return exchRequest.UnPackingData(ExchangeID);
        }

        internal ExchangeNS.RequestResult FinishExportFromServer(string ExchangeID, int State)
        {
            InitSoapObject();
            return exchRequest.FinishExportFromServer(ExchangeID, State);
        }

        internal ExchangeNS.RequestResult SendMailAboutChangeOrderState(string ExchangeID, ExchangeNS.DictionaryEntry[] ActionParameters)
        {
            InitSoapObject();
            return exchRequest.SendMailAboutOrderStateChangesEx(ActionParameters);
        }

        internal ExchangeNS.RequestResult PackingData(string ExchangeID)
        {
            InitSoapObject();
            return exchRequest.PackingData(ExchangeID);
        }

        internal ExchangeNS.RequestResult PackFolder(string ExchangeID, string Folder)
        {
            InitSoapObject();
            return exchRequest.PackFolder(ExchangeID, Folder);
        }


        internal ExchangeNS.RequestResult PrecompileTemplates(string ExchangeID)
        {
            InitSoapObject();
            return exchRequest.PrecompileTemplatesEx(false, ExchangeID);
        }

        internal ExchangeNS.RequestResult ClearCache()
        {
            InitSoapObject();
            return exchRequest.ClearCache();
        }

        internal ExchangeNS.RequestResult GenerateFriendlyUrl()
        {
            InitSoapObject();
            return exchRequest.GenerateFriendlyUrl();
        }

        internal ExchangeNS.RequestResult TestWebService(string UserName, string Password, string NestID)
        {
            InitSoapObject();
            return exchRequest.TestWebService(UserName, Password, NestID);
        }

        internal ExchangeNS.RequestResult UnPackingDataEx(string ExchangeID, string Source, string Dest, string UserID, string Password, string NestID)
        {
            InitSoapObject();
            return exchRequest.UnPackingDataEx(ExchangeID, Source, Dest, UserID, Password, NestID);
        }

        internal ExchangeNS.RequestResult GenerateOrderingQByPrice()
        {
            InitSoapObject();
            return exchRequest.GenerateOrderingQByPrice();
        }

        internal ExchangeNS.RequestResult GenerateInLevels()
        {
            InitSoapObject();
            return exchRequest.GenerateInLevels();
        }

        internal ExchangeNS.RequestResult SendMailing()
        {
            InitSoapObject();
            return exchRequest.SendInfoMail();
        }

        /// <summary>
        /// AccountGroups must not be null; it is sent as an array.
        /// </summary>
        internal ExchangeNS.RequestResult SendPersonalizeMailing(List<string> AccountGroups)
        {
            InitSoapObject();
            return exchRequest.SendPersonalizeInfoMail(AccountGroups.ToArray());
        }

        internal ExchangeNS.RequestResult TestSendMailing(string recipients)
        {
            InitSoapObject();
            return exchRequest.TestSendInfoMail(recipients);
        }

        internal ExchangeNS.RequestResult CompleteMailing()
        {
            InitSoapObject();
            return exchRequest.CompleteInfoMailSending();
        }

        /// <summary>
        /// Creates the proxy only once, with these settings: a 7,200,000 ms (two hour) timeout, a
        /// fresh cookie container reused by all later calls, the HTTP proxy from ProxySettings, and
        /// the Url built from the config table for Exchange.asmx. Later changes to those settings
        /// do not reach an existing proxy, except KeepAliveEnabled, whose setter updates it.
        /// </summary>
        private void InitSoapObject()
        {
            if (exchRequest == null)
            {
                exchRequest = new ExchangeNS.ExchangeLogin();
                exchRequest.Timeout = 7200000;
                exchRequest.CookieContainer = new System.Net.CookieContainer();
                exchRequest.Proxy = _ProxySettings.WWWProxy;
                exchRequest.Url = _UserData.ConfigTable.getWebServiceUrl("Exchange.asmx");
                exchRequest.KeepAliveEnabled = _KeepAliveEnabled;
            }
        }
    }
}
