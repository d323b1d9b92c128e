using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer {
/// <summary>
/// Potomek CPC, ktery se bere jako produkty, ktere jsou nabizeny jako prislusenstvi. V dane kolekci se nachaze link na informace o produktu a v BandedProduct na daný produkt. 
/// </summary>
public class BandedToProductCollection : CoupledProductCollection {
	#region Konstruktory
	public BandedToProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
		: base(inpBussinessCore, inpName, Owner) {
	}
	
	public BandedToProductCollection(BasicCollection inParentCollection)
		: base(inParentCollection) {
	}
	
	public BandedToProductCollection(BusinessCore inpBussinessCore, string inpName): base(inpBussinessCore, inpName) {}
	
	public BandedToProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) {
	}
	#endregion
	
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
