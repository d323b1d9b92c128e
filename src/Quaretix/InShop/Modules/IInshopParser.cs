namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Parser of shop markup in tag parameters and templates.
	/// </summary>
	public interface IInshopParser
	{
		object Parse(object expression);
		object Parse(object expression, ParseType parseType);
	}
}
