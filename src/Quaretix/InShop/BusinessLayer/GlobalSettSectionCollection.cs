/*
 * Typed collection of global setting sections: construction is passed to BasicCollection, and the
 * indexer casts each stored object to GlobalSettSection.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class GlobalSettSectionCollection : BasicCollection
    {
        public GlobalSettSectionCollection(BusinessCore inpBussinessCore, string Name):base(inpBussinessCore, Name)
        {
        }

        /// <summary>
        /// The owner-bound constructor is internal, while the constructor taking only a name is
        /// public.
        /// </summary>
        internal GlobalSettSectionCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {
        }

        public GlobalSettSection this[int index]
        {
            get
            {
                return (GlobalSettSection)GetObject(index);
            }
        }
    }
}
