/*
 * HashList wraps a Dictionary that uses the HashList itself as its equality comparer, so
 * subclasses decide key equality by overriding Equals and GetHashCode. TreeBase keys entries by
 * ItemsTreeKey and compares the name with a StringComparer. It compares the parent ID and the
 * custom-name flag exactly. TreeBase chooses the comparer through InitComparer during
 * construction. CaseInsensitiveTreeBase chooses ordinal ignore-case comparison and can also report
 * whether two equal keys differ only in letter case.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Quaretix.InShop.Modules.FriendlyURL {
  public abstract class HashList<KeyType, ValueType> : EqualityComparer<KeyType> {
    
    #region Members

    protected Dictionary<KeyType, ValueType> ItemsList;

    #endregion Members

    #region Constructors

    public HashList() {
      // The dictionary calls back into this instance's Equals and GetHashCode. For TreeBase,
      // _Comparer must therefore be set before the first Add or lookup.
      ItemsList = new Dictionary<KeyType, ValueType>(this);
    }

    #endregion Constructors

    #region Properties

    public int Count { get { return ItemsList.Count; } }
    public Dictionary<KeyType, ValueType>.KeyCollection Keys { get { return ItemsList.Keys; } }
    public Dictionary<KeyType, ValueType>.ValueCollection Values { get { return ItemsList.Values; } }

    #endregion Properties

    #region Public methods

    public virtual void Add(KeyType Key, ValueType Value) { ItemsList.Add(Key, Value); }

    public virtual Boolean Remove(KeyType Key) { return ItemsList.Remove(Key); }

    /// <summary>
    /// A missing key returns default(ValueType) instead of throwing. For int values, absent and 0
    /// look the same here, so use TryGetValue or Contains to tell them apart.
    /// </summary>
    public virtual ValueType this[KeyType Index] {
      get {
        ValueType Dirs;
        if (ItemsList.TryGetValue(Index, out Dirs))
          return Dirs;
        else
          return default(ValueType);
      }
      // The setter adds or overwrites. Add throws on a duplicate key.
      set { ItemsList[Index] = value; }
    }

    public Boolean Contains(KeyType Key) { return ItemsList.ContainsKey(Key); }

    public Boolean TryGetValue(KeyType Key, out ValueType Value) { return ItemsList.TryGetValue(Key, out Value); }

    public void Clear() { ItemsList.Clear(); }

    #endregion Public methods

    #region Abstract

    public abstract KeyType GetKey(KeyType Value);

    #endregion Abstract

    #region IEqualCompare<KeyType> Members

    public override Boolean Equals(KeyType x, KeyType y) { return x.Equals(y); }

    public override Int32 GetHashCode(KeyType obj) { return obj.GetHashCode(); }

    #endregion IEqualCompare<KeyType> Members

  }

  internal class CaseInsensitiveTreeBase<ValueType> : TreeBase<ValueType> {

    public bool KeysAreEqual(string Name1, int ParentID1, bool PreferCustomNames1, string Name2, int ParentID2, bool PreferCustomNames2, out bool LetterCaseMatches) {
      ItemsTreeKey Key1 = new ItemsTreeKey(Name1, ParentID1, PreferCustomNames1);
      ItemsTreeKey Key2 = new ItemsTreeKey(Name2, ParentID2, PreferCustomNames2);
      return KeysAreEqual(Key1, Key2, out LetterCaseMatches);
    }

    /// <summary>
    /// Equality uses the tree's comparer, while LetterCaseMatches uses an ordinal comparison. For
    /// "Shoes" and "shoes" with the same parent and flag, the method returns true and
    /// LetterCaseMatches is false.
    /// </summary>
    public bool KeysAreEqual(ItemsTreeKey Key1, ItemsTreeKey Key2, out bool LetterCaseMatches) {
      LetterCaseMatches = LetterCaseIsEqual(Key1.Name, Key2.Name);
      return base.Equals(Key1, Key2);
    }

    protected override void InitComparer() {
      _Comparer = _ComparerCaseInsensitive;
    }
  }

  internal abstract class TreeBase<ValueType> : HashList<ItemsTreeKey, ValueType> {
    protected static readonly StringComparer _ComparerCaseInsensitive = StringComparer.OrdinalIgnoreCase;
    protected static readonly StringComparer _ComparerCaseSensitive = StringComparer.Ordinal;
    protected StringComparer _Comparer;

    protected abstract void InitComparer();

    /// <summary>
    /// InitComparer is virtual and runs here, before any derived constructor body. An override must
    /// not rely on fields that the derived constructor sets.
    /// </summary>
    public TreeBase() {
      InitComparer();
    }

    #region HashList<TreeKey, ValueType>

    public override ItemsTreeKey GetKey(ItemsTreeKey Key) { return Key; }

    public override bool Equals(ItemsTreeKey x, ItemsTreeKey y) { return KeyNamesEquals(x.Name, y.Name) && x.ParentID == y.ParentID && x.PreferCustomNames == y.PreferCustomNames; }

    /// <summary>
    /// The name is hashed with the same comparer used by Equals, so case variants hash alike.
    /// ParentID 1 contributes 1 | (1 &lt;&lt; 24) = 16777217. The sum wraps on overflow in the
    /// default unchecked context.
    /// </summary>
    public override int GetHashCode(ItemsTreeKey x) { return _Comparer.GetHashCode(x.Name) + (x.ParentID | (x.ParentID << 24)) + x.PreferCustomNames.GetHashCode(); } 
    #endregion HashList<TreeKey, ValueType>

    #region Protected methods
   
    protected bool KeyNamesEquals(string KeyName1, string KeyName2) {
      return _Comparer.Compare(KeyName1, KeyName2) == 0;
    }

    protected bool LetterCaseIsEqual(string S1, string S2) {
      return string.CompareOrdinal(S1, S2) == 0;
    }
    #endregion Protected methods

  }
}
