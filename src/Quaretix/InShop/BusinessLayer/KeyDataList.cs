using System;
using System.Collections;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Rows of a loaded data list by the integer value of one column (the key of the patched
	/// objects), as a patch collection looks them up.
	/// </summary>
	public class KeyDataList : Dictionary<int, BaseData>
	{
		public KeyDataList(DataList list, string keyColumn)
		{
			if (list == null || list.ColumnMapping == null || !list.ColumnMapping.ContainsKey(keyColumn)) return;
			int keyidx = (int)list.ColumnMapping[keyColumn];
			foreach (object item in list)
			{
				BaseData data = item as BaseData;
				if (data == null) continue;
				object key = ((ArrayList)data.Data)[keyidx];
				if (key == null || key == DBNull.Value) continue;
				this[Convert.ToInt32(key)] = data;
			}
		}
	}
}
