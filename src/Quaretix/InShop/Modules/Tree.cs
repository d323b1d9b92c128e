using System;
using System.Collections.Generic;

using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Node of a tree of business objects.
	/// </summary>
	public class TreeItem
	{
		private BaseBusinessObject dataobject;
		private List<TreeItem> subItems = new List<TreeItem>();

		public TreeItem(BaseBusinessObject dataobject)
		{
			this.dataobject = dataobject;
		}

		public BaseBusinessObject Dataobject
		{
			get { return dataobject; }
		}

		public int Count
		{
			get { return subItems.Count; }
		}

		public TreeItem GetSubItem(int index)
		{
			return subItems[index];
		}

		internal void AddSubItem(TreeItem item)
		{
			subItems.Add(item);
		}
	}

	/// <summary>
	/// Tree built from the flat result of a tree query. The root holds the collection's parent
	/// object; an item hangs under the item whose key equals its IDParentLevel, or under the root
	/// when there is none in the collection.
	/// </summary>
	public class Tree : TreeItem
	{
		private BasicCollection collection;

		public Tree(BasicCollection collection)
			: base(collection.ParentObject)
		{
			this.collection = collection;

			Dictionary<int, TreeItem> items = new Dictionary<int, TreeItem>();
			List<TreeItem> order = new List<TreeItem>();
			for (int i = 0; i < collection.Count; i++)
			{
				BaseBusinessObject obj = collection[i] as BaseBusinessObject;
				if (obj == null)
					continue;
				TreeItem item = new TreeItem(obj);
				order.Add(item);
				if (!items.ContainsKey(obj.PrimaryKey))
					items.Add(obj.PrimaryKey, item);
			}

			foreach (TreeItem item in order)
			{
				object parentKey = item.Dataobject.GetValue("IDParentLevel");
				TreeItem parent;
				if (parentKey is int && (int)parentKey != item.Dataobject.PrimaryKey && items.TryGetValue((int)parentKey, out parent))
					parent.AddSubItem(item);
				else
					AddSubItem(item);
			}
		}

		/// <summary>
		/// The flat collection the tree was built from.
		/// </summary>
		public BasicCollection Collection
		{
			get { return collection; }
		}
	}
}
