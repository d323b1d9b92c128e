namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Pro moduly a skupiny<br />
	/// Ziska se z objektu pruchodem od Owner nahoru<br />
	/// Pro url reprezentuje moduly cestu k objektu<br />
	/// Skupiny mohou ztvrdit jestlize na nize v hierarchii je nejaky PC mod.<br />
	/// </summary>
	public interface IConditionalTemplatePrecomileObject
	{
		//********** parametry
		/// <summary>vrati true pokud ktery podrazeny objekt resi kompilaci sablony</summary>
		bool TemplatePrecompileRequired { get; }
	}
}
