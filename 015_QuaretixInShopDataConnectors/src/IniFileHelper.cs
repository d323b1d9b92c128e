namespace Quaretix.InShop.DataConnectors
{
	public class IniFileHelper
	{
	}
}
