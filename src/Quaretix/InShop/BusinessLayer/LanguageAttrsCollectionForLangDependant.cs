/*
 * Subclass of LanguageAttrsCollection that adds no members; both constructors pass their arguments
 * straight to the base, so it behaves exactly like its parent.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
    public class LanguageAttrsCollectionForLangDependant : LanguageAttrsCollection
    {
        public LanguageAttrsCollectionForLangDependant(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore,inpName){ }

        public LanguageAttrsCollectionForLangDependant(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore,inpName,Owner){ }
    }
}
