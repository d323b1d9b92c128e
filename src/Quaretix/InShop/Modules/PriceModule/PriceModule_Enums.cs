namespace Quaretix.InShop.Modules.PriceModule
{
	/// <summary>
	/// Explicit values from 0 keep these members stable if they are stored as numbers; reordering
	/// or renumbering changes the meaning of saved settings.
	/// </summary>
	public enum EnumAmountOfComponentForAmountPrice
	{
		ONEASSEMBLY = 0,
		ASSEMBLYAMOUNT = 1,
		ALLASSEMBLIES = 2
	}

	/// <summary>
	/// Numbering starts at 1, so 0 is not a member; a stored 0 casts to an unnamed value rather
	/// than to DEFAULT.
	/// </summary>
	public enum EnumBasicPriceType
	{
		ACCOUNT = 1,
		ACCOUNTGROUP = 2,
		PRODUCTASSEBLY = 3,
		PRODUCTEND = 4,
		PRODUCTRECOMMEND = 5,
		PRODUCTBUYING = 6,
		DEFAULT = 7,
		BUYINGPRICEWITHMINMARGIN = 8,
		COMPONENTOFPRICE = 9,
		PRODUCTACTION = 10,  // akce
		INTERNET = PRODUCTEND // koncova cena internetoveho obchodu
	}

	/// <summary>
	/// Values are explicit and not in calculation order, for example CARTITEM is 14 while CARTPRICE
	/// is 8, so compare levels by name rather than by number.
	/// </summary>
	public enum EnumCalculationLevel
	{
		PARTBASEPRICE = 1,
		UNIPARTBASEPRICE = 2,
		AMOUNTPARTBASEPRICE = 3,
		UNITPRICE = 4,
		UNIPRICEWITHPROPS = 5,
		PRICEFORAMOUNT = 6,
		CARTBASEPRICE = 7,
		CARTPRICE = 8,
		POSTAGE = 9,
		PACKING = 10,
		BASICORDER = 11,
		ORDER = 12,
		PAYMENT = 13,
		CARTITEM = 14
	}


	/// <summary>
	/// Urcuje jak se pocita kumulativni sleva. MAX - pokud je vice slev -> bere se nejvetsi.
	/// NEAR - pokud existuje vice cenovych pasem (begin, last) pro jeden PriceUnit/Amount, pak bude pouzito nejblize dle hodnoty SpecialDiscountLastNumber v globalsett
	/// </summary>
	public enum EnumSpecialDiscountWay
	{
		MAX = 0,
		NEAR = 1
	}

	/// <summary>
	/// Starts at 1, unlike EnumSpecialDiscountWay which starts at 0, so a default-initialised field
	/// of this type holds no named member.
	/// </summary>
	public enum EnumDiscountApplicationType
	{
		MAX      = 1,
		PRIORITY = 2,
		SUM      = 3
	}

	public enum EnumComponentDiscountApplyWay
	{
		ONLYCOMPONENT = 0,
		COMPONENTPRODUCT = 1,
		GROUPPRODUCT = 2,
		ALL = 3,
		// names of the Designer's price settings combo, which stores its index + 1
		NoDiscountApplyWay = 1,
		SumOfDiscountsApplyWay = 2,
		HigherDiscountApplyWay = 3,
		LowerDiscountApplyWay = 4
	}

	/// <summary>
	/// Numbering starts at 1, so a zero value means no mode has been chosen.
	/// </summary>
	public enum EnumInternationalVATMode
	{
		BYEURULES = 1,
		BYTARGETCOUNTRY = 2, 
		BYDEFAULTCOUNTRY = 3,
		WITHOUTVAT = 4
	}

	/// <summary>
	/// Which discounts quantity prices get (setting AMOUNTPRICES/DISCOUNTAPPLY, the Designer's
	/// choice 0 to 2 in this order): all, only the membership ones, none.
	/// </summary>
	public enum EnumAppliedOnAmountPrices
	{
		Always = 0,
		IndividualDiscurAllowed = 1,
		Never = 2
	}

	public enum EnumDiscountApplyWayOnPrice
	{
		BASEPRICE = 0,
		LEVELPRICE = 1
	}
}
