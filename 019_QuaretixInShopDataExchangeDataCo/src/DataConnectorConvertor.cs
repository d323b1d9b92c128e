namespace Quaretix.InShop.DataExchange.DataConnectors
{
	public class DataConnectorConvertor
	{
	}
}
