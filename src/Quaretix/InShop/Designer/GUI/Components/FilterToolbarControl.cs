/*
 * Turns user input on a grid toolbar into events the host form handles: refresh, edit, adding,
 * editing and deleting saved filters, plain search, typed fast filters, a row of first-character
 * buttons and an optional date strip. The main strip, the character strip and the date strip stack
 * vertically, and the control's Height is recomputed from whichever of them are visible.
 * Fast-filter state lives in the split button: its Tag holds the chosen drop-down item, that
 * item's Tag holds the FastFilter, and its Checked flag means the filter is applied. Typing
 * restarts a 1.5 second timer, and only the timer's tick applies the fast filter. Search history
 * is kept in memory per list name, and is loaded from and saved to form placement properties keyed
 * by the parent form's type name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Data.SqlClient;
using Quaretix.InShop.UserFilters;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI.Components.Properties;
using System.Text;

namespace Quaretix.InShop.Designer.GUI.Components {

  public partial class FilterToolbarControl : UserControl {
    /// <summary>
    /// Event data for OnSearchClick. The event is declared as a plain EventHandler, so handlers
    /// cast the EventArgs back to this type to read SearchText. SearchText holds the search box
    /// text with trailing white space removed and is never empty.
    /// </summary>
    public class SearchEventArgs : EventArgs {
      public string SearchText;
    }

    /// <summary>
    /// Stored and returned by the Invoker property only; the format-error message in getFastFilter
    /// goes through the infrastructure's own invoker instead.
    /// </summary>
    private InterModuleMethodInvoker invoker;

    private DesignerInfrastructure infrastructure = null;

    /// <summary>
    /// Semicolon-separated character list built by the AvailableCharFilters setter, with letters
    /// first, then entries starting below 'A', and "*" prepended. It drives which buttons
    /// CreateCharButtons makes.
    /// </summary>
    private string availableCharFilters = string.Empty;
    /// <summary>
    /// Buttons currently on the character strip. CreateCharButtons disposes and rebuilds them, and
    /// SelectedCharFilter scans them to set check marks.
    /// </summary>
    private List<ToolStripButton> availableCharButtons = new List<ToolStripButton>();
    /// <summary>
    /// One menu item per entry of FastFilters, each tagged with its FastFilter and also added to
    /// the split button's drop-down.
    /// </summary>
    private List<ToolStripMenuItem> fastFilterButtons = new List<ToolStripMenuItem>();
    /// <summary>
    /// Currently selected character, or empty when no character buttons exist; a change raises
    /// OnFirstCharChanged.
    /// </summary>
    private string selectedCharFilter = string.Empty;

    /// <summary>
    /// When false, UpdateGUI hides every main-strip item from the search separator onward.
    /// </summary>
    private bool constraintExists = true;

    /// <summary>
    /// Debounce timer for fast-filter typing: keystrokes restart it and its tick applies the
    /// filter.
    /// </summary>
    private Timer fastFilterTimer = null;

    /// <summary>
    /// Keyed by lower-case name: "search" for plain search, and "fastfilter-" plus the filter name
    /// for each fast filter. getHistoryList lowercases on every lookup, so mixed-case callers hit
    /// the same entry.
    /// </summary>
    private Dictionary<string, StringHistoryList> historyLists = new Dictionary<string,StringHistoryList>();

    public event EventHandler OnGridRefreshClicked;
    public event EventHandler OnGridEditClicked;
    public event EventHandler OnGridMassReplaceClicked;
    public event EventHandler OnNewFilterClicked;
    public event EventHandler OnEditFilterClicked;
    public event EventHandler OnFastFilterEditClicked;
    public event EventHandler OnFastFilterDeleteClicked;
    public event EventHandler OnFirstCharChanged;
    public event EventHandler OnFilterDelete;
    public event EventHandler OnFilterChanged;

    public event EventHandler OnFastFilterChanged;

    public event EventHandler OnDateFilterChanged;

    public event EventHandler OnSearchClick;
    public event EventHandler OnOverValuationClick;
    public event EventHandler OnCurrencyRateClick;
    public event EventHandler OnViewSortedClick;
    public event EventHandler OnViewUnpreparedClick;
    public event EventHandler OnViewChangedClick;

    public event EventHandler OnLoadFirstChar;
    /// <summary>
    /// Raised after the activate button toggles, with the button's new Checked state as the second
    /// argument.
    /// </summary>
    public event DlgOnActivateFilterClicked OnActivateFilterClicked;
    public delegate void DlgOnActivateFilterClicked(object sender, bool buttonState);

    public FilterToolbarControl() {
      InitializeComponent();
      // The character strip starts hidden and the control is only as tall as the main strip until
      // CreateCharButtons or DateToolbarVisible recompute Height.
      tsFirstChars.Visible = false;
      this.Height = tsToolbar.Height;

      // A 1500 ms pause after the last keystroke passes before an applied fast filter is rerun;
      // see fastFilterTimer_Tick.
      fastFilterTimer = new Timer();
      fastFilterTimer.Interval = 1500;
      fastFilterTimer.Enabled = false;
      fastFilterTimer.Tick += new EventHandler(fastFilterTimer_Tick);

      // The designer leaves the search box without a context menu; it gets the clear-history menu
      // here.
      edtSearch.ContextMenuStrip = ctxMenuSearch;
      ctxMenuSearchItem1.Click += new EventHandler(ctxMenuSearchItem1_Click);
      ctxMenuFastFilterEdit.Click += new EventHandler(ctxMenuFastFilterEdit_Click);
      ctxMenuFastFilterDelete.Click += new EventHandler(ctxMenuFastFilterDelete_Click);
      ctxMenuFastFilter.Opening += new CancelEventHandler(ctxMenuFastFilter_Opening);

      // toolbar
      tsDateToolbar.DateChanged += new EventHandler(tsDateToolbar_DateChanged);

      // Hidden by default, so DateChanged is not forwarded until a host sets DateToolbarVisible to
      // true.
      DateToolbarVisible = false;
    }

    private void ctxMenuFastFilterDelete_Click(object sender, EventArgs e) {
      if (OnFastFilterDeleteClicked != null)
        OnFastFilterDeleteClicked(this, e);
    }

    /// <summary>
    /// Edit and delete are offered only for a selected fast filter that is not built in. In search
    /// mode getSelectedFastFilter returns null, so both items are disabled.
    /// </summary>
    private void ctxMenuFastFilter_Opening(object sender, CancelEventArgs e) {
      ctxMenuFastFilterEdit.Enabled = SelectedFastFilter != null && !SelectedFastFilter.BuiltIn;
      ctxMenuFastFilterDelete.Enabled = SelectedFastFilter != null && !SelectedFastFilter.BuiltIn;
    }

    private void ctxMenuFastFilterEdit_Click(object sender, EventArgs e) {
      if (OnFastFilterEditClicked != null)
        OnFastFilterEditClicked(this, e);
    }

    /// <summary>
    /// Date changes are forwarded only while the date strip is shown, matching IsDateFilterActive,
    /// which also ignores a hidden strip.
    /// </summary>
    private void tsDateToolbar_DateChanged(object sender, EventArgs e) {
      if (DateToolbarVisible) {
        if (this.OnDateFilterChanged != null)
          this.OnDateFilterChanged(this, e);
      }
    }

    /// <summary>
    /// Clears the history for the list the search box currently uses. That is the selected fast
    /// filter's list, even if the filter is unchecked, or "search" in plain search mode.
    /// assignHistoryList then empties the combo's items to match.
    /// </summary>
    private void ctxMenuSearchItem1_Click(object sender, EventArgs e) {
      string name = "search";
      FastFilter ff = this.getSelectedFastFilter();
      if (ff != null) name="FastFilter-"+ff.Name;
      StringHistoryList historyList = getHistoryList(name);
      historyList.Clear();
      assignHistoryList(name);
    }

    /// <summary>
    /// History lists are written to form placement storage before being dropped. saveHistoryLists
    /// returns early when the infrastructure or its FormPlacementManager is missing.
    /// </summary>
    protected override void Dispose(bool disposing) {
      saveHistoryLists();
      historyLists.Clear();
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Runs once per typing pause, because the timer is stopped first. Non-empty text is recorded
    /// in the active filter's history before OnFastFilterChanged is raised. Reading FastFilter for
    /// the color also shows the invalid-format message and tints the box when the text does not
    /// parse; the button then keeps the normal text color.
    /// </summary>
    private void fastFilterTimer_Tick(object sender, EventArgs e) {
      fastFilterTimer.Enabled = false;
      if (this.isFastFilterActive()) {
        if (OnFastFilterChanged != null) {
          FastFilter ff = this.getActiveFastFilter();

          if (ff!=null && !string.IsNullOrEmpty(edtSearch.Text))
            this.AddToHistory("FastFilter-"+ff.Name, edtSearch.Text);
          
            this.OnFastFilterChanged(this, new EventArgs());
        }
      }
      if (this.FastFilter != null)
        tsFastFilter.ForeColor = _activeFilterColor;
      else
        tsFastFilter.ForeColor = SystemColors.ControlText;
    }

    public bool RefreshEnabled {
      get {
        return tsbRefresh.Enabled;
      }
    }

    /// <summary>
    /// Applies localized texts once the infrastructure is set. It also reloads history lists,
    /// resets the saved-filter combo to a single disabled placeholder with its buttons disabled,
    /// and finally lets the language manager localize the rest of the control. Filters assigned
    /// before Infrastructure are therefore replaced by the placeholder.
    /// </summary>
    private void UpdateTexts() {
      if ( infrastructure != null ) {
        
        tsDateToolbar.LanguageManager = infrastructure.LanguageManager;
        loadHistoryLists(); 

        tsbRefresh.ToolTipText = infrastructure.LanguageManager.GetString(170);
        tsbEditGrid.ToolTipText = infrastructure.LanguageManager.GetString(171);
        tsbActivateFilter.ToolTipText = infrastructure.LanguageManager.GetString(172);
        btnDeleteFilter.ToolTipText = infrastructure.LanguageManager.GetString(189);

        tscFilters.Items.Clear();
        tscFilters.Items.Add(infrastructure.LanguageManager.GetString(174));
        tscFilters.SelectedIndex = 0;
        tscFilters.Enabled = false;

        tsbEditFilter.Enabled = false;
        tsbActivateFilter.Enabled = false;
        btnDeleteFilter.Enabled = false;

        ctxMenuSearchItem1.Text = infrastructure.LanguageManager.GetString(this, "ctxMenuSearchItemClearHistory");
        ctxMenuFastFilterEdit.Text = infrastructure.LanguageManager.GetString(this, "ctxMenuFastFilterEdit");
        ctxMenuFastFilterDelete.Text = infrastructure.LanguageManager.GetString(this, "ctxMenuFastFilterDelete");
        btnMassReplace.Text = infrastructure.LanguageManager.GetString(2588);

        tsbEditFilter.ToolTipText = infrastructure.LanguageManager.GetString(175);
        tsbAddFilter.ToolTipText = infrastructure.LanguageManager.GetString(176);
        tslFilters.Text = infrastructure.LanguageManager.GetString(178);
        tslFirstCharLabel.Text = infrastructure.LanguageManager.GetString(177);

        btnMassReplace.Text = infrastructure.LanguageManager.GetString(2587);
        btnMassReplace.ToolTipText = infrastructure.LanguageManager.GetString(2587);

        tsRate.Text = tsRate.ToolTipText = infrastructure.LanguageManager.GetString(2948);
        tsChangeCurrency.Text = infrastructure.LanguageManager.GetString(2150);
        tsChangeCurrency.ToolTipText = infrastructure.LanguageManager.GetString(2150);

        tsbViewUnSorted.Text = infrastructure.LanguageManager.GetString(2740);
        tsbViewUnSorted.ToolTipText = infrastructure.LanguageManager.GetString(2740);
        tsbViewChanged.Text = infrastructure.LanguageManager.GetString(this, "tsbViewChanged");
        tsbViewChanged.ToolTipText = infrastructure.LanguageManager.GetString(this, "tsbViewChanged.ToolTipText");

        infrastructure.LanguageManager.LocalizeControl(this);
        Refresh();
      }
    }

    /// <summary>
    /// Setting a non-null value runs UpdateTexts. Most members read LanguageManager, DbEngine or
    /// FormPlacementManager from it, so it has to be assigned before Filters = null,
    /// CreateCharButtons or the activate button are used.
    /// </summary>
    public DesignerInfrastructure Infrastructure {
      get { return infrastructure; }
      set { infrastructure = value; if ( value != null ) UpdateTexts(); }
    }

    public InterModuleMethodInvoker Invoker {
      get { return invoker; }
      set { invoker = value; }
    }

    private bool _dateToolbarVisible = false;
    /// <summary>
    /// Showing the strip recomputes Height through getHeight so the date row fits.
    /// tsDateToolbar_DateChanged and IsDateFilterActive also read this flag.
    /// </summary>
    public bool DateToolbarVisible {
      get { return (_dateToolbarVisible); }
      set {
        _dateToolbarVisible = value;
        this.tsDateToolbar.Visible = value;
        if (value) {
          Height = getHeight();
        }
      }
    }

    // datumovy filtr
    public DateToolbar DateToolbar {
      get { return (tsDateToolbar); }
    }

    #region Main toolbar handling

    /// <summary>
    /// Unlike the filter events, the refresh, grid-edit, add-filter, currency, rate and view events
    /// pass on the clicked button as sender rather than the control.
    /// </summary>
    private void tsbRefresh_Click(object sender, EventArgs e) {
      if ( OnGridRefreshClicked != null )
        OnGridRefreshClicked(sender, e);
    }

    private void tsbEditGrid_Click(object sender, EventArgs e) {
      if (OnGridEditClicked != null)
        OnGridEditClicked(sender, e);
    }

    private void tsbAddFilter_Click(object sender, EventArgs e) {
      if (OnNewFilterClicked != null)
        OnNewFilterClicked(sender, e);
    }

    #endregion

    #region Char Buttons
    public string AvailableCharFilters {
      get { return availableCharFilters; }
      // Normalizes a list such as "b;1;a". Upper-casing and splitting gives B, 1 and A. Entries
      // whose first character sorts below 'A' go last, giving "B;A;1;", and "*" is prepended,
      // giving "*;B;A;1;". The split drops empty entries, so s[0] always exists. A null or empty
      // input leaves an empty string with no "*".
      set {
        if ( value == null ) value = string.Empty;
        string[] charsShort = value.ToUpper().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        System.Text.StringBuilder sbChars = new System.Text.StringBuilder();
        System.Text.StringBuilder sbCharsShort = new System.Text.StringBuilder();
        foreach ( string s in charsShort ) {
          if (s[0]<'A')
            sbCharsShort.Append(s + ";");
          else
            sbChars.Append(s + ";");
        }
        availableCharFilters = sbChars.ToString() + sbCharsShort.ToString();
        if ( availableCharFilters.IndexOf("*") == -1 && availableCharFilters.Length > 0 )
          availableCharFilters = "*;" + availableCharFilters;
        // Buttons are rebuilt before selection so SelectedCharFilter can find and check them.
        CreateCharButtons();

        // With nothing selected, handlers of OnLoadFirstChar may set SelectedCharFilter first.
        // Otherwise the first character of the list is used, "*" in the example above. The final
        // assignment reruns the setter, so check marks match the rebuilt buttons and an unknown
        // selection falls back to "*".
        if ( selectedCharFilter == string.Empty && availableCharFilters.Length > 1) {
          if ( OnLoadFirstChar != null )
            OnLoadFirstChar(null, EventArgs.Empty);
          if ( selectedCharFilter == string.Empty && availableCharFilters.Length > 1 )
            selectedCharFilter = availableCharFilters[0].ToString();
        }
        SelectedCharFilter = selectedCharFilter;
      }
    }

    /// <summary>
    /// Replaces the character buttons with one per list entry, each wired to CharButtonClick.
    /// Tooltips come from the language manager, so Infrastructure must be set. The "*" button is
    /// inserted at index 2, right after the label and spacer the designer puts on the strip. Height
    /// is the main strip, plus the character strip when any button exists, plus the date strip when
    /// visible: 25 + 25 + 25 = 75 with the designer heights.
    /// </summary>
    private void CreateCharButtons() {
      for ( int i=availableCharButtons.Count-1; i>=0; i-- ) availableCharButtons[i].Dispose();
      availableCharButtons.Clear();
      foreach ( string s in availableCharFilters.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ) {
        ToolStripButton tsb = new ToolStripButton();
        tsb.Text = s.ToString();
        if ( s != "*" )
          tsb.ToolTipText = string.Format(infrastructure.LanguageManager.GetString( 181 ), tsb.Text);
        else
          tsb.ToolTipText = infrastructure.LanguageManager.GetString( 180 );
        tsb.Image = Resources.kostka_small_orange;
        tsb.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
        tsb.Checked = false;
        tsb.Click += new EventHandler(CharButtonClick);
        if (s=="*" && tsFirstChars.Items.Count>1)
          tsFirstChars.Items.Insert(2, tsb);
        else
          tsFirstChars.Items.Add(tsb);
        availableCharButtons.Add(tsb);
      }
      int h = this.Height;
      if ( availableCharButtons.Count > 0 ) {
        tsFirstChars.Visible = true;
        h = tsToolbar.Height + tsFirstChars.Height;
      } else {
        tsFirstChars.Visible = false;
        h = tsToolbar.Height;
      }
      if (DateToolbarVisible) {
        h += tsDateToolbar.Height;
      }
      this.Height = h;
    }

    /// <summary>
    /// Same height rule as the end of CreateCharButtons, returned instead of applied.
    /// </summary>
    private int getHeight() {
      int r = this.Height;
      if (availableCharButtons.Count > 0) {
        r = tsToolbar.Height + tsFirstChars.Height;
      } else {
        r = tsToolbar.Height;
      }
      if (DateToolbarVisible) {
        r += tsDateToolbar.Height;
      }
      return (r);
    }
    #endregion

    #region Fast filters
    /// <summary>
    /// Rebuilds the split button's drop-down from FastFilters while keeping the user's choice.
    /// Histories are saved first so they survive the reload at the end. Items from index 1 on that
    /// carry a FastFilter tag are removed; index 0 is the plain search item. A new filter with the
    /// previous selection's Filter.ID takes over its text, tooltip and the split button's Tag, and
    /// Checked is left as it was. Without a match the control falls back to search mode, which
    /// raises OnFastFilterChanged.
    /// </summary>
    public void UpdateFastFilters() {
      FastFilter selectedFF = this.getSelectedFastFilter();

      if (fastFilterButtons.Count > 0 && historyLists!=null && historyLists.Count>0) {
        // save history lists to properties
        this.saveHistoryLists();
      }

      // clear old fast filters
      for (int i = tsFastFilter.DropDownItems.Count - 1; i > 0; i--) {
        ToolStripItem item = tsFastFilter.DropDownItems[i];
        if (item.Tag is FastFilter)
          tsFastFilter.DropDownItems.RemoveAt(i);
      }
      for (int i = fastFilterButtons.Count-1; i >= 0; i--) fastFilterButtons[i].Dispose();
      fastFilterButtons.Clear();
      bool found = false;
      if (FastFilters != null) {
        foreach (FastFilter ff in FastFilters) {
          ToolStripMenuItem tsb = new ToolStripMenuItem(ff.caption);
          tsb.Tag = ff;
          tsb.Click += new EventHandler(tsFastFilterMenuItem_Click);
          tsb.Image = Resources.Filter2HS;
          fastFilterButtons.Add(tsb);
          tsFastFilter.DropDownItems.Add(tsb);
          if (selectedFF!=null && selectedFF.Filter.ID == ff.Filter.ID) {
            tsFastFilter.Text = ff.Name;
            edtSearch.ToolTipText = ff.ToolTip;
            tsFastFilter.Tag = tsb;
            found = true;
          }
        }
      }
      if (!found) {
        this.setSearchMode();
      }

      // More than one drop-down item means at least one fast filter exists, and the split button
      // then replaces the plain search button.
      bool haveFastFilters = tsFastFilter.DropDownItems.Count > 1;
      tsFastFilter.Visible = haveFastFilters;
      btnSearch.Visible = !haveFastFilters;

      this.loadHistoryLists();
    }

    #endregion

    #region DsTransactFilter
    /// <summary>
    /// While the list is open it uses the normal text color; on closing, ActiveFilterColor returns
    /// if the saved filter is activated.
    /// </summary>
    private void tscFilters_DropDown(object sender, EventArgs e) {
      tscFilters.ForeColor = SystemColors.WindowText;
    }

    private void tscFilters_DropDownClosed(object sender, EventArgs e) {
      if (tsbActivateFilter.Checked)
        tscFilters.ForeColor = _activeFilterColor;
      else
        tscFilters.ForeColor = SystemColors.WindowText;
    }
    #endregion

    /// <summary>
    /// History storage is keyed by the parent form's type name, so lists are reloaded once the
    /// control is placed on a parent.
    /// </summary>
    protected override void OnParentChanged(EventArgs e) {
      base.OnParentChanged(e);
      if (Parent != null)
        loadHistoryLists();
    }

    private void CharButtonClick(object sender, EventArgs e) {
      // The clicked button's text goes through SelectedCharFilter, which raises OnFirstCharChanged
      // only for a different character.
      SelectedCharFilter = (sender as ToolStripButton).Text;
    }

    public bool MassReplaceEnabled {
      get { return btnMassReplace.Enabled; }
      set { btnMassReplace.Enabled = value; }
    }

    public string SelectedCharFilter {
      get { return selectedCharFilter; }
      // Matches case-insensitively against button texts, checking the match and coloring it red
      // while resetting the others. A value with no button falls back to "*" through a recursive
      // call when buttons exist, and to empty otherwise. OnFirstCharChanged is raised only when
      // the stored value changes.
      set {
        bool found = false;
        foreach ( ToolStripButton tsb in availableCharButtons )
          if ( string.Compare(tsb.Text, value, true) == 0 ) {
            found = true;
            tsb.Checked = true;
            tsb.ForeColor = Color.Red;
            tsb.Image = Resources.kostka_red;
          } else {
            tsb.Checked = false;
            tsb.ForeColor = ForeColor;
            tsb.Image = Resources.kostka;
          }
        string oldValue = selectedCharFilter;
        if ( found )
          selectedCharFilter = value;
        else if ( availableCharButtons.Count > 0 )
          SelectedCharFilter = "*";
        else
          selectedCharFilter = string.Empty;
        if ( (selectedCharFilter != oldValue) && ( OnFirstCharChanged != null ) )
          OnFirstCharChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Runs the stored procedure and joins the first column of every row with ';' into
    /// AvailableCharFilters: rows "A" and "B" give "A;B;". Any exception, including a missing
    /// Infrastructure, clears the list instead, which hides the character strip.
    /// </summary>
    public void LoadCharsFromDB(string spName, params object[] parameters) {
      StringBuilder sb = new StringBuilder();
      try {
        using ( SqlDataReader reader = infrastructure.DbEngine.ExecuteReader(spName, parameters) ) {
          while ( reader.Read() )
            sb.Append(reader[0].ToString() + ";");
        }
        AvailableCharFilters = sb.ToString();
      } catch {
        AvailableCharFilters = string.Empty;
      }
    }

    #region Filters handling
    private void tsbEditFilter_Click(object sender, EventArgs e) {
      if (OnEditFilterClicked != null)
        OnEditFilterClicked(this, e);
    }
    #endregion
    
    #region Properties

    public ToolStrip ToolBar {
      get { return (tsToolbar); }
    }
    public List<string> Filters {
      // Returns the item texts, so with no saved filters the list holds the placeholder string.
      get {
        List<string> list = new List<string>();
        for ( int i=0; i<=(tscFilters.Items.Count-1); i++ )
          list.Add(tscFilters.Items[i].ToString());
        return list;
      }
      // Null shows the single disabled placeholder and disables the filter buttons. A non-null
      // list replaces the items between BeginUpdate and EndUpdate. If it is non-empty, the first
      // entry is selected, which can raise OnFilterChanged through SelectedIndexChanged, and the
      // filter buttons are enabled. An empty list leaves the buttons' Enabled state as it was.
      set {
        if ( value == null ) {
          tscFilters.Items.Clear();
          tscFilters.Items.Add(infrastructure.LanguageManager.GetString( 174 ));
          tscFilters.SelectedIndex = 0;
          tscFilters.Enabled = false;
          tsbEditFilter.Enabled = false;
          tsbActivateFilter.Enabled = false;
          btnDeleteFilter.Enabled = false;
        } else {
          tscFilters.BeginUpdate();
          try {
            tscFilters.Items.Clear();
            tscFilters.Items.AddRange(value.ToArray());
            if(tscFilters.Items.Count > 0) {
              tscFilters.SelectedIndex = 0;
              tscFilters.Enabled = true;
              tsbEditFilter.Enabled = true;
              tsbActivateFilter.Enabled = true;
              btnDeleteFilter.Enabled = true;
            }
          } finally {
            tscFilters.EndUpdate();
          }
        }
      }
    }
    #endregion

    #region misc methods
    /// <summary>
    /// Decides the currency buttons from the current subscribers. A button whose event has no
    /// handler is removed from the strip, so hosts subscribe OnOverValuationClick and
    /// OnCurrencyRateClick before calling this.
    /// </summary>
    public void PrepareGUI() {
      if (OnOverValuationClick!=null)
        tsChangeCurrency.Visible = true;
      else { 
        tsChangeCurrency.Visible = false;
        tsToolbar.Items.Remove(tsChangeCurrency);
      }
      if (OnCurrencyRateClick != null)
        tsRate.Visible = true;
      else {
        tsRate.Visible = false;
        tsToolbar.Items.Remove(tsRate);
      }
      this.Refresh();
    }

    /// <summary>
    /// Hiding removes the item from the strip by its Name, and showing re-adds it with Add, so a
    /// button shown again moves to the end of the main strip. The two following properties work the
    /// same way.
    /// </summary>
    public bool ViewSortedButtonVisible {
      get { return tsbViewUnSorted.Visible; }
      set {
        tsbViewUnSorted.Visible = value;
        if (value && !tsToolbar.Items.ContainsKey("tsbViewUnSorted"))
          tsToolbar.Items.Add(tsbViewUnSorted);
        else
          if (!value && tsToolbar.Items.ContainsKey("tsbViewUnSorted")) {
            tsToolbar.Items.Remove(tsbViewUnSorted);
          }
      }
    }

    public bool ViewChangedButtonVisible {
      get { return tsbViewChanged.Visible; }
      set {
        tsbViewChanged.Visible = value;
        if (value && !tsToolbar.Items.ContainsKey("tsbViewChanged"))
          tsToolbar.Items.Add(tsbViewChanged);
        else
          if (!value && tsToolbar.Items.ContainsKey("tsbViewChanged")) {
            tsToolbar.Items.Remove(tsbViewChanged);
          }
        tsbViewChanged.Visible = value;
      }
    }

    public bool ViewUnpreparedButtonVisible {
      get { return tsbViewUnprepared.Visible; }
      set {
        tsbViewUnprepared.Visible = value;
        if (value && !tsToolbar.Items.ContainsKey("tsbViewUnprepared"))
          tsToolbar.Items.Add(tsbViewUnprepared);
        else
          if (!value && tsToolbar.Items.ContainsKey("tsbViewUnprepared")) {
            tsToolbar.Items.Remove(tsbViewUnprepared);
          }
      }
    }


    /// <summary>
    /// These setters change only the check mark and raise none of the view click events, which come
    /// from the buttons' Click handlers.
    /// </summary>
    public bool ViewSortedButtonChecked {
      get { return tsbViewUnSorted.Checked; }
      set { tsbViewUnSorted.Checked = value; }
    }

    public bool ViewChangedButtonChecked {
      get { return tsbViewChanged.Checked; }
      set { tsbViewChanged.Checked = value; }
    }

    public bool ViewUnpreparedButtonChecked {
      get { return tsbViewUnprepared.Checked; }
      set { tsbViewUnprepared.Checked = value; }
    }
    #endregion

    #region date handling methods
    /// <summary>
    /// True only while the date strip is visible and reports an active filter; SelectedPeriod
    /// returns null otherwise.
    /// </summary>
    public bool IsDateFilterActive {
      get { return (DateToolbarVisible && tsDateToolbar.IsFilterActive); }
    }

    public Period SelectedPeriod {
      get {
        if (IsDateFilterActive)
          return (tsDateToolbar.Period);
        else
          return (null);
      }
    }
    #endregion

    #region FastFilters

    private List<FastFilter> _fastFilters;
    /// <summary>
    /// Assigning a list immediately rebuilds the drop-down and reloads histories through
    /// UpdateFastFilters. Null leaves only the search item and hides the split button.
    /// </summary>
    public List<FastFilter> FastFilters {
      get {
        return (_fastFilters);
      }
      set {
        _fastFilters = value;
        UpdateFastFilters();
      }
    }
    #endregion

    #region ComboBox Filters

    /// <summary>
    /// Index into tscFilters; setting it raises OnFilterChanged when the index changes.
    /// </summary>
    public int SelectedFilter {
      get { return (tscFilters.SelectedIndex);  }
      set { tscFilters.SelectedIndex = value;  }
    }

    /// <summary>
    /// The Filter built from the search text by the active fast filter. It is null when no fast
    /// filter is applied, the text is empty or the text fails to parse; a parse failure also shows
    /// a message and tints the box.
    /// </summary>
    public Quaretix.InShop.UserFilters.Filter FastFilter {
      get { return getFastFilter(true); }
    }

    public Image ActiveFilterIcon {
      get { return Resources.FilterOn; }
    }
    
    public FastFilter SelectedFastFilter {
      get {
        return getSelectedFastFilter();
      }
      // Null unchecks the split button but keeps its Tag, so SelectedFastFilter still returns the
      // previous filter while ActiveFastFilter becomes null. A non-null value is matched by
      // reference or Filter.ID and applied exactly as a menu click, with null event args. If
      // nothing matches, nothing changes.
      set {
        if (value == null) {
          tsFastFilter.Checked = false;
          tsFastFilter.ForeColor = SystemColors.ControlText;
        } else {
          foreach (ToolStripItem item in tsFastFilter.DropDownItems) {
            if (item is ToolStripMenuItem) {
              ToolStripMenuItem tb = item as ToolStripMenuItem;
              if (tb.Tag != null && (tb.Tag == value || ((FastFilter)tb.Tag).Filter.ID == value.Filter.ID)) {
                this.tsFastFilterMenuItem_Click(tb, null);
                break;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the chosen filter only while the split button is checked; an unchecked button or
    /// search mode gives null.
    /// </summary>
    private FastFilter getActiveFastFilter() {
      ToolStripMenuItem tb = tsFastFilter.Tag as ToolStripMenuItem;
      if (tb == null)
        return null;
      else if (!tsFastFilter.Checked)
        return null;
      else {
        return tb.Tag as FastFilter;
      }
    }

    /// <summary>
    /// Returns the chosen filter regardless of the check state. It is null in search mode, because
    /// the search item carries no FastFilter tag.
    /// </summary>
    private FastFilter getSelectedFastFilter() {
      ToolStripMenuItem tb = tsFastFilter.Tag as ToolStripMenuItem;
      if (tb == null)
        return null;
      else {
        return tb.Tag as FastFilter;
      }
    }

    /// <summary>
    /// Converts the search text, with trailing white space trimmed (TrimEnd with an empty array
    /// trims white space), through the active filter. With showFormatException, a FormatException
    /// produces a message sent through the inter-module invoker, a tinted search box and a null
    /// result. Without it, the exception is rethrown so getIsFastFilterCorrect can report it. Other
    /// exceptions always propagate.
    /// </summary>
    private Filter getFastFilter(bool showFormatException) {
      try {
        FastFilter ff = getActiveFastFilter();
        if (ff == null)
          return null;
        if (string.IsNullOrEmpty(edtSearch.Text))
          return null;
        return ff.getFilterForValue(edtSearch.Text.TrimEnd(new char[] { }));
      } catch (System.FormatException) {
        if (showFormatException) {
          this.infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"),
            "UpdateStatusLabelInfo", this.infrastructure.LanguageManager.GetString("Normal", "FilterToolbarControl.FastFilter.InvalidValueFormat"));
          this.edtSearch.BackColor = Color.FromName("NavajoWhite");
          return null;
        } else
          throw;
      } catch (Exception) {
        throw;
      }
    }
    #endregion

    private void btnDeleteFilter_Click(object sender, EventArgs e) {
      if (this.OnFilterDelete != null)
        this.OnFilterDelete(this, e);
    }

    /// <summary>
    /// The button is not CheckOnClick, so the click toggles Checked here. The icon and tooltip
    /// follow the new state, tsbActivateFilter_CheckedChanged recolors the filter combo, and
    /// subscribers receive the new state.
    /// </summary>
    private void tsbActivateFilter_Click(object sender, EventArgs e) {
      try {
        this.tsbActivateFilter.Checked = !this.tsbActivateFilter.Checked;
        if (tsbActivateFilter.Checked) {
          this.tsbActivateFilter.ToolTipText = this.infrastructure.LanguageManager.GetString(173);
          this.tsbActivateFilter.Image = Resources.FilterOn;
        } else {
          this.tsbActivateFilter.ToolTipText = this.infrastructure.LanguageManager.GetString(172);
          this.tsbActivateFilter.Image = Resources.FilterOff;
        }
        if (this.OnActivateFilterClicked != null)
          this.OnActivateFilterClicked(this, this.tsbActivateFilter.Checked);
      } catch (Exception) {
        throw;
      }
    }

    public bool ActivateFilterButtonState {
      get {
        return tsbActivateFilter.Checked;
      }
      // Changes only Checked, which recolors the combo. The icon and tooltip stay as they were,
      // and OnActivateFilterClicked is not raised.
      set {
        this.tsbActivateFilter.Checked = value;
      }
    }

    public bool ConstraintExists {
      get {
        return constraintExists;
      }
      // Assigning shows or hides the items after the search separator through UpdateGUI.
      set {
        constraintExists = value;
        UpdateGUI();

      }
    }

    public event EventHandler OnUpdateToolbar;

    /// <summary>
    /// Items from the search separator to the end follow constraintExists; buttons that PrepareGUI
    /// already removed are not touched. If the separator is missing, nothing is hidden, but
    /// OnUpdateToolbar still fires with the strip itself as sender.
    /// </summary>
    private void UpdateGUI() {
      int firstIndex = tsToolbar.Items.IndexOfKey("tsSeparatorSearch");
      if (firstIndex > -1)
        for (int i = firstIndex; i < tsToolbar.Items.Count; i++)
          tsToolbar.Items[i].Visible = constraintExists;
      if (OnUpdateToolbar != null)
        OnUpdateToolbar(tsToolbar, EventArgs.Empty);
    }

    private void tscFilters_SelectedIndexChanged(object sender, EventArgs e) {
      if (OnFilterChanged != null)
        OnFilterChanged(this, e);
    }

    private void btnMassReplace_Click(object sender, EventArgs e) {
      if (OnGridMassReplaceClicked != null)
        OnGridMassReplaceClicked(this, e);
    }

    #region searching


    /// <summary>
    /// Runs only with a subscriber and non-empty trimmed text, and adds the text to the "search"
    /// history after the handlers run.
    /// </summary>
    private void btnSearch_Click(object sender, EventArgs e) {
      if (OnSearchClick!=null) {
        SearchEventArgs se = new SearchEventArgs();
        se.SearchText = edtSearch.Text.TrimEnd(new char[] { });
        if (se.SearchText != string.Empty) {
          this.OnSearchClick(this, se);
          this.AddToHistory("search", se.SearchText);
        }
      }
    }

    /// <summary>
    /// Adds the value and reloads the box with the first 50 entries. Selection start and length are
    /// saved and restored around the reload so the text being edited keeps its caret.
    /// </summary>
    private void AddToHistory(string listName, string value) {
      StringHistoryList historyList = getHistoryList(listName.ToLower());
      historyList.Add(value);
      int selectionStart = edtSearch.SelectionStart;
      int selectionLength = edtSearch.SelectionLength;
      edtSearch.Items.Clear();
      edtSearch.Items.AddRange(historyList.First(50).ToArray());
      edtSearch.SelectionStart = selectionStart;
      edtSearch.SelectionLength = selectionLength;
    }

    /// <summary>
    /// Lookup is case-insensitive because the name is lowercased. A missing list is created empty
    /// and stored, so callers never get null.
    /// </summary>
    private StringHistoryList getHistoryList(string listName) {
      StringHistoryList historyList = null;
      if (this.historyLists.ContainsKey(listName.ToLower())) {
        historyList = this.historyLists[listName.ToLower()];
      } else {
        historyList = new StringHistoryList();
        this.historyLists.Add(listName.ToLower(), historyList);
      }
      return (historyList);
    }

    /// <summary>
    /// Fills the box with the whole list, unlike AddToHistory's 50, and uses those items for
    /// autocompletion.
    /// </summary>
    private void assignHistoryList(string listName) {
      StringHistoryList historyList = getHistoryList(listName.ToLower());
      edtSearch.Items.Clear();
      edtSearch.Items.AddRange(historyList.ToArray());
      this.edtSearch.AutoCompleteSource = AutoCompleteSource.ListItems;
    }

    private string _parentContext;
    /// <summary>
    /// The context key for stored history is the parent form's type name, cached once it is
    /// non-empty. It returns null without infrastructure and an empty string without a parent. The
    /// empty result is not cached, so a later call retries once the control is placed.
    /// </summary>
    private string getParentContext() {
      if (!string.IsNullOrEmpty(_parentContext))
        return(_parentContext);
      string ctx = string.Empty;
      if (this.infrastructure == null)
        return null;
      System.Windows.Forms.Control parent = this.infrastructure.FormPlacementManager.getParent(this);
      if (parent != null)
        ctx = parent.GetType().Name;
      this._parentContext = ctx;
      return (ctx);
    }


    /// <summary>
    /// nacteni historie posledniho hledani z metadat
    /// </summary>
    private void loadHistoryLists() {
      // Replaces the in-memory lists with stored ones, so anything unsaved is lost;
      // UpdateFastFilters saves first when it already has fast-filter items. Fast-filter lists are
      // stored under lower-case keys to match getHistoryList.
      if (this.infrastructure == null)
        return;
      string ctx = this.getParentContext();
      StringHistoryList searchHistory = new StringHistoryList(this.infrastructure.FormPlacementManager.loadProperty(this, ctx, "SearchHistory"));
      this.historyLists["search"] = searchHistory;
      this.assignHistoryList("search");
      // fast filters history list
      if (FastFilters != null) {
        foreach (FastFilter ff in FastFilters) {
          searchHistory = new StringHistoryList(this.infrastructure.FormPlacementManager.loadProperty(this, ctx, "FastFilter-"+ff.Name));
          this.historyLists["fastfilter-"+ff.Name.ToLower()] = searchHistory;          
        }
      }

    }

    /// <summary>
    /// ulozeni hlavniho listu hledani a kazde fastfilters do metadat
    /// </summary>
    private void saveHistoryLists() {
      // Writes "SearchHistory" and one "FastFilter-<name>" property per fast filter under the
      // parent context. A list that was never used is created empty and saved as such.
      if ((this.infrastructure == null) || (this.infrastructure.FormPlacementManager == null))
        return;
      StringHistoryList shl = getHistoryList("search");
      string data = shl.serialize();
      string ctx = this.getParentContext();
      this.infrastructure.FormPlacementManager.saveProperty(this, ctx, "SearchHistory", data);
      if (FastFilters != null) {
        foreach (FastFilter ff in FastFilters) {
          shl = getHistoryList("FastFilter-"+ff.Name);
          data = shl.serialize();
          this.infrastructure.FormPlacementManager.saveProperty(this, ctx, "FastFilter-" + ff.Name, data);
        }
      }
    }
    #endregion

    private void edtSearch_KeyDown(object sender, KeyEventArgs e) {
      // Enter runs the plain search only when no fast filter is applied; an applied fast filter is
      // driven by the typing timer instead.
      if (e.KeyCode == Keys.Return) {
        if (!this.isFastFilterActive())
          btnSearch_Click(sender, EventArgs.Empty);
      }
    }

    /// <summary>
    /// nastavi fokus na search box
    /// </summary>
    public void FocusSearch() {
      edtSearch.Focus();
      // When the split button holds a fast filter, focusing the search switches back to plain
      // search mode, which raises OnFastFilterChanged.
      if (tsFastFilter.Visible && tsFastFilter.Tag != null && tsFastFilter.Tag is ToolStripMenuItem) {
        ToolStripMenuItem t = tsFastFilter.Tag as ToolStripMenuItem;
        if (t.Tag is FastFilter) { // fast filter zvoleny
          this.tsSearchMenuItem_Click(tsSearchMenuItem, new EventArgs());
        }
      }
    }

/// <summary>
/// udela vyhledani
/// </summary>
    public void DoSearch() {
      // Behaves like clicking the search button, so it has no effect without OnSearchClick
      // subscribers or with empty text.
      btnSearch_Click(this, EventArgs.Empty);
    }

    private void tsChangeCurrency_Click(object sender, EventArgs e) {
      if (OnOverValuationClick != null)
        OnOverValuationClick(sender, e);
    }

    private void tsbViewUnSorted_Click(object sender, EventArgs e) {
      if (OnViewSortedClick != null)
        OnViewSortedClick(sender, e);
    }

    private void tsToolbar_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {

    }

    private void tsRate_Click(object sender, EventArgs e) {
      if (OnCurrencyRateClick != null)
        OnCurrencyRateClick(sender, e);
    }

    private void tsSearchMenuItem_Click(object sender, EventArgs e) {
      this.setSearchMode();
    }

    /// <summary>
    /// Puts the split button into plain search. The search item becomes its Tag, the button is
    /// unchecked, the search history is loaded, colors and tooltip are reset, and
    /// OnFastFilterChanged is raised.
    /// </summary>
    private void setSearchMode() {
      edtSearch.BackColor = SystemColors.Window;
      if (this.infrastructure != null && this.infrastructure.LanguageManager != null)
        edtSearch.ToolTipText = infrastructure.LanguageManager.GetString(this, "edtSearch.ToolTipText");
      tsFastFilter.Text = tsSearchMenuItem.Text;
      tsFastFilter.Tag = tsSearchMenuItem;
      tsFastFilter.Checked = false;
      tsFastFilter.Image = tsSearchMenuItem.Image;
      this.assignHistoryList("search");
      tsFastFilter.ForeColor = SystemColors.ControlText;
      if (this.OnFastFilterChanged != null)
        this.OnFastFilterChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Selects the clicked fast filter and applies it at once: the button is checked, shows the
    /// filter-on icon, and the filter's history and tooltip are loaded. Existing text is validated
    /// with getFastFilter(false). Text the new filter cannot parse is cleared, valid text goes to
    /// its history, and OnFastFilterChanged is raised only when the box had text. e is null when
    /// this is called from the SelectedFastFilter setter.
    /// </summary>
    private void tsFastFilterMenuItem_Click(object sender, EventArgs e) {
      edtSearch.BackColor = SystemColors.Window;
      tsFastFilter.Text = (sender as ToolStripMenuItem).Text;
      tsFastFilter.Tag = sender;
      tsFastFilter.Image = (sender as ToolStripMenuItem).Image;
      tsFastFilter.Checked = true;
      tsFastFilter.Image = Resources.FilterOn;
      tsFastFilter.ContextMenuStrip = ctxMenuFastFilter;
      FastFilter ff = getSelectedFastFilter();
      if (ff != null) {
        this.assignHistoryList("FastFilter-" + ff.Name);
        edtSearch.ToolTipText = ff.ToolTip;
      }
      if (!string.IsNullOrEmpty(edtSearch.Text)) {
        bool ok = getIsFastFilterCorrect();
        if (!ok)
          edtSearch.Text = string.Empty;
        else if (ff != null)
          this.AddToHistory("FastFilter-" + ff.Name, edtSearch.Text);
        if (OnFastFilterChanged != null)
          OnFastFilterChanged(this, e);
      }
      if (this.FastFilter != null)
        tsFastFilter.ForeColor = _activeFilterColor;
      else
        tsFastFilter.ForeColor = SystemColors.ControlText;
      edtSearch.Focus(); //zaujmout s pozice v okn edtSearch
    }

    /// <summary>
    /// True when the current text builds a filter or there is nothing to build; any exception gives
    /// false and no message is shown.
    /// </summary>
    private bool getIsFastFilterCorrect() {
      try {
        Filter ff = getFastFilter(false);
        return (true);
      } catch (FormatException) {
        return(false);
      } catch (Exception) {
        return(false);
      }
    }

    /// <summary>
    /// Same condition as getActiveFastFilter returning non-null: a fast filter is chosen and the
    /// split button is checked.
    /// </summary>
    private bool isFastFilterActive() {
      if (tsFastFilter.Tag != null && tsFastFilter.Tag is ToolStripMenuItem) {
        ToolStripMenuItem t = tsFastFilter.Tag as ToolStripMenuItem;
        if (t.Tag is FastFilter) { // fast filter zvoleny
          return(tsFastFilter.Checked);
        }
      }
      return(false);
    }

    /// <summary>
    /// In fast-filter mode the button toggles whether the chosen filter applies, swaps its icon and
    /// raises OnFastFilterChanged; in search mode it runs the plain search.
    /// </summary>
    private void tsFastFilter_ButtonClick(object sender, EventArgs e) {
      edtSearch.BackColor = SystemColors.Window;
      if (tsFastFilter.Tag != null && tsFastFilter.Tag is ToolStripMenuItem) {
        ToolStripMenuItem t = tsFastFilter.Tag as ToolStripMenuItem;
        if (t.Tag is FastFilter) { // fast filter zvoleny
          tsFastFilter.Checked = !tsFastFilter.Checked;
          if (tsFastFilter.Checked) {
            tsFastFilter.Image = Resources.FilterOn;
          } else tsFastFilter.Image = Resources.Filter2HS;
          if (OnFastFilterChanged != null)
            OnFastFilterChanged(this, e);
        } else if (t == tsSearchMenuItem) { // normal search // prazdny filter
          btnSearch_Click(sender, e);
        }
      }
      if (this.FastFilter != null)
        tsFastFilter.ForeColor = _activeFilterColor;
      else
        tsFastFilter.ForeColor = SystemColors.ControlText;
    }

    /// <summary>
    /// Each keystroke stops the timer. While a fast filter is applied, it also clears any
    /// invalid-value tint and restarts the timer, so the filter runs 1500 ms after the last key.
    /// </summary>
    private void edtSearch_KeyPress(object sender, KeyPressEventArgs e) {
      fastFilterTimer.Enabled = false;
      if (this.isFastFilterActive()) {
        edtSearch.BackColor = SystemColors.Window;
        fastFilterTimer.Enabled = true;
      }
    }

    /// <summary>
    /// Defaults to the normal text color, so active filters look unchanged until a host sets
    /// ActiveFilterColor. The setter also passes the color on to the date strip.
    /// </summary>
    private Color _activeFilterColor = SystemColors.ControlText;

    public Color ActiveFilterColor {
      get { return _activeFilterColor;  }
      set {
        _activeFilterColor = value;
        tsDateToolbar.ActiveFilterColor = this._activeFilterColor;
      }
    }

    private void edtSearch_Enter(object sender, EventArgs e) {
      edtSearch.SelectAll();
    }

    private void tsbActivateFilter_CheckedChanged(object sender, EventArgs e) {
      if (tsbActivateFilter.Checked)
        tscFilters.ForeColor = _activeFilterColor;
      else
        tscFilters.ForeColor = SystemColors.WindowText;

    }

    /// <summary>
    /// Catches text changes that are not keystrokes, such as picking a history entry or setting
    /// FastFilterValue. Turning Enabled off and on restarts the 1500 ms countdown.
    /// </summary>
    private void edtSearch_TextChanged(object sender, EventArgs e) {
      if (this.isFastFilterActive()) {
        this.edtSearch.BackColor = SystemColors.Window;
        fastFilterTimer.Enabled = false;
        fastFilterTimer.Enabled = true;
      }
    }

    /// <summary>
    /// nastavi nazev filtru (je urcen pro tscFilters)
    /// </summary>
    /// <param name="index">filter number</param>
    /// <param name="name">name</param>
    public void SetFilterName(int index, string name) {
      if (index == 1)
        return;
      // Indexes at or past the item count are ignored.
      if (tscFilters.Items.Count > 0 && index < tscFilters.Items.Count)
        tscFilters.Items[index] = name;
    }

    private void edtSearch_Leave(object sender, EventArgs e) {
    }

    private void edtSearch_TextUpdate(object sender, EventArgs e) {
    }

    private void tsbViewChanged_Click(object sender, EventArgs e) {
      if (this.OnViewChangedClick != null)
        this.OnViewChangedClick(sender, e);
    }

    // sizing searchbox - start
    private int _originalX = 0;
    private int _originalWidth = 0;

    /// <summary>
    /// Records the press point and the current width as the base for MouseMove.
    /// </summary>
    private void tsSeparatorSearch_MouseDown(object sender, MouseEventArgs e) {
      _originalX = e.X;
      _originalWidth = edtSearch.Width;
    }

    private bool _searchResizing = false;

    private void tsSeparatorSearch_MouseUp(object sender, MouseEventArgs e) {
      _searchResizing = false;
    }

    private void tsSeparatorSearch_MouseLeave(object sender, EventArgs e) {
    }

    /// <summary>
    /// The new width is the width at mouse-down plus the horizontal offset from the press point,
    /// applied to both search boxes; offsets of one pixel or less are ignored. Example: pressed at
    /// X=3 with width 140, moving to X=23 gives 160.
    /// </summary>
    private void tsSeparatorSearch_MouseMove(object sender, MouseEventArgs e) {
      if (_searchResizing) {
        int move = e.X - _originalX;
        if (Math.Abs(move) > 1) {
          this.edtSearch.Width = _originalWidth + move;
          this.edtSearch1.Width = _originalWidth + move;
        }
      }
    }
    // sizing searchbox - end


    public FastFilter ActiveFastFilter {
      get { return getActiveFastFilter();  }
      // Delegates to SelectedFastFilter, so assigning null unchecks the button without clearing
      // the selection.
      set { SelectedFastFilter = value;  }
    }

    private void tsbViewUnprepared_Click(object sender, EventArgs e) {
      if (OnViewUnpreparedClick != null)
        OnViewUnpreparedClick(sender, e);
    }

    /// <summary>
    /// The getter trims trailing white space only. The setter trims both ends and maps null to
    /// empty. Setting the text raises TextChanged, which restarts the timer while a fast filter is
    /// applied.
    /// </summary>
    public string FastFilterValue {
      get {
        return(edtSearch.Text.TrimEnd(new char[]{}));
      }
      set {
        if (value != null)
          edtSearch.Text = value.Trim();
        else
          edtSearch.Text = "";
      }
    }

  }
}
