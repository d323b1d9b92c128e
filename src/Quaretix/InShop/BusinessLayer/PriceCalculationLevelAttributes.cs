/*
 * Holds the column values of one price calculation level row as public fields with defaults. An ID
 * of int.MinValue marks a row that has no key yet.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Datová třída objektu - PriceCalculationLevel
	/// </summary>
	public class PriceCalculationLevelAttributes : BaseAttributes
	{
		public int IDPriceCalculationLevel = int.MinValue;
		public string Description = string.Empty;
		public short RoundingType = 0;
		public bool CheckBuyingPrice = false;
		public short DiscountApplicationType = 0;
		public string EnumName = string.Empty;
		public short DiscountApplyWayOnPrice = 0;

		public string strExternalModules = string.Empty;

		public PriceCalculationLevelAttributes()
		{ }

		/// <summary>
		/// Exposes IDPriceCalculationLevel as the generic key that the base class reads and writes.
		/// </summary>
		public override int GetPrimaryKey()
		{
			return IDPriceCalculationLevel;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDPriceCalculationLevel = Value;
		}
	}
}
