/*
 * A class with a private constructor, so it cannot be instantiated. Its static factory methods
 * return new, empty BaseCompactObject or ISObjectBaseCompactObject instances.
 */
namespace Quaretix.InShop.BusinessLayer.Compact
{
    public class CompactLayer
    {
        private CompactLayer()
        {
        }


        public static BaseCompactObject CreateBaseCompactObject()
        {
            BaseCompactObject baseCompactObject = new BaseCompactObject();

            return baseCompactObject;
        }

        public static ISObjectBaseCompactObject CreateISobjectBaseCompactObject()
        {
            ISObjectBaseCompactObject baseCompactObject = new ISObjectBaseCompactObject();

            return baseCompactObject;
        }
    }
}
