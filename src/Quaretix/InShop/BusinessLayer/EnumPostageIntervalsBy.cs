namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// What postage intervals of a delivery method are measured by (DeliveryMethod.PostageIntervalsBy,
	/// the index of the Designer's choice). Weight intervals inside a postage interval are off
	/// when the intervals are by weight (1).
	/// </summary>
	public struct EnumPostageIntervalsBy
	{
		public const short PRODUCTPRICEWITHOUTVAT = 0;
		public const short WEIGHT = 1;
		public const short PRODUCTPRICEWITHVAT = 2;
		public const short NUMBEROFPACKAGES = 3;
	}
}
