/*
 * Holds LanguageAttrs objects on top of BasicCollection. The indexer casts each stored object back
 * to LanguageAttrs, and FindValueByLanguage looks an entry up by its language ID.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
    public class LanguageAttrsCollection : BasicCollection
    {
        public LanguageAttrsCollection(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName) { }
        public LanguageAttrsCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName,Owner) { }
        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        public LanguageAttrs this[int index]
        {
            get { return (LanguageAttrs)GetObject(index); }
        }

        //Vrati LanguageAttrs pre dany jazyk
        public LanguageAttrs FindValueByLanguage(int inIDLanguage)
        {
            // Scans in stored order and returns the first match, so the earliest entry wins when
            // language IDs repeat; an empty collection or no match gives null.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Language.IDLanguage == inIDLanguage)
                    return this[i];
            }
            return null;
        }

    }
}
