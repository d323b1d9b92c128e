namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// <item>ORDERSUBMIT - Objednavka potvrzena (vznik objednavky).</item>
	/// <item>PAYMENTCHANGE - Zmena platebniho prostredku.</item>
    /// <item>ONLINEPAYMENTFAILED - Pokus o placeni online selhal.</item>
	/// <item>ORDERCANCELLED - Storno.</item>
	/// <item>ORDERUNEXECUTABLE - Objednavka nemohla byt vyrizena.</item>
	/// <item>DELIVERYCHANGED - Zmena v doruceni.</item>
	/// <item>CONTENTCHANGED - Zmena obsahu objednavky.</item>
	/// <item>ORDERNOTDELIVERED - Objednavka nebyla doručena.</item>
	/// <item>PAYMENTNOTACCEPTED - Objednavka byla vrácena z důvodu neuznání zákazníkem.</item>
	/// <item>TRANSFERRECORDMISSING - Do archivu výsledků EET nebyla nalezena adekvátní položka.</item>
	/// </summary>
	public enum EnumEetTransferReason
	{
		UNDEFINED = 0,
		ORDERSUBMIT = 1,
		PAYMENTCHANGE = 2,
        ONLINEPAYMENTFAILED =3,
		ORDERCANCELLED = 4,
		ORDERUNEXECUTABLE = 5,
		DELIVERYCHANGED = 6,
		CONTENTCHANGED = 7,
		ORDERNOTDELIVERED = 8,
		PAYMENTNOTACCEPTED = 9,
		TRANSFERRECORDMISSING = 10,
		OTHER = 1000
	}
}
