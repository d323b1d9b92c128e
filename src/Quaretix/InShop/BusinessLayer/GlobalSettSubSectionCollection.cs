/*
 * Typed collection of global setting subsections; both constructors pass straight to
 * BasicCollection, and the indexer casts each item to GlobalSettSubSection.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class GlobalSettSubSectionCollection : BasicCollection
    {
        /// <summary>
        /// Both constructors are internal, so only this assembly can create the collection.
        /// </summary>
        internal GlobalSettSubSectionCollection(BusinessCore inpBussinessCore, string Name)
            : base(inpBussinessCore, Name)
        {
        }

        internal GlobalSettSubSectionCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {
        }

        public GlobalSettSubSection this[int index]
        {
            get
            {
                return (GlobalSettSubSection)GetObject(index);
            }
        }
    }
}
