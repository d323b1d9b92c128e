using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Writes nested timed steps of the business layer to a text file, one line per finished
	/// step with its depth, duration, function, description and ident.
	/// </summary>
	internal class Tracer
	{
		private class TracerItem
		{
			public string Function;
			public string Description;
			public string Ident;
			public Stopwatch Watch;
		}

		private readonly StreamWriter _Writer;
		private readonly Stack<TracerItem> _Items = new Stack<TracerItem>();

		public Tracer(string filename)
		{
			_Writer = new StreamWriter(filename, true);
		}

		public void LogNewTracer(string Function, string Description, string Ident)
		{
			lock (_Items)
			{
				TracerItem item = new TracerItem();
				item.Function = Function;
				item.Description = Description;
				item.Ident = Ident;
				item.Watch = Stopwatch.StartNew();
				_Items.Push(item);
			}
		}

		/// <summary>
		/// Ends the step started last and writes it.
		/// </summary>
		public void FinishLastTracer()
		{
			lock (_Items)
			{
				if (_Items.Count == 0) return;
				TracerItem item = _Items.Pop();
				item.Watch.Stop();
				_Writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2} ms\t{3}\t{4}\t{5}", DateTime.Now, _Items.Count, item.Watch.ElapsedMilliseconds, item.Function, item.Description, item.Ident);
			}
		}

		public void Flush()
		{
			lock (_Items)
			{
				_Writer.Flush();
			}
		}
	}
}
