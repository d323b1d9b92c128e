/*
 * Holds a file name both as one whole string and as separate name and extension parts, and
 * converts between them only when needed. Two flags record which form is current: setting the
 * whole name marks the parts stale, and setting a part marks the whole name stale, so the next
 * read of the stale form rebuilds it. FileName_Lazy adds a third state tied to an ILazyMaster.
 * When the master invalidates it, the next access pulls the master's current string. Every write
 * through it notifies the master, so the master can mark its own copy stale.
 */
using System;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL {
  /// <summary>
  /// Retezec obsahujici jmeno souboru vcetne pripony.
  /// Umoznuje parsovat a assemblovat zvlast jmeno a pripony.
  /// Pouziti: pro jmena v ceste.
  /// </summary>
  public class FileName {

    #region Members

    /// <summary>
    /// Valid only while IsValidAssembledItems is true. _Name and _Extension are valid only while
    /// IsValidParsedItems is true.
    /// </summary>
    protected string _FileName;
    protected string _Name;
    protected string _Extension;

    /// <summary>
    /// Each constructor and setter leaves at least one of the two flags true, so one form is always
    /// the source for rebuilding the other.
    /// </summary>
    protected bool IsValidAssembledItems;
    protected bool IsValidParsedItems;

    #endregion Members

    #region Constructors

    /// <summary>
    /// Default constructor of empty FileName instnce.
    /// </summary>
    public FileName()
    {
      _FileName = "";
      _Name = "";
      _Extension = "";
      IsValidParsedItems = true;
      IsValidAssembledItems = true;
    }

    /// <param name="FileName">File name with extension.</param>
    public FileName(string FileName) {
      // A null name becomes empty. The parts stay unparsed until Name or Extension is first read
      // or written.
      _FileName = StringUtils.IsNull(FileName, "");
      IsValidParsedItems = false;
      IsValidAssembledItems = true;
    }
    /// <param name="Name">File name without extension.</param>
    public FileName(string Name, string Extension) {
      // _FileName stays unset until WholeFileName is read, which assembles it from the parts.
      _Name = StringUtils.IsNull(Name, "");
      _Extension = StringUtils.IsNull(Extension, "");
      IsValidParsedItems = true;
      IsValidAssembledItems = false;
    }

    #endregion Constructors

    #region Public properties
    public virtual string WholeFileName {
      get {
        if (!IsValidAssembledItems) {
          _FileName = AssembleFileName(_Name, _Extension);
          IsValidAssembledItems = true;
        }
        return _FileName;
      }
      set {
        // A null value is stored as given. Parsing it later yields an empty Name and Extension.
        if (_FileName != value) {
          _FileName = value;
        }
        IsValidAssembledItems = true;
        IsValidParsedItems = false;
      }
    }
    public virtual string Name {
      get {
        if (!IsValidParsedItems) {
          ParseFileName(_FileName, out _Name, out _Extension);
          IsValidParsedItems = true;
        }
        return _Name;
      }
      set {
        // The parts are parsed before one of them is replaced so the untouched part keeps its
        // current value. For example, with "a.txt", setting Name to "b" parses to "a" and "txt",
        // and the whole name then reassembles as "b.txt".
        if (!IsValidParsedItems) {
          ParseFileName(_FileName, out _Name, out _Extension);
          IsValidParsedItems = true;
        }
        if (_Name != value) {
          _Name = value;
        }
        IsValidAssembledItems = false;
      }
    }
    public virtual string Extension {
      get {
        if (!IsValidParsedItems) {
          ParseFileName(_FileName, out _Name, out _Extension);
          IsValidParsedItems = true;
        }
        return _Extension;
      }
      set {
        if (!IsValidParsedItems) {
          ParseFileName(_FileName, out _Name, out _Extension);
          IsValidParsedItems = true;
        }
        if (_Extension != value) {
          _Extension = value;
        }
        IsValidAssembledItems = false;
      }
    }
    #endregion Public properties
    #region Public methods

    /// <summary>
    /// Parse file name and extenstion from FileName.
    /// </summary>
    /// <param name="FileName">Input file name.</param>
    /// <param name="Name">Output parsed name.</param>
    /// <param name="Extension">Output parsed extension.</param>
    public static void ParseFileName(string FileName, out string Name, out string Extension) {
      Name = "";
      Extension = "";
      if (String.IsNullOrEmpty(FileName)) return;
      int i = FileName.LastIndexOf('.');
      if (i >= 0) {
        if (i >= 0) Name = FileName.Substring(0, i);
        if (i < FileName.Length - 1) Extension = FileName.Substring(i + 1, FileName.Length - i - 1);
      }
      else {
        Name = FileName;
      }
    }
    /// <summary>
    /// The dot is written only when the extension is non-empty. A parsed "file." therefore
    /// reassembles as "file".
    /// </summary>
    public static string AssembleFileName(string Name, string Extension) {
      if (string.IsNullOrEmpty(Extension)) return StringUtils.IsNull(Name, "");
      else return StringUtils.IsNull(Name, "") + '.' + StringUtils.IsNull(Extension, "");
    }

    #endregion Public methods

  }

  /// <summary>
  /// A file name whose authoritative value belongs to an ILazyMaster. While IsValid is false, each
  /// read or write first refreshes from GetActualValue through base.WholeFileName. That setter
  /// marks the parts for reparsing and does not notify the master.
  /// </summary>
  public class FileName_Lazy : FileName, ILazySlave
  {

    #region Members

    private ILazyMaster<string> LazyMaster;
    protected bool IsValid;

    #endregion Members
    #region Constructors

    /// <summary>
    /// Starts empty and valid, so the master is not consulted until it calls Invalidate.
    /// </summary>
    public FileName_Lazy(ILazyMaster<string> LazyMaster)
    {
      this.LazyMaster = LazyMaster;
      IsValid = true;
    }
    public FileName_Lazy(string kFileName, ILazyMaster<string> LazyMaster)
      : base(kFileName)
    {
      this.LazyMaster = LazyMaster;
      IsValid = true;
    }

    #endregion Constructors

    #region Public properties

    /// <summary>
    /// Prejmenovava toto jmeno v ceste. Nove jmeno se neulozi na disk.
    /// </summary>
    public override string Extension
    {
      get
      {
        if (!IsValid)
        {
          base.WholeFileName = LazyMaster.GetActualValue(this);
          IsValid = true;
        }
        return base.Extension;
      }
      set
      {
        if (!IsValid)
        {
          base.WholeFileName = LazyMaster.GetActualValue(this);
          IsValid = true;
        }
        // The part is changed locally first, then the master is told, so it can copy the new whole
        // name back into its own data.
        base.Extension = value;
        LazyMaster.SlaveChangedNotification(this);
      }
    }
    public override string Name
    {
      get
      {
        if (!IsValid)
        {
          base.WholeFileName = LazyMaster.GetActualValue(this);
          IsValid = true;
        }
        return base.Name;
      }
      set
      {
        if (!IsValid)
        {
          base.WholeFileName = LazyMaster.GetActualValue(this);
          IsValid = true;
        }
        base.Name = value;
        LazyMaster.SlaveChangedNotification(this);
      }
    }
    public override string WholeFileName
    {
      get
      {
        if (!IsValid)
        {
          base.WholeFileName = LazyMaster.GetActualValue(this);
          IsValid = true;
        }
        return base.WholeFileName;
      }
      set
      {
        // No refresh from the master is needed here because the whole value is replaced. IsValid
        // is set so a later read does not overwrite it with the master's older copy.
        base.WholeFileName = value;
        IsValid = true;
        LazyMaster.SlaveChangedNotification(this);
      }
    }
    #endregion Public properties

    #region ILazySlave Members

    /// <summary>
    /// Called by the master after its own copy changes. The next property access refetches the
    /// value from the master.
    /// </summary>
    public void Invalidate()
    {
      IsValid = false;
    }

    #endregion ILazySlave Members
  }
}
