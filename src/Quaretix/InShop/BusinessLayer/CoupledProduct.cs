/*
 * Stores one coupling between two products: CoupledProductAttributes holds the row, and
 * CoupledProduct wraps it as a business object. The protected constructor either loads the stored
 * row by the two product keys and the significance, or fills a new INSERTED object that keeps
 * references to both Product objects. When the coupling is saved, SaveAttrs first saves any of
 * those products still INSERTED and copies their new keys into the row. The small subclasses at
 * the end only fix the significance passed to that constructor.
 */
using System;
using System.Data;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer {
/// <summary>
/// Row of table CoupledProduct: Product (intIDProduct) is coupled with BandedProduct
/// (intIDCoupledProduct) in the given significance.
/// </summary>
[Serializable()]
public class CoupledProductAttributes : BaseAttributes {
	/// <summary>
	/// IDRow is the primary key; int.MinValue marks a row that has no key yet, as it does for the
	/// product keys below.
	/// </summary>
	public int IDRow = int.MinValue;
	public int IDProduct = int.MinValue;
	public int IDCoupledProduct = int.MinValue;
	/// <summary>
	/// Holds an EnumCoupledSignficance code cast to short; the initial 0 matches no member of that
	/// enum.
	/// </summary>
	public short Significance = 0;
	public bool Autocreated = false;

	public override int GetPrimaryKey() {
		return this.IDRow;
	}

	public override void SetPrimaryKey(int Value) {
		this.IDRow = Value;
	}
}

public class CoupledProduct: BaseBusinessObject {

	/// <summary>
	/// Codes as EnumCoupledProductSignificance.
	/// </summary>
	public enum EnumCoupledSignficance : short {
		BANDED = 1,
		RECOMMENDED = 3,
		SPECIALLYRECOMMENDED = 4,
		ALTERNATIVE = 5,
		GROUPED = 6,
		/// <summary>
		/// csExact below has the same value 7, so both names write and match the same stored
		/// significance.
		/// </summary>
		AUTOGROUPED = 7,
		// Auto-grouping rules: the exact rule groups as AUTOGROUPED, which the grouping
		// queries look for; the directions offered for groups without a main product follow it.
		csExact = AUTOGROUPED,
		UpAndDown = 8,
		MainUpOnly = 9,
		MainDownOnly = 10,
		Uncoupled = 11
	}

	#region Constructors

	public CoupledProduct(BusinessCore inpBussinessCore, int PrimaryKey)
		: base(inpBussinessCore, PrimaryKey)
	{
	}

	public CoupledProduct(BusinessCore inpBussinessCore, ObjectData Data, string Property)
		: base(inpBussinessCore, Data, Property)
	{
	}

	public CoupledProduct(BusinessCore inpBussinessCore, ObjectAttributes objAttrs)
		: base(inpBussinessCore, objAttrs)
	{
	}

	/// <summary>
	/// Loads the coupling of inProduct with inCoupledProduct in the significance; when it is not
	/// stored (or either product is unsaved), a new INSERTED one is made if CreateNewIfNotExists.
	/// </summary>
	protected CoupledProduct(BusinessCore inpBussinessCore, Product inProduct, Product inCoupledProduct, EnumCoupledSignficance inSignificance, bool CreateNewIfNotExists)
		: base(inpBussinessCore)
	{
		// Both products are checked before any key is read, so a null argument fails with
		// ENullObject rather than a null reference.
		if (inProduct == null || inCoupledProduct == null)
			throw new Misc.Exceptions.ENullObject();
		// A key of int.MinValue means the product is not saved yet, so no stored coupling can
		// refer to it and the lookup is skipped.
		if (inProduct.PrimaryKey != int.MinValue && inCoupledProduct.PrimaryKey != int.MinValue)
		{
			string[] keys = { "intIDProduct", "intIDCoupledProduct", "intSignificance" };
			object[] values = { inProduct.PrimaryKey, inCoupledProduct.PrimaryKey, (short)inSignificance };
			try
			{
				LoadByForeignKeys(keys, values);
			}
			catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists)
			{
				// When the row is missing and no new one was asked for, the exception is caught
				// and the object keeps the state the base constructor gave it.
				if (CreateNewIfNotExists)
					CreateNew(inProduct, inCoupledProduct, inSignificance);
			}
		}
		else if (CreateNewIfNotExists)
			CreateNew(inProduct, inCoupledProduct, inSignificance);
		else
			throw new Misc.Exceptions.EObjectNotInserted();
	}

	/// <summary>
	/// Keeps the Product objects, not just their keys, because the keys are still int.MinValue for
	/// unsaved products and are only copied again in SaveAttrs.
	/// </summary>
	private void CreateNew(Product inProduct, Product inCoupledProduct, EnumCoupledSignficance inSignificance)
	{
		_Product = inProduct;
		_BandedProduct = inCoupledProduct;
		_Attributes.IDProduct = inProduct.PrimaryKey;
		_Attributes.IDCoupledProduct = inCoupledProduct.PrimaryKey;
		_Attributes.Significance = (short)inSignificance;
		_SaveState = EnumSaveState.INSERTED;
	}

	#endregion

	#region Properties
	public int IDProduct { get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; } }
	public int IDCoupledProduct { get { CheckAttributes("IDCoupledProduct"); return _Attributes.IDCoupledProduct; } }
	public short Significance { get { CheckAttributes("Significance"); return _Attributes.Significance; } }
	public bool Autocreated { get { CheckAttributes("Autocreated"); return _Attributes.Autocreated; } }

	public Product Product {
		get { return _Product = GetPropertyValue("Product", _Product, IDProduct); }
	}

	public Product BandedProduct {
		get { return _BandedProduct = GetPropertyValue("BandedProduct", _BandedProduct, IDCoupledProduct); }
	}
	
	/// <summary>
	/// Built once on first use, for the BandedProduct side of the coupling rather than for Product.
	/// </summary>
	public ProductAssessmentCollection Assessments {
		get {
			if (_ColAssessments == null)
				_ColAssessments = new ProductAssessmentCollection(_BusinessCore, "ProductAssessments", BandedProduct);
			return _ColAssessments;
		}
	}
	
	#endregion

	protected override MicroCore.BaseAttributes Attributes {
		get { return _Attributes; }
	}

	/// <summary>
	/// Unsaved products are saved first, so their keys exist before the coupling row is written.
	/// </summary>
	protected override void SaveAttrs(bool CheckVersion) {
		// Without this step an unsaved product would still carry int.MinValue in the row when
		// base.SaveAttrs writes it.
		if (_Product != null && _Product.SaveState == EnumSaveState.INSERTED) {
			_Product.Save();
			_Attributes.IDProduct = _Product.PrimaryKey;
		}
		if (_BandedProduct != null && _BandedProduct.SaveState == EnumSaveState.INSERTED) {
			_BandedProduct.Save();
			_Attributes.IDCoupledProduct = _BandedProduct.PrimaryKey;
		}
		base.SaveAttrs(CheckVersion);
	}
	
	#region privates

	private CoupledProductAttributes _Attributes = new CoupledProductAttributes();
	private Product _Product;
	private Product _BandedProduct;
	private ProductAssessmentCollection _ColAssessments = null;
	
	#endregion
}

