namespace Quaretix.InShop.DataConnectors
{
	public class DataConnectorTransformator
	{
	}
}
