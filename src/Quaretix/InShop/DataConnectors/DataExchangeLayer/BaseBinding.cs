namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// Binding to an application started by the connector (program and its files in the metadata).
	/// </summary>
	public class BaseBinding : Binding
	{
	}
}
