namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Interface pro data checkery.
	/// Metoda CheckData kontroluje zda je vse v poradku, 
	/// pokud neni vraci se FALSE a zaroven je pak nastaven FailedReason.
	/// 
	/// Metoda sice vraci FALSE, ale nemusi to byt nutne chyba jako 
	/// ve verzi DataVersionChecker, kde muze byt navratova hodnota false 
	/// i pokud je nutny update.
	/// 
	/// Metoda MarkLocalDataAsCheck pak tedy slouzi k oznaceni, 
	/// ze data byla uspesne zkontrolovana. Je na te tride 
	/// jestli toto dokaze zaznamenat nebo ne.
	/// (v te predchozi fn se zaznamena do DB a pri pristim logu se tam 
	/// jiz 2 krat nevraci. ale pri stornu dat se pak vrati znovu)
	/// </summary>
	public interface IDataChecker
	{
		/// <summary>
		/// Name and IsEnable are settable, so the caller can name a checker and switch it off.
		/// </summary>
		string Name { get; set; }
		bool IsEnable { get; set; }
		/// <summary>Pokud je FALSE a existuje zaznam o chybe, je to duvod</summary>
		string FailedReason { get; }

		/// <summary>Ověření zda je vše v pořádku</summary>
		bool CheckData(bool isContextCheck);

		/// <summary>Označení dat jako ověřených</summary>
		void MarkLocalDataAsCheck();
	}
}
