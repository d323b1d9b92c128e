/*
 * Holds one domain's redirection mode and target domain, with a copy constructor.
 */
namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class DomainRedirectionSettings
    {
        public DomainRedirectionType DomainRedirection;
        public string TargetDomain;
        public DomainRedirectionSettings()
        {
        }

        /// <summary>
        /// Copies both fields from InitSettings, which must not be null, so the new object can be
        /// changed without touching the source.
        /// </summary>
        public DomainRedirectionSettings(DomainRedirectionSettings InitSettings)
        {
            DomainRedirection = InitSettings.DomainRedirection;
            TargetDomain = InitSettings.TargetDomain;
        }
    }

}
