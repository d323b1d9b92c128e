/*
 * Keeps a sliding window of the latest characters, dropping the oldest once more than MaxCount are
 * held, and returns them as an oldest-first string.
 */
using System.Collections.Generic;
using System;

namespace Quaretix.InShop.Utils.CSSParser
{
	
	class Fifo : Queue<char>
	{
		public Fifo(int maxCount)
		{
		    if(!(maxCount > 0))
                throw new ArgumentException("MaxCount must be >0");

		    this.MaxCount = maxCount;
		}

	    int _maxCount;
		public int MaxCount
		{
			get { return _maxCount; } 
			set { _maxCount = value; }
		}

	    public void Add(char item)
	    {
	        Enqueue(item);
	        // With MaxCount 3, adding a, b, c, d leaves b, c, d; only one item is dropped per
	        // call.
	        if(Count > MaxCount)
	            Dequeue();
	    }

	    public override string ToString()
		{
			string outstring = string.Empty;
			foreach(char item in this)
			{
				outstring += item;
			}
			return outstring;
		}
	}
}
