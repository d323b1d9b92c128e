/*
 * Typed collection of URLReferenceLangAttrs with a lookup by language ID.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class URLReferenceLangAttrsCollection : BasicCollection
    {
        public URLReferenceLangAttrsCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
        }
        public URLReferenceLangAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
        {
        }
        public URLReferenceLangAttrs this[int index]
        {
            // Casts the result of GetObject, so an item of any other type throws
            // InvalidCastException.
            get { return (URLReferenceLangAttrs) GetObject(index); }
        }

        /// <summary>
        /// Scans in index order and returns the first match, so duplicates resolve to the lowest
        /// index. Returns null when no entry matches or the collection is empty.
        /// </summary>
        public URLReferenceLangAttrs FindAttrsByLang(Language Lang)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].IDLanguage == Lang.IDLanguage)
                    return this[i];
            }

            return null;
        }
    }
}
