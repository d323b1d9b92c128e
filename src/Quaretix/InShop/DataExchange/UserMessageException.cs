/*
 * Exception whose only constructor takes the message text; it adds nothing beyond Exception's own
 * members.
 */
using System;
using System.Data.Common;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.DataExchange {
    public class UserMessageException : Exception {
        public UserMessageException(String Message)
            : base(Message) { }
    }
}
