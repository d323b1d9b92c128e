using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
	public class PriceBasicCollection : BasicCollection
	{
		public PriceBasicCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public PriceBasicCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public PriceBasicCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public PriceBasicCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Price this[int index]
		{
			get { return (Price)GetObject(index); }
		}

		public int IDDefaultPriceList { get; set; } = int.MinValue;

		public int IDActionPriceList { get; set; } = int.MinValue;

		public int IDSelectedCurrency { get; set; } = int.MinValue;

		/// <summary>
		/// Currency of the product's prices when there is none in the selected currency.
		/// </summary>
		public int IDDefaultCurrency { get; set; } = int.MinValue;

		/// <summary>
		/// The price whose constraint has the value, in the currency, else in the default
		/// currency; null when there is none.
		/// </summary>
		public Price FindPriceByConstraint(ConstraintDef constr, int value, Currency currency)
		{
			return FindPriceByConstraint(constr, value, currency, true);
		}

		/// <summary>
		/// As above; without useDefaultCurrency only a price in the currency counts.
		/// </summary>
		public Price FindPriceByConstraint(ConstraintDef constr, int value, Currency currency, bool useDefaultCurrency)
		{
			Price inDefault = null;
			for (int i = 0; i < Count; i++)
			{
				Price price = this[i];
				object cv = price.GetConstraintValue(constr);
				if (cv == null || cv == System.DBNull.Value || System.Convert.ToInt32(cv) != value) continue;
				if (currency != null && price.IDCurrency == currency.IDCurrency) return price;
				if (useDefaultCurrency && inDefault == null && price.IDCurrency == IDDefaultCurrency) inDefault = price;
			}
			return inDefault;
		}
	}
}
