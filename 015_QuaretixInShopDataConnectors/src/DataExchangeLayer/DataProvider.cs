namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	public class DataProvider
	{
	}
}