/// <summary>
/// Each subclass passes a fixed significance; for example, BandedProduct loads or creates the row
/// with significance 1.
/// </summary>
public class AlternateProduct : CoupledProduct {
	public AlternateProduct(BusinessCore inpBussinessCore, Product inProduct, Product inCoupledProduct, bool CreateNewIfNotExists)
		: base(inpBussinessCore, inProduct, inCoupledProduct, EnumCoupledSignficance.ALTERNATIVE, CreateNewIfNotExists) { }
}

public class BandedProduct : CoupledProduct {
	public BandedProduct(BusinessCore inpBussinessCore, Product inProduct, Product inCoupledProduct, bool CreateNewIfNotExists)
		: base(inpBussinessCore, inProduct, inCoupledProduct, EnumCoupledSignficance.BANDED, CreateNewIfNotExists) { }
}

public class GroupedProduct : CoupledProduct {
	public GroupedProduct(BusinessCore inpBussinessCore, Product inProduct, Product inCoupledProduct, bool CreateNewIfNotExists)
		: base(inpBussinessCore, inProduct, inCoupledProduct, EnumCoupledSignficance.GROUPED, CreateNewIfNotExists) { }
}

public class RecommendedProduct : CoupledProduct {
	public RecommendedProduct(BusinessCore inpBussinessCore, Product inProduct, Product inCoupledProduct, bool CreateNewIfNotExists)
		: base(inpBussinessCore, inProduct, inCoupledProduct, EnumCoupledSignficance.RECOMMENDED, CreateNewIfNotExists) { }
}

public class SpeciallyRecommendedProduct : CoupledProduct {
	public SpeciallyRecommendedProduct(BusinessCore inpBussinessCore, Product inProduct, Product inCoupledProduct, bool CreateNewIfNotExists)
		: base(inpBussinessCore, inProduct, inCoupledProduct, EnumCoupledSignficance.SPECIALLYRECOMMENDED, CreateNewIfNotExists) { }
}
}
