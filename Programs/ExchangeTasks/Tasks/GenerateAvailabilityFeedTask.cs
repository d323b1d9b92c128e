/*
 * Asks the shop's exchange web service, over SOAP, to regenerate its availability feed. RunTask
 * builds a BasicHttpBinding to the exchange.asmx address from ShopInfo and logs in with the
 * exchange user, password and nest id. It then calls ForceGenerateAvailabilityFeed. A false Result
 * from either call ends the task as Failed, with the service's error text as the message. The
 * client is closed in finally whatever the outcome.
 */
using System;
using System.ServiceModel;
using Quaretix.InShop.Designer.Modules.Orders.ExchangeService;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Úloha GenerateAvailabilityFeed: přihlásí se k webové službě exchange.asmx prodejny skladu
    /// (uživatel výměny z Shop.Connection.&lt;n&gt;) a požádá ji o vygenerování dostupnostního XML
    /// feedu (ForceGenerateAvailabilityFeed).
    /// </summary>
    public class GenerateAvailabilityFeedTask : BaseExchangeTask
    {
        protected override TaskRunResultEnum RunTask(string taskName, TaskBase task, int RunID, ScheduledTask scheduledTask)
        {
            ShopInfo shopInfo = Infrastructure.ShopInfo;
            string nestID = shopInfo.NestID;
            // When ShopInfo has no nest id, the NestID value from the Shop.Exchange.Config section
            // is used.
            if (String.IsNullOrEmpty(nestID))
                nestID = Infrastructure.ConfigManager.ReadValue("Shop.Exchange.Config", "NestID");
            string url = shopInfo.getWebServiceUrl("exchange.asmx");

            EndpointAddress address = new EndpointAddress(url);
            BasicHttpBinding binding = new BasicHttpBinding();
            // The client keeps cookies returned by SimpleLogin and sends them with the following
            // call on the same client.
            binding.AllowCookies = true;
            if (shopInfo.HTTPSIsEnabled)
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
            ExchangeLoginSoapClient exchangeClient = new ExchangeLoginSoapClient(binding, address);
            try
            {
                reportProgress(0, "LOGIN");
                RequestResult login = exchangeClient.SimpleLogin(shopInfo.ExchangeUser, shopInfo.ExchangePassword, nestID);
                if (!login.Result)
                {
                    _message = login.Error;
                    return TaskRunResultEnum.Failed;
                }
                // Stop is checked only between login and generation.
                if (isStopping())
                    return TaskRunResultEnum.Cancelled;
                reportProgress(50, null);
                RequestResult result = exchangeClient.ForceGenerateAvailabilityFeed();
                reportProgress(100, null);
                if (!result.Result)
                {
                    _message = result.Error;
                    return TaskRunResultEnum.Failed;
                }
                return TaskRunResultEnum.Success;
            }
            finally
            {
                try
                {
                    // Close can throw, for example when the channel has faulted. Abort then
                    // releases the client without throwing.
                    exchangeClient.Close();
                }
                catch (Exception)
                {
                    exchangeClient.Abort();
                }
            }
        }
    }
}
