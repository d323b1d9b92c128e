/*
 * Declares a PropertyCollection subclass that adds no members of its own and only forwards its
 * constructor arguments to the base class.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using System;
    using System.Data;
    using Quaretix.InShop.BusinessLayer.DynSql;
    using Quaretix.InShop.MicroCore;
    using Quaretix.InShop.MicroCore.Catalogue.Levels;

    // ===========================================================================
    /// <summary>
    /// Implementuje proměnné, funkce a metody kolekci hodnot parametrů kategorie
    /// </summary>
    public class ParamCollectionInLevel :
        PropertyCollection
    {
        #region Constructors

        /// <summary>
        /// Passes the core, the collection name and the owning Level unchanged to the base
        /// constructor.
        /// </summary>
        public ParamCollectionInLevel(BusinessCore inpBussinessCore,
                                      String Name,
                                      Level Owner) :base(inpBussinessCore, Name, Owner)
        { }

        /// <summary>
        /// Builds the collection from an existing parent collection, which is handed unchanged to
        /// the base constructor.
        /// </summary>
        public ParamCollectionInLevel(BasicCollection parentCollection) : base(parentCollection) { }
        #endregion
    }
}
