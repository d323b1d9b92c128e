/*
 * Specializes LevelCollection for the chain of ancestors of a level. The Level-owner constructor
 * runs the base setup, which adds LEVELORDERING, and then appends a LEVELDEPTH ordering to the
 * dynamic SQL. It can report whether any level in the chain is hidden, and in XML feed mode it is
 * always cacheable.
 */
using System.Web;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class LevelParentCollection : LevelCollection
    {
        public LevelParentCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

        public LevelParentCollection(BusinessCore inpBussinessCore, string inpName, Level Owner):base(inpBussinessCore, inpName, Owner)
        {
            DynSql.Ordering newOrder = new DynSql.Ordering(_BusinessCore.Config.Constraints["LEVELDEPTH"] as BusinessConfig.ConstraintDef);
            // Appended after the LEVELORDERING entry that the base constructor already placed in
            // DynamicSql.Ordering.
            DynamicSql.Ordering.Add(newOrder);
        }

        public bool IsHiddenBranch()
        {
            // Returns true as soon as any loaded level is hidden. An empty collection gives false.
            for (int i = 0; i < Count;i++ )
            {
                if (this[i].Hidden)
                    return true;
            }

            return false;
        }

        #region caching

        public override bool CanBeCached()
        {
            // Unlike LevelCollection, no Level parent is required in XML feed mode.
            if (_BusinessCore.XmlFeedMode)
                return true;
            else
                return base.CanBeCached();
        }

        #endregion

    }
}
