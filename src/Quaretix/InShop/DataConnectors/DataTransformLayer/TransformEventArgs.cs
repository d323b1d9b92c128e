/*
 * Event data for one transform step. The source and target paths are fixed at construction, and
 * the constructor overload chosen decides whether a stylesheet or the copy flag is also set.
 * StyleSheet and DiscardTargetDataFile stay settable, so handlers can change them afterwards.
 */
using System;

namespace Quaretix.InShop.DataConnectors.DataTransformLayer
{
	public class TransformEventArgs : EventArgs
	{
		private string _sourceDataFile;
		private string _styleSheet;
		private string _targetDataFile;
		private bool _justCopy;
		private bool _discardTargetDataFile;

		public TransformEventArgs(string sourceDataFile, string targetDataFile)
		{
			_sourceDataFile = sourceDataFile;
			_targetDataFile = targetDataFile;
		}

		public TransformEventArgs(string sourceDataFile, string targetDataFile, bool justCopy)
			: this(sourceDataFile, targetDataFile)
		{
			_justCopy = justCopy;
		}

		/// <summary>
		/// Chains to the two-path constructor, so JustCopy stays false whenever a stylesheet is
		/// given.
		/// </summary>
		public TransformEventArgs(string sourceDataFile, string styleSheet, string targetDataFile)
			: this(sourceDataFile, targetDataFile)
		{
			_styleSheet = styleSheet;
		}

		public string SourceDataFile
		{
			get { return _sourceDataFile; }
		}
		public string StyleSheet
		{
			get { return _styleSheet; }
			set { _styleSheet = value; }
		}
		public string TargetDataFile
		{
			get { return _targetDataFile; }
		}
		public bool JustCopy
		{
			get { return _justCopy; }
		}
		/// <summary>
		/// No constructor takes this flag, so it always starts false.
		/// </summary>
		public bool DiscardTargetDataFile
		{
			get { return _discardTargetDataFile; }
			set { _discardTargetDataFile = value; }
		}
	}
}
