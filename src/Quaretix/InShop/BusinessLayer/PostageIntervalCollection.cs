/*
 * Holds postage intervals ordered by their minimum value and finds the interval that contains an
 * amount. AddBasicConditions puts the MinIntervalValue ordering on both the dynamic SQL and the
 * view filter. The indexer casts stored objects to PostageInterval, and queries run through the
 * Orders PaymentMethod module.
 */
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class PostageIntervalCollection : BasicCollection
    {
        public PostageIntervalCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Returns the first interval, in collection order, that contains the amount, or null if
        /// none does.
        /// </summary>
        public PostageInterval FindPostageInterval(double Amount, bool Floor)
        {
            for (int i = 0; i < Count; i++)
            {
                if (Floor)
                {
                    // With Floor set the interval is [Minimum, Maximum). Given intervals 0–100 and
                    // 100–200, an amount of 100 matches 100–200.
                    if (this[i].Minimum <= Amount && this[i].Maximum > Amount)
                        return this[i];
                }
                else
                {                    
                    // Without Floor the interval is (Minimum, Maximum], so an amount of 100
                    // matches 0–100 in the same example.
                    if (this[i].Minimum < Amount && this[i].Maximum >= Amount)
                        return this[i];
                }
            }
            return null;
        }

        protected override void AddBasicConditions()
        {
            // Separate Ordering objects are added to the query and to the view filter.
            DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("MinIntervalValue")));
            ViewFilter.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("MinIntervalValue")));
        }


        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        public new PostageInterval this[int index]{get{return(PostageInterval)GetObject(index);}}
    }

}
