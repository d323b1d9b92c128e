/*
    ScheduledTaskRunCollection
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
  /// <summary>
  /// Collection for ScheduledTaskRun business objects.
  /// </summary>
  public class ScheduledTaskRunCollection : BasicCollection, IList<ScheduledTaskRun>, IEnumerator<ScheduledTaskRun>
  {

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="core">Business core</param>
    /// <param name="Name">name of property</param>
    /// <param name="Owner">Owner object</param>
    public ScheduledTaskRunCollection(
      BusinessCore core,
      string Name,
      BaseBusinessObject Owner)
      : base(core, Name, Owner)
    {

    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="core">Business core</param>
    /// <param name="Name">name of property</param>
    public ScheduledTaskRunCollection(
      BusinessCore core,
      string Name)
      : base(core, Name)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ParentCollection">parent collection</param>
    public ScheduledTaskRunCollection(
      BasicCollection ParentCollection)
      : base(ParentCollection)
    {

    }

    #region IList<ScheduledTaskRun> Members

    /// <summary>
    /// Return index of given collection member
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public int IndexOf(ScheduledTaskRun item)
    {
      // Linear scan comparing with ==. Contains relies on it, so both cost one pass over Count
      // items.
      for (int i = 0; i < this.Count; i++)
      {
        if (this[i] == item)
          return i;
      }
      return -1;
    }

    /// <summary>
    /// Hidden base class
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    public void Insert(int index, ScheduledTaskRun item)
    {
      // Forwards with the arguments swapped into the base order, item first.
      base.Insert(item, index);
    }

    /// <summary>
    /// Strongly typed member accessor
    /// </summary>
    public new ScheduledTaskRun this[int index]
    {
      get
      {
        return base[index] as ScheduledTaskRun;
      }
      set
      {
        // Members cannot be replaced by index; Add and Insert are the ways in.
        throw new NotSupportedException();
      }
    }

    #endregion

    #region ICollection<ScheduledTaskRun> Members

    /// <summary>
    /// Add member
    /// </summary>
    /// <param name="item"></param>
    public void Add(ScheduledTaskRun item)
    {
      base.Add(item);
    }

    /// <summary>
    /// Whether the collection contains the object
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool Contains(ScheduledTaskRun item)
    {
      return IndexOf(item) >= 0;
    }

    /// <summary>
    /// Copy collection to array
    /// </summary>
    /// <param name="array"></param>
    /// <param name="arrayIndex"></param>
    public void CopyTo(ScheduledTaskRun[] array, int arrayIndex)
    {
      for (int i = 0; i < this.Count; i++)
      {
        // There is no bounds check. The array needs Count free slots from arrayIndex, or
        // IndexOutOfRangeException is thrown.
        array[arrayIndex + i] = this[i];
      }
    }

    /// <summary>
    /// Is read-only
    /// </summary>
    public bool IsReadOnly
    {
      get { return true; }
    }

    /// <summary>
    /// Remove member
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool Remove(ScheduledTaskRun item)
    {
      // Always false; nothing is ever removed.
      return false;
    }

    #endregion

    #region IEnumerable<ScheduledTaskRun> Members

    /// <summary>
    /// Hidden parent code
    /// </summary>
    /// <returns></returns>
    public IEnumerator<ScheduledTaskRun> GetEnumerator()
    {
      // Each enumeration walks the members by index with its own position, independent of
      // RecNo.
      for (int i = 0; i < this.Count; i++)
        yield return this[i];
    }

    #endregion

    #region IEnumerator<ScheduledTaskRun> Members

    /// <summary>
    /// Strongly typed Current
    /// </summary>
    public new ScheduledTaskRun Current
    {
      get { return this[RecNo]; }
    }

    /// <summary>
    /// Dispose - not needed
    /// </summary>
    public void Dispose()
    {

    }

    #endregion
  }
}
