/*
 * Holds a private string-keyed dictionary of objects and takes friendly objects by key through
 * Add.
 */
using System;
using System.Collections.Generic;

using Quaretix.InShop.Modules.Statistics;

using BL = Quaretix.InShop.BusinessLayer;




namespace Quaretix.InShop.Modules.FriendlyURL
{
    sealed class FriendlyNamesHashtable
    {
        public void Add(string Key, FriendlyBaseObject Value)
        {
            // A null Value throws ArgumentNullException naming the parameter, and Key is not
            // checked.
            if (Value == null) throw new ArgumentNullException("Value");
        }

        private Dictionary<String, Object> _Items = new Dictionary<string, object>();
    }
}
