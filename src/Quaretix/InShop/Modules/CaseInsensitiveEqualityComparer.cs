/*
 * Compares and hashes objects as strings lowercased under the current culture, so keys differing
 * only in letter case match.
 */
using System;
using System.Collections;

namespace Quaretix.InShop.Modules
{
	public class CaseInsensitiveEqualityComparer : IEqualityComparer 
	{
		public int GetHashCode(object obj)
		{
			return ((string)obj).ToLower().GetHashCode();
		}
		
		public new bool Equals (object obj1, object obj2)
		{
			return (((string)obj1).ToLower().CompareTo(((string)obj2).ToLower()) == 0);
		}

	}

	
}
