namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Udava stav zasilky. V urcitych hodnotach se muze prepinat mezi nekterymi svymi nasledujici i predchozi vyjimkou je predchazejici
	/// stav vydani k doruceni do stavu neplatna adresa, ke ktere je prepinani mozne i kdykoliv pozdeji.
	/// </summary>
	public enum EnumDeliveryState
	{
		/// <summary>neurcen</summary>
		NoTDEFINED = 0,
		/// <summary>ceka na vydani k doruceni</summary>
		WAITINGFOREXPEDITION = 1,
		/// <summary>vydana k doruceni - predána zasilkové službě</summary>
		EXPEDITED = 2,
		/// <summary>na cestě - prepravuje se</summary>
		ONTHEROAD = 3,
		/// <summary>doručena, predana zakaznikovi</summary>
		DELIVERED = 4
	}
}
