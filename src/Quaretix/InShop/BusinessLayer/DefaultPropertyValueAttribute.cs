/*
 * Attribute pairing a property name with a default value, both as public fields set by either
 * constructor.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
	public class DefaultPropertyValueAttribute:System.Attribute
	{
		public string PropertyName;
		public object Value;
		public DefaultPropertyValueAttribute()
		{
		}
		public DefaultPropertyValueAttribute(string PropertyName, object Value){
			this.PropertyName=PropertyName;
			this.Value=Value;
		}
	}
}
