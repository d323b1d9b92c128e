/*
 * Edits one tag property whose value is a link, either one of six fixed shop action URLs or a
 * "custom" page given as a web URL, a local file or HTML written in a WYSIWYG editor. Setting
 * TagProperty loads the current language's page from the property's language values, its URL
 * reference and the SQL file buffer fs into _currentPageInfo. User actions then replace that
 * object, mostly through setCurrentPage, which also records it per language in _selectedPages.
 * Accept writes each recorded page back through AcceptPage and saves the tag groups, and Closed
 * deletes the temporary folders used for export. The _eventsLock counter keeps programmatic text
 * and combo changes from running the user-edit handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.CSSParser;
using Quaretix.InShop.Designer.UrlReferences;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using System.Runtime.InteropServices;


namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
	/// <summary>
	/// Serves as the editor a tag property dialog hosts: TagProperty loads state, TagValue and
	/// SetDefault change it, Accept commits it and Closed cleans up. OnLanguageChanged and
	/// IDLanguage expose the language chosen in the embedded toolbar.
	/// </summary>
	public class TagValueEditControlWWWFile : UserControl, ITagValueEditControlLangs, ITagValueEditControl, ITagValueEditAccept, ITagValueEditClose
	{
		/// <summary>
		/// Holds one page choice for one language. Its State decides what AcceptPage does: Empty
		/// deletes a stored page, Unchanged leaves it alone, and Selected, Renamed, HeadEdited and
		/// Edited rewrite it.
		/// </summary>
		class PageInfo {
			/// <summary>
			/// For url pages this is the full link, used verbatim. For file pages it is a path or
			/// bare name, and createResultingUrl keeps only its file-name part.
			/// </summary>
			public string FileName;
			/// <summary>
			/// Set from the reference's URLAddress when the page is loaded from the store, and
			/// carried forward by setCurrentPage when a page is replaced.
			/// </summary>
			public string OrigFileName;
			public EnumPageType PageType;
			/// <summary>
			/// Semicolon-separated list copied from the URL reference. Entry 0 is the page file and
			/// later entries are its linked files, which is why getLocalImagesList starts at index
			/// 1.
			/// </summary>
			public string FileList;
			public string HtmlSource;

			public string Dir;
			/// <summary>
			/// Folder the linked files were exported to for the editor. AcceptPage passes it to
			/// ParseHTMLAndSaveToSQL as the root for resolving relative links.
			/// </summary>
			public string TempDir;
			public string IconFile;
			public PageProperties Properties;
			public string Action;
			/// <summary>
			/// True when no action is chosen or the action is "custom" in any letter case. For
			/// example "Custom" gives true and "contact" gives false. Only such pages write
			/// per-language values in the open-dialog and editor handlers.
			/// </summary>
			public bool LangDependant {
				get {
					return string.IsNullOrEmpty(Action) || Action.ToLower() == "custom";
				}
			}
			public bool IsDefault = false;
			public EnumPageOrigin Origin = EnumPageOrigin.Unknown;
			/// <summary>
			/// Once linked files sit in a temp folder this stays true, so AcceptPage does not
			/// export them again over files the editor may have changed.
			/// </summary>
			public bool FilesExported = false;
			public EnumPageInfoState State = EnumPageInfoState.Empty;
		}

		/// <summary>
		/// Win32 SendMessage, used once in the constructor to send a message to the text box.
		/// </summary>
		[DllImport("user32.dll")]
		static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

		/// <summary>
		/// Thrown by getHtmlSourceFromSQLFile when the page file is not in the buffer or has no
		/// data. Callers catch it and show a warning naming FileName.
		/// </summary>
		public class EFileDataMissing : Exception
		{
			public string FileName;
			public EFileDataMissing(string fileName)
			{
				FileName = fileName;
			}
		}

		[Serializable]
		public class MetaTagInfo {
			public string nameAttr;
			public string name;
			public string valueAttr;
			public string value;

			public MetaTagInfo() { }
			public MetaTagInfo(string nameAttr, string name, string valueAttr, string value) {
				this.nameAttr = nameAttr;
				this.name = name;
				this.valueAttr = valueAttr;
				this.value = value;
			}
			/// <summary>
			/// Copy constructor; Assign uses it so two PageProperties never share MetaTagInfo
			/// objects after a copy.
			/// </summary>
			public MetaTagInfo(MetaTagInfo source) {
				this.nameAttr = source.nameAttr;
				this.name = source.name;
				this.valueAttr = source.valueAttr;
				this.value = source.value;
			}

			/// <summary>
			/// Builds a self-closing meta element. Both values go through encodeAttr, while the
			/// attribute names are inserted unchanged.
			/// </summary>
			internal string ToHtml(HTMLParser htmlParser) {
				string res = string.Empty;

				res += "<meta " +
						nameAttr + "=\"" + PageProperties.encodeAttr(name, htmlParser) + "\" " +
						valueAttr + "=\"" + PageProperties.encodeAttr(value, htmlParser) + "\" />";
				return res;
			}
		}

		[Serializable]
        public class PageProperties {
			public string Title;
			public string Keywords;
			public string Description;
			public string Author;
			public string Copyright;
			/// <summary>
			/// Text of the first h1 to h3 heading, used to suggest a title for new pages. It counts
			/// neither for IsEmpty nor for ToHtml.
			/// </summary>
			public string ProposedTitle;

			/// <summary>
			/// The setter turns null into an empty list, so Count checks in this class need no null
			/// test.
			/// </summary>
			public List<MetaTagInfo> MetaTags { get { return _metaTags; } 
			set {
				_metaTags = value;
				if(_metaTags == null)
					_metaTags = new List<MetaTagInfo>();
			} }
			List<MetaTagInfo> _metaTags = new List<MetaTagInfo>();

			public bool IsEmpty { get { return getIsEmpty(); } }

			/// <summary>
			/// Ignores ProposedTitle, so properties holding only a suggested title still count as
			/// empty.
			/// </summary>
			private bool getIsEmpty() {
				return
					string.IsNullOrEmpty(Title) &&
					string.IsNullOrEmpty(Keywords) &&
					string.IsNullOrEmpty(Description) &&
					string.IsNullOrEmpty(Author) &&
					string.IsNullOrEmpty(Copyright) &&
					MetaTags.Count == 0;
			}

			/// <summary>
			/// Merges source into this object. Only non-empty source fields overwrite, so an empty
			/// source Title leaves the current Title in place.
			/// </summary>
			internal void UpdateWith(PageProperties source) {
				if(!string.IsNullOrEmpty(source.Title))
					Title = source.Title;

				if(!string.IsNullOrEmpty(source.Keywords))
					Keywords = source.Keywords;

				if(!string.IsNullOrEmpty(source.Description))
					Description = source.Description;

				if(!string.IsNullOrEmpty(source.Author))
					Author = source.Author;

				if(!string.IsNullOrEmpty(source.Copyright))
					Copyright = source.Copyright;

				if(!string.IsNullOrEmpty(source.ProposedTitle))
					ProposedTitle = source.ProposedTitle;

				// When this object has no meta tags it adopts the source's list object itself, so
				// both then share one list. Otherwise tags are merged by nameAttr and name.
				if(source.MetaTags.Count > 0) {
					if(MetaTags.Count > 0)
						updateMetaTags(source.MetaTags);
					else
						_metaTags = source._metaTags;
				}
			}
			/// <summary>
			/// Unlike UpdateWith, copies every scalar field including empty ones. Meta tags are
			/// cloned only when the source has any; otherwise this object keeps its own list.
			/// </summary>
			public void Assign(PageProperties source) {
				Title = source.Title;
				ProposedTitle = source.ProposedTitle;
				Keywords = source.Keywords;
				Description = source.Description;
				Author = source.Author;
				Copyright = source.Copyright;

				if(source.MetaTags.Count > 0) {
					MetaTags = new List<MetaTagInfo>();
					foreach(MetaTagInfo metaTagInfo in source._metaTags)
						MetaTags.Add(new MetaTagInfo(metaTagInfo));	//<< clone
				}
			}

			/// <summary>
			/// A tag with a matching nameAttr and name gets the source's value attribute and value.
			/// An unmatched source tag is appended as the same object, not a copy.
			/// </summary>
			private void updateMetaTags(List<MetaTagInfo> source) {
				MetaTagInfo metaTag;
				foreach(MetaTagInfo sourceTag in source) {
					metaTag = findMetaTag(sourceTag.nameAttr, sourceTag.name);
					if(metaTag != null) {
						metaTag.valueAttr = sourceTag.valueAttr;
						metaTag.value = sourceTag.value;
					}
					else {
						_metaTags.Add(sourceTag);
					}
				}
			}
			/// <summary>
			/// The match is an exact, case-sensitive comparison on both name and nameAttr.
			/// </summary>
			private MetaTagInfo findMetaTag(string nameAttr, string name) {
				foreach(MetaTagInfo sourceTag in MetaTags) {
					if(sourceTag.name == name && sourceTag.nameAttr == nameAttr) {
						return sourceTag;
					}
				}
				return null;
			}

			internal string ToHtml(bool withMetaTags, HTMLParser htmlParser) {
				string res = string.Empty;

				if(!string.IsNullOrEmpty(Title))
					res += "<title>" + PageProperties.encodeHtmlText(Title, htmlParser) + "</title>\r\n";
				if(!string.IsNullOrEmpty(Description))
					res += "<meta name=\"description\" content=\"" + encodeAttr(Description, htmlParser) + "\" />\r\n";
				if(!string.IsNullOrEmpty(Keywords))
					res += "<meta name=\"keywords\" content=\"" + encodeAttr(Keywords, htmlParser) + "\" />\r\n";
				if(!string.IsNullOrEmpty(Author))
					res += "<meta name=\"author\" content=\"" + encodeAttr(Author, htmlParser) + "\" />\r\n";
				if(!string.IsNullOrEmpty(Copyright))
					res += "<meta name=\"copyright\" content=\"" + encodeAttr(Copyright, htmlParser) + "\" />\r\n";
				if(withMetaTags) {
					foreach(MetaTagInfo metaTag in MetaTags) {
						res += metaTag.ToHtml(htmlParser) + "\r\n";
					}
				}

				return res;
			}

			/// <summary>
			/// Null or empty gives an empty string. Otherwise the text is converted to entities
			/// first, then double quotes become &amp;quot; so the value cannot close the attribute.
			/// </summary>
			internal static string encodeAttr(string value, HTMLParser htmlParser) {
				if(string.IsNullOrEmpty(value))
					return string.Empty;
				string resS = htmlParser.ChangeToEntities(value, false);
				resS = resS.Replace("\"", "&quot;");
				return resS;
			}
			internal static string encodeHtmlText(string value, HTMLParser htmlParser) {
				if(string.IsNullOrEmpty(value))
					return string.Empty;

				return htmlParser.ChangeToEntities(value, false);
			}
		}

		/// <summary>
		/// For url the link is FileName itself. For file the page lives in the SQL file store and
		/// the link points at the ViewTemplate action.
		/// </summary>
		internal enum EnumPageType { url = 0, file }
		internal enum EnumPageOrigin { Unknown = 0, DB, File, Editor, Web }
		/// <summary>
		/// Empty means no page, and Unchanged means it matches the stored data. Selected means a
		/// new source was chosen, Renamed only the name changed, HeadEdited only the head
		/// properties changed, and Edited the body was edited.
		/// </summary>
		internal enum EnumPageInfoState { Empty = 0, Unchanged, Selected, Renamed, HeadEdited, Edited }

		#region Fields

		/// <summary>
		/// True when an existing reference or page is being edited. btnCreate_Click then loads the
		/// page into the editor even if it is Unchanged.
		/// </summary>
		bool _editing = false;
		/// <summary>
		/// Nesting counter: every lockEvents needs a matching unlockEvents, which is why callers
		/// pair them in try/finally. Handlers skip their edit logic while the counter is above
		/// zero.
		/// </summary>
		int _eventsLock = 0;
		
		/// <summary>
		/// Entries are in the same order as the first six cbAction items, so an index here is also
		/// a combo index, and index 6 (the array length) is "custom". They hold a literal
		/// "&amp;amp;" and are lower case because getActionIndex lowercases before comparing.
		/// </summary>
		string[] _standardActions = new string[] {
			"scripts/shop.aspx?action=showquickorder", 
			"scripts/shop.aspx?action=viewtemplate&amp;path=contact", 
			"scripts/shop.aspx?action=viewtemplate&amp;path=tradeterms", 
			"scripts/shop.aspx?action=viewtemplate&amp;path=guaranty", 
			"scripts/shop.aspx?action=viewtemplate&amp;path=manual", 
			"scripts/shop.aspx?action=viewtemplate&amp;path=privacypolicy"
		};

		Quaretix.InShop.LayoutModule.TagProperties tagProperty;
	
		LangAttributesToolbar _langToolbar;
		Language _currentLanguage;

		/// <summary>
		/// One buffer shared by all languages. PrepareSQLFiles clears and reloads it, so it holds
		/// the files of whichever language was prepared last.
		/// </summary>
		SQLFileSystem fs;

		/// <summary>
		/// Filled by setSelectedPage. Accept processes every entry; when it is empty, only the
		/// current page is accepted.
		/// </summary>
		Dictionary<string, PageInfo> _selectedPages;		//<languageGuid, PageInfo>

		/// <summary>
		/// Working copy cloned from the property in prepareLanguages; Accept copies it back with
		/// UpdateBy.
		/// </summary>
		TagPropertyLangValueCollection _langValues;

		/// <summary>
		/// Reference of the language being worked on. Many methods reassign it, so each reads it
		/// fresh rather than relying on an older value.
		/// </summary>
		URLReference _urlRef;
		PageInfo _currentPageInfo;
		string _currentTempDir;

		/// <summary>
		/// Every temporary folder created while editing, deleted by Closed.
		/// </summary>
		List<string> _tempDirs;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox tbValue;
		private System.Windows.Forms.Button btnOpenDlg;
		private System.Windows.Forms.OpenFileDialog oFD;
		private System.Windows.Forms.Button btnCreate;
		private System.Windows.Forms.Label lblLink;
		private System.Windows.Forms.Button btnProps;
		private Quaretix.InShop.Designer.GUI.Components.MKToolTip mkToolTip1;
		private System.Windows.Forms.Button btnClearPage;
		private AVComboBox cbAction;
		private System.Windows.Forms.Panel pnlCustom;
		private System.Windows.Forms.Panel pnlViewTemplate;
		private System.Windows.Forms.Button btnSetupTexts;
		private System.Windows.Forms.PictureBox pbWarning;
		private System.Windows.Forms.Label lblWarning;
		#endregion

		#region Constructors
		/// <summary>
		/// The toolbar must be built before _currentLanguage is read from it. fs and the empty page
		/// state exist before any property is assigned.
		/// </summary>
		public TagValueEditControlWWWFile()
		{
			InitializeComponent();

			_langToolbar = new LangAttributesToolbar();
			_langToolbar.Infrastructure = InstanceInfo.Infrastructure;
			Controls.Add(_langToolbar);
			_langToolbar.OnLanguageChanged += new EventHandler(_langToolbar_OnLanguageChanged);
			_langToolbar.OnAddLanguageClicked += new EventHandler(tbLangAttrs_OnAddLanguageClicked);
			_langToolbar.OnDeleteLanguageClicked += new EventHandler(tbLangAttrs_OnDeleteLanguageClicked);
			_currentLanguage = _langToolbar.GetSelectedLanguage();

			fs = new SQLFileSystem(InstanceInfo.Infrastructure.DbEngine);

			_selectedPages = new Dictionary<string, PageInfo>();
			_currentPageInfo = new PageInfo();

			InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
			// Sends a message to the text box's window with 2 as the first argument and the clear
			// button's width in the upper 16 bits of the second. With the designer width of 15
			// that is 15 << 16 = 983040.
			SendMessage(tbValue.Handle, 0xD3, (IntPtr)2, (IntPtr)(btnClearPage.Width << 16));
		}

		/// <summary>
		/// Detaches and disposes the language toolbar before the designer components and the base
		/// class.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(_langToolbar != null) {
				_langToolbar.OnLanguageChanged -= new EventHandler(_langToolbar_OnLanguageChanged);
				_langToolbar.Dispose();
			}
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void lockEvents() {
			_eventsLock++;
		}
		/// <summary>
		/// Clamps at zero, so an extra unlock cannot make the counter negative and leave events
		/// locked.
		/// </summary>
		private void unlockEvents() {
            if (_eventsLock > 0) _eventsLock--;
		}
        private bool eventsLocked()
        {
            return _eventsLock > 0;
        }
        #endregion

        #region Unknown Section
        /// <summary>
        /// Key of the active profile, used for every language value read or written here.
        /// </summary>
        internal int IDProfile
        {
            get { return InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.PrimaryKey; ; }
        }

		/// <summary>
		/// For a language-dependent property the value is the default language's entry, with
		/// language 1 used when GetDefaultLanguageID returns -1. Otherwise it is the URL built from
		/// the current page; the text box is used only when there is no page object.
		/// </summary>
		public object TagValue {
			get {
				if(TagProperty.LangDependant) {
					int langID = InstanceInfo.Infrastructure.BusinessCore.GetDefaultLanguageID();
					if(langID == -1)
						langID =1;
					return _langValues.GetValue(IDProfile, langID, tagProperty.Type);
				}
				else if(_currentPageInfo != null) {
					string resultingUrl = createResultingUrl(_currentPageInfo);
					return resultingUrl;
				}
				else
					return tbValue.Text;
			}
			// An empty value resets the page, drops the URL reference and records the empty page.
			// A non-empty value keeps _currentPageInfo, so callers that change the page must set
			// it first.
			set {
				string valueS = value as string;
				lblLink.Text = valueS;
				hideWarning();
				if(string.IsNullOrEmpty(valueS)) {
					_currentPageInfo = new PageInfo();
					_editing = false;
					clearUrlReference();
					tbValue.Text = string.Empty;
					setSelectedPage(_currentPageInfo);
				}
				
				// Without a reference the text box shows the raw value. With one, it keeps the
				// page file name. Unless the caller locked events, this assignment also runs
				// tbValue_TextChanged.
				if(_urlRef == null) {
					tbValue.Text = valueS;
				}
				// Example: "scripts/shop.aspx?action=ViewTemplate&amp;Path=manual" lowercases to
				// the fifth standard entry, index 4, and selects "manual". An empty value gives
				// index 6, "custom".
				int actionIndex = getActionIndex(valueS);
				cbAction.SelectedIndex = actionIndex;
				bool custom = (actionIndex == _standardActions.Length);

				_currentPageInfo.Action = getSelectedAction();

				// Choosing the custom action turns the property language-dependent. It then seeds
				// both the default language and, if different, the current language with the
				// value.
				if(custom && !tagProperty.LangDependant) {
					tagProperty.LangDependant = true;
					prepareLanguages();
					Language defLang = InstanceInfo.Infrastructure.BusinessCore.GetDefaultLanguage();
					_langValues.SetTagPropertyLangValue(tagProperty.IDTagProperties, defLang.IDLanguage, IDProfile, valueS, tagProperty.Type);
					if(defLang.IDLanguage != _currentLanguage.IDLanguage)
						_langValues.SetTagPropertyLangValue(tagProperty.IDTagProperties, _currentLanguage.IDLanguage, IDProfile, valueS, tagProperty.Type);
				}
			}
		}
		/// <summary>
		/// Entry point that loads all state for a property. Events stay locked throughout, so
		/// filling the text box and combo does not run the edit handlers.
		/// </summary>
		public Quaretix.InShop.LayoutModule.TagProperties TagProperty {
			get {
				return tagProperty;
			}
			set {
				lockEvents();

				try
				{
					tagProperty = value;
					if(tagProperty.LangDependant) {
						prepareLanguages();
					}
					else
						_currentLanguage = InstanceInfo.Infrastructure.ActiveLanguage;
					
					// Hidden here, but shown again by updateButtons for non-empty custom pages.
					// cbAction_SelectedIndexChanged also sets it from the action, even while
					// events are locked.
					_langToolbar.Visible = false;

					_urlRef = getCurrentUrlReference();
					_editing = (_urlRef != null);
					if(_editing) {
						// The file buffer must be loaded for this reference before
						// getCurrentPageInfo, because that method reads the page HTML from fs.
						PrepareSQLFiles(_urlRef, _currentLanguage);
						_currentPageInfo = getCurrentPageInfo();
						if(string.IsNullOrEmpty(_currentPageInfo.Action))
							_currentPageInfo.Action = getSelectedAction();

						tbValue.Text = _currentPageInfo.FileName;
						prepareLanguages();
					}
					else {
						// A stored value becomes a url page. DefaultValue is used only when the
						// property has no TagValue object at all.
						if(tagProperty.TagValue != null && tagProperty.TagValue.Value != null) {
							tbValue.Text = tagProperty.TagValue.Value.ToString();
							_currentPageInfo.PageType = EnumPageType.url;
							_currentPageInfo.FileName = tagProperty.TagValue.Value.ToString();
							if(!string.IsNullOrEmpty(_currentPageInfo.FileName))
								_currentPageInfo.State = EnumPageInfoState.Unchanged;
							else
								_currentPageInfo.State = EnumPageInfoState.Empty;
						}
						else if(tagProperty.TagValue == null && tagProperty.DefaultValue != null) {
							// Same as the stored-value branch: the default becomes a url page, and
							// an empty default leaves the page Empty.
							tbValue.Text = tagProperty.DefaultValue.ToString();
							_currentPageInfo.PageType = EnumPageType.url;
							_currentPageInfo.FileName = tagProperty.DefaultValue.ToString();
							if(!string.IsNullOrEmpty(_currentPageInfo.FileName))
								_currentPageInfo.State = EnumPageInfoState.Unchanged;
							else
								_currentPageInfo.State = EnumPageInfoState.Empty;
						}
						else {
							tbValue.Text = string.Empty;
							_currentPageInfo.State = EnumPageInfoState.Empty;
						}
					}

					updateButtons();

					string currUrl = createResultingUrl(_currentPageInfo);
					lblLink.Text = currUrl;

					// Selecting the combo here runs cbAction_SelectedIndexChanged with events
					// locked, which updates only the panels, the page's Action and the toolbar.
					int actionIndex = getActionIndex(currUrl);
					cbAction.SelectedIndex = actionIndex;

					bool custom = (actionIndex == _standardActions.Length);
				}
				finally
				{
					unlockEvents();
				}
			}
		}

		public event EventHandler OnLanguageChanged;
		public int IDLanguage
		{
			get { return _currentLanguage.IDLanguage; }
		}
		
		/// <summary>
		/// With language values, true only if every entry is marked default. With none, the page's
		/// own flag decides.
		/// </summary>
		public bool IsDefault
		{
			get {
				if(_langValues == null || _langValues.Count==0)
					return _currentPageInfo.IsDefault;
				else {
					for(int i=0; i<_langValues.Count; i++) {
						if(!_langValues[i].IsDefault)
							return false;
					}

					return true;
				}
			}
		}
		/// <summary>
		/// The value is reset under lock so the text box change does not mark the page as edited.
		/// The current language entry gets the default as an invariant-culture string and is
		/// flagged default.
		/// </summary>
		public void SetDefault() 
		{
			lockEvents();
			try {
				TagValue = tagProperty.DefaultValue;
			} finally {
				unlockEvents();
			}
			if(tagProperty.LangDependant) {
				TagPropertyLangValue currentLangValue = getLangValue(_currentLanguage);
				if(currentLangValue != null) {
					currentLangValue.Value = Convert.ToString(tagProperty.DefaultValue, System.Globalization.CultureInfo.InvariantCulture);
					currentLangValue.IsDefault = true;
				}
			}
			// Detaches the current reference from its collection before the page is rebuilt and
			// recorded as the default page.
			_urlRef = getCurrentUrlReference();
			clearUrlReference();

			_currentPageInfo = getCurrentPageInfo();
			_currentPageInfo.IsDefault = true;
			setSelectedPage(_currentPageInfo);
		}

		/// <summary>
		/// Shows a wait cursor while every recorded page is written. The cursor is restored in
		/// finally even if saving throws.
		/// </summary>
		public void Accept()
		{
			Cursor oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			try {
				bool changed = false;
				if(_selectedPages.Count > 0) {
					PageInfo pageInfo;
					// The key is a language UniqueID; AcceptPage resolves it back to a Language.
					foreach(string lang in _selectedPages.Keys) {
						pageInfo = _selectedPages[lang];
						AcceptPage(pageInfo, lang);
						changed = true;
					}
				}
				else {
					AcceptPage(_currentPageInfo, _currentLanguage.UniqueID);
					changed = true;
				}
				// Language dependence is decided from the current page's action alone, after all
				// pages are written.
				tagProperty.LangDependant = 
					string.IsNullOrEmpty(_currentPageInfo.Action) || 
					_currentPageInfo.Action == "custom";

				// After copying the working values back, entries still marked default are removed
				// for this profile, so only explicitly set languages stay stored.
				if(tagProperty.LangDependant) {
					tagProperty.TagPropertyLangValues.UpdateBy(_langValues);
					foreach(TagPropertyLangValue langValue in _langValues) {
						if(langValue.IsDefault) {
							tagProperty.TagPropertyLangValues.RemoveProfileAndLanguage(this.IDProfile, langValue.IDLanguage);
						}
					}
				}

				if(changed)
					tagProperty.TagItem.TagGroups.MarkAsSend();
				tagProperty.TagItem.TagGroups.Save();
			}
			finally {
				Cursor.Current = oldCursor;
			}
		}

		/// <summary>
		/// Removes every temporary export folder. An IOException ends the loop, leaving later
		/// folders on disk.
		/// </summary>
		public void Closed()
		{
			if(_tempDirs != null) {
				try {
					foreach(string tempDir in _tempDirs) {
						if(System.IO.Directory.Exists(tempDir)) {
							System.IO.Directory.Delete(tempDir, true);
						}
					}
				}
				catch(System.IO.IOException) { }
			}
		}

		#endregion
		
		#region Event Handlers
		/// <summary>
		/// Switches all state to the toolbar's new language. A page already recorded for that
		/// language is preferred, so unsaved edits survive switching back and forth.
		/// </summary>
		private void _langToolbar_OnLanguageChanged (object sender, EventArgs e)
		{
			_currentLanguage = _langToolbar.GetSelectedLanguage();
			object value = _langValues.GetValue(IDProfile, _currentLanguage.IDLanguage, tagProperty.Type);

			_urlRef = getCurrentUrlReference();

			// Reloads fs for the new language's reference, because getCurrentPageInfo and later
			// exports read from it.
			if(_urlRef != null) {
				PrepareSQLFiles(_urlRef, _currentLanguage);
			}
			if(_selectedPages.ContainsKey(_currentLanguage.UniqueID))
				_currentPageInfo = _selectedPages[_currentLanguage.UniqueID];
			else
				_currentPageInfo = getCurrentPageInfo();

			// Editing mode follows whether this language's page has a file name.
			_editing = !string.IsNullOrEmpty(_currentPageInfo.FileName);

			lockEvents();
			try {
				tbValue.Text = _currentPageInfo.FileName;
			}
			finally {
				unlockEvents();
			}
			updateButtons();

			if(OnLanguageChanged != null)
				OnLanguageChanged(this, null);
		}

		private void tbLangAttrs_OnAddLanguageClicked(object sender, EventArgs e)
		{
			List<BaseBusinessObject> res = CodebookHelper.ShowCodebookForSelection(
				false,
				new LanguagesCodebook(),
				InstanceInfo.Infrastructure,
				InstanceInfo.Invoker);
			// An empty selection means the codebook was cancelled.
			if(res.Count == 0)
				return;

			Language selectedLang = (Language)res[0];
			// An existing language is only selected. A new one gets an empty value entry, and the
			// toolbar is refreshed from _langValues before it is selected.
			if(_langToolbar.LanguageExists(selectedLang.IDLanguage)) {
				_langToolbar.SelectLanguage(selectedLang.IDLanguage);
				_langToolbar_OnLanguageChanged(sender, e);
			}
			else {
				_langValues.SetTagPropertyLangValue(tagProperty.IDTagProperties, selectedLang.IDLanguage, IDProfile, string.Empty, tagProperty.Type);
				_langToolbar.RefreshLanguages(_langValues);
				_langToolbar.SelectLanguage(selectedLang.IDLanguage);

				_currentLanguage = _langToolbar.GetSelectedLanguage();
				// The new language starts with a blank page carrying the current action. It is
				// recorded in _selectedPages only when the user later sets a page.
				_currentPageInfo = new PageInfo();
				_currentPageInfo.Action = getSelectedAction();
				lockEvents();
				try {
					tbValue.Text = string.Empty;
				}
				finally {
					unlockEvents();
				}
			}

			if(tbValue.CanFocus)
				tbValue.Focus();

		}
		private void tbLangAttrs_OnDeleteLanguageClicked(object sender, EventArgs e)
		{
			int idLangToDelete = _langToolbar.GetSelectedLanguageID();
			// -1 means no language is selected in the toolbar.
			if(idLangToDelete == -1)
				return;
			Language selectedLang = _langToolbar.GetSelectedLanguage();
			if(StandardHTMLDialog.Show(
				InstanceInfo.Infrastructure.LanguageManager.GetString(186),
				string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(188), selectedLang.Name),
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,
				InstanceInfo.Infrastructure.LanguageManager) == DialogResult.Yes) {
				// After removal the first remaining language is selected and the state is reloaded
				// through the language-changed handler.
				_langValues.RemoveValueForLanguage(idLangToDelete, InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.PrimaryKey);
				_langToolbar.RefreshLanguages(_langValues);
				if(_langValues.Count > 0)
					_langToolbar.SelectLanguage(_langValues[0].IDLanguage);
				_langToolbar_OnLanguageChanged(sender, e);
			}
		}
		/// <summary>
		/// Reacts to typing when events are not locked. The text is classified in order: empty
		/// clears the page; an existing path with a folder part is a local file; an absolute URL,
		/// leading slash or "shop.aspx" link is a web link; a bare name can rename a stored custom
		/// page; anything else is a web link.
		/// </summary>
		private void tbValue_TextChanged(object sender, EventArgs e)
		{
			if(!eventsLocked()) {
				string val = tbValue.Text.Trim();
				bool setPage = false;
				if(string.IsNullOrEmpty(val)) {
					clearUrlReference();
					setCurrentPage(string.Empty, null, null, null, EnumPageType.file, EnumPageInfoState.Empty);
					_currentPageInfo.Origin = EnumPageOrigin.Unknown;
					setPage = true;
					_editing = false;
				}
				else if(!string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(val)) && System.IO.File.Exists(val)) {
					// Requiring a folder part means a bare name such as "a.html" is never checked
					// against the working directory. "C:\web\a.html", if it exists, becomes a
					// Selected file page.
					setCurrentPage(val, null, null, null, EnumPageType.file, EnumPageInfoState.Selected);
					_currentPageInfo.Origin = EnumPageOrigin.File;
					setPage = true;
				}
				else {
					Uri uri;
					if(isAbsUrl(val) 
						|| System.Uri.TryCreate(val, UriKind.Absolute, out uri)
						|| val.Contains("shop.aspx") )  {
						clearUrlReference();
						setCurrentPage(val, null, null, null, EnumPageType.url, EnumPageInfoState.Selected);
						_currentPageInfo.Origin = EnumPageOrigin.Web;
						setPage = true;
					}
					else {
						// Renames only a non-empty custom page that came from the store, the
						// editor or an unknown origin, when the text is a bare file name. The page
						// keeps its HTML, temp folder and properties.
						if(_currentPageInfo.Action == "custom" &&
							(_currentPageInfo.Origin == EnumPageOrigin.Editor || _currentPageInfo.Origin == EnumPageOrigin.Unknown || _currentPageInfo.Origin == EnumPageOrigin.DB) &&
							(System.IO.Path.GetFileName(val)) == val &&
							!string.IsNullOrEmpty(_currentPageInfo.FileName) &&
							_currentPageInfo.State != EnumPageInfoState.Empty) {
							_currentPageInfo.FileName = val;
							// Edited and HeadEdited stay as they are, so AcceptPage still rewrites
							// from the edited content under the new name.
							if(_currentPageInfo.State == EnumPageInfoState.Unchanged ||
								_currentPageInfo.State == EnumPageInfoState.Selected)
								_currentPageInfo.State = EnumPageInfoState.Renamed;
							setPage = true;

						}
						else {
							clearUrlReference();
							setCurrentPage(val, null, null, null, EnumPageType.url, EnumPageInfoState.Selected);
							_currentPageInfo.Origin = EnumPageOrigin.Web;
							_currentPageInfo.State = EnumPageInfoState.Selected;
							setPage = true;
						}
					}
				}

				// For language-dependent properties the built URL and the reference guid go into
				// the current language's entry, and that entry is no longer marked default.
				if(setPage) {
					string resultingUrl = createResultingUrl(_currentPageInfo);
					if(tagProperty.LangDependant) {
						_langValues.SetTagPropertyLangValue(tagProperty.IDTagProperties, _currentLanguage.IDLanguage, IDProfile, resultingUrl, tagProperty.Type);
						_langValues.SetTagPropertyLangValueUrlRef(_currentLanguage.IDLanguage, IDProfile, _urlRef.Guid);
						TagPropertyLangValue currLang = getLangValue(_currentLanguage);
						if(currLang != null)
							currLang.IsDefault = false;
					}
					lblLink.Text = resultingUrl;
				}
			}
			// Runs even while events are locked: any text change clears the page's default flag
			// and shows the clear button when there is text.
			_currentPageInfo.IsDefault = false;
			btnClearPage.Visible = !string.IsNullOrEmpty(tbValue.Text);
		}

		/// <summary>
		/// Assigning the trimmed text runs TextChanged again when it differs.
		/// </summary>
		private void tbValue_Leave(object sender, EventArgs e)
		{
			tbValue.Text = tbValue.Text.Trim();
		}


		/// <summary>
		/// Opens the page source dialog. On OK it reuses this language's reference or creates one
		/// before the page is replaced.
		/// </summary>
		private void btnOpenDlg_Click(object sender, EventArgs e)
		{
			UrlReferenceSelect dlg = new UrlReferenceSelect();
			dlg.Infrastructure = InstanceInfo.Infrastructure;
			dlg.UpdateGui();
			if(dlg.ShowDialog(this) == DialogResult.OK) {
				_urlRef = getCurrentUrlReference();
				if(_urlRef == null) {
					_urlRef = createNewUrlReference();
				}
				string prevValue = dlg.Url;
				string fileName, dir;
				// For a local file the page keeps the full path and folder, while the text box
				// shows only the file name.
				if(dlg.IsLocal) {
					fileName = System.IO.Path.GetFileName(dlg.Url);
					dir = System.IO.Path.GetDirectoryName(dlg.Url);
					prevValue = fileName;
					setCurrentPage(dlg.Url, dir, null, null, EnumPageType.file, EnumPageInfoState.Selected);
					_currentPageInfo.Origin = EnumPageOrigin.File;
				}
				else {
					setCurrentPage(dlg.Url, null, null, null, EnumPageType.url, EnumPageInfoState.Selected);
					_currentPageInfo.Origin = EnumPageOrigin.Web;
					// A remote page can carry an icon file from the dialog.
					if(dlg.IconFile != string.Empty) {
						_currentPageInfo.IconFile = dlg.IconFile;							
					}
					prevValue = dlg.Url;
				}

				string resultingUrl = createResultingUrl(_currentPageInfo);
				// Only language-dependent pages write the URL and reference guid into the current
				// language entry.
				if(_currentPageInfo.LangDependant) {
					_langValues.SetTagPropertyLangValue(tagProperty.IDTagProperties, _currentLanguage.IDLanguage, IDProfile, resultingUrl, tagProperty.Type);
					_langValues.SetTagPropertyLangValueUrlRef(_currentLanguage.IDLanguage, IDProfile, _urlRef.Guid);
				}
				// Locked because the page is already set; the text change must not reclassify it.
				lockEvents();
				try {
					tbValue.Text = prevValue;
					lblLink.Text = resultingUrl;
				}
				finally {
					unlockEvents();
				}
			}
		}
		
		/// <summary>
		/// Opens the WYSIWYG editor. An existing reference is reused, otherwise one is created
		/// first so the editor result has somewhere to be stored.
		/// </summary>
		private void btnCreate_Click(object sender, EventArgs e)
		{
			WYSIWYGEditorForm wfrm = new WYSIWYGEditorForm(InstanceInfo.Infrastructure.LanguageManager, InstanceInfo.Infrastructure.FormPlacementManager);
			
			// The page is loaded when editing, or when it is in any state other than Unchanged or
			// Empty. For example, a fresh Empty page with no reference opens a blank editor.
			bool loadPage = _editing || (!(_currentPageInfo.State == EnumPageInfoState.Unchanged) && !(_currentPageInfo.State == EnumPageInfoState.Empty));
			wfrm.InsertImageEnabled = true;

			_urlRef = getCurrentUrlReference();
			if(_urlRef == null) {
				_urlRef = createNewUrlReference();
			}
			if(loadPage) {
				string htmlSource = string.Empty;
				if(_tempDirs == null)
					_tempDirs = new List<string>();

				string tempDir;
				// A stored, unchanged page has its linked files exported from fs into a freshly
				// emptied temp folder. Its HTML is then read from the store, and missing files or
				// page data show a warning instead of failing.
				if(_currentPageInfo.State == EnumPageInfoState.Unchanged) {
					tempDir = getTempDir();
					_currentTempDir = tempDir;
					if(System.IO.Directory.Exists(tempDir))
						System.IO.Directory.Delete(tempDir, true);					
					_tempDirs.Add(tempDir);

					List<string> errFiles;
					wfrm.Editor.LocalImages = prepareLocalImages(_urlRef, tempDir, out errFiles);
					if(errFiles != null && errFiles.Count > 0)
						showWarning(errFiles);

					_currentPageInfo.FilesExported = true;
					try {
						htmlSource = getHtmlSourceFromSQLFile(_urlRef, _currentLanguage);
					}
					catch(EFileDataMissing ex) {
						showWarning(ex);
					}
				}
				else {
					// Other non-empty states use the HTML kept in the page. A local file with no
					// temp folder uses its own folder as the image root and allows relative
					// images.
					if(_currentPageInfo.State != EnumPageInfoState.Empty) {
						_currentTempDir = _currentPageInfo.TempDir;
						if(_currentPageInfo.Origin == EnumPageOrigin.File && string.IsNullOrEmpty(_currentTempDir)) {
							_currentTempDir = _currentPageInfo.Dir;
							wfrm.Editor.AllowAllRelativeImages = true;
						}
						// With no folder from the earlier steps, a new temp folder is assigned and
						// registered for cleanup.
						if(string.IsNullOrEmpty(_currentTempDir)) {
							_currentTempDir = getTempDir();
							_tempDirs.Add(_currentTempDir);
						}
						htmlSource = _currentPageInfo.HtmlSource;
						// Edited pages pass their linked files as local images, using the same
						// relative paths prepareLocalImages writes.
						if(_currentPageInfo.State == EnumPageInfoState.Edited) {
							wfrm.Editor.LocalImages = getLocalImagesList(_currentPageInfo);
						}
						// A local file never read yet is loaded from disk here; read errors leave
						// an empty source.
						if(string.IsNullOrEmpty(htmlSource)) {
							if(_currentPageInfo.PageType == EnumPageType.file && !string.IsNullOrEmpty(_currentPageInfo.FileName))
								htmlSource = getHtmlSource(_currentPageInfo.FileName);
						}
					}
				}
				// Properties are read before trimShopHead removes the head block they come from.
				// Properties set earlier are kept.
				if(_currentPageInfo.Properties == null)
					_currentPageInfo.Properties = readPageProperties(htmlSource);
				string trimmedHtmlSource = trimShopHead(htmlSource);
				_currentPageInfo.HtmlSource = trimmedHtmlSource;
				wfrm.XhtmlBodyCode = trimmedHtmlSource;
				
				wfrm.Editor.LocalImagesRoot = _currentTempDir;

			}

			// The result is processed in form_FormClosed, which runs while the modal dialog
			// closes.
			wfrm.FormClosed += new FormClosedEventHandler(form_FormClosed);
			wfrm.ShowDialog();
		}

		/// <summary>
		/// Handles an editor closed with OK. A page without a file name asks for one in the
		/// properties form, and cancelling that form discards the edit.
		/// </summary>
		void form_FormClosed(object sender, FormClosedEventArgs e)
		{
			WYSIWYGEditorForm wfrm = sender as WYSIWYGEditorForm;
			if(wfrm.DialogResult == DialogResult.OK) {
				string filename = string.Empty;
				if(_currentPageInfo != null)
					filename = _currentPageInfo.FileName;

				PageProperties masterProperties = _currentPageInfo.Properties;
				string currentXhtmlBodyCode = wfrm.Editor.XhtmlBodyCode;

				// Read from the edited body only to get a title suggestion from its headings.
				PageProperties currentProperties = readPageProperties(currentXhtmlBodyCode);

				string currentProposedTitle = currentProperties.ProposedTitle;
				
				//ask for page name
				if(string.IsNullOrEmpty(filename)) {
					// Two of the three texts share one key. None of them is used further in this
					// branch.
					string infoMsg1 = getText("QueryFileName");
					string infoMsg2 = getText("QueryFileName");
					string infoMsg3 = getText("InsertFileName");
					
					WWWPagePropertiesForm frm = new WWWPagePropertiesForm();
					frm.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
					// zobrazit file name dialog
					frm.FileName = _currentPageInfo.FileName;
					
					// The form starts from a copy of the page's stored properties, with the title
					// proposed from the edited body.
					currentProperties = new PageProperties();
					if(masterProperties != null)
						currentProperties.Assign(masterProperties);
					currentProperties.Title = currentProposedTitle;

					frm.PageProperties = currentProperties;
					DialogResult dr = frm.ShowDialog();
					if(dr != DialogResult.OK)
						return;

					// The form's result is copied, so later edits in the form object do not change
					// the page.
					currentProperties = new PageProperties();
					currentProperties.Assign(frm.PageProperties);
					filename = frm.FileName;
				}
				else {
					// An existing page keeps its stored properties; only the suggested title is
					// refreshed.
					filename = _currentPageInfo.FileName;
					if(masterProperties != null)
						currentProperties = masterProperties;
					currentProperties.ProposedTitle = currentProposedTitle;
				}
				string destDir = System.IO.Path.GetDirectoryName(filename);
				// Computed from the page before setCurrentPage replaces it. setCurrentPage starts
				// a new page at Unknown origin, so only a previously Empty or Unknown-origin page
				// is then marked as Editor origin.
				bool keepFiles = true;
				if(_currentPageInfo != null)
					keepFiles = _currentPageInfo.State == EnumPageInfoState.Empty
						|| _currentPageInfo.Origin == EnumPageOrigin.Unknown;

				setCurrentPage(
					filename, 
					destDir, 
					currentXhtmlBodyCode, 
					currentProperties, 
					EnumPageType.file, 
					EnumPageInfoState.Edited);

				// Keeping the temp folder lets AcceptPage resolve linked files where the editor
				// saved them. FilesExported stops a second export from overwriting them.
				_currentPageInfo.TempDir = _currentTempDir;
				_currentPageInfo.FilesExported = true;
				if(keepFiles)
					_currentPageInfo.Origin = EnumPageOrigin.Editor;

				// For language-dependent pages the URL and reference guid are stored for the
				// current language before the labels change.
				string resultingUrl = createResultingUrl(_currentPageInfo);
				if(_currentPageInfo.LangDependant) {
					_langValues.SetTagPropertyLangValue(tagProperty.IDTagProperties, _currentLanguage.IDLanguage, IDProfile, resultingUrl, tagProperty.Type);
					_langValues.SetTagPropertyLangValueUrlRef(_currentLanguage.IDLanguage, IDProfile, _urlRef.Guid);
				}
				lblLink.Text = resultingUrl;
				lockEvents();
				try {
					tbValue.Text = filename;
				}
				finally {
					unlockEvents();
				}
			}
		}

		/// <summary>
		/// Loads properties on first use: a local file with no HTML yet is read from disk, then its
		/// head is parsed and trimmed from the kept source.
		/// </summary>
		private void btnProps_Click(object sender, EventArgs e)
		{
			if(_currentPageInfo.Properties == null) {
				if(string.IsNullOrEmpty(_currentPageInfo.HtmlSource) &&
					_currentPageInfo.PageType == EnumPageType.file &&
					!string.IsNullOrEmpty(_currentPageInfo.FileName) &&
					_currentPageInfo.Origin == EnumPageOrigin.File)
					_currentPageInfo.HtmlSource = getHtmlSource(_currentPageInfo.FileName);

				if(_currentPageInfo.HtmlSource != null) {
					_currentPageInfo.Properties = readPageProperties(_currentPageInfo.HtmlSource);
					_currentPageInfo.HtmlSource = trimShopHead(_currentPageInfo.HtmlSource);
				}
			}
			// Recorded before the dialog so AcceptPage sees the page even if only its properties
			// change.
			setSelectedPage(_currentPageInfo);

			editPageProperties(_currentPageInfo);
		}
		/// <summary>
		/// On OK the dialog values are copied into the page. A page not already Edited becomes
		/// HeadEdited so AcceptPage rewrites it.
		/// </summary>
		private void editPageProperties(PageInfo pageInfo) {
				WWWPagePropertiesForm frm = new WWWPagePropertiesForm();
				frm.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
				frm.PageProperties = pageInfo.Properties;
				frm.FileName = pageInfo.FileName;
				if(frm.ShowDialog() == DialogResult.OK) {
					pageInfo.Properties.Assign(frm.PageProperties);
					bool changed = false;
					if(pageInfo.FileName != frm.FileName) {
						pageInfo.FileName = frm.FileName;
						changed = true;
					}
					if(pageInfo.State != EnumPageInfoState.Edited)
						pageInfo.State = EnumPageInfoState.HeadEdited;

					// A changed file name updates the text box and link under lock, and the
					// current language value for language-dependent properties.
					if (changed)
					{
						lockEvents();
						try
						{
							tbValue.Text = pageInfo.FileName;
							string resultingUrl = createResultingUrl(pageInfo);
							lblLink.Text = resultingUrl;
                            if (tagProperty.LangDependant) _langValues.SetTagPropertyLangValue(tagProperty.IDTagProperties, _currentLanguage.IDLanguage, IDProfile, resultingUrl, tagProperty.Type);
						}
						finally
						{
							unlockEvents();
						}
					}

				}
		}

		/// <summary>
		/// Runs the TagValue setter's empty-value reset.
		/// </summary>
		private void btnClearPage_Click(object sender, EventArgs e)
		{
			TagValue = string.Empty;
		}

		/// <summary>
		/// Shows each stored action key as localized text from "ActionName.&lt;key&gt;".
		/// </summary>
		private void cbAction_Format(object sender, ListControlConvertEventArgs e)
		{
			string key = e.Value as string;
			string text = getText("ActionName." + key);
			e.Value = text;
		}
		/// <summary>
		/// The panels switch on every change, even while events are locked. The value logic runs
		/// only for user changes.
		/// </summary>
		private void cbAction_SelectedIndexChanged(object sender, EventArgs e)
		{
			hideWarning();

			string action = cbAction.SelectedItem as string;
			string prevAction = string.Empty;
			if(_currentPageInfo != null)
				prevAction = _currentPageInfo.Action;
			bool custom = action == "custom";
			pnlCustom.Visible = custom;
			pnlViewTemplate.Visible = !custom;

			if(!eventsLocked()) {
				// A fixed action drops the reference and page, then sets the value to the action's
				// URL.
				if(action != "custom") {
					_urlRef = null;
					_currentPageInfo = new PageInfo();
					// Example: "contact" gives
					// "scripts/shop.aspx?action=ViewTemplate&amp;Path=contact", which the TagValue
					// setter maps back to index 1.
					TagValue = createResultingUrl(action);
				}
				else {
					// Switching to custom from another action clears the value, then loads this
					// language's stored page if it has one.
					if(action != prevAction)
						TagValue = string.Empty;

					_urlRef = getCurrentUrlReference();
					_currentPageInfo = getCurrentPageInfo();
				}
			}
			// Set after the branches, because both replace _currentPageInfo.
			_currentPageInfo.Action = action;
			_langToolbar.Visible = custom;
			if(custom)
				prepareLanguages();

		}

		/// <summary>
		/// Opens another module's text editor for the fixed page's text group. Actions without a
		/// group, such as "custom", do nothing.
		/// </summary>
		private void btnSetupTexts_Click(object sender, EventArgs e) {
			string action = cbAction.SelectedItem as string;
			string textGroup = getActionTextGroup(action);
			if(!string.IsNullOrEmpty(textGroup)) {
				InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("LayoutModuleConfigTexts", "EditGroup", textGroup);
			}

		}
		#endregion

		#region Various Private Methods

		/// <summary>
		/// Case-insensitive because the URL is lowercased. Null, empty or unknown URLs all map to
		/// the custom index, the array length.
		/// </summary>
		private int getActionIndex(string url) {
			if(string.IsNullOrEmpty(url))
				return _standardActions.Length;

			int res = Array.IndexOf(_standardActions, url.ToLower());
			if(res == -1)
				res = _standardActions.Length;
			return res;
		}

		private void hideWarning() {
			lblWarning.Visible = false;
			pbWarning.Visible = false;
		}
		/// <summary>
		/// EFileDataMissing gives a message naming the file; any other exception gets the generic
		/// loading message.
		/// </summary>
		private void showWarning(Exception ex) {
			string msg = string.Empty;
			if(ex is EFileDataMissing) {
				msg = string.Format(getText("errFileDataMissing"), (ex as EFileDataMissing).FileName);
			}

			if(string.IsNullOrEmpty(msg))
				msg = getText("errLoadingHtmlSource");

			lblWarning.Text = msg;
			lblWarning.Visible = true;
			pbWarning.Visible = true;
		}
		/// <summary>
		/// The missing file names are shown joined with ", ".
		/// </summary>
		private void showWarning(List<string> missingFiles) {
			string msg = string.Empty;
			msg = string.Format(getText("errLinkedFilesDataMissing"), string.Join(", ", missingFiles.ToArray()));
			lblWarning.Text = msg;
			lblWarning.Visible = true;
			pbWarning.Visible = true;
		}

		/// <summary>
		/// Empty pages offer "new" and disable properties. File pages offer "edit", while url pages
		/// disable both create and properties.
		/// </summary>
		private void updateButtons() {
			EnumPageType pageType = _currentPageInfo.PageType;
			EnumPageInfoState pageState = _currentPageInfo.State;
			if(pageState == EnumPageInfoState.Empty) {
				btnCreate.Enabled = true;
				mkToolTip1.SetToolTip(btnCreate, getText("btnCreate.New"));
				btnCreate.Image = Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.page_new;
				btnProps.Image = Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.btnProperties_gray;
				btnProps.Enabled = false;
				btnClearPage.Visible = false;
			}
			else {
				btnClearPage.Visible = true;
				btnProps.Enabled = _currentPageInfo.PageType != EnumPageType.url;
				btnProps.Image = Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.btnProperties;
				if(pageType == EnumPageType.file) {
					btnCreate.Enabled = true;
					mkToolTip1.SetToolTip(btnCreate, getText("btnCreate.Edit"));
					btnCreate.Image = Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.page_edit;
				}
				else {
					mkToolTip1.SetToolTip(btnCreate, getText("btnCreate.New"));
					btnCreate.Image = Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.page_new;
					btnCreate.Enabled = false;
				}
				_langToolbar.Visible = string.IsNullOrEmpty(_currentPageInfo.Action) || _currentPageInfo.Action == "custom";

			}
		}

		/// <summary>
		/// Without a language manager the key itself is shown.
		/// </summary>
		private string getText(string key) {
			if(InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null) {
				return InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
			}
			else
				return key;
		}

		private string getUrlRefGuid() {
			return getUrlRefGuid(_currentLanguage);
		}

		/// <summary>
		/// Takes the first entry for the language; an empty string means it has none.
		/// </summary>
		private string getUrlRefGuid(Language language) {
			if(_langValues != null) {
				for(int i = 0; i < _langValues.Count; i++) {
					if(_langValues[i].IDLanguage == language.IDLanguage)
						return _langValues[i].UrlRef;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Removes the reference from its owning collection, if it has one, and forgets it.
		/// </summary>
		private void clearUrlReference() {
			if(_urlRef != null && _urlRef.ParentCollection != null)
				_urlRef.ParentCollection.Remove(_urlRef);
			_urlRef = null;
		}

		private string getSelectedAction() {
			return cbAction.SelectedItem as string;
		}
		
		/// <summary>
		/// Temp/&lt;tag name&gt;/&lt;language UniqueID&gt;. The path is the same for every call for
		/// one tag and language, which is why callers delete an existing folder first.
		/// </summary>
		private string getTempDir() {
			return System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Temp, tagProperty.Name, _currentLanguage.UniqueID);
		}
		#endregion

		#region UrlReference Methods
		/// <summary>
		/// Only "showquickorder", compared case-insensitively, is used directly as the action.
		/// Every other key becomes a ViewTemplate path, e.g. "guaranty" gives
		/// "scripts/shop.aspx?action=ViewTemplate&amp;amp;Path=guaranty".
		/// </summary>
		private object createResultingUrl(string action) {
			string res = "scripts/shop.aspx?action=";
			if(action.ToLower() == "showquickorder")
				return res + action;
			else
				return res + "ViewTemplate&amp;Path=" + action;
		}
		/// <summary>
		/// Empty pages give an empty link. For file pages only the file name is kept, so
		/// "C:\web\about.html" gives
		/// "scripts/shop.aspx?action=ViewTemplate&amp;amp;path=about.html".
		/// </summary>
		private string createResultingUrl(PageInfo pageInfo) {
			if(pageInfo.State == EnumPageInfoState.Empty) {
				return string.Empty;
			}
			else {
				string fileName = System.IO.Path.GetFileName(pageInfo.FileName);
				if(pageInfo.PageType == EnumPageType.url)
					return pageInfo.FileName;
				else
					return "scripts/shop.aspx?action=ViewTemplate&amp;path=" + fileName;
			}
		}


		/// <summary>
		/// Maps an action key to the fixed identifier of its text group, passed on unchanged.
		/// Unknown keys give an empty string.
		/// </summary>
		private string getActionTextGroup(string action
		) {
			switch(action.ToLower()) {
				case "showquickorder":
					return "0BF57EBF-556B-4ACB-BA01-F37CD2FAD887";
				case "contact":
					return "CONTACTPAGE";
				case "tradeterms":
					return "6969809C-916F-43E9-9D07-81707A5CF058";
				case "guaranty":
					return "8225E716-5F95-4EFE-94C9-61A74392000D";
				case "manual":
					return "2C977952-1A5B-4A22-A65C-94A2E36A62DE";
				case "privacypolicy":
					return "PRIVACYPOLICYPAGE";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Adds a reference to the tag groups' object. Type 11 is the value getCurrentPageInfo
		/// reads as a file page, and the reference is language-independent.
		/// </summary>
		private URLReference createNewUrlReference()
		{
			URLReference urlRef = tagProperty.TagItem.TagGroups.ISObject.AddNewOtherUrlReference();
			urlRef.ReferenceType = 11;
			urlRef.LangInDependent = true;

			return urlRef;
		}
		/// <summary>
		/// Runs only while no working copy exists, so later calls keep unsaved language values.
		/// </summary>
		private void prepareLanguages() {
			// The property is made to contain the default language and, if different, the active
			// language before being cloned.
			if(_langValues == null || _langValues.Count==0) {
				tagProperty.EnsureDefaultLanguage();

					if(InstanceInfo.Infrastructure.ActiveLanguage.IDLanguage != InstanceInfo.Infrastructure.BusinessCore.GetDefaultLanguageID()) {
						tagProperty.EnsureLanguage(InstanceInfo.Infrastructure.ActiveLanguage);
					}

				_langValues = tagProperty.TagPropertyLangValues.Clone();
				_langToolbar.RefreshLanguages(_langValues);
				// The current language is kept when known; otherwise it comes from the toolbar or
				// the active language.
				if(_currentLanguage != null)
					_langToolbar.SelectLanguage(_currentLanguage.IDLanguage);
				else {
					if(_langToolbar.SelectedLanguage != null)
						_currentLanguage = _langToolbar.SelectedLanguage;
					else
						_currentLanguage = InstanceInfo.Infrastructure.ActiveLanguage;
				}
			}
		}

		/// <summary>
		/// Uses the current language's entry; a missing entry or empty guid gives null.
		/// </summary>
		private URLReference getCurrentUrlReference() {
			TagPropertyLangValue langValue = null;
			if(_langValues != null) {
				for(int i = 0; i < _langValues.Count; i++) {
					if(_langValues[i].IDLanguage == _currentLanguage.IDLanguage) {
						langValue = _langValues[i];
						break;
					}
				}
			}
			if(langValue != null && !string.IsNullOrEmpty(langValue.UrlRef)) {
				string key = langValue.UrlRef;
				return tagProperty.TagItem.TagGroups.ISObject.OtherUrlReferences.FindByGuid(key);
			}
			else
				return null;
		}

		/// <summary>
		/// Expects _langValues to be set; returns the first entry for the language or null.
		/// </summary>
		private TagPropertyLangValue getLangValue(Language lang)
		{
			TagPropertyLangValue res = null;
			for(int i = 0; i < _langValues.Count; i++) {
				if(_langValues[i].IDLanguage == lang.IDLanguage) {
					res = _langValues[i];
					break;
				}
			}
			return res;
		}
		/// <summary>
		/// Looks the reference up by the language's guid, which is an empty string when the
		/// language has no entry.
		/// </summary>
		private URLReference getUrlReference(Language language) {
			string key = getUrlRefGuid(language);
			return tagProperty.TagItem.TagGroups.ISObject.OtherUrlReferences.FindByGuid(key);
		}

		/// <summary>
		/// Builds a page description for the current language and refreshes _urlRef as a side
		/// effect.
		/// </summary>
		private PageInfo getCurrentPageInfo()
		{
			PageInfo res = new PageInfo();

			_urlRef = getCurrentUrlReference();
			// A stored page reads its HTML from fs, which must already be loaded for this
			// reference. A missing page file gives empty HTML and a warning.
			if(_urlRef != null) {
				string htmlSource = string.Empty;
				try {
					htmlSource = getHtmlSourceFromSQLFile(_urlRef, _currentLanguage);
				}
				catch(EFileDataMissing ex) {
					htmlSource = string.Empty;
					showWarning(ex);
				}
				res.HtmlSource = htmlSource;
				res.Origin = EnumPageOrigin.DB;
				res.Properties = null;
				res.FileName = _urlRef.URLAddress;
				res.OrigFileName = res.FileName;
				res.FileList = _urlRef.FileList;
				// Reference type 11 means a stored file page; any other type is treated as a link.
				if(_urlRef.ReferenceType == 11)
					res.PageType = EnumPageType.file;
				else
					res.PageType = EnumPageType.url;
				res.State = EnumPageInfoState.Unchanged;
				res.Action = "custom";
			}
			else {
				// Without a reference the page is a url page named by the language value's text,
				// falling back to the property's own value. No name leaves it Empty.
				res.PageType = EnumPageType.url;
				res.Origin = EnumPageOrigin.Unknown;
				TagPropertyLangValue langValue = null;
				if(_langValues != null) {
					langValue = getLangValue(_currentLanguage);
					if(langValue != null) {
						res.State = EnumPageInfoState.Unchanged;
					}
				}

				if(langValue != null)
					res.FileName = langValue.strValue;
				else if(tagProperty.TagValue != null)
					res.FileName = tagProperty.TagValue.strValue;
				else
					res.FileName = string.Empty;

				if(string.IsNullOrEmpty(res.FileName))
					res.State = EnumPageInfoState.Empty;

			}
			return res;
		}

		/// <summary>
		/// Example: "about.html;img/a.png" gives "about.html". An empty or missing list gives an
		/// empty string.
		/// </summary>
		private string getPageFileName(URLReference reference) {
			if(reference != null && !string.IsNullOrEmpty(reference.FileList)) {
				string[] names = reference.FileList.Split(';');
				if(names.Length > 0)
					return names[0];
			}
			return string.Empty;
		}

		/// <summary>
		/// Writes one language's page to the store. lang is a UniqueID from _selectedPages; fs is
		/// reloaded for that language's reference, or cleared when it has none.
		/// </summary>
		private void AcceptPage(PageInfo pageInfo, string lang)
		{
			Language language = InstanceInfo.Infrastructure.BusinessCore.GetLanguageByExtID(lang);
			_urlRef = getUrlReference(language);

			if(_urlRef != null)
				PrepareSQLFiles(_urlRef, language);
			else
				fs.Clear();

			// Unchanged pages are left alone. An Empty page with a stored reference has its files
			// deleted and committed, and the reference removed.
			if(pageInfo.State == EnumPageInfoState.Empty || pageInfo.State == EnumPageInfoState.Unchanged) {
				if(_urlRef != null && pageInfo.State == EnumPageInfoState.Empty) {
					DoDeletePageInSQL(_urlRef, language);
					fs.ApplyChanges();
					tagProperty.TagItem.TagGroups.ISObject.OtherUrlReferences.Remove(_urlRef);
				}
			}
			else {
				// Pages not yet exported may need their linked files on disk so the rewrite can
				// find them.
				if(!pageInfo.FilesExported) {
					//export selected files to disk
					bool exportFiles = pageInfo.State == EnumPageInfoState.HeadEdited ||
						pageInfo.State == EnumPageInfoState.Edited ||
						pageInfo.State == EnumPageInfoState.Renamed;

					string dir = System.IO.Path.GetDirectoryName(pageInfo.FileName);
					// A head-only edit of a local file that still exists reads linked files from
					// the file's own folder, so no export is needed.
					if(pageInfo.State == EnumPageInfoState.HeadEdited &&
						!string.IsNullOrEmpty(dir) &&
						System.IO.File.Exists(pageInfo.FileName) ) {
						exportFiles = false;
					}

					// Linked files come out of fs into a fresh temp folder, recorded both for
					// cleanup and as the page's root.
					if(exportFiles) {
						string tempDir = getTempDir();
						_currentTempDir = tempDir;
						if(System.IO.Directory.Exists(tempDir))
							System.IO.Directory.Delete(tempDir, true);						
						if(_tempDirs == null)
							_tempDirs = new List<string>();

						_tempDirs.Add(tempDir);
						pageInfo.TempDir = tempDir;
						List<string> errFiles;

						prepareLocalImages(_urlRef, tempDir, out errFiles);
						if(errFiles != null && errFiles.Count > 0)
							showWarning(errFiles);

						pageInfo.FilesExported = true;
					}
				}

				// Old stored files are deleted before the new ones are written; with no reference
				// nothing happens.
				DoDeletePageInSQL(_urlRef, language);

				// A page that gets this far needs a reference to hold its files or link.
				if(_urlRef == null && pageInfo.State != EnumPageInfoState.Empty) {
					_urlRef = createNewUrlReference();
				}

				if(pageInfo.PageType == EnumPageType.file) {
					_urlRef.ReferenceType = 11;
					// Selected file pages are read from disk; edited or renamed pages are written
					// from their kept HTML.
					if(pageInfo.State == EnumPageInfoState.Selected) {
						//load page from disk
						LoadAndParsePageAndSaveToSQL(_urlRef, pageInfo, language);
					}
					else if(pageInfo.State == EnumPageInfoState.Edited
						|| pageInfo.State == EnumPageInfoState.HeadEdited
						|| pageInfo.State == EnumPageInfoState.Renamed) {
						// Empty kept HTML writes no page, so after the deletion above the
						// reference has no stored files.
						if(!string.IsNullOrEmpty(pageInfo.HtmlSource))
							ParseHTMLAndSaveToSQL(_urlRef, pageInfo.FileName, pageInfo.TempDir, pageInfo.HtmlSource, language, pageInfo.Properties);
					}
					
				}
				else if(pageInfo.PageType == EnumPageType.url) {
					// Type 8 with URLAddress holding the target is how link pages are stored.
					_urlRef.ReferenceType = 8;
					_urlRef.ISObject.TextID = ".url";
					_urlRef.URLAddress = pageInfo.FileName;
				}
				// Commits the buffered deletes and new files for this language.
				fs.ApplyChanges();
			}
		}
		
		/// <summary>
		/// Stores an icon file under a level keyed by the hash of the reference's guid. The
		/// reference's icon name and id are set from it, and the change is committed at once.
		/// </summary>
		private void createIconSQLFile(string iconFile) {
			SQLFile iconSQL = fs.CreateFile(SQLLevels.URLRefIcon, _urlRef.Guid.GetHashCode(), _urlRef.IDISobject, IDSQLFileType.OTHERURLREFERENCE);
			iconSQL.AssignDataFromFile(iconFile);
			iconSQL.OriginalPath = iconFile;
			iconSQL.OriginalFileName = System.IO.Path.GetFileNameWithoutExtension(iconFile);
			iconSQL.OriginalExtension = System.IO.Path.GetExtension(iconFile);
			iconSQL.ImageType = 1;

			_urlRef.Icon = System.IO.Path.GetFileName(iconFile);
			_urlRef.IconGuid = iconSQL.ID.ToString();
			fs.ApplyChanges();
		}

		/// <summary>
		/// Parses the page, stores each locally linked stylesheet, script and image as a file
		/// record, and rebuilds a shop head block before the body. The page is stored as the first
		/// FileList entry and the linked files after it.
		/// </summary>
		private void ParseHTMLAndSaveToSQL(URLReference rf, string filename, string rootDirectory, string htmlSource, Language language, PageProperties externalProperties) {
			// The charset is detected from the source, with UTF-8 as the fallback.
			Encoding enc = UrlReferenceControl.CheckHTMLSourceCharset(htmlSource, Encoding.UTF8);
			HTMLParser htmlPrs = new HTMLParser(htmlSource, enc);
			htmlPrs.Filename = filename;
			htmlPrs.bKeepRawHTML = true;
			htmlPrs.SetChunkHashMode(false);
			// Without an explicit root, relative links resolve against the page file's own folder.
			if(string.IsNullOrEmpty(rootDirectory) && !string.IsNullOrEmpty(Path.GetDirectoryName(filename)))
				rootDirectory = Path.GetDirectoryName(filename);
			StringBuilder newPage = new StringBuilder();
			List<UrlReferenceControl.ElementInfo> attachedElements = new List<UrlReferenceControl.ElementInfo>();
			// A source without "<body" is treated as a fragment.
			bool shopHead = htmlSource.ToLower().IndexOf("<body") == -1;

			// Fills newPage with the rewritten page and attachedElements with every linked or
			// inline resource found.
			UrlReferenceControl.DoParsePage(htmlPrs, newPage, attachedElements, shopHead, tagProperty.TagItem.TagGroups, rf, language.UniqueID);

			StringBuilder scripts = new StringBuilder();
			StringBuilder styles = new StringBuilder();
			PageProperties properties = new PageProperties();
			// prepare SQL records
			rf.LangInDependent = true;
			// Because LangInDependent was just set true, this is true and every record goes to the
			// LangNoneIdentityLink level.
			bool indentityLinkOnlyInDependent = rf.LangInDependent;
			//because the identity may be repeated in DB
			Random rnd = new Random(DateTime.Now.Millisecond);
			List<string> fileList = new List<string>();
			SQLLevels fileListLevel = indentityLinkOnlyInDependent ? SQLLevels.LangNoneIdentityLink : SQLLevels.LangDepIdentityLink;
			{
				// Directory the rewritten links point into.
				string dirForLangDep = UrlReferenceControl.CreateDestDirForLangInDep(rf);

				// parser created file list
				for (int ixls = 0; ixls < attachedElements.Count; ixls++) {
					UrlReferenceControl.ElementInfo elm = attachedElements[ixls];
					if (elm.ElementInfoType == UrlReferenceControl.ElementInfoType.styleSheet) {
						if (elm.ElementInfoLocation == UrlReferenceControl.ElementInfoLocation.outLinked) {
							// Links to absolute paths are kept as links with their original href
							// and get no stored file.
							if (elm.ElementInfoLinkType == UrlReferenceControl.ElementInfoLinkType.linkToAbsolutePath) {
								//create new record here

								string linkRel = "<link ";
								if (elm.OriginalLocation != string.Empty)
									linkRel += "href=\"" + elm.OriginalLocation + "\" ";
								if (elm.StyleRel != string.Empty)
									linkRel += "rel=\"" + elm.StyleRel + "\" ";
								if (elm.StyleType != string.Empty)
									linkRel += "type=\"" + elm.StyleType + "\"";
								linkRel += "/>\r\n";
								styles.Append(linkRel);
							}
							else {// virtual
								// Relatively linked stylesheets are copied from disk into a record
								// named after the new location, and the link is rewritten to point
								// there.
								string path = Path.Combine(dirForLangDep, elm.NewLocation);
								int fileIdentity = UrlReferenceControl.CreateItemIndentityForLang(rf, language, Path.GetFileName(elm.NewLocation));
								SQLFile sqlFile = fs.CreateFile(fileListLevel, fileIdentity, rf.IDISobject, IDSQLFileType.OTHERURLREFERENCE);
								sqlFile.AssignDataFromFile(OtherUrlReferences.GetAbsolutePath(rootDirectory, elm.OriginalLocation));
								sqlFile.OriginalFileName = Path.GetFileNameWithoutExtension(path);
								sqlFile.OriginalExtension = Path.GetExtension(path);
								sqlFile.Size = 0;
								sqlFile.ImageType = 0;
								string linkRel = "<link ";
								if (elm.OriginalLocation != string.Empty)
									linkRel += "href=\"" + elm.NewLocation + "\" ";
								if (elm.StyleRel != string.Empty)
									linkRel += "rel=\"" + elm.StyleRel + "\" ";
								if (elm.StyleType != string.Empty)
									linkRel += "type=\"" + elm.StyleType + "\"";
								linkRel += "/>\r\n";
								styles.Append(linkRel);
								fileList.Add(Path.GetFileName(elm.NewLocation));
							}
						}
						else if (elm.ElementInfoLocation == UrlReferenceControl.ElementInfoLocation.inLined) {
							//create new record here
							string path = Path.Combine(dirForLangDep, Guid.NewGuid().ToString("N") + ".css");
							// Inline styles become a new file named by a 32-digit hex guid plus
							// ".css". The link uses the full path, while FileList gets only the
							// file name.
							fileList.Add(Path.GetFileName(path));
							styles.Append("<link href=\"" + path + "\" rel=\"StyleSheet\" type=\"text/css\"/>\r\n");
							int fileIdentity = UrlReferenceControl.CreateItemIndentityForLang(rf, language, Path.GetFileName(path));
							SQLFile sqlFile = fs.CreateFile(fileListLevel, fileIdentity, rf.IDISobject, IDSQLFileType.OTHERURLREFERENCE);
							sqlFile.OriginalFileName = Path.GetFileNameWithoutExtension(path);
							sqlFile.OriginalExtension = Path.GetExtension(path);
							sqlFile.Size = 0;
							sqlFile.ImageType = 0;

							// The style text is stored as UTF-8 without a byte order mark.
							using (MemoryStream sqlDataStream = new MemoryStream()) {
								using (BinaryWriter writer = new BinaryWriter(sqlDataStream)) {
									writer.Write(Encoding.UTF8.GetBytes(elm.Value));
									sqlFile.AssignDataFromStream(sqlDataStream);
								}
							}
						}
					}
					else if (elm.ElementInfoType == UrlReferenceControl.ElementInfoType.script) {
						if (elm.ElementInfoLocation == UrlReferenceControl.ElementInfoLocation.outLinked) {
							// Absolute scripts are re-linked at NewLocation with no stored record,
							// but their file name still joins the list.
							if (elm.ElementInfoLinkType == UrlReferenceControl.ElementInfoLinkType.linkToAbsolutePath) {
								// write record here
								string scriptRel = "<script src=\"" + elm.NewLocation + "\" ";
								if (elm.ScriptType != string.Empty)
									scriptRel += "type=\"" + elm.ScriptType + "\" ";
								if (elm.ScriptLanguage != string.Empty)
									scriptRel += "language=\"" + elm.ScriptLanguage + "\"";
								scriptRel += "/>\r\n";
								scripts.Append(scriptRel);
								fileList.Add(Path.GetFileName(elm.NewLocation));
							}
							else { // virtual
								string path = Path.Combine(dirForLangDep, elm.NewLocation);
								int fileIdentity = UrlReferenceControl.CreateItemIndentityForLang(rf, language, Path.GetFileName(elm.NewLocation));
								SQLFile sqlFile = fs.CreateFile(fileListLevel, fileIdentity, rf.IDISobject, IDSQLFileType.OTHERURLREFERENCE);
								sqlFile.AssignDataFromFile(OtherUrlReferences.GetAbsolutePath(rootDirectory, elm.OriginalLocation));
								sqlFile.OriginalFileName = Path.GetFileNameWithoutExtension(path);
								sqlFile.OriginalExtension = Path.GetExtension(path);
								sqlFile.Size = 0;
								sqlFile.ImageType = 0;

								string scriptRel = "<script src=\"" + elm.NewLocation + "\" ";
								if (elm.ScriptType != string.Empty)
									scriptRel += "type=\"" + elm.ScriptType + "\" ";
								if (elm.ScriptLanguage != string.Empty)
									scriptRel += "language=\"" + elm.ScriptLanguage + "\"";
								scriptRel += "/>\r\n";
								scripts.Append(scriptRel);
								fileList.Add(Path.GetFileName(elm.NewLocation));
							}
						}
						else {
							// Inline scripts are copied back into the head as inline script
							// elements and are not stored as files.
							if (elm.ElementInfoLocation == UrlReferenceControl.ElementInfoLocation.inLined) {
								string scriptTag = "<script language=\"" + elm.ScriptLanguage + "\"";
								if (elm.ScriptType != string.Empty)
									scriptTag += "type=\"" + elm.ScriptType + "\" ";
								scriptTag += ">" + elm.Value + "</script>\r\n";
								scripts.Append(scriptTag);
							}
						}
					}
					else if (elm.ElementInfoType == UrlReferenceControl.ElementInfoType.image && elm.ElementInfoLocation == UrlReferenceControl.ElementInfoLocation.outLinked && elm.ElementInfoLinkType == UrlReferenceControl.ElementInfoLinkType.linkToRelativePath) {
						// Only relatively linked images are stored. The identity and list entry
						// use NewLocation itself, so subfolders survive, which prepareLocalImages
						// relies on.
						string path = Path.Combine(dirForLangDep, elm.NewLocation);
						int fileIdentity = UrlReferenceControl.CreateItemIndentityForLang(rf, language, elm.NewLocation);
						SQLFile sqlFile = fs.CreateFile(fileListLevel, fileIdentity, rf.IDISobject, IDSQLFileType.OTHERURLREFERENCE);
						sqlFile.OriginalFileName = Path.GetFileNameWithoutExtension(path);
						sqlFile.OriginalExtension = Path.GetExtension(path);
						sqlFile.Size = 0;
						sqlFile.ImageType = 0;
						sqlFile.AssignDataFromFile(OtherUrlReferences.GetAbsolutePath(rootDirectory, elm.OriginalLocation));
						fileList.Add(elm.NewLocation);
					}
				}

				//we have to do it before appending scripts and head tags
				if(!properties.IsEmpty) {
					if(externalProperties != null)
						externalProperties.UpdateWith(properties);
					else
						externalProperties = properties;
				}
				// Properties are rendered with their extra meta tags and placed at the start of
				// the head block, before the style links.
				if(externalProperties != null && !externalProperties.IsEmpty) {
					string htmlProps = externalProperties.ToHtml(true, htmlPrs);
					styles.Insert(0, htmlProps);
				}
				if(styles.Length > 0) {
					// The scripts are inserted first and the head block is then inserted before
					// them, so the page starts with the whole head block followed by the scripts.
					// Callers that read the page back rely on the "<shop:head"
					// marker, as trimShopHead and readPageProperties look for it.
					newPage.Insert(0, scripts.ToString());
					newPage.Insert(0, "<shop:Head runat=server>" + styles.ToString() + "</shop:Head>\r\n");
				}
				else
					newPage.Insert(0, scripts.ToString());

				//save header html
				string headerFilename = Path.GetFileName(filename);
				// The page file name becomes the link address and the first FileList entry, which
				// getPageFileName and PrepareSQLFiles read back.
				rf.URLAddress = headerFilename;
				fileList.Insert(0, headerFilename);
				int indentity = UrlReferenceControl.CreateItemIndentityForLang(rf, language, Path.GetFileName(filename));
				SQLFile sqlFile2 = fs.CreateFile(fileListLevel, indentity, rf.IDISobject, IDSQLFileType.OTHERURLREFERENCE);
				sqlFile2.OriginalFileName = Path.GetFileNameWithoutExtension(filename);
				sqlFile2.OriginalExtension = Path.GetExtension(filename);
				sqlFile2.Size = 0;
				sqlFile2.ImageType = 0;

				using (MemoryStream sqlDataStream = new MemoryStream()) {
					using (BinaryWriter writer = new BinaryWriter(sqlDataStream)) {
						// Stored with a UTF-8 byte order mark; getHtmlSourceFromSQLFile strips it
						// on reading.
						byte[] bytes = sourceToBytes(newPage.ToString(), true);
						writer.Write(bytes);
						sqlFile2.AssignDataFromStream(sqlDataStream);
					}
				}

				// Example: ["about.html", "style.css", "img/a.png"] gives
				// "about.html;style.css;img/a.png".
				StringBuilder filesName = new StringBuilder();
				for (int i = 0; i <= fileList.Count - 1; i++) {
					filesName.Append(fileList[i]);
					if (i < fileList.Count - 1)
						filesName.Append(';');
				}
				rf.FileList = filesName.ToString();
			}
		}
		/// <summary>
		/// Stores a page chosen from disk. A file that no longer exists is skipped, and what was
		/// deleted before this call stays deleted.
		/// </summary>
		private void LoadAndParsePageAndSaveToSQL(URLReference rf, PageInfo pageInfo, Language language) {
			string filename = pageInfo.FileName;
			if(!File.Exists(filename))
				return;

			string rootDirectory = Path.GetDirectoryName(filename);
			DoDeletePageInSQL(rf, language);
			{
				// Compared in lower case, so ".HTM" counts as HTML. Other types such as PDF are
				// stored as one raw file.
				if (Path.GetExtension(filename).ToLower() != ".html" && Path.GetExtension(filename).ToLower() != ".htm") {
					byte[] fileBytes = null;
					if(pageInfo.HtmlSource == null)
						fileBytes = File.ReadAllBytes(pageInfo.FileName);
					else
						fileBytes = sourceToBytes(pageInfo.HtmlSource, true);
					// When the file name is rooted, Path.Combine returns it unchanged, so the
					// identity comes from the bare file name.
					SQLFile sqlFile = fs.CreateFile(SQLLevels.LangNoneIdentityLink, UrlReferenceControl.CreateItemIndentityForLangInDep(rf, Path.GetFileName(Path.Combine(UrlReferenceControl.CreateDestDirForLangInDep(rf), filename))), rf.IDISobject, IDSQLFileType.OTHERURLREFERENCE);
					sqlFile.OriginalFileName = Path.GetFileNameWithoutExtension(filename);
					sqlFile.OriginalExtension = Path.GetExtension(filename);
					sqlFile.Size = 0;
					sqlFile.ImageType = 0;
					rf.FileList = Path.GetFileName(filename);
					rf.URLAddress = rf.FileList;
					using (MemoryStream sqlDataStream = new MemoryStream()) {
						using (BinaryWriter writer = new BinaryWriter(sqlDataStream)) {
							writer.Write(fileBytes);
							sqlFile.AssignDataFromStream(sqlDataStream);
						}
					}
				}
				else {
					// HTML pages use the kept source when present, else the file's text. Missing
					// properties are parsed before the page is rewritten.
					try {
						string htmlSource = pageInfo.HtmlSource;
						if(htmlSource == null)
							htmlSource = getHtmlFileSource(filename);
						if (pageInfo.Properties == null) {
							pageInfo.Properties = readPageProperties(htmlSource);
						}
						PageProperties properties = pageInfo.Properties;
						
						ParseHTMLAndSaveToSQL(rf, filename, rootDirectory, htmlSource, language, properties);
					}
					finally {
					}
				}
			}
		}
		
		/// <summary>
		/// Calls DeleteFiles on whatever fs holds and clears the reference's file list and address.
		/// AcceptPage commits with ApplyChanges afterwards.
		/// </summary>
		private void DoDeletePageInSQL(URLReference reference, Language language) {
				if(reference == null)
					return;
			
				try {
					fs.DeleteFiles();

					reference.FileList = string.Empty;
					reference.URLAddress = string.Empty;
				}
				finally {
				}
		}
		protected void PrepareSQLFiles(URLReference reference, Language language) {
				// Clears fs, then loads the page file and each linked entry by its per-language
				// identity.
				if(reference != null && reference.FileList != null) {
					string root = UrlReferenceControl.CreateIndentityRoot(reference, language);
					bool indentityLinkOnlyInDependent = !(reference.LangInDependent);
					fs.Clear();
					string[] names = reference.FileList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					string fileName = getPageFileName(reference);
				
					int fileIdentity = UrlReferenceControl.CreateItemIndentityForLang(reference, language, fileName);

					// A language-independent reference reads from LangNoneIdentityLink, the level
					// ParseHTMLAndSaveToSQL writes to.
					SQLLevels level = indentityLinkOnlyInDependent ? SQLLevels.LangDepIdentityLink : SQLLevels.LangNoneIdentityLink;
					fs.LoadFilesFromLevel(level, fileIdentity, false);

					// Starts at 1 because entry 0, the page itself, was loaded above.
					for(int i = 1; i < names.Length; i++) {
						string itemName = names[i];
						fileIdentity = UrlReferenceControl.CreateItemIndentityForLang(reference, language, itemName);
						fs.LoadFilesFromLevel(level, fileIdentity, false);
					}
				}
				else if(fs == null)
					fs = new SQLFileSystem(InstanceInfo.Infrastructure.DbEngine);
				else
					fs.Clear();
		}

		/// <summary>
		/// Writes the page's linked files from fs into tempDir. It returns their relative paths for
		/// the editor and lists names not found in fs in errFiles, and expects reference.FileList
		/// to be set.
		/// </summary>
		private List<string> prepareLocalImages(URLReference reference, string tempDir, out List<string> errFiles) {
			if(!Directory.Exists(tempDir))
				Directory.CreateDirectory(tempDir);

			string fileList = reference.FileList;
			string[] names = fileList.Split(';');
			errFiles = new List<string>();
			List<string> res = new List<string>();
			
			string root = UrlReferenceControl.CreateIndentityRoot(reference, _currentLanguage);
			// Example: entry "img/a.png" gives the path "layout/pages/img/a.png" with platform
			// separators, and its data goes to tempDir/layout/pages/img.
			for(int i = 1; i < names.Length; i++) {
				string name = names[i];
				string url = "layout/pages/" + name;
				string localPath = urlToLocalPath(url);
				res.Add(localPath);
				int id = UrlReferenceControl.CreateItemIndentityForLang(reference, _currentLanguage, name);
				SQLFile sqlFile = fs.GetFileBySubLevel(id);
				if(sqlFile != null) {
					string destinationDir = Path.Combine(tempDir, Path.Combine("layout\\pages", Path.GetDirectoryName(name)));
					saveSQLFileToDisk(sqlFile, destinationDir);
				}
				else {
					errFiles.Add(name);
				}
			}
			return res;
		}

		private void saveSQLFileToDisk(SQLFile sqlFile, string targetDir) {
			if(!Directory.Exists(targetDir))
				Directory.CreateDirectory(targetDir);

			string targetFile = System.IO.Path.Combine(targetDir, sqlFile.OriginalFileName) + sqlFile.OriginalExtension;

			// An existing file is deleted first; when the record has no data, nothing is written
			// in its place.
			if(File.Exists(targetFile))
				File.Delete(targetFile);

			//write data from file
			if(sqlFile.IsDataAssigned()) {
				using(FileStream f = new FileStream(targetFile, FileMode.CreateNew)) {
					sqlFile.WriteDataToStream(f);
				}
			}
		}


		/// <summary>
		/// Reads the stored page HTML as UTF-8, or throws EFileDataMissing with the page file name.
		/// </summary>
		private string getHtmlSourceFromSQLFile(URLReference reference, Language language) {
			string pageFileName = getPageFileName(reference);
			int identity = UrlReferenceControl.CreateItemIndentityForLang(reference, language, pageFileName);
			SQLFile sqlFile = fs.GetFileBySubLevel(identity);

			if(sqlFile != null && sqlFile.IsDataAssigned()) {
				byte[] htmlSourceBytes = sqlFile.Data;
				//check encoding
				if(htmlSourceBytes.Length > 3) {
					// Strips the three-byte UTF-8 byte order mark that sourceToBytes writes.
					if(htmlSourceBytes[0] == 0xef && htmlSourceBytes[1] == 0xbb && htmlSourceBytes[2] == 0xbf) {
						byte[] newHtmlSourceBytes = new byte[htmlSourceBytes.Length - 3];
						Array.Copy(htmlSourceBytes, 3, newHtmlSourceBytes, 0, newHtmlSourceBytes.Length);
						htmlSourceBytes = newHtmlSourceBytes;
					}
				}

				string htmlSource = Encoding.UTF8.GetString(htmlSourceBytes);
				return htmlSource;
			}
			else
				throw new EFileDataMissing(pageFileName);
		}

		private PageProperties readPageProperties(string htmlSource) {
			// inline into header tag
			bool shopHeadPage = htmlSource.ToLower().IndexOf("<body") == -1;
			// A fragment without "<body" that also has no shop head block yields only a suggested
			// title from its headings.
			bool shopHead = htmlSource.ToLower().IndexOf("<shop:head") > -1;
			Encoding enc = UrlReferenceControl.CheckHTMLSourceCharset(htmlSource, Encoding.UTF8);
			HTMLParser htmlParser = new HTMLParser(htmlSource, enc);
			htmlParser.SetDecodeEntitiesMode(true);
			HTMLChunk chunk = null;
			PageProperties pageProps = new PageProperties();
			if(shopHeadPage && !shopHead) {
				pageProps.ProposedTitle = readPageProposedTitle(htmlParser);
				return pageProps;
			}
			// Scans start tags: a head or shop head block is parsed for properties, and at the
			// body a suggested title is read when no title was found.
			while((chunk = htmlParser.ParseNext()) != null) {
				HTMLChunkType chunkType = chunk.oType;
				switch(chunkType) {
					case HTMLChunkType.StartTag:
						if(chunk.sTag == "head") {
							parseHeadProperties(htmlParser, pageProps);
							if(!string.IsNullOrEmpty(pageProps.Title))
								return pageProps;
						}
						if(chunk.sTag == "shop:head") {
							parseHeadProperties(htmlParser, pageProps);
							if(!string.IsNullOrEmpty(pageProps.Title))
								return pageProps;
						}
						else if(chunk.sTag == "body") {
							// A title found in the head wins; otherwise the first heading in the
							// body is suggested.
							if(!string.IsNullOrEmpty(pageProps.Title))
								return pageProps;
							pageProps.ProposedTitle = readPageProposedTitle(htmlParser);
							return pageProps;
						}
						break;
					default:
						break;
				}
			}
			return pageProps;
		}

		/// <summary>
		/// Reads title and meta elements until the body starts or the head block ends. The parser
		/// keeps its position for the caller.
		/// </summary>
		private void parseHeadProperties(HTMLParser parser, PageProperties pageProps) {
			HTMLChunk chunk = null;
			while ((chunk = parser.ParseNext()) != null) {
				HTMLChunkType chunkType = chunk.oType;
				switch (chunkType) {
					case HTMLChunkType.StartTag:
						if (chunk.sTag == "body") {
							return;
						}
						else if (chunk.sTag == "title") {
							pageProps.Title = parseTitle(parser);
						}
						else if (chunk.sTag == "meta") {
							bool standardMetaTag = false;
							// The four standard names are matched case-insensitively and need both
							// name and content.
							if (chunk.oParams.ContainsKey("name") && chunk.oParams.ContainsKey("content")) {
								string sName = chunk.oParams["name"].ToString();
								switch (sName.ToLower()) {
									case "author":
										pageProps.Author = chunk.oParams["content"].ToString();
										standardMetaTag = true;
										break;
									case "description":
										pageProps.Description = chunk.oParams["content"].ToString();
										standardMetaTag = true;
										break;
									case "keywords":
										pageProps.Keywords = chunk.oParams["content"].ToString();
										standardMetaTag = true;
										break;
									case "copyright":
										pageProps.Copyright = chunk.oParams["content"].ToString();
										standardMetaTag = true;
										break;
									default:
										break;
								}
							}
							// Other meta tags are kept when they have content and a name, a
							// property, or an allowed http-equiv.
							if(!standardMetaTag) {
								string sNameAttr;
								if(chunk.oParams.ContainsKey("name"))
									sNameAttr = "name";
								else if(chunk.oParams.ContainsKey("property"))
									sNameAttr = "property";
								else if (chunk.oParams.ContainsKey("http-equiv") && chunk.oParams.ContainsKey("content") && IsAllowedHttpEquivMeta(chunk.oParams["http-equiv"].ToString()))
									sNameAttr = "http-equiv";
								else
									sNameAttr = string.Empty;

								if(!string.IsNullOrEmpty(sNameAttr)) {
									string sName = chunk.oParams[sNameAttr].ToString();
									string sValueAttr = "content";
									if(chunk.oParams.ContainsKey("content")) {
										string sValue = chunk.oParams["content"].ToString();
										MetaTagInfo metaTag = new MetaTagInfo(sNameAttr, sName, sValueAttr, sValue);
										pageProps.MetaTags.Add(metaTag);
									}
								}
							}
						}
						break;
					case HTMLChunkType.EndTag:
						if(chunk.sTag == "head")
							return;
						else if(chunk.sTag == "shop:head")
							return;
						break;
					default:
						break;
				}
			}
		}
		/// <summary>
		/// Only "content-language", in any case, is accepted as http-equiv.
		/// </summary>
		private bool IsAllowedHttpEquivMeta(string name)
		{
			string lcName = name.ToLower();
			switch(lcName) {
				case "content-language":
					return true;
			}
			return false;
		}

		/// <summary>
		/// Concatenates the raw HTML of every chunk up to &lt;/title&gt;.
		/// </summary>
		private string parseTitle(HTMLParser parser) {
			string title = string.Empty;
			HTMLChunk chunk;
			while ((chunk = parser.ParseNext()) != null ) {
				if(chunk.oType == HTMLChunkType.EndTag && chunk.sTag == "title") {
					break;
				}
				title += chunk.oHTML;
			}
			return title;
		}

		private string readTagContent(HTMLParser parser, string tagName) {
			string title = string.Empty;
			HTMLChunk chunk;
			while ((chunk = parser.ParseNext()) != null) {
				if (chunk.oType == HTMLChunkType.EndTag && chunk.sTag == tagName)
					break;
				title += chunk.oHTML;
			}
			return title;
		}

		/// <summary>
		/// Returns the content of the first h1, h2 or h3, or an empty string if &lt;/body&gt; or
		/// &lt;/html&gt; comes first.
		/// </summary>
		private string readPageProposedTitle(HTMLParser parser) {
			//"h1", "h2", "h3"
			string res = string.Empty;
			HTMLChunk chunk = null;
			while((chunk = parser.ParseNext()) != null) {
				if(chunk.oType == HTMLChunkType.StartTag) {
					if(chunk.sTag == "h1" || chunk.sTag == "h2" || chunk.sTag == "h3") {
						res = readTagContent(parser, chunk.sTag);
						return res;
					}
				}
				else if(chunk.oType == HTMLChunkType.EndTag) {
					if(chunk.sTag == "body" || chunk.sTag == "html")
						break;
			
				}
			}
			return res;
		}


		/// <summary>
		/// Drops everything up to and including the shop head block, searched case-insensitively.
		/// 12 is the length of "&lt;/shop:head&gt;", so
		/// "&lt;shop:Head&gt;x&lt;/shop:Head&gt;\r\n&lt;p&gt;" gives "\r\n&lt;p&gt;".
		/// </summary>
		private string trimShopHead(string source) {
			int start = source.IndexOf("<shop:head", StringComparison.OrdinalIgnoreCase);
			if(start >= 0) {
				int end = source.IndexOf("</shop:head>", StringComparison.OrdinalIgnoreCase);
				if(end > start) {
					return source.Substring(end + 12);
				}
			}

			return source;
		}

		private string urlToLocalPath(string url) {
			// A leading "about:" is removed before the checks below.
			if(url.StartsWith("about:"))
				url = url.Substring(6);

			// Relative URLs only get platform separators.
			if(!url.StartsWith("/") && !url.StartsWith("file:") && !url.StartsWith("http")) {
				return url.Replace('/', System.IO.Path.DirectorySeparatorChar);
			}
			else {
				if(url.StartsWith("file:")) {
					url = url.Substring(5);
					while(url.StartsWith("/"))
						url = url.Substring(1);
					string path = url.Replace('/', System.IO.Path.DirectorySeparatorChar);
					path = path.Replace("%20", " ");
					path = path.Replace("%25", "%");
					return path;
				}
				else
					return url;
			}
		}
		private bool isAbsUrl(string url) {
			if(url == null)
				return false;

			if(url.ToLower().StartsWith("http://") || url.ToLower().StartsWith("https://") || url.StartsWith("/"))
				return true;
			else
				return false;
		}

		private static string getHtmlFileSource(string filename) {
			string res = string.Empty;
			// The file's charset is detected before reading its text.
			Encoding fileEnc = UrlReferenceControl.CheckHTMLFileCharset(filename);
			using(StreamReader sr = new StreamReader(filename, fileEnc)) {
				res = sr.ReadToEnd();
			}
			return res;
		}

		/// <summary>
		/// Convert source to bytes
		/// </summary>
		/// <param name="source">source code</param>
		/// <param name="withBOM">whether the UTF-8 BOM is written at the start</param>
		/// <returns>UTF-8 byte array</returns>
		private static byte[] sourceToBytes(string source, bool withBOM) {
			if(withBOM) {
				byte[] preamble = new UTF8Encoding(true).GetPreamble();
				byte[] sourceData = Encoding.UTF8.GetBytes(source);
				byte[] res = new byte[sourceData.Length + preamble.Length];
				// The UTF-8 preamble is three bytes, so the source data starts at offset 3.
				Array.Copy(preamble, res, 3);
				Array.Copy(sourceData, 0, res, 3, sourceData.Length);

				return res;
			}
			else {
				byte[] res = Encoding.UTF8.GetBytes(source);
				return res;
			}
		}

		/// <summary>
		/// A missing or unreadable file shows a warning and yields an empty source.
		/// </summary>
		private string getHtmlSource(string fileName) {
			try {
				string htmlSource = getHtmlFileSource(fileName);
				return htmlSource;
			}
			catch(Exception ex) {
				showWarning(ex);
				return string.Empty;
			}
		}
		/// <summary>
		/// Gives the same relative paths as prepareLocalImages for entries after the first, without
		/// touching disk. Returns null when the page has no file list.
		/// </summary>
		private List<string> getLocalImagesList(PageInfo pageInfo) {
			string fileList = pageInfo.FileList;
			if(string.IsNullOrEmpty(fileList))
				return null;
			
			string[] names = fileList.Split(';');
			
			List<string> res = new List<string>();
			for(int i = 1; i < names.Length; i++) {
				string name = "layout/pages/" + names[i];
				string url = name;
				string localPath = urlToLocalPath(url);
				res.Add(localPath);
			}
			return res;
		}
		#endregion

		/// <summary>
		/// Replaces the current page with a new custom page, keeping only OrigFileName. Origin
		/// starts at Unknown, so callers set it afterwards; the page is then recorded and the
		/// buttons refreshed.
		/// </summary>
		private void setCurrentPage(string fileName, string dir, string source, PageProperties properties, EnumPageType pageType, EnumPageInfoState state) 
		{
			string origFileName = string.Empty;
			if(_currentPageInfo != null && !string.IsNullOrEmpty(_currentPageInfo.OrigFileName))
				origFileName = _currentPageInfo.OrigFileName;

			_currentPageInfo = new PageInfo();
			_currentPageInfo.Action = "custom";
			_currentPageInfo.HtmlSource = source;
			_currentPageInfo.PageType = pageType;
			_currentPageInfo.FileName = fileName;
			_currentPageInfo.OrigFileName = origFileName;
			_currentPageInfo.Dir = dir;
			_currentPageInfo.IconFile = null;
			_currentPageInfo.State = state;
			_currentPageInfo.Properties = properties;

			setSelectedPage(_currentPageInfo);
			updateButtons();
		}

		private void setSelectedPage(PageInfo pageInfo)
		{
			// Replaces any earlier page recorded for the current language.
			if(_selectedPages.ContainsKey(_currentLanguage.UniqueID))
				_selectedPages[_currentLanguage.UniqueID] = pageInfo;
			else
				_selectedPages.Add(_currentLanguage.UniqueID, pageInfo);
		}

		/// <summary>
		/// The cbAction items must stay in the same order as _standardActions, with "custom" last,
		/// because indexes are shared between them.
		/// </summary>
		private void InitializeComponent()
		{
			this.tbValue = new System.Windows.Forms.TextBox();
			this.oFD = new System.Windows.Forms.OpenFileDialog();
			this.lblLink = new System.Windows.Forms.Label();
			this.pnlCustom = new System.Windows.Forms.Panel();
			this.lblWarning = new System.Windows.Forms.Label();
			this.pbWarning = new System.Windows.Forms.PictureBox();
			this.btnClearPage = new System.Windows.Forms.Button();
			this.btnProps = new System.Windows.Forms.Button();
			this.btnCreate = new System.Windows.Forms.Button();
			this.btnOpenDlg = new System.Windows.Forms.Button();
			this.pnlViewTemplate = new System.Windows.Forms.Panel();
			this.btnSetupTexts = new System.Windows.Forms.Button();
			this.cbAction = new AVComboBox();
			this.mkToolTip1 = new Quaretix.InShop.Designer.GUI.Components.MKToolTip();
			this.pnlCustom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbWarning)).BeginInit();
			this.pnlViewTemplate.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbValue
			// 
			this.tbValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbValue.Location = new System.Drawing.Point(3, 7);
			this.tbValue.Name = "tbValue";
			this.tbValue.Size = new System.Drawing.Size(327, 21);
			this.tbValue.TabIndex = 0;
			this.tbValue.TextChanged += new System.EventHandler(this.tbValue_TextChanged);
			this.tbValue.Leave += new System.EventHandler(this.tbValue_Leave);
			// 
			// oFD
			// 
			this.oFD.Filter = "Všechny soubory|*.*|WWW stránky|*.html;*.htm|PDF soubory|*.pdf";
			// 
			// lblLink
			// 
			this.lblLink.AutoSize = true;
			this.lblLink.Location = new System.Drawing.Point(8, 36);
			this.lblLink.Name = "lblLink";
			this.lblLink.Size = new System.Drawing.Size(11, 13);
			this.lblLink.TabIndex = 8;
			this.lblLink.Text = "-";
			this.lblLink.UseMnemonic = false;
			// 
			// pnlCustom
			// 
			this.pnlCustom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlCustom.Controls.Add(this.lblWarning);
			this.pnlCustom.Controls.Add(this.pbWarning);
			this.pnlCustom.Controls.Add(this.btnClearPage);
			this.pnlCustom.Controls.Add(this.btnProps);
			this.pnlCustom.Controls.Add(this.lblLink);
			this.pnlCustom.Controls.Add(this.btnCreate);
			this.pnlCustom.Controls.Add(this.btnOpenDlg);
			this.pnlCustom.Controls.Add(this.tbValue);
			this.pnlCustom.Location = new System.Drawing.Point(1, 63);
			this.pnlCustom.Name = "pnlCustom";
			this.pnlCustom.Size = new System.Drawing.Size(438, 77);
			this.pnlCustom.TabIndex = 12;
			// 
			// lblWarning
			// 
			this.lblWarning.AutoSize = true;
			this.lblWarning.Location = new System.Drawing.Point(40, 58);
			this.lblWarning.Name = "lblWarning";
			this.lblWarning.Size = new System.Drawing.Size(0, 13);
			this.lblWarning.TabIndex = 12;
			// 
			// pbWarning
			// 
			this.pbWarning.BackgroundImage = global::Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.Warning;
			this.pbWarning.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.pbWarning.InitialImage = null;
			this.pbWarning.Location = new System.Drawing.Point(9, 54);
			this.pbWarning.Name = "pbWarning";
			this.pbWarning.Size = new System.Drawing.Size(23, 23);
			this.pbWarning.TabIndex = 11;
			this.pbWarning.TabStop = false;
			// 
			// btnClearPage
			// 
			this.btnClearPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClearPage.BackColor = System.Drawing.Color.Transparent;
			this.btnClearPage.BackgroundImage = global::Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.close_red_8x8;
			this.btnClearPage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnClearPage.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.btnClearPage.FlatAppearance.BorderSize = 0;
			this.btnClearPage.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PaleTurquoise;
			this.btnClearPage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClearPage.Location = new System.Drawing.Point(314, 10);
			this.btnClearPage.Margin = new System.Windows.Forms.Padding(0);
			this.btnClearPage.Name = "btnClearPage";
			this.btnClearPage.Size = new System.Drawing.Size(15, 16);
			this.btnClearPage.TabIndex = 10;
			this.btnClearPage.UseVisualStyleBackColor = false;
			this.btnClearPage.Visible = false;
			this.btnClearPage.Click += new System.EventHandler(this.btnClearPage_Click);
			// 
			// btnProps
			// 
			this.btnProps.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnProps.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
			this.btnProps.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnProps.Image = global::Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.page_white_gear;
			this.btnProps.Location = new System.Drawing.Point(398, 4);
			this.btnProps.Margin = new System.Windows.Forms.Padding(0);
			this.btnProps.Name = "btnProps";
			this.btnProps.Size = new System.Drawing.Size(25, 25);
			this.btnProps.TabIndex = 9;
			this.btnProps.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnProps.UseVisualStyleBackColor = true;
			this.btnProps.Click += new System.EventHandler(this.btnProps_Click);
			// 
			// btnCreate
			// 
			this.btnCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCreate.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
			this.btnCreate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCreate.Image = global::Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.page_new;
			this.btnCreate.Location = new System.Drawing.Point(363, 4);
			this.btnCreate.Margin = new System.Windows.Forms.Padding(0);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.Size = new System.Drawing.Size(25, 25);
			this.btnCreate.TabIndex = 7;
			this.btnCreate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnCreate.UseVisualStyleBackColor = true;
			this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
			// 
			// btnOpenDlg
			// 
			this.btnOpenDlg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOpenDlg.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
			this.btnOpenDlg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOpenDlg.Image = global::Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.page_open;
			this.btnOpenDlg.Location = new System.Drawing.Point(336, 4);
			this.btnOpenDlg.Name = "btnOpenDlg";
			this.btnOpenDlg.Size = new System.Drawing.Size(25, 25);
			this.btnOpenDlg.TabIndex = 7;
			this.btnOpenDlg.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnOpenDlg.UseVisualStyleBackColor = true;
			this.btnOpenDlg.Click += new System.EventHandler(this.btnOpenDlg_Click);
			// 
			// pnlViewTemplate
			// 
			this.pnlViewTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlViewTemplate.Controls.Add(this.btnSetupTexts);
			this.pnlViewTemplate.Location = new System.Drawing.Point(7, 63);
			this.pnlViewTemplate.Name = "pnlViewTemplate";
			this.pnlViewTemplate.Size = new System.Drawing.Size(416, 61);
			this.pnlViewTemplate.TabIndex = 13;
			this.pnlViewTemplate.Visible = false;
			// 
			// btnSetupTexts
			// 
			this.btnSetupTexts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSetupTexts.Location = new System.Drawing.Point(245, 7);
			this.btnSetupTexts.Name = "btnSetupTexts";
			this.btnSetupTexts.Size = new System.Drawing.Size(168, 23);
			this.btnSetupTexts.TabIndex = 0;
			this.btnSetupTexts.Text = "Upravit texty stránky";
			this.btnSetupTexts.UseVisualStyleBackColor = true;
			this.btnSetupTexts.Click += new System.EventHandler(this.btnSetupTexts_Click);
			// 
			// cbAction
			// 
			this.cbAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAction.FormattingEnabled = true;
			this.cbAction.Items.AddRange(new object[] {
            "showquickorder",
            "contact",
            "tradeterms",
            "guaranty",
            "manual",
            "privacypolicy",
            "custom"});
			this.cbAction.Location = new System.Drawing.Point(2, 39);
			this.cbAction.Name = "cbAction";
			this.cbAction.Size = new System.Drawing.Size(422, 21);
			this.cbAction.TabIndex = 11;
			this.cbAction.SelectedIndexChanged += new System.EventHandler(this.cbAction_SelectedIndexChanged);
			this.cbAction.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbAction_Format);
			// 
			// mkToolTip1
			// 
			this.mkToolTip1.AdjustSize = false;
			this.mkToolTip1.Image = null;
			this.mkToolTip1.OwnerDraw = true;
			this.mkToolTip1.TitleColor = System.Drawing.Color.Empty;
			this.mkToolTip1.TitleFontSize = 0F;
			// 
			// TagValueEditControlWWWFile
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pnlCustom);
			this.Controls.Add(this.cbAction);
			this.Controls.Add(this.pnlViewTemplate);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.Name = "TagValueEditControlWWWFile";
			this.Size = new System.Drawing.Size(442, 143);
			this.pnlCustom.ResumeLayout(false);
			this.pnlCustom.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbWarning)).EndInit();
			this.pnlViewTemplate.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
