/*
 * Typed BasicCollection of LegalTitle objects with a core-and-name constructor and a
 * parent-collection constructor, both passed to the base. The integer indexer casts GetObject's
 * result to LegalTitle.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Legal titles of processing personal data.
    /// </summary>
    public class LegalTitleCollection : BasicCollection
    {
        public LegalTitleCollection(BusinessCore core, String Name)
            : base(core, Name)
        { }

        public LegalTitleCollection(BasicCollection parentCollection)
            : base(parentCollection)
        { }

        public LegalTitle this[int index]
        {
            get { return (LegalTitle)GetObject(index); }
        }
    }
}
