/*
 * Codebook of legal titles. It gives SimpleCodebook the business core's legal title collection,
 * creates new LegalTitle objects bound to that core, and supplies "Legal titles" as its default
 * caption.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.Designer.Codebooks.GDPR
{
    public class LegalTitleCodebook : SimpleCodebook
    {
        protected override BasicCollection GetCollection()
        {
            return Infrastructure.BusinessCore.GetLegalTitles();
        }

        protected override BaseBusinessObject CreateItem()
        {
            return new LegalTitle(Infrastructure.BusinessCore);
        }

        protected override string DefaultCaption
        {
            get { return "Legal titles"; }
        }
    }
}
