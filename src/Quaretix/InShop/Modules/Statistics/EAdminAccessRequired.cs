/*
 * Parameterless exception type derived from EAccountHasNotRight.
 */
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.Modules.Statistics
{
    public class EAdminAccessRequired : EAccountHasNotRight
    {
        public EAdminAccessRequired()
        {

        }
    }
}
