namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Pro testovani, zda objekt ma jazykove zavisle hodnoty atributu.
	/// Dalsi funkcionalita je pro praci s objekty, ktere maji jazykove zavisle hodnoty atributu.
	/// </summary>
	public interface ILanguageDependant
	{
		BaseBusinessObject AddNewLanguageAttrs(Language inLanguage);
		BasicCollection LanguageAttrs { get; }
	}
}
