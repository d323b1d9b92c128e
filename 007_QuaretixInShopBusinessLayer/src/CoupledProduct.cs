using System;
using System.Data;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer {
public class CoupledProduct: BaseBusinessObject {

	#region Constructors

	public CoupledProduct(BusinessCore inpBussinessCore, string Name)
		: base(inpBussinessCore, Name)
	{
	}

	public CoupledProduct(IBaseBusinessCore inpBussinessCore, string Name, DataTable inpTable, int rowNo)
		: base(inpBussinessCore, Name, inpTable, rowNo)
	{
	}

	public CoupledProduct(BaseBusinessObject inpParent, DataTable inpTable, int rowNo)
		: base(inpParent, inpTable, rowNo)
	{
	}

	#endregion

	#region Properties
	public Product BandedProduct {
		get {
			if (FullyLoaded) {
				return _BandedProduct;
			} else {
				// Loaded on demand through the related-product key, unless the object is fully
				// loaded.
				return (Product)TryFill(ref _BandedProduct, CS.RelatedProduct.BandedProduct, true);
			}
		}
	}
	
	public ProductAssessmentCollection Assessments {
		get {
			// When fully loaded this returns the field as is, which may be null.
			if (FullyLoaded || _ColAssessments != null)
				return _ColAssessments;

			_ColAssessments = (ProductAssessmentCollection)InitNeedCollection(_ColAssessments, CC.T_ProductAssessment, CS.ISObjectProperty.IDISObject);

			//	Need to fill child objects
			bool find_ok = FillDirectCollection(CC.T_ProductAssessment, CS.T_ISObject, CS.ISObject.IDISObject, CS.ISObjectProperty.IDISObject, _ColAssessments);
			if (find_ok)
			{
				return _ColAssessments;
			}

			// Falls back to the cache when filling from loaded data finds nothing.
			_ColAssessments = _BusinessCore.CacheFindCollection(_ColAssessments) as ProductAssessmentCollection;
			return _ColAssessments;
		}
	}

	public CategoriesInLevelsCollection InLevels {
		get {
			// The check accepts four collection types, but the cast below needs
			// InlevelsCollection, so other types fail with a cast exception.
			if ((!(ParentCollection is InlevelsCollection)) && (!(ParentCollection is URLReferenceCollection)) && (!(ParentCollection is GroupedProductCollection)) && (!(ParentCollection is GroupedWithProductCollection)))
				throw (new EBusinessException("Sort can be used only upon InLevelsCollection, not "+ParentCollection.GetType().ToString()));
			
			InlevelsCollection col = (InlevelsCollection)ParentCollection;
			if (col.SubCategory == null)
				throw (new EBusinessException("Collection is not set for individual SubCategory: "+ParentCollection.GetType().ToString()));
			
			// The result is cached per subcategory and rebuilt when IDAssignedProductCategories
			// changes.
			if (_CacheInLevel == null || !object.Equals(_CacheInLevelIDAssignedProductCategories, col.SubCategory.IDAssignedProductCategories)) {
				_CacheInLevel = fillLevelCount();
				_CacheInLevelIDAssignedProductCategories = col.SubCategory.IDAssignedProductCategories;
			}
			
			return _CacheInLevel;
		}
	}
	
	#endregion

	/// <summary>
	/// Zjistí, kolik je vlastně záznamů v InLevelu na dané úrovni
	/// </summary>
	/// <returns></returns>
	private CategoriesInLevelsCollection fillLevelCount()
	{
		if ((!(ParentCollection is InlevelsCollection)) && (!(ParentCollection is URLReferenceCollection)) && (!(ParentCollection is GroupedProductCollection)) && (!(ParentCollection is GroupedWithProductCollection)))
			throw (new EBusinessException("Sort can be used only upon InLevelsCollection, not "+ParentCollection.GetType().ToString()));
	
		InlevelsCollection col = (InlevelsCollection)ParentCollection;
		if (col.SubCategory == null)
			throw (new EBusinessException("Collection is not set for individual SubCategory: "+ParentCollection.GetType().ToString()));
			
		// Calls the CategoriesInLevels procedure with the subcategory and the parent product key.
		CategoriesInLevelsCollection catlvlCol = new CategoriesInLevelsCollection(_BusinessCore, "CategoriesInLevelsCollection");
		ProcedureCallWithValues pcv = new ProcedureCallWithValues(_BusinessCore.Config.GetConstraint("CategoriesInLevels").Procedure);
		pcv.ParamValues.Add("IDAssignedProductCategories", col.SubCategory.IDAssignedProductCategories);
		pcv.ParamValues.Add("IDProduct", col.ParentObject.PrimaryKey);
		pcv.Prepare();
		
		catlvlCol.LoadObjectData(pcv);
		
		return catlvlCol;
	}
	
	#region privates

	public override string[] FullyLoadedList { get {
			return new String[] {CS.RelatedProduct.CoupledProduct, CS.ISObjectProperty.IDISObject, CS.RelatedProduct.CoupledProductSignificance};
	}}

	private Product _BandedProduct;
	private ProductAssessmentCollection _ColAssessments = null;
	private CategoriesInLevelsCollection _CacheInLevel = null;
	private object _CacheInLevelIDAssignedProductCategories = null;
	
	#endregion
}
}
