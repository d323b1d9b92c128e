/*
 * Filters a level collection down to rows where the "InLevelsInherited" constraint equals 0, keeps
 * it out of the cache in XML feed mode, and allows segmentation.
 */
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class ProductLevelCollection : LevelCollection
    {
        public ProductLevelCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
        public ProductLevelCollection(BusinessCore inpBussinessCore, string inpName, Product Owner) : base(inpBussinessCore, inpName, Owner) { }

        public ProductLevelCollection(BasicCollection ParentCollection) : base(ParentCollection) { }

        protected override void AddBasicConditions()
        {
            // The base conditions are added first, so this extra filter adds to them rather than
            // replacing them.
            base.AddBasicConditions();
            // Standardni podminky na bazovou tridu filtru
            DynSql.WhereFilterValue whereValue = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("InLevelsInherited"));
            whereValue.Value = 0;
            whereValue.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
        }

        #region caching

        /// <summary>
        /// Never cached in XML feed mode.
        /// </summary>
        public override bool CanBeCached()
        {
            // This replaces LevelCollection's feed-mode rule, which allows caching for a Level
            // owner, so in feed mode this collection is never cached, whatever owns it.
            if (_BusinessCore.XmlFeedMode)
                return false;
            else
                return base.CanBeCached();
        }

        #endregion

        #region segmentation
        protected override bool getSegmentationPossible()
        {
            return true;
        }
        #endregion

    }
}
