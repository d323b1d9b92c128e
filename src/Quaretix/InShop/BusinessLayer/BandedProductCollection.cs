/*
 * Restricts a coupled-product collection to rows of the Banded significance. The constructors only
 * pass their arguments on to CoupledProductCollection, and AddBasicConditions places the same
 * equality filter on the CoupledProductSignificance constraint into both the SQL query and the
 * view filter.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer {
//hack, protoze XML serializre s obobnou tridou delalo problemy
/// <summary>
/// Potomek CPC, ktery se bere proda produkty navazane na produkt, kterymu navazane nejsou
/// </summary>
public class BandedProductCollection : CoupledProductCollection {
	#region Konstruktory
	public BandedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner): base(inpBussinessCore, inpName, Owner) {
	}
	
	public BandedProductCollection(BasicCollection inParentCollection): base(inParentCollection) {}
	
	public BandedProductCollection(BusinessCore inpBussinessCore, string inpName): base(inpBussinessCore, inpName) {}
	
	public BandedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) {
	}
	#endregion
	
	/// <summary>
	/// The base override is not called, so the exchange-only exclusion of auto-grouped rows is not
	/// added here; the equality on Banded already keeps out every other significance.
	/// </summary>
	protected override void AddBasicConditions()
	{
		WhereFilterValue filter = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
		filter.CompareOperator = EnumCompareOperator.ISEQUAL;
		filter.Value = (short)EnumCoupledProductSignificance.Banded;

		filter = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
		filter.CompareOperator = EnumCompareOperator.ISEQUAL;
		filter.Value = (short)EnumCoupledProductSignificance.Banded;
	}

}
}
