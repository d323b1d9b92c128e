/*
 * Keeps a URL path in two lazily synchronised forms: the _Path string and the _Segments list.
 * _Segments is null until first parsed, and IsValidPath tells whether _Path must be rebuilt from
 * the segments. The document segment, which sits just before any PathInfo segments, is exposed as
 * a FileName_Lazy, and PathParser acts as its ILazyMaster. Edits made through the document call
 * SlaveChangedNotification, which marks the document segment and the path as stale. Later reads
 * copy the document's WholeFileName back into its segment. Changes made to the path itself
 * invalidate the document, so it refetches through GetActualValue.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL {

  #region PathParser

  public class PathParser : ILazyMaster<string> {

    #region Members

    protected List<string> _Segments;
    /// <summary>
    /// False while the document object holds a newer name than its slot in _Segments. The slot must
    /// then be refreshed from _Document before it is read or assembled.
    /// </summary>
    protected bool IsValidDocumentSegment;
    protected bool IsValidPath;
    protected FileName_Lazy _Document;
    protected ILazySlave _DocumentLazySlave;
    protected string _Path;
    protected int _Enumerator_Counter;
    /// <summary>
    /// True, pokud cesta konci lomitkem.
    /// </summary>
    protected bool? PathEndsWithSlash = false;

    /// <summary>
    /// Pocet segmentu patriacich do PathInfo a ne do souboru.
    /// Napr. pro ScriptName=/inshop/nazev-produktu.html/opet/news, 
    /// ma byt PathInfoSegmentsCount==1 a soubor je
    /// nazev-produktu.html.
    /// </summary>
    protected int _PathInfoSegmentsCount;

    #endregion Members

    #region Constructors

    public PathParser() : this("") {
    }
    public PathParser(string Path) : this(Path, 0) {
    }

    /// <summary>
    /// Creates new instance of PathParser.
    /// </summary>
    /// <param name="Path">Url path to be parsed.</param>
    /// <param name="PathInfoSegmentsCount">Pocet segmentu patriacich do PathInfo a ne do souboru.
    /// Napr. pro ScriptName=/inshop/nazev-produktu.html/opet/news, 
    /// ma byt PathInfoSegmentsCount==1 a soubor je
    /// nazev-produktu.html.
    /// </param>
    public PathParser(string Path, int PathInfoSegmentsCount) {
      // The path is normalised to start with "/", and empty or null input becomes "/".
      if (string.IsNullOrEmpty(Path)) _Path = "/";
      else {
        if (Path.StartsWith("/")) _Path = Path;
        else _Path = "/" + Path;
      }
      _PathInfoSegmentsCount = PathInfoSegmentsCount;
      IsValidDocumentSegment = true;
      IsValidPath = true;
    }

    #endregion Constructors

    #region Document, Path

    /// <summary>
    /// Prejmenovava to posledni, completni jmeno souboru v ceste.
    /// </summary>
    public virtual FileName Document {
      get {
        if (_Document == null) {
          if (_Segments == null) ParsePath();
          string FN;
          // The document is at index Count - _PathInfoSegmentsCount - 1. For "/a/b.html/x" with
          // one PathInfo segment, the segments are "a", "b.html" and "x", so the document is
          // "b.html". With too few segments, the document is an empty name.
          if (_Segments.Count - _PathInfoSegmentsCount > 0) FN 
            = _Segments[_Segments.Count - _PathInfoSegmentsCount - 1];
          else FN = "";
          // Created once and then reused. Later path changes invalidate this object instead of
          // replacing it, so callers holding it keep seeing current values.
          _Document = new FileName_Lazy(FN, this);
          _DocumentLazySlave = _Document;
        }
        return _Document;
      }
    }

    /// <summary>
    /// Vraci cestu definovanou v promenne _Path.
    /// </summary>
    public virtual string Path {
      get {
        if (!IsValidPath) AssemblePath();
        return _Path;
      }
      set {
        _Segments = null;
        // The segments are dropped for reparsing and the PathInfo count resets to 0, so the last
        // segment of the new path becomes the document.
        if (_DocumentLazySlave != null) _DocumentLazySlave.Invalidate();
        if (value == null) {
          _Path = "/";
        }
        else {
          if (value.StartsWith("/")) _Path = value;
          else _Path = "/" + value;
        }
        IsValidPath = true;
        IsValidDocumentSegment = false;
        _PathInfoSegmentsCount = 0;
      }
    }

    #endregion Document, Path

    #region Add, Remove, Get, Set, Count, IsDirectory

    public virtual void Add(string Item) {
      if (_Segments == null) ParsePath();
      // A pending document edit is written into its slot first, because the document index moves
      // once the new item is appended.
      if (!IsValidDocumentSegment && _Segments.Count - _PathInfoSegmentsCount > 0)
        _Segments[_Segments.Count - _PathInfoSegmentsCount - 1] = _Document.WholeFileName;
      _Segments.Add(Item);
      // With the PathInfo count reset, the appended item becomes the document, and the
      // invalidation makes the document fetch it.
      _PathInfoSegmentsCount = 0;
      IsValidDocumentSegment = true;
      IsValidPath = false;
      if (_DocumentLazySlave != null) _DocumentLazySlave.Invalidate();
    }

    /// <summary>
    /// Append segments at the end of relative path.
    /// </summary>
    public virtual void AppendSegments(string Segments) {
      // The path is assembled first so pending segment edits are not lost. The text is then
      // appended raw, with no separator: "/a" plus "/b" gives "/a/b", while "/a" plus "b" gives
      // "/ab".
      if (!IsValidPath) AssemblePath();
      _Segments = null;
      _PathInfoSegmentsCount = 0;
      _Path += Segments;
      if (_DocumentLazySlave != null) _DocumentLazySlave.Invalidate();
    }

    public virtual void RemoveAt(int Key) {
      if (_Segments == null) ParsePath();
      // Removing the document slot invalidates the document. Removing a PathInfo segment lowers
      // the PathInfo count so the document index keeps pointing at the same segment.
      if (Key == _Segments.Count - _PathInfoSegmentsCount - 1) {
        if (_DocumentLazySlave != null) _DocumentLazySlave.Invalidate();
      }
      else if (_PathInfoSegmentsCount > 0 && Key > _Segments.Count - _PathInfoSegmentsCount - 1)
        _PathInfoSegmentsCount--;
      _Segments.RemoveAt(Key);
    }

    public virtual string this[int Key] {
      get {
        if (_Segments == null) ParsePath();
        // Reading the document slot first copies any pending edit from _Document.
        if (!IsValidDocumentSegment && Key == _Segments.Count - _PathInfoSegmentsCount - 1) {
          _Segments[Key] = _Document.WholeFileName;
          IsValidDocumentSegment = true;
        }
        return _Segments[Key];
      }
      set {
        if (_Segments == null) ParsePath();
        _Segments[Key] = value;
        // Writing the document slot makes the segment the source, and the document refetches it on
        // its next access.
        if (Key == _Segments.Count - _PathInfoSegmentsCount - 1) {
          IsValidDocumentSegment = true;
          if (_DocumentLazySlave != null) _DocumentLazySlave.Invalidate();
        }
        IsValidPath = false;
      }
    }

    /// <summary>
    /// Pocet mist v ceste. Nepocita zadny posledni element cesty, pokud cesta
    /// konci lomitkem, takze nemoze byt zaporny.
    /// </summary>
    public virtual int Count {
      // A blank last segment is not counted, so a parsed path always gives a count of zero or
      // more.
      get {
        if (_Segments == null) ParsePath();
        if (IsDirectory) return _Segments.Count - 1;
        else return _Segments.Count; 
      }
    }

    /// <summary>
    /// Before parsing, the raw path is checked for a trailing "/". After parsing, the answer is
    /// whether the last segment is blank. A pending document edit is flushed only when the document
    /// is the last segment.
    /// </summary>
    public virtual bool IsDirectory {
      get {
        if (_Segments == null) {
          return _Path.Trim().EndsWith("/");
        }
        else {
          if (_Segments.Count == 0) return false;
          else {
            if (!IsValidDocumentSegment && _PathInfoSegmentsCount == 0) {
              _Segments[_Segments.Count - _PathInfoSegmentsCount - 1] = _Document.WholeFileName;
              IsValidDocumentSegment = true;
            }
            string s = _Segments[_Segments.Count - 1].Trim();
            return string.IsNullOrEmpty(s);
          }
        }
      }
    }

    #endregion Add, Remove, Get, Set, Count

    #region Private processing methods

    /// <summary>
    /// Assemble path from _Segments.
    /// Pouziva se pokud je cesta vyzadovana , ale je mozne, ze segmenty
    /// cesty byly menene.
    /// </summary>
    private void AssemblePath() {
      // Segments are joined with "/" after a leading "/": "a" and "b" give "/a/b", while "a" and
      // "" give "/a/". No segments give "/".
      if (!IsValidDocumentSegment && _Document != null) {
        _Segments[_Segments.Count - _PathInfoSegmentsCount - 1] = _Document.WholeFileName;
        IsValidDocumentSegment = true;
      }
      StringBuilder SB = new StringBuilder("/");
      for (int i = 0; i < _Segments.Count; i++) {
        SB.Append(_Segments[i]);
        if(i < _Segments.Count - 1) SB.Append("/");
      }
      _Path = SB.ToString();
      IsValidPath = true;
    }

    /// <summary>
    /// Parse _Path and store each text part to _Segments.
    /// </summary>
    private void ParsePath() {
      // This is recorded because the loop below adds no segment for a single trailing slash. Both
      // "/a/b/" and "/a/b" yield the two segments "a" and "b".
      if (!string.IsNullOrEmpty(_Path)) PathEndsWithSlash = _Path.EndsWith("/");
      if (_Segments == null) {
        _Segments = new List<string>();
      }
      else _Segments.Clear();
      // The document's cached name may no longer match the rebuilt segments.
      if (_DocumentLazySlave != null) _DocumentLazySlave.Invalidate();

      int LastIndex;
      int Index;
      if (_Path.StartsWith("/")) {
        LastIndex = 1;
        Index = 1;
      }
      else {
        LastIndex = 0;
        Index = 0;
      }

      while (LastIndex < _Path.Length) {
        Index = _Path.IndexOf('/', LastIndex);
        if (Index < 0) {
          Index = _Path.Length;
        }
        _Segments.Add(StringUtils.CopySubstring(_Path, LastIndex, Index - 1));
        LastIndex = Index + 1;
      }
      IsValidDocumentSegment = true;
    }

    /// <summary>
    /// Returns the document's segment when _Document asks, and returns an empty string for any
    /// other sender or for an empty segment list.
    /// </summary>
    public string GetActualValue(object Sender) {
      if (_Segments == null) ParsePath();
      if (Sender == _Document) {
        if (_Segments.Count > 0) return _Segments[_Segments.Count - _PathInfoSegmentsCount - 1];
        else return "";
      }
      else return "";
    }

    /// <summary>
    /// As a slave processes a request of Document.
    /// </summary>
    public virtual void SlaveChangedNotification(object Sender) {
      // Only notifications from the document are handled. On an empty path, an empty slot is added
      // for the document. For example, with Path "/", setting Document.Name to "index" adds the
      // slot, and Path then assembles as "/index".
      if (Sender == _Document) {
        if (_Segments == null) ParsePath();
        IsValidPath = false;
        if (_Segments.Count == 0) {
          _Segments.Add(string.Empty);
          IsValidDocumentSegment = false;
        }
        else {
          IsValidDocumentSegment = false;
        }
      }
    }

    #endregion Private processing methods

    #region Add dir to any method

    #region "Enumerator class and method"

    public virtual IForwardBackwardEnumerator<string> GetEnumerator() {
      if (_Segments == null) ParsePath();
      // A pending document name is written into its slot first. When the list is empty, the name
      // is appended instead and the flag stays false.
      if (!IsValidDocumentSegment) {
        if (_Segments.Count == 0) _Segments.Add(_Document.WholeFileName);
        else {
          _Segments[_Segments.Count - _PathInfoSegmentsCount - 1] = _Document.WholeFileName;
          IsValidDocumentSegment = true;
        }
      }
      ForwardBackwardEnumerator<string> E;
      // A blank last segment is left out of the enumeration. The trailing-slash flag recorded at
      // parse time is passed to the enumerator.
      if (IsDirectory) E = new ForwardBackwardEnumerator<string>(_Segments.GetRange(0, _Segments.Count - 1).ToArray());
      else E = new ForwardBackwardEnumerator<string>(_Segments.ToArray());
      if (PathEndsWithSlash != null) E.PathEndsWithSlash = PathEndsWithSlash.Value;
      else E.PathEndsWithSlash = IsDirectory;
      return E;
    }

    #endregion "Enumerator class and method"

    #endregion Add dir to any method

  }

  #endregion PathParser

}
