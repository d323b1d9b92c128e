/*
 * Page identifier collections built on BasicCollection. The public constructor takes only a core
 * and a name. The owner-bound constructor is protected and is reached through
 * PageIdentifierForTemplateCollection, which ties the collection to a Template.
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.LayoutModule
{
    public class PageIdentifierCollection : BasicCollection
    {
        public PageIdentifierCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) 
        { }

        protected PageIdentifierCollection(BusinessCore inpBussinessCore, string inpName, Template Owner)
            : base(inpBussinessCore, inpName, Owner)
        {}
    }

    public class PageIdentifierForTemplateCollection : PageIdentifierCollection
    {
        public PageIdentifierForTemplateCollection(BusinessCore inpBussinessCore, string inpName, Template Owner) : base(inpBussinessCore, inpName, Owner)
        {}
    }
}
