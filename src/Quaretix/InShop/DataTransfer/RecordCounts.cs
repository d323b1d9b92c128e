/*
 * Counts the outcome of an import for each object type. Each counter has a private setter and
 * changes only by one through its Inc method, or through ResetCurrent, which zeroes the counters
 * of ChildCounter and leaves the parent's counters alone. RecordCountsByObjectType keys these
 * counters by an integer object type id.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.DataTransfer
{
	/// <summary>
	/// Counters of one import of an object type; ChildCounter holds those of the current part.
	/// </summary>
	public class RecordCounts
	{
		public int TotalCountInFile { get; set; }
		public int OriginalCountInDB { get; set; }
		public int NewCount { get; private set; }
		public int AddedCount { get; private set; }
		public int EditedCount { get; private set; }
		public int UnchangedCount { get; private set; }
		public int ExistingCount { get; private set; }
		public int DeletedCount { get; private set; }
		public int ClearedCount { get; private set; }
		public int IgnoredNewCount { get; private set; }
		public int IgnoredEditingCount { get; private set; }
		public int IgnoredDeletingCount { get; private set; }
		public int FailedAddCount { get; private set; }
		public int FailedEditCount { get; private set; }
		public int FailedDeleteCount { get; private set; }
		/// <summary>
		/// An Inc call on the parent does not touch ChildCounter; the two are separate objects and
		/// each must be incremented on its own.
		/// </summary>
		public RecordCounts ChildCounter { get; set; }

		public void IncNewCount() { NewCount++; }
		public void IncAddedCount() { AddedCount++; }
		public void IncEditedCount() { EditedCount++; }
		public void IncUnchangedCount() { UnchangedCount++; }
		public void IncExistingCount() { ExistingCount++; }
		public void IncDeletedCount() { DeletedCount++; }
		public void IncClearedCount() { ClearedCount++; }
		public void IncIgnoredNewCount() { IgnoredNewCount++; }
		public void IncIgnoredEditingCount() { IgnoredEditingCount++; }
		public void IncIgnoredDeletingCount() { IgnoredDeletingCount++; }
		public void IncFailedAddCount() { FailedAddCount++; }
		public void IncFailedEditCount() { FailedEditCount++; }
		public void IncFailedDeleteCount() { FailedDeleteCount++; }

		/// <summary>
		/// Starts the counting of a new part: the counters of the current part are zeroed.
		/// </summary>
		public void ResetCurrent()
		{
			// Without a child there is nothing to reset, and no exception is thrown.
			if (ChildCounter == null) return;
			RecordCounts c = ChildCounter;
			// TotalCountInFile, OriginalCountInDB and the child's own ChildCounter keep their
			// values; only the result counters go back to zero.
			c.NewCount = c.AddedCount = c.EditedCount = c.UnchangedCount = c.ExistingCount = c.DeletedCount = c.ClearedCount = 0;
			c.IgnoredNewCount = c.IgnoredEditingCount = c.IgnoredDeletingCount = 0;
			c.FailedAddCount = c.FailedEditCount = c.FailedDeleteCount = 0;
		}
	}

	/// <summary>
	/// Record counts of an exchange run by IDISObjectType.
	/// </summary>
	public class RecordCountsByObjectType : Dictionary<int, RecordCounts>
	{
		public void EnsureObjectType(int idISObjectType)
		{
			// An existing entry keeps its counts, so calling this once per record is harmless. A
			// new entry has no ChildCounter, so ResetCurrent on it does nothing until a child is
			// assigned.
			if (!ContainsKey(idISObjectType)) Add(idISObjectType, new RecordCounts());
		}
	}
}
