namespace Quaretix.InShop.DataConnectors
{
	public class ExchangeEntityMapperAttribute
	{
	}
}
