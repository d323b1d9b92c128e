using System;
using System.Collections.Generic;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Finds the objects of a collection whose property has the value: by halving when the
	/// collection is ordered by the property (CollOrdered, found out on the first search when not
	/// given), else by going through all of them.
	/// </summary>
	public class MKBinarySearch
	{
		private BasicCollection _Collection;
		private string _Property;
		private object _Value;

		/// <summary>
		/// The collection is ordered ascending by the property; null until known.
		/// </summary>
		public bool? CollOrdered;

		public MKBinarySearch(BasicCollection collection, string property, object value)
		{
			_Collection = collection;
			_Property = property;
			_Value = value;
		}

		private object ValueAt(int index)
		{
			object obj = _Collection[index];
			if (obj == null) return null;
			PropertyInfo pi = obj.GetType().GetProperty(_Property, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
			return pi != null ? pi.GetValue(obj, null) : null;
		}

		private static int Compare(object a, object b)
		{
			if (a == null) return b == null ? 0 : -1;
			if (b == null) return 1;
			if (a.GetType() != b.GetType() && a is IConvertible && b is IConvertible)
				b = Convert.ChangeType(b, a.GetType());
			return ((IComparable)a).CompareTo(b);
		}

		private bool IsOrdered()
		{
			for (int i = 1; i < _Collection.Count; i++)
			{
				object prev = ValueAt(i - 1);
				object cur = ValueAt(i);
				if (!(prev is IComparable) || !(cur is IComparable) || Compare(prev, cur) > 0) return false;
			}
			return true;
		}

		public BaseBusinessObject[] GetObjects()
		{
			List<BaseBusinessObject> result = new List<BaseBusinessObject>();
			if (CollOrdered == null) CollOrdered = IsOrdered();
			if (CollOrdered.Value && _Value is IComparable)
			{
				int lo = 0, hi = _Collection.Count - 1, found = -1;
				while (lo <= hi)
				{
					int mid = (lo + hi) / 2;
					int c = Compare(ValueAt(mid), _Value);
					if (c == 0) { found = mid; hi = mid - 1; }
					else if (c < 0) lo = mid + 1;
					else hi = mid - 1;
				}
				for (int i = found; found >= 0 && i < _Collection.Count && Compare(ValueAt(i), _Value) == 0; i++)
					result.Add(_Collection[i] as BaseBusinessObject);
			}
			else
			{
				for (int i = 0; i < _Collection.Count; i++)
				{
					object v = ValueAt(i);
					if (object.Equals(v, _Value) || (v != null && _Value != null && v.ToString() == _Value.ToString()))
						result.Add(_Collection[i] as BaseBusinessObject);
				}
			}
			return result.ToArray();
		}
	}
}
