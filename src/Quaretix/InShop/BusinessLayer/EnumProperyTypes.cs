using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Interval types 5 and 6 pair with NUMERIC and DATETIME.
	/// </summary>
	public enum EnumPropertyType
	{
		LOGICAL = 1,
		NUMERIC = 2,
		DATETIME = 3,
		STRING = 4,
		NUMERICINTERVAL = 5,
		DATETIMEINTERVAL = 6,
		VALUELIST = 7
	}
	/// <summary>priznaky pouziti u vlastnosti</summary> 
	public enum EnumPropertyWriteLimitation
	{
		/// <summary>omezeni neni a je mozno zapisovat kdykoliv</summary>
		ALWAYS = 0,
		/// <summary>zapisovat lze pouze behem zabudovaneho rezimu</summary>
		BUILTINMODE = 1,
		/// <summary>vlastnost musi byt zapisovana pri vymene dat na server (pouze jedna hodnota)</summary>
		EXCHANGETOSERVER = 2,
		/// <summary>pouziti pouze v fazi inicializace objektu, krome vyjimek nelze zmenit</summary>
		ONOBJECTCREATION = 4
	}
}

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The property types under the names the property uses; the codes are those of
	/// EnumPropertyType (text expanded type is 7, the value list).
	/// </summary>
	public enum PropertyType
	{
		BooleanType = EnumPropertyType.LOGICAL,
		NumberType = EnumPropertyType.NUMERIC,
		DateType = EnumPropertyType.DATETIME,
		TextType = EnumPropertyType.STRING,
		NumberExpandedType = EnumPropertyType.NUMERICINTERVAL,
		LongDateType = EnumPropertyType.DATETIMEINTERVAL,
		TextExpandedType = EnumPropertyType.VALUELIST
	}
}
