using System;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// How the value of a tag property is parsed. Some callers spell a member differently; the
	/// spellings share one value.
	/// </summary>
	public enum ParseType
	{
		Other = 0,
		OTHER = Other,
		Automatic,
		Text,
		SearchPhrase,
		Math,
		Html,
		HtmlHead,
		InShopML,
		AllInShopML,
		Tags,
		IgnoreContent,
		XMLConfig,
		Expression,
		Simple,
		Inner,
		Literal,
		Data,
		ShopTag,
		ProcessTag,
		UniqueIdentifier,
		Date,
		INT,
		Number,
		String,
		STRING = String,
		Str = String,
		StrInsensitive,
		ALL,
		all = ALL,
		names,
		static_data
	}

	/// <summary>
	/// Tells the shop manager how to parse the value of a tag property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class ParsingTypeAttribute : Attribute
	{
		private ParseType parseType;

		public ParsingTypeAttribute(ParseType parseType)
		{
			this.parseType = parseType;
		}

		public ParseType ParseType
		{
			get { return parseType; }
		}
	}

	/// <summary>
	/// Marks a tag property that is not a parsed tag parameter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class NotParseableAttribute : Attribute
	{
		private bool notParseable;

		public NotParseableAttribute(bool notParseable)
		{
			this.notParseable = notParseable;
		}

		public bool NotParseable
		{
			get { return notParseable; }
		}
	}

	/// <summary>
	/// How a search phrase is turned into full-text search conditions.
	/// </summary>
	public enum SearchType
	{
		ALLWORDS,
		FORMSOF,
		EXACTPHRASE,
		ALLWORDSBEGIN,
		WordsBeginingWithTheWord,
		ANDOVERRIDE,
		ANDONLY,
		ANYWORD,
		WildcardWordWithAnyPrefixAndSuffix,
		ORANDOVERRIDE,
		WildcardWord,
		NEARWord50Order,
		NEARWord200Any,
		NEARANDWordTotal20,
		WildcardWordInSpecifiedOrder,
		FREETEXT
	}
}
