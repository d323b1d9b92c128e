using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class InlevelsCollection:ProductBindCollection
	{
		#region Konstruktory

		public InlevelsCollection(BusinessCore inpBussinessCore, string Name) : 
			base(inpBussinessCore, Name){

		}
		
		
		public InlevelsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner): 
			base(inpBussinessCore, inpName, Owner) {

		}
		
		public InlevelsCollection(BasicCollection inParentCollection): 
			base(inParentCollection) {

		}
		
		public InlevelsCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : 
			base(inpBussinessCore, objAttrsList) {

		}
		
		#endregion

        /// <summary>
        /// Fixes the bind type, so segment counts use Inlevels whatever filters are set.
        /// </summary>
        public override EnumProductBindType? getProductBindType() {
			return EnumProductBindType.Inlevels;
		}
	}
}
