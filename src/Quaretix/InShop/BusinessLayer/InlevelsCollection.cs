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

		public new Inlevels this[int index]
		{
			get { return (Inlevels)GetObject(index); }
		}

		/// <summary>
		/// The placement of the product in the level, or null.
		/// </summary>
		public Inlevels FindByIDLevel(int IDLevel)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].IDLevel == IDLevel) return this[i];
			return null;
		}

		/// <summary>
		/// Marks the placements of the object with the external ID, read from an exchange file, as
		/// root placements: the placements in their parent levels are not created from them.
		/// </summary>
		internal void AddRootLevel(string externalID)
		{
			for (int i = 0; i < Count; i++)
				this[i].IsRootLevel = true;
		}

		/// <summary>
		/// Only the given placement stays the main one.
		/// </summary>
		internal void ResetIsMain(Inlevels main)
		{
			for (int i = 0; i < Count; i++)
				if (this[i] != main && this[i].IsMain) this[i].IsMain = false;
		}
	}
}
