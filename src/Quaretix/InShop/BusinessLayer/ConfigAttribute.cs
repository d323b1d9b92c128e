/*
 * Class-only attribute holding a name string, which stays empty unless the one-argument
 * constructor sets it.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ConfigAttribute : Attribute
	{
		public string Name = string.Empty;
		public ConfigAttribute(string name)
		{
			Name = name;
		}
        public ConfigAttribute() { }	
	}
}
