/*
 * Attribute holding one write limitation value, ALWAYS unless assigned.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
	public class WriteLimitationAttribute:System.Attribute
	{
		public EnumPropertyWriteLimitation Limitation=EnumPropertyWriteLimitation.ALWAYS;

		public WriteLimitationAttribute()
		{
		}
	}
}
