/*
 * Typed collection of ProductBaseLangAttrs objects, created empty from a name and an optional
 * owner or filled from an attributes list, with a lookup by language id.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class ProductBaseLangAttrsCollection : BasicCollection
    {
        public ProductBaseLangAttrsCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name) { }
        public ProductBaseLangAttrsCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner) { }
        public ProductBaseLangAttrsCollection(BusinessCore inBusinessCore, ObjectAttributesList objAttrs) : base(inBusinessCore, objAttrs) { }

        public ProductBaseLangAttrs this[int index] { get { return (ProductBaseLangAttrs)GetObject(index); } }

        /// <summary>
        /// Linear scan that returns the first element whose Language has the given id, or null when
        /// none matches or the collection is empty.
        /// </summary>
        public ProductBaseLangAttrs FindValueByLanguage(int inIDLanguage)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Language.IDLanguage == inIDLanguage) return this[i];
            }
            return null;
        }
    }
}
