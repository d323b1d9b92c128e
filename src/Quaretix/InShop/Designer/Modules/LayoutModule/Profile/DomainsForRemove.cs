/*
 * Holds one bare domain string behind a plain get/set property.
 */
namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    public class DomainsForRemove
    {
        private string bareDomain; public string BareDomain { get { return bareDomain; } set { bareDomain = value; } }
    }
}
