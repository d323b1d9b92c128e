/*
 * Typed collection of EetTransferRecord objects built on BasicCollection. The indexer casts each
 * stored object to EetTransferRecord, and FindByGuid walks the items by position through that
 * indexer to find a record by its guid.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer {
    public class EetTransferRecordCollection : BasicCollection {

        /// <param name="inpBussinessCore">Odkaz na business core</param>
        public EetTransferRecordCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

        /// <param name="inpBusinessCore">Odkaz na business core</param>
        internal EetTransferRecordCollection(BusinessCore inpBusinessCore, string inpName, BaseBusinessObject owner) : base(inpBusinessCore, inpName, owner) { }

        internal EetTransferRecordCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

        internal override BaseModule Get_Module() {
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }

        public EetTransferRecord this[int index] {
            get { return (EetTransferRecord)GetObject(index); }
        }

        /// <summary>
        /// Linear scan from index 0 that returns the first record whose guid matches. With no
        /// match, or an empty collection, it returns null, so callers must check the result.
        /// </summary>
        public EetTransferRecord FindByGuid(Guid guid) {
            for (int i = 0; i < Count; i++) {
                if (this[i].guid == guid)
                    return this[i];
            }
            return null;
        }
    }
}
