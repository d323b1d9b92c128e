namespace Quaretix.InShop.DataConnectors.Configurations
{
	public class SQLAccessCommands
	{
	}
}
