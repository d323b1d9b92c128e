using System;

namespace Quaretix.InShop.DataConnectors
{
	/// <summary>
	/// Marks a Mode property of a connector: its value becomes the Mode of the exchange entities
	/// named like the property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class ExchangeEntityMapperAttribute : Attribute
	{
	}
}
