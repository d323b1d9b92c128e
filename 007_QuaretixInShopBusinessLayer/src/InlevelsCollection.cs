using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class InLevelsCollection:ProductBindCollection
	{
		#region Konstruktory

		public InLevelsCollection(BusinessCore inpBussinessCore, string Name) : 
			base(inpBussinessCore, Name){

		}
		
		
		public InLevelsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner): 
			base(inpBussinessCore, inpName, Owner) {

		}
		
		public InLevelsCollection(BasicCollection inParentCollection): 
			base(inParentCollection) {

		}
		
		public InLevelsCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : 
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
