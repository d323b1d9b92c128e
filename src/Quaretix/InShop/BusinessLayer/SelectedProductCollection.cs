using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class SelectedProductCollection : BasicCollection
	{
		public SelectedProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public SelectedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public SelectedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public SelectedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public SelectedProduct this[int index]
		{
			get { return (SelectedProduct)GetObject(index); }
		}

		/// <summary>
		/// The items are read with their default property values (variants of a product).
		/// </summary>
		public bool WithDefaultProps { get; set; }

		private Dictionary<string, SubQueryPageCollection> _SubQueries = new Dictionary<string, SubQueryPageCollection>();
		private Dictionary<string, TimeSpan> _SubQueryTimes = new Dictionary<string, TimeSpan>();

		/// <summary>
		/// Time spent reading each sub query of the items, by its name.
		/// </summary>
		public Dictionary<string, TimeSpan> SubQueryTimes
		{
			get { return _SubQueryTimes; }
		}

		public void AddSubQueryTime(string name, TimeSpan time)
		{
			TimeSpan total;
			_SubQueryTimes.TryGetValue(name, out total);
			_SubQueryTimes[name] = total + time;
		}

		/// <summary>
		/// One sub query per key, reading the rows of all items at once; the items pick theirs by
		/// their collection index.
		/// </summary>
		private SubQueryPageCollection GetSubQuery(string key, Type collType, string inPropertyIndex, Action<SubQueryPageCollection> prepare)
		{
			SubQueryPageCollection sqpc;
			if (!_SubQueries.TryGetValue(key, out sqpc))
			{
				sqpc = new SubQueryPageCollection(this, collType);
				sqpc.InPropertyIndex = inPropertyIndex;
				if (prepare != null) prepare(sqpc);
				_SubQueries.Add(key, sqpc);
			}
			return sqpc;
		}

		private void AddCondition(SubQueryPageCollection sqpc, string constraint, EnumCompareOperator compareOperator, object value)
		{
			WhereFilterValue filter = sqpc.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint(constraint));
			filter.CompareOperator = compareOperator;
			filter.Value = value;
		}

		/// <summary>
		/// Parameters (selectable false) or selectable properties (true) of the products, in the
		/// ordering given by the constraint name (none when empty).
		/// </summary>
		public SubQueryPageCollection GetProperties(string Ordering, bool selectable)
		{
			return GetSubQuery("Properties:" + Ordering + ":" + selectable, typeof(ProductPropertyRefinementCollection), "IDProduct", delegate(SubQueryPageCollection sqpc)
			{
				AddCondition(sqpc, "Selectable", EnumCompareOperator.ISEQUAL, selectable ? 1 : 0);
				if (!string.IsNullOrEmpty(Ordering))
					sqpc.DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint(Ordering)));
				sqpc.DynamicSql.ForCurrentLang = true;
			});
		}

		/// <summary>
		/// Products grouped under the products, with the filters of SelectedProductPart.GetGroupedProducts.
		/// </summary>
		public SubQueryPageCollection GetGroupedProductsSubQueryCollection(int IDLevel, bool showHidden, string ordering, bool descending, string strDependsOnProperties, string restrictions, string restrictionOperator)
		{
			string key = "GroupedProducts:" + IDLevel + ":" + showHidden + ":" + ordering + ":" + descending + ":" + strDependsOnProperties + ":" + restrictions + ":" + restrictionOperator;
			return GetSubQuery(key, typeof(GroupedProductCollection), "IDProduct", delegate(SubQueryPageCollection sqpc)
			{
				AddCondition(sqpc, "IDLevel", EnumCompareOperator.ISEQUAL, IDLevel);
				if (!showHidden)
					AddCondition(sqpc, "Hidden", EnumCompareOperator.ISEQUAL, 0);
				AddCondition(sqpc, "Forbidden", EnumCompareOperator.ISEQUAL, 0);
				Ordering tmpOrdering;
				if (string.IsNullOrEmpty(ordering))
				{
					tmpOrdering = new Ordering(_BusinessCore.Config.GetConstraint("Ordering"));
					tmpOrdering.IsDesc = true;
				}
				else
				{
					if (ordering.ToLower() == "pricewithvat") ordering = "productpricewithvat";
					if (ordering.ToLower() == "price") ordering = "productprice";
					tmpOrdering = new Ordering(_BusinessCore.Config.GetConstraint(ordering));
					tmpOrdering.IsDesc = descending;
				}
				sqpc.DynamicSql.Ordering.Add(tmpOrdering);
				sqpc.DynamicSql.ForCurrentLang = true;
			});
		}

		/// <summary>
		/// Products the products are grouped under.
		/// </summary>
		public SubQueryPageCollection GetGroupedWithProductsSubQueryCollection()
		{
			return GetSubQuery("GroupedWithProducts", typeof(GroupedWithProductCollection), "IDProduct", delegate(SubQueryPageCollection sqpc)
			{
				sqpc.DynamicSql.ForCurrentLang = true;
			});
		}

		/// <summary>
		/// Discounts of the products.
		/// </summary>
		public SubQueryPageCollection GetDiscounts()
		{
			return GetSubQuery("Discounts", typeof(ProductDiscountCollection), "IDProduct", null);
		}

		/// <summary>
		/// Prices of the products in the default price list for the currency (and the default
		/// currency), with the basic price type.
		/// </summary>
		public SubQueryPageCollection GetPrices(Currency inSelectedCurrency)
		{
			return GetSubQuery("Prices:" + inSelectedCurrency.IDCurrency, typeof(PriceBasicCollection), "IDProduct", delegate(SubQueryPageCollection sqpc)
			{
				AddPriceConditions(sqpc, inSelectedCurrency);
			});
		}

		/// <summary>
		/// Prices of the components of the products, as SelectedComponentCollection.GetPrices
		/// reads them for one product.
		/// </summary>
		public SubQueryPageCollection GetComponentPrices(Currency inSelectedCurrency)
		{
			return GetSubQuery("ComponentPrices:" + inSelectedCurrency.IDCurrency, typeof(ComponentPriceBasicCollection), "IDProduct", delegate(SubQueryPageCollection sqpc)
			{
				AddPriceConditions(sqpc, inSelectedCurrency);
			});
		}

		private void AddPriceConditions(SubQueryPageCollection sqpc, Currency inSelectedCurrency)
		{
			AddCondition(sqpc, "IDDefaultPriceList", EnumCompareOperator.ISEQUAL, _BusinessCore.PriceModule.IDDefaultPriceList);
			AddCondition(sqpc, "IDSelectedCurrency", EnumCompareOperator.ISEQUAL, inSelectedCurrency.IDCurrency);
			AddCondition(sqpc, "IDDefaultCurrency", EnumCompareOperator.ISEQUAL, _BusinessCore.PriceModule.DefaultCurrency.IDCurrency);
			sqpc.DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("BasicPriceType"));
		}

		/// <summary>
		/// Default components of the component groups of the products.
		/// </summary>
		public SubQueryPageCollection GetDefaultComponentsInGroups()
		{
			return GetSubQuery("DefaultComponentsInGroups", typeof(DefaultComponentForAssemblyCollection), "IDProduct", delegate(SubQueryPageCollection sqpc)
			{
				sqpc.DynamicSql.ForCurrentLang = true;
			});
		}

		/// <summary>
		/// Components of the products that are parts of their group (IsGroupPart).
		/// </summary>
		public SubQueryPageCollection GetPartsOfGroup()
		{
			return GetSubQuery("PartsOfGroup", typeof(ComponentOfProductCollection), "IDProduct", delegate(SubQueryPageCollection sqpc)
			{
				AddCondition(sqpc, "IsGroupPart", EnumCompareOperator.ISEQUAL, 1);
				sqpc.DynamicSql.ForCurrentLang = true;
			});
		}
	}
}
