/*
 * Codebook of processing reason kinds, which AssignedProcessingReasonsControl opens when a reason
 * is added. It lists the core's kinds, creates new ProcessingReasonKind objects bound to the core,
 * and defaults its caption to "Processing reason kinds".
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.Designer.Codebooks.GDPR
{
    public class ProcessingReasonKindCodebook : SimpleCodebook
    {
        protected override BasicCollection GetCollection()
        {
            return Infrastructure.BusinessCore.GetProcessingReasonKinds();
        }

        protected override BaseBusinessObject CreateItem()
        {
            return new ProcessingReasonKind(Infrastructure.BusinessCore);
        }

        protected override string DefaultCaption
        {
            get { return "Processing reason kinds"; }
        }
    }
}
