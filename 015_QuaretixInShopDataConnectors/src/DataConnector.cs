namespace Quaretix.InShop.DataConnectors
{
	public class DataConnector
	{
	}
}
