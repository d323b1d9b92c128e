/*
 * Weight intervals read through a typed indexer and sorted by the configured MinIntervalValue
 * constraint; FindWeightInterval returns the first interval holding an amount, or null.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	public class WeightIntervalCollection : BasicCollection
	{
		public WeightIntervalCollection(
			BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{ }

		public WeightIntervalCollection(
			BasicCollection inParentCollection)
			: base(inParentCollection)
		{ }

		internal override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Orders.PaymentMethod;
		}

		public WeightInterval this[int index]
		{
			get { return (WeightInterval)GetObject(index); }
		}

		public WeightInterval FindWeightInterval(double Amount, bool Floor)
		{
			for (int i = 0; i < Count; i++)
			{
				// With intervals 0–5 and 5–10, an amount of 5 falls in 5–10 when Floor is true
				// (minimum inclusive) and in 0–5 when false (maximum inclusive).
				if (Floor)
				{
					if (this[i].Minimum <= Amount && this[i].Maximum > Amount)
						return this[i];
				}
				else
				{
					if (this[i].Minimum < Amount && this[i].Maximum >= Amount)
						return this[i];
				}
			}
			return null;
		}

		protected override void AddBasicConditions()
		{
			// The same ordering is added to the query and to the view filter.
			DynamicSql.Ordering.Add(new Ordering(this._BusinessCore.Config.GetConstraint("MinIntervalValue")));
			ViewFilter.Ordering.Add(new Ordering(this._BusinessCore.Config.GetConstraint("MinIntervalValue")));
		}
	}
}
