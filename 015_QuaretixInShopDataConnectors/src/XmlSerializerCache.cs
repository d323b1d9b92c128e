namespace Quaretix.InShop.DataConnectors
{
	public class XmlSerializerCache
	{
	}
}
