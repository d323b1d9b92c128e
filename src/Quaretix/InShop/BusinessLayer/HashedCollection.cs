using System;
using System.Collections.Generic;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The objects of a collection grouped by the key of their owner (the value of the owner
	/// property: an object's primary key or a key number).
	/// </summary>
	public class HashedCollection
	{
		private Dictionary<int, List<BaseBusinessObject>> _byOwner = new Dictionary<int, List<BaseBusinessObject>>();

		public HashedCollection(BasicCollection collection, string ownerProperty)
		{
			for (int i = 0; i < collection.Count; i++)
			{
				BaseBusinessObject obj = collection[i] as BaseBusinessObject;
				if (obj == null) continue;
				PropertyInfo prop = obj.GetType().GetProperty(ownerProperty, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
				if (prop == null) continue;
				object value = prop.GetValue(obj, null);
				if (value == null) continue;
				int key = value is BaseBusinessObject ? ((BaseBusinessObject)value).PrimaryKey : Convert.ToInt32(value);
				List<BaseBusinessObject> list;
				if (!_byOwner.TryGetValue(key, out list))
				{
					list = new List<BaseBusinessObject>();
					_byOwner.Add(key, list);
				}
				list.Add(obj);
			}
		}

		/// <summary>
		/// The objects whose owner has the key, or null.
		/// </summary>
		public List<BaseBusinessObject> GetCollectionForPrimaryKey(int primaryKey)
		{
			List<BaseBusinessObject> list;
			return _byOwner.TryGetValue(primaryKey, out list) ? list : null;
		}
	}
}
