/*
 * Exception whose single constructor takes just a message string.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class EXmlProcedureDisabledForCollection : Exception {

        public EXmlProcedureDisabledForCollection(string message)
            : base(message) { }
    }
}
