using System.Collections;
using System.Collections.Generic;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Trida pro ulozeni info o polozce cache a jeji score pro psani vlastni sort funkce GetSortedScoreArayList
    /// </summary>
    public class ShrinkCacheItemInfo
    {
        string key;
        int score;

        public ShrinkCacheItemInfo(string key, int score)
        {
            this.key = key;
            this.score = score;
        }

        public string Key
        {
            get
            {
                return key;
            }
        }

        public int Score
        {
            get
            {
                return score;
            }
        }
    }

    /// <summary>
    /// Trida porovnava skore. Vola ve funkci GetSortedScoreArayList ArrayList.Sort
    /// </summary>
    class ShrinkCacheScoreComparer : IComparer
    {
        /// <summary>
        /// Sorts in ascending score order, so the lowest-scoring items come first and are removed
        /// first.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            // Every argument is cast without a check, so the list must contain only
            // ShrinkCacheItemInfo objects.
            if (((ShrinkCacheItemInfo)x).Score == ((ShrinkCacheItemInfo)y).Score) return 0;
            else if (((ShrinkCacheItemInfo)x).Score > ((ShrinkCacheItemInfo)y).Score) return 1;
            else return -1;
        }
   }
}
