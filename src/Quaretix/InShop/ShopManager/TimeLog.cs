using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quaretix.InShop.ShopManager
{
	/// <summary>
	/// Časový záznam víceurovňového procesu
	/// </summary>
	public class TimeLogTree : List<TimeLogItem>
	{
		private int _totalCount = 0;

		public TimeLogItem LastItem
		{
			get
			{
				if (this.Count > 0)
				{
					return this[this.Count - 1];
				}
				else return null;
			}
		}

		/// <summary>
		/// spuštění sledování po nějakou dobu trvající akce
		/// </summary>
		/// <param name="name">název činnosti</param>
		public void Start(string name)
		{
			// není otevřen žádny ítem
			if (this.LastItem == null || this.LastItem.Closed)
			{
				this._totalCount++;
				TimeLogItem logItem = new TimeLogItem();
				logItem.Start(name);
				this.Add(logItem);
			}
			else
			{ // v posledním ítemu je otevřená záležitost
				// Names are compared ignoring case, e.g. "Load" and "load" are the same step.
				if (this.LastItem != null && string.Compare(this.LastItem.Name, name, true) != 0)
				{
					this._totalCount++;
					this.LastItem.Children.Start(name);
					
				}

			}

		}

		/// <summary>
		/// ukončení zaznamenávání určité akce - otevřené pomocí Start
		/// </summary>
		/// <param name="name"></param>
		public void Stop(string name)
		{
			if (this.LastItem != null && !this.LastItem.Closed)
			{
				if (string.Compare(this.LastItem.Name, name, true) == 0)
				{
					this.LastItem.Close(name);
					// After closing, an earlier sibling shorter than 10 ms is dropped, e.g. with
					// items of 4 ms and 120 ms only the 120 ms one stays.
					if (this.Count > 1 && this[this.Count - 2].Elapsed.TotalMilliseconds < 10)
						this.RemoveAt(this.Count - 2);
				}
				else
					this.LastItem.Children.Stop(name);
			}
		}

		internal void Stop()
		{
			if (this.LastItem != null && !this.LastItem.Closed)
			{
				this.LastItem.Close();
			}
		}

		/// <summary>
		/// With noChildren, an item with children is replaced by its longest leaf; otherwise only
		/// closed items count. Returns null if nothing qualifies.
		/// </summary>
		internal TimeLogItem GetLongestItem(bool noChildren)
		{
			TimeLogItem longest = null;
			TimeLogItem longestChild;
			foreach(TimeLogItem item in this)
			{
				if (item.Children.Count > 0 && noChildren)
				{
					longestChild = item.Children.GetLongestItem(noChildren);
					if (longestChild != null)
					{
						if (longest == null)
							longest = longestChild;
						else
							if (longestChild.Elapsed > longest.Elapsed)
								longest = longestChild;
					}
				}
				else if (item.Closed)
				{
					if (longest == null) longest = item;
					else if (item.Elapsed > longest.Elapsed)
							longest = item;
				}
			}
			return longest;
		}

		public override string ToString()
		{
			string ret = string.Empty;
			foreach (TimeLogItem item in this)
			{
				ret += item.ToString(0);
			}
			return ret;
		}

	}

	/// <summary>
	/// Položka záznamu logu o činnosti
	/// </summary>
	public class TimeLogItem
	{
		TimeSpan _elapsed = new TimeSpan(0);
		TimeLogTree _children = new TimeLogTree();
		bool _opened = true;
		string _name;
		DateTime _started;
		DateTime _finished;

		Stopwatch _sw;

		/// <summary>
		/// Název sledované položky
		/// </summary>
		public string Name
		{
			get
			{
				return this._name;
			}
		}

		/// <summary>
		/// spuštění stopky
		/// </summary>
		/// <param name="name"></param>
		public void Start(string name)
		{
			this._started = DateTime.Now;
			this._name = name;
			this._sw = Stopwatch.StartNew();
		}

		public bool Closed
		{
			get
			{
				return !this._opened;
			}
		}
		/// <summary>
		/// vrací čas startu stavu
		/// </summary>
		public DateTime Started
		{
			get { return this._started; }
		}

		/// <summary>
		/// vrací čas ukončení stavu
		/// </summary>
		public DateTime Finished
		{
			get { return this._finished; }
		}

		/// <summary>
		/// Vrací dobu trvání akce
		/// </summary>
		public TimeSpan Elapsed
		{
			get { return this._elapsed; }
		}

		/// <summary>
		/// Ukončení a zastavení stopky - neodpovídá-li název tomuto stavu, ukončí se stav v potomcích
		/// </summary>
		/// <param name="name"></param>
		public void Close(string name)
		{
			// Closing by this item's name also closes its last open child; another name is passed
			// down to the children.
			if (string.Compare(this.Name, name, true) == 0)
			{
				this.Close();
				this.Children.Stop();
			}
			else
			{
				this.Children.Stop(name);
			}
		}
		/// <summary>
		/// zastavení stopky
		/// </summary>
		public void Close()
		{
			// Only the first close records time; a later call keeps the first Elapsed and Finished
			// values.
			if (this._opened)
			{
				this._opened = false;
				this._sw.Stop();
				this._elapsed = this._sw.Elapsed;
				this._finished = DateTime.Now;
				this._sw = null;
			}
		}

		/// <summary>
		/// vraci Podpoložky TimeLogItem
		/// </summary>
		public TimeLogTree Children
		{
			get { return this._children; }
		}

		public override string ToString()
		{
			return this.ToString(0);
		}

		public string ToString(int level)
		{
			string ret = string.Empty;
			string ind = new string(' ', level * 2);
			const int widz = 70;
			// Items never closed print Finished as DateTime's default time and a duration of 0 ms.
			ret += ind + formatLen(this.Name, widz - level * 2) + " - start: " + this.Started.ToString("HH:mm:ss.fff") + ", finish: " + this.Finished.ToString("HH:mm:ss.fff") + ", duration: " + this.Elapsed.TotalMilliseconds + " ms \r\n";
			foreach (TimeLogItem item in this.Children)
			{
				ret += item.ToString(level + 1);
			}
			return ret;
		}

		/// <summary>
		/// Pads the name to the column width; a longer name is left whole and shifts the rest of
		/// the line. A null name throws here.
		/// </summary>
		private static string formatLen(string text, int len)
		{
			if (text.Length > len) return text; else
				return (text + new string(' ', len)).Substring(0, len);
		}

	}
}
