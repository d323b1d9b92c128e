/*
 * A FriendlyBaseObject subtype that only its own code can instantiate.
 */
namespace Quaretix.InShop.Modules.FriendlyURL
{
    internal class FriendlyLanguage : FriendlyBaseObject
    {
        private FriendlyLanguage()
        {
        }
    }
}
