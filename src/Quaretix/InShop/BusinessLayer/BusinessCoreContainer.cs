using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Objects shared within one business core, by type, key and kind of key (e.g. "id", "uid").
	/// </summary>
	internal class BusinessCoreContainer
	{
		private readonly Dictionary<Type, Dictionary<string, Dictionary<string, object>>> _Objects = new Dictionary<Type, Dictionary<string, Dictionary<string, object>>>();
		private readonly Dictionary<string, object> _ByKey = new Dictionary<string, object>();

		/// <summary>
		/// Objects stored under a plain key (e.g. "$CURRENCYOBJECT_1").
		/// </summary>
		public object this[string key]
		{
			get
			{
				lock (_Objects)
				{
					object o;
					return _ByKey.TryGetValue(key, out o) ? o : null;
				}
			}
			set
			{
				lock (_Objects)
				{
					_ByKey[key] = value;
				}
			}
		}

		public bool ContainsKey(string key)
		{
			lock (_Objects)
			{
				return _ByKey.ContainsKey(key);
			}
		}

		public void AddObject(string key, string SubKey, Type DataType, object Data)
		{
			lock (_Objects)
			{
				Dictionary<string, Dictionary<string, object>> byKey;
				if (!_Objects.TryGetValue(DataType, out byKey))
					_Objects[DataType] = byKey = new Dictionary<string, Dictionary<string, object>>();
				Dictionary<string, object> bySubKey;
				if (!byKey.TryGetValue(key, out bySubKey))
					byKey[key] = bySubKey = new Dictionary<string, object>();
				bySubKey[SubKey] = Data;
			}
		}

		/// <summary>
		/// The object stored under the key, or null.
		/// </summary>
		public object GetObject(string key, string SubKey, Type DataType)
		{
			lock (_Objects)
			{
				Dictionary<string, Dictionary<string, object>> byKey;
				Dictionary<string, object> bySubKey;
				object o;
				if (_Objects.TryGetValue(DataType, out byKey) && byKey.TryGetValue(key, out bySubKey) && bySubKey.TryGetValue(SubKey, out o))
					return o;
				return null;
			}
		}

		public void Remove(string key, string SubKey, Type DataType)
		{
			lock (_Objects)
			{
				Dictionary<string, Dictionary<string, object>> byKey;
				Dictionary<string, object> bySubKey;
				if (key != null && _Objects.TryGetValue(DataType, out byKey) && byKey.TryGetValue(key, out bySubKey))
					bySubKey.Remove(SubKey);
			}
		}

		/// <summary>
		/// Removes the objects of the type stored under the key for every kind of key.
		/// </summary>
		public void RemoveByKeys(string key, Type DataType)
		{
			lock (_Objects)
			{
				Dictionary<string, Dictionary<string, object>> byKey;
				if (key != null && _Objects.TryGetValue(DataType, out byKey))
					byKey.Remove(key);
			}
		}

		public void Clear()
		{
			lock (_Objects)
			{
				_Objects.Clear();
				_ByKey.Clear();
			}
		}
	}
}
