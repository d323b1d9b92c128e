using System.Collections.Generic;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Typed collection of AggregatedTaskRunResults over the base list.
    /// </summary>
    internal class AggregatedTaskRunResultsCollection : InShopCollection
    {

        /// <summary>
        /// inicializuje prázdnou kolekci
        /// </summary>
        public AggregatedTaskRunResultsCollection()
            : base()
        {
        }

        /// <summary>
        /// inicializuje kolekci předanými hodnotami
        /// </summary>
        public AggregatedTaskRunResultsCollection(AggregatedTaskRunResults[] items)
            : base(items)
        {
        }


        /// <summary>
        /// vrací počet položek v kolekci
        /// </summary>
        public override int Count
        {
            get { return List.Count; }
        }

        /// <summary>
        /// vrací záznam na pozici index
        /// </summary>
        public override object this[int index]
        {
            get
            {
                // Items of any other type are returned as null instead of throwing.
                return List[index] as AggregatedTaskRunResults;
            }
        }

    }
}
