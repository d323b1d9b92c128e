/*
 * Exception type that carries only a message, derived from ApplicationException.
 */
using System;

namespace Quaretix.InShop.Modules.Statistics
{
    public class EUnknownReport : ApplicationException
    {
        public EUnknownReport(string message) : base(message)
        {
        }
    }
}
