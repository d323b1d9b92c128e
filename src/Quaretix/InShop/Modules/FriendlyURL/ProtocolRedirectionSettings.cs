/*
 * Holds one domain's protocol redirection mode and a list of domains excluded from it, with a copy
 * constructor.
 */
namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class ProtocolRedirectionSettings
    {
        public ProtocolRedirectionType ProtocolRedirection;
        public string[] DisableProtocolRedirectionForDomains;
        public ProtocolRedirectionSettings()
        {
        }

        /// <summary>
        /// The copy refers to the same DisableProtocolRedirectionForDomains array, so changing an
        /// element shows in both objects.
        /// </summary>
        public ProtocolRedirectionSettings(ProtocolRedirectionSettings InitSettings)
        {
            ProtocolRedirection = InitSettings.ProtocolRedirection;
            DisableProtocolRedirectionForDomains = InitSettings.DisableProtocolRedirectionForDomains;
        }
    }

}
