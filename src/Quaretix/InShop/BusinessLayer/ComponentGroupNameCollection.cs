/*
 * Collection of component group names that adds no behavior of its own: each constructor only
 * forwards its core, name, owner or attribute list to BasicCollection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ComponentGroupNameCollection : BasicCollection
	{
		#region Konstruktory

		public ComponentGroupNameCollection(BusinessCore inpBussinessCore, string Name) : 
			base(inpBussinessCore, Name){

		}
		
		
		public ComponentGroupNameCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner): 
			base(inpBussinessCore, inpName, Owner) {

		}
		
		public ComponentGroupNameCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : 
			base(inpBussinessCore, objAttrsList) {

		}
		#endregion
	}
}
