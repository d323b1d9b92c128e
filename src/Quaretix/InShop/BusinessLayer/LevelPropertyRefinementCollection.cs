/*
 * BasicCollection subclass adding only a public parameterless constructor and no members of its
 * own.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Properties;


namespace Quaretix.InShop.BusinessLayer
{
    public class LevelPropertyRefinementCollection : BasicCollection
    {
        public LevelPropertyRefinementCollection() { }
    }
}
