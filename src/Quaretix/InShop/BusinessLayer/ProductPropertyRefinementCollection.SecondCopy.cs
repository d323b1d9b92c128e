/*
 * Product property refinements bound to a product, limited in both the data query and the view
 * filter to refinement records; GetItem re-filters the collection to one ID and reads its first
 * item.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer {
	public class ProductPropertyRefinementCollection : ProductBindCollection
	{
		#region Konstruktory

		public ProductPropertyRefinementCollection(BusinessCore inpBussinessCore, string Name): base(inpBussinessCore, Name){

		}
		
		public ProductPropertyRefinementCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner): base(inpBussinessCore, inpName, Owner) 
		{}
		
		public ProductPropertyRefinementCollection(BasicCollection inParentCollection): base(inParentCollection) 
		{}
		
		public ProductPropertyRefinementCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) 
		{}
		#endregion

		/// <summary>
		/// Does not call the base method; the same IsRefinement condition goes into DynamicSql and
		/// ViewFilter so the loaded data and the view select the same records.
		/// </summary>
		protected override void AddBasicConditions()
		{
			// chceme, všechny, tj. i skryté...
			WhereFilterValue filter = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint(CS.PRRefinement.IsRefinement), (short)EnumPRRefinement.RefinementPropertyRefinement);
			filter = ViewFilter.FilterRoot.AddFilterValue( _BusinessCore.Config.GetConstraint(CS.PRRefinement.IsRefinement), (short)EnumPRRefinement.RefinementPropertyRefinement);
		}
		
		public override EnumProductBindType? getProductBindType() {
			return EnumProductBindType.ProductPropertyRefinement;
		}
		
		public ProductPropertyRefinement GetItem(int intIDProductPropertyRefinement) {
			WhereConstraint wc = new WhereConstraint(CS.PRRefinement.IDProductPropertyRefinement);

			int count = this.DynamicSql.FilterRoot.ChildItems.Count;
			// Walks backwards so RemoveAt does not shift the indexes still to visit; any earlier
			// ID filter is dropped, so repeated calls do not stack conditions.
			for (int i = count - 1; i >= 0; i--) {
				WhereFilterValue fv = this.DynamicSql.FilterRoot.ChildItems[i] as WhereFilterValue;
				if (fv == null)
					continue;
				if (fv.Where == wc) {
					this.DynamicSql.FilterRoot.ChildItems.RemoveAt(i);
				}
			}
			WhereFilterValue wfv = this.DynamicSql.FilterRoot.AddFilterValue(wc);
			wfv.Value = intIDProductPropertyRefinement;
			
			// With the old ID filters gone, item 0 is the record whose ID was just set; the
			// as-cast yields null for any other type.
			ProductPropertyRefinement propref = base.GetItem(0) as ProductPropertyRefinement;
			return propref;
		}
	}
}
