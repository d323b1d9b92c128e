/*
 * Receives calls routed to the orders module and turns them into operations on the shared orders
 * codebook held by InstanceInfo.Instance. DoAction reads text commands: it splits a semicolon list
 * into single commands, which run while the data is locked, and splits each command at a colon
 * into a name and a value for the filter, search or selection calls. Start and finish
 * notifications for ORDERS import or full exchanges record download times. After such an exchange
 * finishes, the last download date is fetched from the shop's exchange web service, and its
 * asynchronous callback stores a newer date in infrastructure state and in the database.
 */
using System;

using Quaretix.InShop.Designer.Modules.Orders.ExchangeService;
using Quaretix.InShop.Designer.Modules.Actions;

using Quaretix.InShop.DataExchange;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// Defines methods that can be invoked by MethodInvoker
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// Records the start time before the Exchange module is invoked by name, so
        /// LastOrdersDownloadStart is set for this run whatever exchange method follows; handler,
        /// immediatelly and silently are passed through unchanged with "ORDERS" as the agenda.
        /// </summary>
        public void SynchronizeAndShow(EventHandler<TransferEventArgs> handler,
                                       bool immediatelly,
                                       bool silently)
        {
            InstanceInfo.LastOrdersDownloadStart = DateTime.Now;

            InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend",
                                                                                    "ORDERS", false, 0, handler, immediatelly, silently);
        }

        /// <summary>
        /// Only raises the codebook's askOnChangeOrderStateBySpace flag; nothing in this class
        /// clears it again.
        /// </summary>
        public void ChangeOrderStateBySpaceChanged()
        {
            if (InstanceInfo.Instance != null)
            {
                InstanceInfo.Instance.OrdersCodebook.askOnChangeOrderStateBySpace = true;
            }
        }

        /// <summary>
        /// Reloads the orders after their data changed elsewhere (accounts, VAT rates, exchanges).
        /// </summary>
        public void Refresh()
        {
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.OrdersCodebook != null)
                InstanceInfo.Instance.OrdersCodebook.RefreshAllData();
        }

        /// <summary>
        /// Clears the codebook's CustomOrderStates after a change notification; only the instance
        /// is checked for null here.
        /// </summary>
        public void CustomOrderStatesChanged()
        {
            if (InstanceInfo.Instance != null)
            {
                InstanceInfo.Instance.OrdersCodebook.CustomOrderStates = null;
            }
        }

        /// <summary>
        /// Runs one command of the form name:value, or a semicolon-separated list of such commands;
        /// names match case-insensitively through ToLower, and unknown names fall through the
        /// switch and do nothing. Example: "setstatefilter:X;selectitem:42" runs
        /// SetStateFilter("X") and then SelectOrder(42).
        /// </summary>
        public void DoAction(string action)
        {
            if (string.IsNullOrEmpty(action))
                return;

            // For a list, the data is locked once before the recursive calls, and the finally
            // block unlocks it and calls EnsureData even if an item throws.
            if (action.Contains(";"))
            {
                if (InstanceInfo.Instance != null && InstanceInfo.Instance.OrdersCodebook != null)
                    InstanceInfo.Instance.OrdersCodebook.LockData();

                try
                {
                    string[] arr = action.Split(';');
                    foreach (string item in arr)
                    {
                        // Empty items, such as the one after a trailing semicolon, return at the
                        // IsNullOrEmpty check of the recursive call.
                        DoAction(item);
                    }
                }
                finally
                {
                    if (InstanceInfo.Instance != null && InstanceInfo.Instance.OrdersCodebook != null)
                    {
                        InstanceInfo.Instance.OrdersCodebook.UnlockData();
                        InstanceInfo.Instance.OrdersCodebook.EnsureData();
                    }
                }
                return;
            }

            // Only the part after the first colon is used: "a:b:c" gives actValue "b", and a
            // command with no colon keeps actValue empty.
            string[] strarr = action.Split(':');
            string actName = strarr[0];
            string actValue = string.Empty;

            if (strarr.Length > 1)
                actValue = strarr[1];

            switch (actName.ToLower())
            {
                case "starttempfilters":
                    // The value is split at commas, so "x,y" passes two entries and an empty value
                    // passes a single empty entry.
                    InstanceInfo.Instance.OrdersCodebook.DeactivateAllFilters(false, actValue.Split(','));
                    break;

                case "setdatefilter":
                    InstanceInfo.Instance.OrdersCodebook.SetDateFilter(actValue);
                    break;

                case "settempdatefilter":
                    InstanceInfo.Instance.OrdersCodebook.SetTempDateFilter(actValue);
                    break;

                case "setstatefilter":
                    InstanceInfo.Instance.OrdersCodebook.SetStateFilter(actValue);
                    break;

                case "settempstatefilter":
                    InstanceInfo.Instance.OrdersCodebook.SetTempStateFilter(actValue);
                    break;

                case "settempinnerstatefilter":
                    InstanceInfo.Instance.OrdersCodebook.SetTempInnerStateFilter(actValue);
                    break;

                case "searchordernumber":
                    // Both search commands set the temporary date filter to last3months before
                    // applying the temporary search filter on their field.
                    InstanceInfo.Instance.OrdersCodebook.SetTempDateFilter("last3months");
                    InstanceInfo.Instance.OrdersCodebook.SetTempSearchFilter("documentnumber", actValue);
                    break;

                case "searchorderbycustomer":
                    InstanceInfo.Instance.OrdersCodebook.SetTempDateFilter("last3months");
                    InstanceInfo.Instance.OrdersCodebook.SetTempSearchFilter("customer", actValue);
                    break;

                case "selectitem":
                    int idOrder = 0;
                    string actVal = actValue;
                    try
                    {
                        // Convert.ToInt32 throws a FormatException for a non-numeric value such as
                        // "abc"; that exception, or any exception from SelectOrder, is caught and
                        // ends the case with nothing selected.
                        idOrder = Convert.ToInt32(actVal);
                        SelectOrder(idOrder);
                    }
                    catch (Exception) { }
                    break;
            }
        }

        /// <summary>
        /// Unlocks and ensures the data before selecting, so when it runs inside a semicolon list
        /// it unlocks the data before the list's finally block runs.
        /// </summary>
        private void SelectOrder(int idOrder)
        {
            InstanceInfo.Instance.OrdersCodebook.UnlockData();
            InstanceInfo.Instance.OrdersCodebook.EnsureData();
            InstanceInfo.Instance.OrdersCodebook.SelectItem(idOrder);
        }

        public void ExchangeStarted(ExchangeInfo info)
        {
            // Only ORDERS exchanges that use the Import or Full method restamp the start time;
            // other methods leave it unchanged.
            if (info.ForAgend("ORDERS"))
            {
                if (info.Method == EnumExchangeMethod.Import || info.Method == EnumExchangeMethod.Full)
                {
                    InstanceInfo.LastOrdersDownloadStart = DateTime.Now;
                }
            }
        }

        public void ExchangeFinished(ExchangeInfo info)
        {
            // Uses the same agenda and method filter as ExchangeStarted, then records the finish
            // time, may request the server's date and shows the downloaded notice.
            if (info.ForAgend("ORDERS"))
            {
                if (info.Method == EnumExchangeMethod.Import || info.Method == EnumExchangeMethod.Full)
                {
                    InstanceInfo.LastOrdersDownloadFinished = DateTime.Now;

                    // aktualizuj datum
                    UpdateOrdersDownloadDate(info);

                    InstanceInfo.Instance.ShowInfoOrdersDownloaded();
                }
            }
        }

        private void UpdateOrdersDownloadDate(ExchangeInfo info)
        {
            DateTime prev = InstanceInfo.Infrastructure.LastOrdersDownloadDate;
            // Asks the server after a run that finished OK, or after any run while no date is
            // known yet (still DateTime.MinValue), so a first date is fetched even after a failed
            // exchange.
            if ( info.FinishState == EnumFinishState.OK || prev == DateTime.MinValue )
            {
                BeginGetLastOrdersDownloadDate();
            }
        }

        /// <summary>
        /// Static, so it does not need an invoker instance. It builds a BasicHttpBinding from the
        /// shop settings, uses transport security when HTTPS is enabled, logs in synchronously and
        /// then starts the date request, passing the client as the async state for the callback.
        /// Any exception in this method is caught, and then no request is made.
        /// </summary>
        public static void BeginGetLastOrdersDownloadDate()
        {
            string domain = InstanceInfo.Infrastructure.ShopInfo.Domain;
            string username = InstanceInfo.Infrastructure.ShopInfo.ExchangeUser;
            string password = InstanceInfo.Infrastructure.ShopInfo.ExchangePassword;
            string url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("exchange.asmx");

            try
            {
                EndpointAddress address = new EndpointAddress(url);
                BasicHttpBinding binding = new BasicHttpBinding();
                binding.AllowCookies = true;
                if (InstanceInfo.Infrastructure.ShopInfo.HTTPSIsEnabled)
                    binding.Security.Mode = BasicHttpSecurityMode.Transport;

                ExchangeLoginSoapClient exchangeClient = new ExchangeLoginSoapClient(binding, address);

                // The OperationContextScope makes OperationContext.Current refer to this client's
                // channel, which the response header read below depends on.
                using (OperationContextScope scope = new OperationContextScope(exchangeClient.InnerChannel))
                {
                    // Reading .Result blocks until the login call completes.
                    bool logResult = exchangeClient.SimpleLogin(username, password, InstanceInfo.Infrastructure.ShopInfo.NestID).Result;
                    if (logResult)
                    {
                        // po uspesnem loginu si ziskam cookie
                        HttpResponseMessageProperty httpResponse = (HttpResponseMessageProperty)OperationContext.Current.IncomingMessageProperties[HttpResponseMessageProperty.Name];
                        string cookieHeader = httpResponse.Headers["Set-Cookie"];

                        // Only starts the call; exchangeClient_Finished receives the client back
                        // through AsyncState and ends it.
                        exchangeClient.BeginGetLastOrdersDownloadDate(exchangeClient_Finished, exchangeClient);
                    }
                    else
                    {
                    }
                }   // using
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps the later of the server date and the stored one. Example: stored T1 and server T2
        /// later than T1 gives PrevOrdersDownloadDate T1 and LastOrdersDownloadDate T2, and both
        /// are written through SVR_Insert_Garbage in the sortable "s" format yyyy-MM-ddTHH:mm:ss.
        /// </summary>
        private static void exchangeClient_Finished(IAsyncResult result)
        {
            // asynchronni metoda NENI v kontextu vlakna!!!
            if (result.IsCompleted)
            {
                ExchangeLoginSoapClient exchange = result.AsyncState as ExchangeLoginSoapClient;
                try
                {
                    LastDownloadRequest response = exchange.EndGetLastOrdersDownloadDate(result);
                    // A failed response, a MinValue date, or a server date no later than the
                    // stored one changes nothing, so the stored date only moves forward.
                    if (response.Result && response.LastDownload > DateTime.MinValue)
                    {
                        if (response.LastDownload > InstanceInfo.Infrastructure.LastOrdersDownloadDate)
                        {
                            // The previous date is saved only when a real one exists, so a first
                            // download never records MinValue as the previous date.
                            if (InstanceInfo.Infrastructure.LastOrdersDownloadDate > DateTime.MinValue)
                            {
                                // preserve last downloaded date
                                InstanceInfo.Infrastructure.PrevOrdersDownloadDate = InstanceInfo.Infrastructure.LastOrdersDownloadDate;
                                InstanceInfo.Infrastructure.DbEngine.ExecuteSP("SVR_Insert_Garbage",
                                                                               "PrevOrdersDownloadDate",
                                                                               InstanceInfo.Infrastructure.PrevOrdersDownloadDate.ToString("s"));
                            }

                            InstanceInfo.Infrastructure.LastOrdersDownloadDate = response.LastDownload;
                            // BusinessCore receives the same value, so it matches the
                            // infrastructure date.
                            InstanceInfo.Infrastructure.BusinessCore.DateLastOrdersDownloaded = InstanceInfo.Infrastructure.LastOrdersDownloadDate;
                            InstanceInfo.Infrastructure.DbEngine.ExecuteSP("SVR_Insert_Garbage",
                                                                           "LastOrdersDownloadDate",
                                                                           InstanceInfo.Infrastructure.LastOrdersDownloadDate.ToString("s"));
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
         }

        public void AgendsStatusUpdated()
        {
            // Forwards the status change only while both the instance and its codebook exist.
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.OrdersCodebook != null)
                InstanceInfo.Instance.OrdersCodebook.AgendsStatusUpdated();
        }
    }
}
