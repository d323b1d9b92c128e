/*
 * Holds per-language attribute records for a text value and finds the one for a given language by
 * comparing IDLanguage. When the collection is owned by a PropertyTextValue, Add rejects a second
 * record for a language that is already present; with any other owner it adds without checking.
 * The Exchange subclass only exposes a public constructor without an owner.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class PropertyTextValueLangAttrsCollection : BasicCollection
    {
        /// <summary>
        /// Kolekce presunuta mimo konstruktor
        /// </summary>
        /// <param name="inpBussinessCore"></param>
        /// <param name="Name"></param>
        /// <param name="Owner"></param>
        internal PropertyTextValueLangAttrsCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {
        }

        internal PropertyTextValueLangAttrsCollection(BusinessCore inpBussinessCore, string Name)
            : base(inpBussinessCore, Name)
        {
        }

        /// <summary>
        /// Returns null for a null language or when no record matches; otherwise the first match
        /// wins.
        /// </summary>
        public PropertyTextValueLangAttrs FindValueByLanguage(Language lang)
        {
            if (lang != null)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].IDLanguage == lang.IDLanguage)
                        return this[i];
                }
            }
            return null;
        }

        new public PropertyTextValueLangAttrs this[int index]
        {
            get
            {
                return (PropertyTextValueLangAttrs)GetObject(index);
            }
        }

        public override void Add(BaseBusinessObject businessObject)
        {
            //provede pouziti metody Add() pouze pokud jsou v kolekci unikatni jazyky
            if (ParentObject != null && ParentObject is PropertyTextValue)
            {
                PropertyTextValueLangAttrs pTextValLangAttrsAdded = businessObject as PropertyTextValueLangAttrs;
                // The uniqueness check reads each record's Language object, while
                // FindValueByLanguage compares IDLanguage directly.
                int addedIDLanguage = pTextValLangAttrsAdded.Language.IDLanguage;

                for (int i = 0; i < Count; i++)
                {
                    int existedIDLanguage = this[i].Language.IDLanguage;

                    // The exception is thrown before base.Add, so the collection is left unchanged
                    // when a language is duplicated.
                    if (existedIDLanguage == addedIDLanguage)
                        throw new ArgumentException("Attrs for IDlanguage=" + addedIDLanguage + " already exists in collection");
                }
            }

            base.Add(businessObject);
        }
    }

    public class PropertyTextValueLangAttrsCollectionExchange : PropertyTextValueLangAttrsCollection
    {
        public PropertyTextValueLangAttrsCollectionExchange(BusinessCore inpBussinessCore, string Name)
            : base(inpBussinessCore, Name)
        {
        }

    }
}
