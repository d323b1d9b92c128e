namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Names shared by the business objects and their settings.
	/// </summary>
	public static class GlobalParams
	{
		/// <summary>
		/// Merchant attribute of a delivery method holding the address for tracking a parcel.
		/// </summary>
		public const string DELIVERY_METHOD_TRACKINGURL_NAME = "TrackingUrl";
	}
}
