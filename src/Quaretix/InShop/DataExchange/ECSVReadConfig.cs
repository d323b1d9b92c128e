/*
 * Exception carrying a message, or wrapping another exception and reusing its message.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class ECSVReadConfig : Exception {
        public ECSVReadConfig(Exception e)
            : base(e.Message, e) { }

        public ECSVReadConfig(string message)
            : base(message) { }
    }

}
