using System;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.BusinessLayer.EventListener
{
    /// <summary>
    /// Receives the business core's object events while BusinessCore.EventListenerEnabled is on
    /// and records them in the core's log.
    /// </summary>
    public class EventListener
    {
        private BusinessCore _BusinessCore;

        public EventListener(BusinessCore core)
        {
            _BusinessCore = core;
        }

        /// <summary>
        /// An object was deleted from the table.
        /// </summary>
        public void OnDeleteItem(int primaryKey, string sqlTable)
        {
            if (_BusinessCore.LogModule == null) return;
            MessageLogRequest request = new MessageLogRequest((int)MessagePriority.Info, "Deleted " + sqlTable + " " + primaryKey.ToString());
            request.LogFileID = LogFileIdentifier.BusinessLayer;
            request.RequestType = LogRequestType.Information;
            _BusinessCore.LogModule.WriteMessage(request);
        }
    }
}
