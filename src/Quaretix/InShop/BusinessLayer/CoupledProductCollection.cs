using System;
using System.Data;
using System.Xml;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;

using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer {
/// <summary>
/// Coupled products of a product. The significance filter in the query selects the bind kind.
/// </summary>
public class CoupledProductCollection: ProductBindCollection {
	#region Konstruktory
	public CoupledProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner): 
		base(inpBussinessCore, inpName, Owner) {
	}
	
	public CoupledProductCollection(BusinessCore inpBussinessCore, string inpName): 
		base(inpBussinessCore, inpName) {}
	
	public CoupledProductCollection(BasicCollection inParentCollection): 
		base(inParentCollection) {
	}
	
	public CoupledProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) {
	}
	
	#endregion
	protected override void AddBasicConditions()
	{
		base.AddBasicConditions();
		// For exchange, auto-grouped bindings are left out of both the query and the view filter.
		if (_BusinessCore.ForExchange) {
			AddFilterForAutoGrouped();
		}
	}
	
    private void AddFilterForAutoGrouped()
	{
		// vyloučí hodnotu 7 (EnumCoupledProductSignificance.Autogrouped)
		ConstraintDef constraint = _BusinessCore.Config.GetConstraint("CoupledProductSignificance");
		if (constraint == null)
			throw new EConstraintMissing("Chyba konfigurace, constraint CoupledProductSignificance nenalezen");
		
		WhereFilterValue filter = _DynamicSql.FilterRoot.AddFilterValue(constraint);
		filter.CompareOperator = EnumCompareOperator.NONEQUAL;
		filter.Value = (Int16)EnumCoupledProductSignificance.Autogrouped;

		filter = ViewFilter.FilterRoot.AddFilterValue(constraint);
		filter.CompareOperator = EnumCompareOperator.NONEQUAL;
		filter.Value = (Int16)EnumCoupledProductSignificance.Autogrouped;
	}
    
	internal override BaseModule Get_Module() {
		return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
	}
    
    #region public fce
    /// <summary>
    /// Hides the base indexer so callers get CoupledProduct even when objects are not materialised.
    /// </summary>
    public new CoupledProduct this[int index] { //overide indexer, aby bylo jisté, že i v neobjektovém modu je vracen spravný prvek
		get {
			return ((CoupledProduct)GetObject(index));
		}
	}
	
	/// <summary>
	/// Vrací true pokud kolekce obsahuje prvek typu BandedDispatch s BandedProduct == interní Product
	/// </summary>
	/// <param name="product">metoda Compare objektu BandedProduct - prvku kolekce</param>
	/// <returns></returns>
	public virtual bool ContainsBanded(Product product)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].BandedProduct.Compare(product)) return true;
		}
		return false;
	}
    
    #region GetParameters
    
    /// <summary>
	/// vraci kolekci ProductPropertyRefinements, navazanou na dany CoupledProduct
	/// </summary>
	/// <param name="coupledProduct"></param>
	/// <returns></returns>
	public ProductPropertyRefinementCollection GetParameters(CoupledProduct coupledProduct) {
		if (_parametersSubQuery == null) {
			_parametersSubQuery = new SubQueryPageCollection(this, typeof(ProductPropertyRefinementCollection), "IDProduct");
			_parametersSubQuery.InPropertyIndex = "IDCoupledProduct";
		}
		return _parametersSubQuery.FindValuesByID(coupledProduct.CollectionIndex) as ProductPropertyRefinementCollection;
	}
    #endregion //GetParameters
    
    /// <summary>
    /// Random selection cannot be served from a sorted segment, so it disables segmentation.
    /// </summary>
    protected override bool getSegmentationPossible() {
		if (IsRandom)
			return false;

		return true;
	}
	
	/// <summary>
	/// Only for the plain types. The significance filter present decides the bind type. Grouped
	/// together with Autogrouped counts as AllGrouped.
	/// </summary>
	public override EnumProductBindType? getProductBindType() {
		//neresi se - alarm, unspecified
		if (GetType() == typeof(CoupledProductCollection)
			|| GetType() == typeof(CoupledProductCollectionForProduct))
		{
			WhereConstraint wc = new WhereConstraint();
			wc.Constraint = "CoupledProductSignificance";
			wc.Operator = "=";
			WhereFilterValue filter = DynamicSql.FilterRoot.FindExactWhereValue(wc, (short)EnumCoupledProductSignificance.Recommended);
			if (filter != null)
				return EnumProductBindType.RecommendedProduct;
			
			filter = DynamicSql.FilterRoot.FindExactWhereValue(wc, (short)EnumCoupledProductSignificance.SpecRecommended);
			if (filter != null)
				return EnumProductBindType.SpecRecommendedProduct;
			
			filter = DynamicSql.FilterRoot.FindExactWhereValue(wc, (short)EnumCoupledProductSignificance.Alternative);
			if (filter != null)
				return EnumProductBindType.AlternativeProduct;
			
			filter = DynamicSql.FilterRoot.FindExactWhereValue(wc, (short)EnumCoupledProductSignificance.Banded);
			if (filter != null)
				return EnumProductBindType.BandedProduct;
			
			filter = DynamicSql.FilterRoot.FindExactWhereValue(wc, (short)EnumCoupledProductSignificance.Grouped);	
			if (filter != null) {
				filter = DynamicSql.FilterRoot.FindExactWhereValue(wc, (short)EnumCoupledProductSignificance.Autogrouped);
				if (filter != null)
					return EnumProductBindType.AllGroupedProduct;
				else
					return EnumProductBindType.GroupedProduct;
			}
			
			filter = DynamicSql.FilterRoot.FindExactWhereValue(wc, (short)EnumCoupledProductSignificance.Autogrouped);
			if (filter != null)
				return EnumProductBindType.AutoGroupedProduct;
		}
		
		return base.getProductBindType();
	}
    
	/// <summary>
	/// Copies up to maxCount of the first items into a new manually filled collection of the same
	/// type.
	/// </summary>
	public CoupledProductCollection GetMaxItems(int maxCount) {
		object[] ctorParams = new object[] { _BusinessCore, "MaxCountCoupledProductCollection" };
		CoupledProductCollection cfc = Activator.CreateInstance(this.GetType(), ctorParams) as CoupledProductCollection;
		cfc.ManuallyFilled = true;
		for (int i = 0; i < Math.Min(maxCount, this.Count); i++) {
			cfc.Add(this[i]);
		}
		
		return cfc;
	}
	#endregion //public fce

	
	/// <summary>
	/// Funkce, kterou pouziva exchange Objekt a vraci objekt, ktery je pouzivany pro lokalizaci daneho objektu na klientovi. Pokud false, je pouzita standardni logika identifikace.
	/// </summary>
	/// <param name="name">jedno z policek UniqueIdentifierKey</param>
	/// <param name="Value">dana hodnota - odpovidajici policku UniqueIdentifierKey</param>
	/// <returns>true - pokud je policko UniqueIdentifierKey specialni, a objekt je vracen v Value</returns>
	protected internal override bool IsSpecialUniqueIDForExchange(string name, XmlNode node, ref object Value)
	{
		//identifikuje se podle auto created a daneho produktu a co není autocreated (je v data v n doc)
		if (name.ToLower() == "autocreated")
		{
			XmlNode nodeAuto = StaticFunctions.GetNode(node, name);
			if (nodeAuto == null) {
				Value = false;
				return true;
			}
		}
		return false;
	}

	
	private SubQueryPageCollection _parametersSubQuery = null;
}
}
