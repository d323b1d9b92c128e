/*
 * A PropertyCollection subclass with no behaviour of its own. Its two constructors pass their
 * arguments unchanged to the matching base constructors: one takes a core, a name and an owner
 * object, and the other takes a parent collection.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Implementuje proměnné, funkce a metody 
    /// kolekci hodnot parametrů listu metadat.
    /// </summary>
    public class PropertyCollectionInGroup :
            PropertyCollection
    {

        #region Constructors

        public PropertyCollectionInGroup(BusinessCore inpBussinessCore,
                                         String Name,
                                         BaseBusinessObject Owner)
            :
            base(inpBussinessCore, Name, Owner)
        { }

        public PropertyCollectionInGroup(BasicCollection ParentCollection) : base(ParentCollection) { }
        #endregion
    }
}
