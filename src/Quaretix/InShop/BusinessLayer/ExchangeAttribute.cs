/*
 * Property-level attribute that pairs an optional name with an EnumExchangeType setting. Each
 * constructor sets only the fields it takes, so Name otherwise stays empty and ExchangeEnabled
 * stays ALLENABLED.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
	[AttributeUsage(AttributeTargets.Property)]
	public class ExchangeAttribute : Attribute
	{
		public string Name = string.Empty;
		public EnumExchangeType ExchangeEnabled = EnumExchangeType.ALLENABLED;

		public ExchangeAttribute(string name, EnumExchangeType exchangeEnabled)
		{
			Name = name;
			ExchangeEnabled = exchangeEnabled;
		}

		public ExchangeAttribute(EnumExchangeType exchangeEnabled)
		{
			ExchangeEnabled = exchangeEnabled;
		}

		public ExchangeAttribute(string name)
		{
			this.Name = name;
		}
        public ExchangeAttribute() { }
	}
}
