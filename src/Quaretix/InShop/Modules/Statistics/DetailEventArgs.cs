/*
 * Event data carrying a report name and its parameter string.
 */
using System;

namespace Quaretix.InShop.Modules.Statistics
{
    public class DetailEventArgs: EventArgs
    {
        public string ReportName;
        public string Params;
    }
}
