namespace Quaretix.InShop.DataConnectors
{
	public class SqlDataConnector
	{
	}
}
