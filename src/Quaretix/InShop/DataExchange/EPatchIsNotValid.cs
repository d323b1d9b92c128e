/*
 * Plain exception type, built with or without a message.
 */
using System;

namespace Quaretix.InShop.DataExchange
{
    public class EPatchIsNotValid: Exception
    {
        public EPatchIsNotValid() : base() { }
        public EPatchIsNotValid(string message) : base(message) { }
    }
}
