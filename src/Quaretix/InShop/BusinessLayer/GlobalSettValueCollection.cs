/*
 * Typed collection of global setting values whose indexer casts each item to GlobalSettValue. The
 * constructor that takes an owning section also adds a section condition to the query.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class GlobalSettValueCollection : BasicCollection
    {
        internal GlobalSettValueCollection(BusinessCore inpBussinessCore, string Name)
            : base(inpBussinessCore, Name)
        {
        }

        internal GlobalSettValueCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {
        }

        internal GlobalSettValueCollection(BusinessCore inpBussinessCore, string Name, GlobalSettSection OwnerSection)
            : base(inpBussinessCore, Name, OwnerSection)
        {
            // Adds an equality condition on the "GlobalSettSection" constraint at the filter root;
            // only its operator is set here, not its value.
            DynamicSql.FilterRoot.AddFilterValue(inpBussinessCore.Config.GetConstraint("GlobalSettSection")).CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
        }

        public GlobalSettValue this[int index]
        {
            get
            {
                return (GlobalSettValue)GetObject(index);
            }
        }
    }
}
