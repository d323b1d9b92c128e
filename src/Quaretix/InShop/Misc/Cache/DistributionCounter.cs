using System;
using System.Web;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Counter pro distribuci, napr. cas operace dle max. 5, 10, 20, 50, 100s
    /// </summary>
    public class DistributionCounter
    {
        private int[] _distributionLimits = null;
        private int[] _distributionCounts = null;

        /// <summary>
        /// Konstruktor DistributionCounter
        /// </summary>
        public DistributionCounter(int[] distributionLimits)
        {
            // The caller's array is stored and then sorted in place, so the caller sees its own
            // array reordered.
            _distributionLimits = distributionLimits;
            Array.Sort<int>(_distributionLimits);
            // Holds one slot per limit plus a final overflow slot for values at or above the
            // largest limit.
            _distributionCounts = new int[distributionLimits.Length + 1];
            // A new int array is already zeroed; this clear changes nothing.
            Array.Clear(_distributionCounts, 0, _distributionCounts.Length);            
        }

        /// <summary>
        /// Prida prvek do counteru
        /// </summary>
        /// <param name="number">Cislo prvku</param>
        public void Add(int number)
        {
            // Linear scan: a value goes into the first bucket whose limit is above it. With limits
            // {5,10}, the value 5 goes to slot 1 and 10 goes to the overflow slot.
            for (int i = 0; i < _distributionLimits.Length; i++)
            {
                if (number < _distributionLimits[i])
                {
                    // The increment is not atomic, so concurrent calls to Add can lose counts.
                    _distributionCounts[i]++;
                    return;
                }
            }
            _distributionCounts[_distributionLimits.Length]++;
        }

        /// <summary>
        /// Vynuluje variable
        /// </summary>
        public void RestartCounters()
        {
            Array.Clear(_distributionCounts , 0 , _distributionCounts.Length);     
        }

        /// <summary>
        /// Umozni ziskat string reprezentujici rozdeleni
        /// </summary>
        /// <returns>Rozdelni hodnot v tomto formatu '0' &lt 0[0] &lt '5' &lt 1[4] ... </returns>
        public string DistributionToString()
        {
            return DistributionToString(false);
        }

        /// <summary>
        /// Umozni ziskat string reprezentujici rozdeleni
        /// </summary>
        /// <param name="full">Zda chci opravu kompletni presny string</param>
        /// <returns>Rozdelni hodnot v tomto formatu '0' &lt 0[0] &lt '5' &lt 1[4] ... </returns>
        public string DistributionToString(bool full)
        {
            string result = String.Empty;
            int i;

            if (full)
            {
                //vypise kompletni string vcetne nuloveho
                result = "'0'";
                if (_distributionLimits.Length > 0)
                {
                    //vypise ji povolene hodnoty
                    for (i = 0; i < _distributionLimits.Length; i++)
                    {
                        // Each slot prints as xN[count] followed by its exclusive upper limit, for
                        // example " < x1[4] < '5'".
                        result += " < x" + i + "[" + _distributionCounts[i] + "] < '" + _distributionLimits[i] + "'";
                    }
                    result += " < x" + _distributionLimits.Length + "[" + _distributionCounts[_distributionLimits.Length] + "]";
                }
                return result;
            }
            else
            {
                //vypise zkraceny string, povolene hodnoty a tecky, aby se kazda rada vcetne tecek objevila jednou

                //Priznak ze uz byla tecka, aby se nepisalo '0' < x...
                bool onlyDots = false;
                //vypise kompletni string vcetne nuloveho
                result = "'0'";
                if (_distributionLimits.Length > 0)
                {
                    // A leading empty bucket replaces the "'0'" prefix with dots, so the output
                    // starts with " ... ".
                    if (_distributionCounts[0] == 0)
                    {
                        result = " ... ";
                        onlyDots = true;
                    }
                    //vypise ji povolene hodnoty
                    for (i = 0; i < _distributionLimits.Length; i++)
                    {
                        if (_distributionCounts[i] == 0)
                        {
                            // A run of empty buckets collapses into a single " ... " marker.
                            if (!onlyDots)
                            {
                                result += " ... ";
                                onlyDots = true;
                            }
                        }
                        else
                        {
                            
                            // After a dots run, the lower bound of the next bucket is printed as
                            // the previous limit, with only a closing quote.
                            if (onlyDots) result += _distributionLimits[i -1] + "' < ";
                            else result += " < ";
                            result += "x" + i + "[" + _distributionCounts[i] + "] < '" + _distributionLimits[i] + "'";
                            onlyDots = false;
                        }
                    }

                    // The overflow slot is the last slot of the counts array and is printed
                    // without an upper limit.
                    if (_distributionCounts[(_distributionCounts.Length -1)] == 0)
                    {
                        if (!onlyDots)
                        {
                            result += " ... ";
                            onlyDots = true;
                        }
                    }
                    else
                    {
                        if (onlyDots) result += _distributionLimits[(_distributionLimits.Length - 1)] + "' < ";
                        else result += " < ";
                        result += "x" + _distributionLimits.Length + "[" + _distributionCounts[_distributionLimits.Length] + "]";
                        onlyDots = false;
                    }
                }
                return result;
            }
        }
    }
}
