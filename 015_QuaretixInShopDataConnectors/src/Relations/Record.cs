namespace Quaretix.InShop.DataConnectors.Relations
{
	public class Record
	{
	}
}
