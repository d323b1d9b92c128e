namespace Quaretix.InShop.DataConnectors.Configurations.Designer
{
	public class GUIAttribute
	{
	}
}
