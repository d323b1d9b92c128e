/*
 * Exception with no members of its own, built either empty or from a message string.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class ECommunicationSettingError : Exception {

        public ECommunicationSettingError()
            : base() {
        }

        public ECommunicationSettingError(String message)
            : base(message) {
        }
    }
}
