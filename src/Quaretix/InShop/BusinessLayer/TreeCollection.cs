/*
 * BasicCollection subclass adding only a protected _TreeData flag for derived classes.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class TreeCollection : BasicCollection
    {
        protected bool _TreeData;
    }
}
