/*
 * Carries one log action between Logger's steps: the inherited fields plus visit, account, client,
 * campaign and robot data, filled by getActionInfo and initVisit and then sent to stored
 * procedures.
 */
using System;

namespace Quaretix.InShop.Modules.StatLog
{
    /// <summary>
    /// LogActionInfo with additional properties for internal use
    /// </summary>
    [Serializable()]
    class InternalActionInfo : LogActionInfo
    {
        public int IDAccount; 
        public int IDAccountPartner;
        public int IDVisit;
        public LogActionEnum IDAction;
        public string IPAddress;
        public bool isRegistered;
        public string Referer;
        public int IDProfile;
        public string Campaign;
        public bool isOldVisitor;
        public int IDMailingAddress = 0;
        /// <summary>
        /// Holds the 1-based position of the first matching user-agent fragment in Logger's robot
        /// list; 0 means no fragment matched.
        /// </summary>
        public int Robot = 0;
        public bool isNoLog = false;
    }
}
