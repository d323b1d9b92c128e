using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable()]
	public class ComponentOfProductAttributes : BaseAttributes
	{
		public int IDComponentOfProduct = int.MinValue;
		public int IDAssembly = int.MinValue;
		public int IDProduct = int.MinValue;
		public double Amount = int.MinValue;
		public bool IsGroupPart = false;
		public bool UseGivenPrice = false;
		public double Price = int.MinValue;
		public double PriceWithVAT = int.MinValue;
		public bool UseComponentVATOnAssembly = false;
		public bool ForceAssemblyAsService = false;

		public override int GetPrimaryKey()
		{
			return IDComponentOfProduct;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDComponentOfProduct = Value;
		}
	}

	/// <summary>
	/// A product (IDProduct) as a component of an assembly (IDAssembly): its amount and, when
	/// UseGivenPrice, its own price in the assembly.
	/// </summary>
	public class ComponentOfProduct : BaseBusinessObject
	{
		private ComponentOfProductAttributes _Attributes = new ComponentOfProductAttributes();
		private Product _Assembly = null;
		private Product _Product = null;

		public int IDComponentOfProduct { get { return _Attributes.IDComponentOfProduct; } }
		public int IDAssembly { get { CheckAttributes("IDAssembly"); return _Attributes.IDAssembly; } }
		public int IDProduct { get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; } }

		public double Amount
		{
			get { CheckAttributes("Amount"); return _Attributes.Amount; }
			set { _Attributes.Amount = SetAttrribute(ref _Attributes.Amount, value); }
		}

		public bool IsGroupPart
		{
			get { CheckAttributes("IsGroupPart"); return _Attributes.IsGroupPart; }
			set { _Attributes.IsGroupPart = SetAttrribute(ref _Attributes.IsGroupPart, value); }
		}

		public bool UseGivenPrice
		{
			get { CheckAttributes("UseGivenPrice"); return _Attributes.UseGivenPrice; }
			set { _Attributes.UseGivenPrice = SetAttrribute(ref _Attributes.UseGivenPrice, value); }
		}

		public double Price
		{
			get { CheckAttributes("Price"); return _Attributes.Price; }
			set { _Attributes.Price = SetAttrribute(ref _Attributes.Price, value); }
		}

		public double PriceWithVAT
		{
			get { CheckAttributes("PriceWithVAT"); return _Attributes.PriceWithVAT; }
			set { _Attributes.PriceWithVAT = SetAttrribute(ref _Attributes.PriceWithVAT, value); }
		}

		public bool UseComponentVATOnAssembly
		{
			get { CheckAttributes("UseComponentVATOnAssembly"); return _Attributes.UseComponentVATOnAssembly; }
			set { _Attributes.UseComponentVATOnAssembly = SetAttrribute(ref _Attributes.UseComponentVATOnAssembly, value); }
		}

		public bool ForceAssemblyAsService
		{
			get { CheckAttributes("ForceAssemblyAsService"); return _Attributes.ForceAssemblyAsService; }
			set { _Attributes.ForceAssemblyAsService = SetAttrribute(ref _Attributes.ForceAssemblyAsService, value); }
		}

		/// <summary>
		/// The assembly the product is a component of.
		/// </summary>
		public Product Assembly
		{
			get { return _Assembly = GetPropertyValue("Assembly", _Assembly, IDAssembly); }
		}

		/// <summary>
		/// The component product.
		/// </summary>
		public Product Product
		{
			get { return _Product = GetPropertyValue("Product", _Product, IDProduct); }
		}

		/// <summary>
		/// The shop applies the discounts of the way to components (the component discount apply
		/// way of the price settings contains it).
		/// </summary>
		public bool SupportDiscount(EnumComponentDiscountApplyWay way)
		{
			return ((int)_BusinessCore.PriceModule.ComponentDiscountApplyWay & (int)way) == (int)way;
		}

		/// <summary>
		/// Copies the settings of the component to the target (another assembly's component).
		/// </summary>
		public void CloneItem(ComponentOfProduct target)
		{
			target.Amount = Amount;
			target.IsGroupPart = IsGroupPart;
			target.UseGivenPrice = UseGivenPrice;
			target.Price = Price;
			target.PriceWithVAT = PriceWithVAT;
			target.UseComponentVATOnAssembly = UseComponentVATOnAssembly;
			target.ForceAssemblyAsService = ForceAssemblyAsService;
		}

		/// <summary>
		/// A new component takes the keys the assembly and the product have by then.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_SaveState == EnumSaveState.INSERTED)
			{
				if (_Assembly != null) _Attributes.IDAssembly = _Assembly.PrimaryKey;
				if (_Product != null) _Attributes.IDProduct = _Product.PrimaryKey;
			}
			base.SaveAttrs(CheckVersion);
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		public ComponentOfProduct(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public ComponentOfProduct(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// A new component product of the assembly.
		/// </summary>
		public ComponentOfProduct(BusinessCore inBusinessCore, Product inAssembly, Product inProduct) : base(inBusinessCore)
		{
			_Assembly = inAssembly;
			_Product = inProduct;
			_Attributes.IDAssembly = inAssembly.PrimaryKey;
			_Attributes.IDProduct = inProduct.PrimaryKey;
		}
	}
}
