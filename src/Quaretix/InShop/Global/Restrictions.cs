using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Global
{
    /// <summary>
    /// Licensed value of one restriction as read from the licence data.
    /// </summary>
    public class RestrictionValue
    {
        /// <summary>Allowed value: a count, a flag or a list.</summary>
        public object Value { get; set; }

        /// <summary>Licensed version.</summary>
        public string Version { get; set; }

        /// <summary>The restriction can be bought.</summary>
        public bool BuyEnabled { get; set; }

        public int? Rank { get; set; }
    }

    /// <summary>
    /// The restrictions of the licence, by name; filled from the licence data when the shop
    /// starts and checked by RestrictionChecker.
    /// </summary>
    public static class Restrictions
    {
        private static readonly Dictionary<String, RestrictionValue> _Table = new Dictionary<String, RestrictionValue>();

        public static Dictionary<String, RestrictionValue> Table
        {
            get { return _Table; }
        }
    }
}
