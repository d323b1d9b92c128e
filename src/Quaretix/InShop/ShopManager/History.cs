/*
 * Keeps a most-recent-first list without duplicates, with an optional length cap. Add moves a
 * repeated item to the front, and _existsTable tracks which items are present. Once the cap is
 * exceeded, items are dropped from the end.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.ShopManager
{
	/// <summary>
	/// Historie s kapacitou
	/// </summary>
	internal class History<T> : List<T>
	{
		public int Capacity
		{
			get { return this._capacity; }
			set 
			{ 
				this._capacity = value;
				// Trimming must run before base.Capacity is set, because List throws when its
				// capacity is set below Count; a limit of zero or less means no limit.
				if (this._capacity > 0 && this._capacity < this.Count && this.Count > 0)
				{
					this.enforceCapacityLimit();
				}
				if (this._capacity > 0)
					base.Capacity = value;
			}
		}

		private void enforceCapacityLimit()
		{
			if (!(this._capacity > 0))
				return;
			while (this._capacity < this.Count && this.Count > 0)
				this.Remove(this.LastValue);
		}

		public T FirstValue
		{
			get
			{
				if (this.Count > 0)
					return this[0];
				else return default(T);
			}
		}

		public T LastValue
		{
			get
			{
				if (this.Count > 0)
					return this[this.Count-1];
				else return default(T);
			}
		}

		/// <summary>
		/// Example with Capacity 3 holding [c,b,a]: Add(a) gives [a,c,b]; Add(d) gives [d,a,c,b],
		/// and then the oldest item, b, is removed.
		/// </summary>
		public new void Add(T item)
		{
			if (this._existsTable.ContainsKey(item))
				base.Remove(item);
			else
				this._existsTable.Add(item, true);
			
			base.Insert(0, item);
			this.enforceCapacityLimit();
		}

		public new void Remove(T item)
		{
			if (this._existsTable.ContainsKey(item))
			{
				base.Remove(item);
				this._existsTable.Remove(item);
			}
		}

		/// <summary>
		/// Returns a new list of every item except the first, leaving the history unchanged.
		/// </summary>
		internal List<T> TrimFirst()
		{
			List<T> result = new List<T>();
			for (int i = 1; i < this.Count; i++)
			{
				result.Add(this[i]);
			}
			return result;
		}


		private Dictionary<T, bool> _existsTable = new Dictionary<T, bool>();
		private int _capacity = -1;

	}
}
