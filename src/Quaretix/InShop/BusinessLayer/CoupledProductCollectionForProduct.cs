using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer {
//hack, protoze XML serializre s obobnou tridou delalo problemy
/// <summary>
/// Potomek CPC, ktery se bere proda produkty navazane na produkt, kterymu navazane nejsou
/// </summary>
public class CoupledProductCollectionForProduct : CoupledProductCollection {
	#region Konstruktory
	public CoupledProductCollectionForProduct(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner): base(inpBussinessCore, inpName, Owner) {
	}
	
	public CoupledProductCollectionForProduct(BusinessCore inpBussinessCore, string inpName): base(inpBussinessCore, inpName) {}
	
	public CoupledProductCollectionForProduct(BasicCollection inParentCollection): base(inParentCollection) {
	}
	
	public CoupledProductCollectionForProduct(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) {
	}
	#endregion
}
}
