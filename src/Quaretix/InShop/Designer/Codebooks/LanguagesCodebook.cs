/*
 * Codebook of languages for SimpleCodebook. It lists the business core's languages, gets new items
 * from the core's CreateNewLanguage rather than a constructor, and defaults its caption to
 * "Languages".
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    public class LanguagesCodebook : SimpleCodebook
    {
        protected override BasicCollection GetCollection()
        {
            return Infrastructure.BusinessCore.GetLanguages();
        }

        protected override BaseBusinessObject CreateItem()
        {
            return Infrastructure.BusinessCore.CreateNewLanguage();
        }

        protected override string DefaultCaption
        {
            get { return "Languages"; }
        }
    }
}
