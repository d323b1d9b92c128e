using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Working list of assigned processing reasons (not a stored collection).
    /// </summary>
    public class AssignedProcessingReasonList : List<AssignedProcessingReason>
    {
        /// <summary>
        /// The first assignment of the processing reason, or null.
        /// </summary>
        public AssignedProcessingReason FindReason(ProcessingReason reason)
        {
            foreach (AssignedProcessingReason ar in this)
                if (ar.IDProcessingReason == reason.IDProcessingReason)
                    return ar;
            return null;
        }
    }
}
