/*
 * Plain exception type, with a parameterless and a message constructor.
 */
using System;

namespace Quaretix.InShop.DataExchange
{
    public class EPatchNotFound:Exception
    {
        public EPatchNotFound() : base() { }
        public EPatchNotFound(string message) : base(message) { }
    }
}
