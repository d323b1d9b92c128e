/*
 * Variant of the transfer record collection owned by an EetProvider. It adds no members and
 * forwards each of its three constructors to EetTransferRecordCollection, narrowing the owner
 * parameter to EetProvider and making the owner and parent-collection constructors public.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer {
    public class EetTransferRecordCollectionForProvider : EetTransferRecordCollection{

        /// <param name="inpBussinessCore">Odkaz na business core</param>
        public EetTransferRecordCollectionForProvider(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

        /// <param name="inpBusinessCore">Odkaz na business core</param>
        public EetTransferRecordCollectionForProvider(BusinessCore inpBusinessCore, string inpName, EetProvider owner) : base(inpBusinessCore, inpName, owner) { }           
                
        public EetTransferRecordCollectionForProvider(BasicCollection inParentCollection) : base(inParentCollection) { }        
    }
}
