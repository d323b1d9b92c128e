/*
 * Collection type derived from BasicCollection that adds only a parameterless constructor.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class URLReferenceHolderCollection : BasicCollection
    {
        public URLReferenceHolderCollection()
        { }

    }
}
