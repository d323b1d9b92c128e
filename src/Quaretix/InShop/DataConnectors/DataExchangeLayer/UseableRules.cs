namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// When a property of an exported object is transferred.
	/// </summary>
	public enum UseableRules
	{
		Always
	}
}
