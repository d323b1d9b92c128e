using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL {
  /// <summary>
  /// Parsing a path in a URL.
  /// </summary>
  public class PathParserOld {

    #region Members

    /// <summary>
    /// Set only by ParsePath: true when the path starts with a slash, whose empty first segment is
    /// then dropped.
    /// </summary>
    private bool _IsRelative;

    private string _Path;
    private FileName_Lazy _Document;
    /// <summary>
    /// Seznam jmen adresaru v ceste.
    /// NE, cesta obsahuje pouze adresare, bez souboru na konci.
    /// </summary>
    private PathParser _Segments;
    private bool IsValidPath;
    private bool IsValidSegments;

    #endregion Members

    #region Path

    /// <summary>
    /// Zpetne lomitko se vstupem NENahrazuje dopredou lomitkem.
    /// </summary>
    public string Path {
      get {
        // The constructor marks the path valid, so the text passed in is returned as-is until the
        // segments are marked changed.
        if (!IsValidPath) AssemblePath();
        return _Path;
      }
      set {
        // Changed is raised only when the new text differs by ordinal string comparison; assigning
        // the same value is silent. Sender is this and the argument is null.
        bool changed = false;
        if (_Path != value) changed = true;
        _Path = value;
        if (changed) {
          if (Changed != null) Changed(this, null);
        }
      }
    }

    public bool IsRelative {
      get { return _IsRelative; }
    }

    #endregion Path

    #region Document

    public string Document {
      get { return _Document.WholeFileName; }
      set { _Document.WholeFileName = value; }
    }

    public FileName DocumentItems {
      get { return _Document; }
    }

    #endregion Document

    #region Segments

    public PathParser Segments {
      get { return _Segments; }
    }

    #endregion Segments

    /// <summary>
    /// Returns the stored text without reassembling, so it can differ from Path after segment
    /// changes.
    /// </summary>
    public override string ToString() {
      return _Path;
    }

    public PathParserOld(string Path) {
      _Path = Path;
      _Segments = new PathParser(Path);
      _Document = (FileName_Lazy)_Segments.Document;
      IsValidPath = true;
      IsValidSegments = false;
    }

    /// <summary>
    /// Assemble path from _Segments.
    /// Pouziva se pokud je cesta vyzadovana , ale je mozne, ze segmenty
    /// cesty byly menene.
    /// </summary>
    private void AssemblePath() {
      // Every segment gets a trailing slash and no leading slash is added: segments "a", "b" give
      // "a/b/".
      _Path = "";
      for (int i = 0; i < _Segments.Count; i++) {
        _Path += _Segments[i] + "/";
      }
    }

    private void ParsePath() {
      List<string> ss = new List<string>(_Path.Split('/'));
      foreach (string S in ss) {
        _Segments.Add(S);
      }
      // Reset first, so a path without a leading slash reports false.
      _IsRelative = false;
      if (_Segments.Count > 0) {
        // Split gives an empty first element for a leading slash: "/a/b" gives "", "a", "b", then
        // "a", "b".
        if (string.IsNullOrEmpty(_Segments[0])) {
          // pokud cesta zacina lomitkem, oznac cestu za relativni a prvni
          // lomitko odeber
          _IsRelative = true;
          _Segments.RemoveAt(0);
        }
      }
    }

    public event ChangedDelegate Changed;

    public delegate void ChangedDelegate(object Sender, object arg);

  }

}
