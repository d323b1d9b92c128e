/*
 * Serves as the base ASP.NET page for the shop. It creates a per-request ShopManager and uses
 * ShopManager.GetLayoutInfo to choose what happens next: load and instantiate a layout template
 * into the control tree, answer at once with a hand-built JSON action result, answer 304, or write
 * a redirect. View state is kept either in session or in the form, depending on an app setting.
 * During Render the head gets a base tag, schema stylesheet links and the controls collected in
 * ShopManager.PageCache["htmlhead"], with older title/meta controls of the same kind removed
 * first. On load it sets no-cache and security headers, after rendering it logs slow pages and
 * queries, and on Unload it disposes the ShopManager. InitializeComponent must run before any
 * member touches shopManager, which is why the parser hook, OnInit and OnError each call it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Data.Sql;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using Quaretix.InShop;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.ShopManager
{
	public partial class ShopBasePage : System.Web.UI.Page, IInShopBasePage, ICallbackEventHandler
	{
		/// <summary>
		/// Shared designer category name for the attributed properties below.
		/// </summary>
		private const string category = "<Quaretix.InShop.Modules.Page>";
		/// <summary>
		/// Created lazily by InitializeComponent and disposed and set to null in
		/// ShopBasePageUnload. Members that check it for null tolerate running after that point.
		/// </summary>
		private ShopManager shopManager;
		/// <summary>
		/// Decides where LoadPageStateFromPersistenceMedium and SavePageStateToPersistenceMedium
		/// keep page state; the constructor fills it from configuration.
		/// </summary>
		private ViewStateEnum viewStateType;
		/// <summary>
		/// Memo for headerContainsIncludeTemplate. Null means the header has not been scanned yet,
		/// and after the first scan the answer is reused for the rest of the request.
		/// </summary>
		private bool? _headerContainsIncludeTemplate;
		/// <summary>
		/// Container that receives the instantiated layout template. A non-null value means a
		/// layout is already in place, so later GetLayoutInfo calls are skipped.
		/// </summary>
		private System.Web.UI.Control dummy = null;
		private bool isTextTemplate = false;

		/// <summary>
		/// Pokud v ASPX strance je pouzit respective je definovan 
		/// include zacinajici tagem &lt;&#x25;&#x23;@ include Page="..." ..> nebo 
		/// availability=AvailabilityEnum.Both a doaction="elementname".  Nize uvedene promenne pak 
		/// indikuji tyto pouziti.
		/// 
		/// Ve tride InShopBasePage jsou zpracovany tyto moznosti:
		///		hasShopForms		pouziti funkci ShopForm*
		/// <p>
		/// POZOR, v tuto chvili, jestlize vyuzijete funkci hasShopForms, musite 
		/// mit ve stranke pouze jeden element <form>.  I v pripade, ze je to v master page.
		/// <p>
		///     hasHtmlForm     pouziti standardniho XHTML <form> tagu.  Z toho plyne,
		///                     ze jiz se nemuzi pouivat hasShopForms
		/// </p> <p>
		///		inServerForm    pokud je strana zpracovana v ramci alespon jednoho 
		///						stantardniho ASP.NET Web Form Controlu tak tato 
		///						promenna je v Load eventu InShopBasePage 
		///						nastavena na true.  Nejsou funkcni hodnoty 
		///						KeepState=PostBack a directform.  V dusledku uvedeneho 
		///						zde jsou trochu prasarny z duvodu zmene 
		///						priradeni a predevsim VerifyRenderingInServerForm apod.
		///	</p>
		/// </summary>
		public bool hasShopForms = false;
		/// <summary>
		/// Set by AddParsedSubObject when the page parser adds an HtmlForm directly to the page. It
		/// makes SessionOnly saving emit an empty __VIEWSTATE field and stops OnInit from
		/// registering the shop-form view state handler.
		/// </summary>
		public bool hasHtmlForm = false;
		/// <summary>
		/// When true, VerifyRenderingInServerForm skips the base check, so server controls may
		/// render outside a server form.
		/// </summary>
		public bool inServerForm = false;

		/// <summary>
		/// An empty value makes LoadPageStateFromPersistenceMedium fall back to the standard
		/// hidden-field loader when shop forms are used.
		/// </summary>
		public string postBackForm = "";
		/// <summary>
		/// Holds the LosFormatter-serialized page state produced by
		/// SavePageStateToPersistenceMedium in shop-form mode.
		/// </summary>
		public string viewState = "";

		/// <summary>
		/// Result of the layout lookup. It drives template loading, the JSON/304/redirect
		/// responses, the schema CSS links added in Render and the JSON template selection.
		/// </summary>
		Quaretix.InShop.Modules.LayoutInfo LayInfo = null;

		/// <summary>
		/// Construction time of the page, reported as the start time in the slow-page log entry.
		/// </summary>
		System.DateTime _Started = DateTime.Now;

		/// <summary>
		/// Reads the view state mode from appSettings with a case-insensitive match. For example,
		/// "eachInstance" gives EachInstance and "UpLevelSingle" gives UpLevelSingle, while a
		/// missing key or any other text gives SessionOnly.
		/// </summary>
		public ShopBasePage()
		{
			const string vsKey = "Quaretix.InShop.Modules.ViewState";
			string vsValue = System.Configuration.ConfigurationManager.AppSettings[vsKey];
			if (vsValue == null) 
			{
				viewStateType = Quaretix.InShop.ShopManager.ViewStateEnum.SessionOnly;
			}
			else if (vsValue.ToUpper() == "EACHINSTANCE") 
			{
				viewStateType = Quaretix.InShop.ShopManager.ViewStateEnum.EachInstance;
			}
			else if (vsValue.ToUpper() == "UPLEVELSINGLE") 
			{
				viewStateType = Quaretix.InShop.ShopManager.ViewStateEnum.UpLevelSingle;
			}
			else 
			{
				viewStateType = Quaretix.InShop.ShopManager.ViewStateEnum.SessionOnly;
			}
		}

		public bool IsTextTemplate
		{
			get { return isTextTemplate; }
			set { isTextTemplate = value; }
		}

		/// <summary>
		/// Nas vlastni ShopManager.
		/// </summary>
		public Quaretix.InShop.ShopManager.ShopManager ShopManager 
		{
			get { return shopManager; }
			set { shopManager = value; }
		}

		/// <summary>
		/// Read-only; only code that assigns the postBackForm field can change it.
		/// </summary>
		[Description("Jmeno formulare, ktery zpusobil PostBack.  Jedna-li se o HtmlForm, hodnota PostBackForm bude prazdna.")]
		[Category(category)]
		public string PostBackForm
		{
			get { return postBackForm; }
		}

		/// <summary>
		/// Can be changed after construction, but it must hold the same value when state is saved
		/// and when it is loaded on the next postback, or the two methods read and write different
		/// stores.
		/// </summary>
		[DefaultValue(ViewStateEnum.SessionOnly)]
		[Description("Zpusob sledovani ViewState.  SessionOnly (Default), EachInstance a UpLevelSingle.")]
		[Category(category)]
		public ViewStateEnum ViewStateType
		{
			get { return viewStateType; }
			set { viewStateType = value; }
		}

		#region Page_Init
		/// <summary>
		/// The page parser calls this for every top-level parsed object. The first call creates the
		/// ShopManager and loads the layout before the object is added, so the layout container
		/// ends up ahead of the page's own markup. GetLayoutInfo may end the response here for JSON
		/// or redirect results.
		/// </summary>
		protected override void AddParsedSubObject(object obj)
		{
			InitializeComponent();
			if (dummy == null) GetLayoutInfo();
			if (obj is HtmlForm) 
			{
				hasHtmlForm = true;
			}
			base.AddParsedSubObject (obj);
		}

		protected override ControlCollection CreateControlCollection()
		{
			return base.CreateControlCollection ();
		}

		/// <summary>
		/// The Unload handler is attached before anything else so the ShopManager is disposed even
		/// when later steps end the request. InitializeComponent repeats here for pages whose
		/// markup gave the parser nothing to add.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			Unload += new System.EventHandler(this.ShopBasePageUnload);
			InitializeComponent();
			if (shopManager != null) 
			{
				shopManager.DebugToDB("Page processing initialized");
				// The custom view state handler is only needed for shop forms; an XHTML form posts
				// the standard hidden field instead.
				if (hasShopForms && !hasHtmlForm) RegisterViewStateHandler();
				// Subclass hook; it runs after the ShopManager exists and before the fallback
				// layout lookup.
				InitPage();
				if (dummy == null) GetLayoutInfo();
			}
			base.OnInit (e);
			// Attached after base.OnInit, so this handler runs after any Load handlers the markup
			// wired up during initialization.
			Load +=new EventHandler(ShopBasePageLoad);
		}

		/// <summary>
		/// Override point for derived pages, called once from OnInit when a ShopManager is present.
		/// The base version does nothing.
		/// </summary>
		protected virtual void InitPage() 
		{
		}

		/// <summary>
		/// Mirrors SavePageStateToPersistenceMedium. In SessionOnly mode there is one
		/// Session["ViewState"] slot per session, so the state of the page most recently saved in
		/// that session is what gets loaded. In shop-form mode, a named posting form carries its
		/// serialized state in the raw __VIEWSTATE request value, and an empty PostBackForm uses
		/// the standard loader.
		/// </summary>
		protected override Object LoadPageStateFromPersistenceMedium()
		{
			object state = null;
			if (ViewStateType == ViewStateEnum.SessionOnly)
			{
				state = Session["ViewState"];
				return state;
			}
			else if (hasShopForms)
			{
				if (this.PostBackForm == "")
				{
					return base.LoadPageStateFromPersistenceMedium();
				}
				else
				{
					LosFormatter losFormatter = createStateFormatter();
					// Deserialization only succeeds with the same MAC setting and ViewStateUserKey
					// used when the state was written.
					return losFormatter.Deserialize(Request["__VIEWSTATE"]);
				}
			}
			else	
			{
				state = base.LoadPageStateFromPersistenceMedium();
				return state;
			}
		}

		/// <summary>
		/// Enables MAC checking and uses ViewStateUserKey as the key modifier. Save and load both
		/// go through this method so the two sides always agree.
		/// </summary>
		private LosFormatter createStateFormatter()
		{
			return new LosFormatter(true, ViewStateUserKey);
		}

		protected override void LoadViewState(object savedState)
		{
			base.LoadViewState (savedState);
		}

		protected override void LoadControlState (object savedState)
		{
			base.LoadControlState (savedState);
		}

		protected override void EnsureChildControls()
		{
			base.EnsureChildControls ();
			ControlCollection cc = Controls;
		}

		/// <summary>
		/// Buffering keeps headers writable until the page is flushed. The expiry values mark the
		/// page as already stale: a date one day in the past, plus a relative expiry of 1500
		/// minutes in the past. They are skipped when ShopManager reports that it already set
		/// expiry.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			Response.Buffer = true;
			if (!shopManager.ResponseExpirySet) 
			{
				// NEW ExpiresAbsolute nemusi v nekterych pripadech fungovat - kontrolovat caching ve firefoxu
				try
				{
					Response.ExpiresAbsolute = DateTime.Now.AddDays(-1.0);
					Response.Expires = -1500;
					Response.CacheControl = "no-cache";
					Response.Cache.SetNoStore();
				}
				catch{}
			}
			EnsureSecurityHeaders();
			base.OnLoad (e);
			shopManager.DebugToDB("Completed");
		}

		/// <summary>
		/// The headers.security.enabled setting defaults to true, so HSTS, X-Frame-Options and
		/// Server header removal all apply unless the setting explicitly reads "0" or "false".
		/// </summary>
		private void EnsureSecurityHeaders()
		{
			bool isEnabled = getWebConfigValue("headers.security.enabled", true);
			if (isEnabled)
			{
				EnsureStrictTransferSecurityHeader();
				EnsureXFrameOptionsHeader();
				RemoveIISHeader();
			}
		}

		/// <summary>
		/// Removes the Server header only when the response currently carries a non-empty value for
		/// it.
		/// </summary>
		private void RemoveIISHeader()
		{
			if (HttpContext.Current != null) {
				string serverHeader = Convert.ToString(HttpContext.Current.Response.Headers["Server"]);
				if(!string.IsNullOrEmpty(serverHeader))
					HttpContext.Current.Response.Headers.Remove("Server");
			}
		}

		/// <summary>
		/// Adds HSTS only for requests that arrived over HTTPS on a shop that requires HTTPS, and
		/// only when no value is present yet. The max-age of 31536000 seconds is 365 days.
		/// </summary>
		private void EnsureStrictTransferSecurityHeader()
		{
			if (HttpContext.Current != null)
			if (HttpContext.Current.Request.IsSecureConnection)
			{
				if (shopManager != null)
				if (shopManager.IsHttpsRequired)
				{
					string securityHeaderValue = string.Empty;

					try {
						securityHeaderValue = Convert.ToString(HttpContext.Current.Response.Headers["Strict-Transport-Security"]);
					}
					catch (Exception) {
						// může dojít k chybě - pokud již je odesláno jiným místem kódu
						// předpokládáme, že jinde je to správně nastaveno
					}

					// If reading the header threw, securityHeaderValue is still empty, so the
					// header is added anyway.
					if (string.IsNullOrEmpty(securityHeaderValue))
						HttpContext.Current.Response.Headers.Add("Strict-Transport-Security", "max-age=31536000");
				}
			}
		}

		/// <summary>
		/// CW-1347 Ohlasovani chyb aplikace AppTier-1574
		/// </summary>
		private void EnsureXFrameOptionsHeader()
		{
			// A value already present in the response wins. Otherwise the configured value, or
			// SAMEORIGIN when none is configured, is written verbatim; for example, "DENY"
			// produces X-Frame-Options: DENY. The value "allow" in any letter case suppresses the
			// header completely.
			if (HttpContext.Current != null && HttpContext.Current.Response != null)
			{
				if (shopManager != null)
				{
					string frameOptions = Convert.ToString(HttpContext.Current.Response.Headers["X-Frame-Options"]);
					// pokud již nastaveno jinde, neřešíme
					if (string.IsNullOrEmpty(frameOptions))
					{
						// čteme poč. hodnotu z web.config, aplikace může zakázat vložení hlavičky nebo ji nastavit na jinou hodnotu
						// jestliže není zadáno, je předpokládaná hodnota "SAMEORIGIN"
						frameOptions = getWebConfigValue("headers.x-frame-options", "SAMEORIGIN");
						
						// konfigurované možné hodnoty jsou SAMEORIGIN | DENY | ALLOW
						if (frameOptions.ToLower() != "allow") 
							HttpContext.Current.Response.Headers.Add("X-Frame-Options", frameOptions);
					}
				}
			}
		}

		/// <summary>
		/// Accepts "1" or "true" (any case) as true and "0" or "false" as false. Any other text,
		/// such as "yes", falls back to defValue, just like a missing key.
		/// </summary>
		private bool getWebConfigValue(string name, bool defValue)
		{
			object val = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
			if (val != null)
			{
				if (val.ToString() == "1" || val.ToString().ToLower() == "true") return true;
				if (val.ToString() == "0" || val.ToString().ToLower() == "false") return false;
			}
			return defValue;
		}

		/// <summary>
		/// A present key is returned as-is, even when its value is empty; only a missing key yields
		/// defValue.
		/// </summary>
		private string getWebConfigValue(string name, string defValue)
		{
			object val = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
			if (val != null) return val.ToString(); 
			else return defValue;
		}


		/// <summary>
		/// Event ohlášený po dokončení Render a těsně před vydáním výstupu
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreRenderComplete(EventArgs e)
		{
			// Appends the debug HTML comment only in time-debug mode, and never for JSON output,
			// where the comment would corrupt the payload.
			if (shopManager != null)
			{
				if (shopManager.IsTimeDebug && !shopManager.JSONResult) IncludeDebugInfo(this);
			}
			base.OnPreRenderComplete(e);
		}

		/// <summary>
		/// Zjistuje, jestli je nutne includovat dodatek pro nas eshop
		/// </summary>
		/// <returns></returns>
		private bool getIsIncludeEEETAnnouncementRequired()
		{
			// Returns true only when EETAnnouncement/Force is true (the default), the IsEETActive
			// tag returns the boolean true, and the page cache flag EETAnnouncementIncluded is not
			// true. A missing or non-bool result counts as false at each step.
			bool result = false;
			bool forceInclude = (bool)shopManager.GetConfigValue("EETAnnouncement", "Force", typeof(bool), (object) true);
			if (!forceInclude) return false;
			object ele = shopManager.ProcessTag("IsEETActive", new InShopModuleParametersTable());
			if (ele != null && ele is bool)
			{
				bool en = (bool)ele;
				if (en) 
				{
					ele = shopManager.LoadDataFromPageCache("EETAnnouncementIncluded");
					bool hph = false;
					if (ele != null && ele is bool) hph = (bool)ele;
					if (!hph) result = true;
				}
			}
			return result;
		}

		private void IncludeEETAnnouncement()
		{
		}

		protected override Object SaveViewState()
		{
			return base.SaveViewState ();
		}
			
		protected override Object SaveControlState()
		{
			return base.SaveControlState ();
		}


		/// <summary>
		/// SessionOnly stores the state object in session and sends no state to the client. With an
		/// XHTML form it still registers an empty __VIEWSTATE hidden field, so the posted form
		/// carries that field. Shop-form mode serializes the state into the viewState field for the
		/// shop forms to emit, and also runs the standard save.
		/// </summary>
		protected override void SavePageStateToPersistenceMedium(Object viewState)
		{
			if (ViewStateType == ViewStateEnum.SessionOnly)
			{
				Session["ViewState"] = viewState;
				if (hasHtmlForm)
				{
					Page.ClientScript.RegisterHiddenField("__VIEWSTATE", "");
				}
			}
			else if (hasShopForms)
			{
				LosFormatter losFormatter = createStateFormatter();
				System.IO.StringWriter writer = new System.IO.StringWriter();
				losFormatter.Serialize (writer, viewState);
				// Uses the same formatter as the loader, so the text written here is what
				// LoadPageStateFromPersistenceMedium deserializes from the request.
				this.viewState = writer.ToString();

				base.SavePageStateToPersistenceMedium (viewState);
			}
			else
			{
				base.SavePageStateToPersistenceMedium (viewState);
			}
		}


		// HandleEvent processing
		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			// doplnene 10.10.2001			
			if (shopManager != null) 
			{
				shopManager.DebugToDB("Started");
				shopManager.TimeLogStart("Page.Render");
				// Insertion index at the top of the head. It advances by one for each inserted
				// control and separator, so the base tag comes first, then the original schema
				// CSS, then the schema CSS.
				int i = 0;

				if (Header == null)	{
					// Pages without a head may get an empty HtmlHead inserted, but only when the
					// EnforceShopHead parameter asks for it.
					enforceHtmlHeader();
				}
				if (Header != null)
				{
					// Application root as an absolute URL. It is used both as the base href and as
					// the prefix for relative stylesheet links in CheckHeaderLinks.
					string UrlBase = UrlPath.ResolveAbsoluteUrl("~");
					
					bool disabled = getIsBaseTagDisabled();

					// base nastavujeme vzdycky, protoze jinak se nam nastavi nepoplatne ve stylu style.css
					if (!disabled)
					{
						string baseVal = "<base href=\"" + UrlBase + "\"/>";
						Header.Controls.AddAt(i, new LiteralControl(baseVal));
						i++;
						Header.Controls.AddAt(i, new LiteralControl("\r\n"));
						i++;
					}

					// inline css
					bool inclCss = true;
					// A stored IncludeCss setting must be a bool or the cast throws; when it is
					// absent, CSS is included.
					if (shopManager.GetConfigValue("Basic", "IncludeCss") != null) inclCss = (bool)shopManager.GetConfigValue("Basic", "IncludeCss");
					
					// jestlize uz bylo zapocate, tak jiz neodesilame dalsi css

					object val = null;
					if (inclCss)
					{
						val = shopManager.PageCache["SchemaCssLinkUsed"];
						// Another part of the page may already have written the schema link,
						// recorded as a true SchemaCssLinkUsed flag, which suppresses a second
						// one.
						if (val != null && val is bool) inclCss = !(bool)val;
						
					}
					
					// jestlize odkaz uz je pouzit v hlavicce, tak zadny dalsi neposilame
					if (inclCss && shopManager.PageCache.Contains("htmlhead")) 
					{
						// A SchemaCssLink control queued in htmlhead will emit the link itself, so
						// the automatic one is skipped.
						inclCss = !getIsUsedTagInHead(inclCss, "SchemaCssLink");
					}

					if (inclCss && LayInfo != null) 
					{
						// pokud je definiovan specificky schema css soubor, pak do headeru vlozime nejdriv zakladni css a az pak pozdeji
						// specificky css
						if (!string.IsNullOrEmpty(LayInfo.OriginalSchemaPath))
						{
							HtmlLink oldSchema = new HtmlLink();
							oldSchema.Href = getStaticFileUrl(LayInfo.OriginalSchemaPath);
							oldSchema.Attributes["type"] = "text/css";
							oldSchema.Attributes["rel"] = "stylesheet";
							Header.Controls.AddAt(i, oldSchema);
							i++;
							Header.Controls.AddAt(i, new LiteralControl("\r\n"));
							i++;
						}

						HtmlLink schema = new HtmlLink();
						schema.Href = getStaticFileUrl(LayInfo.SchemaPath);
						schema.Attributes["type"] = "text/css";
						schema.Attributes["rel"] = "stylesheet";
						Header.Controls.AddAt(i, schema);
						i++;
						Header.Controls.AddAt(i, new LiteralControl("\r\n"));
						i++;
					}

					// include header data

					if (shopManager.PageCache.Contains("htmlhead")) 
					{
						// Queued head controls are appended to the end of the head by default
						// (index -1). With htmlhead-atstart they are inserted from position 0
						// onward, ahead of the base tag and schema links added above.
						bool headAtStart = getHtmlHeadAtStartParam();
						int curIndex = -1;
						if (headAtStart) curIndex = 0;
						int inx = curIndex;
						foreach (DictionaryEntry deCtrl in (Hashtable)shopManager.PageCache["htmlhead"])
						{
							// jestlize jde o mapovani pro vice controls pro jeden typ
							if (deCtrl.Value is ICollection)
							{
								foreach (object oCtrl1 in (ICollection)deCtrl.Value)
								{
									val = oCtrl1;
									UpdateHeader((Control)val, inx);
									if (headAtStart) inx++;
								}
							}
							else
							{
								UpdateHeader((Control)deCtrl.Value, inx);
								if (headAtStart) inx++;
							}
						}
					}

					// Runs after all links have been added, so queued links are rewritten as well.
					CheckHeaderLinks(UrlBase);

					IncludeLiveChatScript();
				}
				// Label texts for page blocks are filled in just before rendering so content
				// stored in the cache at any earlier stage is used.
				if (shopManager.IsDataInPageCache("PageBlocks"))
				{
					UpdatePageBlocks();
				}
				shopManager.TimeLogStart("rendering");
				base.Render(writer);
				shopManager.TimeLogStop("rendering");
				shopManager.DebugToDB("Completed");
				if (shopManager != null) 
				{
					shopManager.TimeLogStop("Page.Render");
					saveTimeDebug();
				}
			}
		}

		/// <summary>
		/// Lets the getstaticurl tag map a file path to its serving URL. A null, empty or
		/// non-string result leaves the path unchanged, as does a missing ShopManager.
		/// </summary>
		private string getStaticFileUrl(string url)
		{
			if (shopManager != null)
			{
				InShopModuleParametersTable parameters = new InShopModuleParametersTable();
				parameters.Add("url", url);

				string res = this.shopManager.ProcessTag("getstaticurl", parameters) as string;
				if (!string.IsNullOrEmpty(res)) return res;
			}
			return url;
		}

		/// <summary>
		/// PageBlocks maps a block id to its label control, and the text comes from the page cache
		/// key "BLOCK$$" plus the id; for example, id "footer" reads "BLOCK$$footer". An empty or
		/// missing text keeps the label's current content.
		/// </summary>
		private void UpdatePageBlocks()
		{
			Dictionary<string, Control> blocks = this.ShopManager.LoadDataFromPageCache("PageBlocks") as Dictionary<string, Control>;
			if (blocks != null)
			{
				foreach (string key in blocks.Keys)
				{
					System.Web.UI.WebControls.Label l = blocks[key] as System.Web.UI.WebControls.Label;

					string bid = key;

					string pk = "BLOCK$$" + bid;

					string val = this.ShopManager.LoadDataFromPageCache(pk) as string;

					if (!string.IsNullOrEmpty(val))
					{
						l.Text = val;
					}



				}
			}
		}

		/// <summary>
		/// Uloží do logu údaje o dlouho trvajících stránkách a dotazech
		/// </summary>
		private void saveTimeDebug()
		{
			// Logs only when the request has taken more than 2000 ms. It writes the URL, method,
			// action and start time, adds the full time log for dosubmitorder, and lists at most
			// 10 long queries. For example, with 14 recorded queries, the first 10 are listed
			// while the heading still shows the total count and duration.
			if (shopManager.ElapsedTime.TotalMilliseconds > 2000)
			{
				string url = string.Empty;
				string method = "GET";
				if (HttpContext.Current != null) 
				{
					url = HttpContext.Current.Request.RawUrl;
					method = HttpContext.Current.Request.HttpMethod;
				}
				string action = shopManager.CurrectAction;
				string maxLog = shopManager.GetLongestTimeLongItem();
				shopManager.LogToDB("Dlouha stranka: " + url + ", trvani: " + shopManager.ElapsedTime.TotalMilliseconds + " ms, method: " + method + ", action: " + action + ", zahajeno: " + _Started.ToString(), "Nejdelsi akce: " + maxLog);
				if (action.ToLower() == "dosubmitorder")
				{
					string ttl = shopManager.GetFullTimeLog();
					shopManager.LogToDB("SubmitOrder times: ", ttl);
				}

				string longs = string.Empty;
				if (shopManager.DBEngine != null && shopManager.DBEngine.LongQueries.Count > 0)
				{
					for (int z = 0; z < Math.Min(shopManager.DBEngine.LongQueries.Count, 10); z++)
					{
						longs = longs + shopManager.DBEngine.LongQueries[z].Duration.TotalMilliseconds + " ms: " + shopManager.DBEngine.LongQueries[z].Cmd + " || \n";
					}
					shopManager.LogToDB("  Dlouhe dotazy (" + shopManager.DBEngine.LongQueries.TotalCount + ", " + shopManager.DBEngine.LongQueries.TotalDuration.TotalMilliseconds + " ms)", longs);
				}
			}
		}

		/// <summary>
		/// LIVECHAT/Enabled defaults to false and LIVECHAT/Force defaults to true. A true
		/// LiveChatIncluded page cache flag means the chat was already placed elsewhere. The chat
		/// control is created late-bound from assembly and type names and appended at the end of
		/// the head.
		/// </summary>
		private void IncludeLiveChatScript()
		{
			bool enabled = (bool)this.ShopManager.GetConfigValue("LIVECHAT", "Enabled", typeof(bool), (object) false);
			bool forceInclude = (bool)this.ShopManager.GetConfigValue("LIVECHAT", "Force", typeof(bool), (object) true);
			if (!enabled || !forceInclude || Header == null) return;

			bool include = true;
			object val = this.ShopManager.PageCache["LiveChatIncluded"];
			if (val != null && val is bool) include = !(bool)val;

			if (include) {
				System.Runtime.Remoting.ObjectHandle h = System.Activator.CreateInstance("TestovaciTagy", "Quaretix.InShop.Modules.IncludeLiveChat");
				Control ctrl = h.Unwrap() as Control;
				Header.Controls.Add(ctrl);
			}
		}

		/// <summary>
		/// Vrati zda ma byt htmlhead prilepovan na zacatek htmlhead nebo na konec
		/// </summary>
		/// <returns></returns>
		private bool getHtmlHeadAtStartParam()
		{
			// A missing or non-bool cache value means the default of appending at the end.
			object val = shopManager.LoadDataFromPageCache("htmlhead-atstart");
			if (val != null && val is bool) return (bool) val;
			return false;
		}

        /// <summary>
        /// Funkce kontroluje, jestli existuje ve strance, ktera je generovana special builderem a ma konfiguraci s telem divu, element <html>
        /// a jestli element <head> v tomto odkazovanem ramci neexistuje, pak ho prida. 
        /// </summary>
        private void enforceHtmlHeader()
        {
			// ShopBasePage si pri renderovani vytvari v header blok informace pro renderovani do sekce <head>
			// pokud ale vyzadujeme begin / end tagy pro include regionu a neni definovany html element, pak by jsme na vystupu meli
			// html,head nadefinovat.
			// Pri nastaveni EnforceShopHead pr. kontroluje, jestli je v kodu definovano <html> a head ne, pokud ano, pak je doplneno

			InShopModuleParametersTable parameters = this.ShopManager.LoadDataFromPageCache("parameters") as InShopModuleParametersTable;
			if (parameters != null && parameters.IsDefined("EnforceShopHead", false))
			{
				bool fr = (bool) parameters.GetValue("EnforceShopHead", typeof(bool), false);
				if (fr)
				{
					createEmptyHtmlHeader();
				}
			}
        }

		private void createEmptyHtmlHeader()
		{
			// Prefers a server-side html element, giving it the new head as its first child.
			// Otherwise it looks for literal markup containing "<html" in any case and inserts the
			// head right after that literal within the same parent. If neither is found, nothing
			// changes.
			HtmlControl htm = findHtmlControl(this, "html", 5);
			if (htm != null)
			{
				HtmlHead head = new HtmlHead();
				htm.Controls.AddAt(0, head);
			}
			else
			{
				LiteralControl ltm = findLiteralControl(this, "<html", 5);
				if (ltm != null)
				{
					HtmlHead head = new HtmlHead();
					int ix = ltm.Parent.Controls.IndexOf(ltm);
					ltm.Parent.Controls.AddAt(ix +1, head);
				}
			}
		}

		/// <summary>
		/// The search starts at depth 0; see the overload below for the search order.
		/// </summary>
		private HtmlControl findHtmlControl(Control parent, string tagName, int maxDeep)
		{
			HtmlControl result = findHtmlControl(parent, tagName, 0, maxDeep);
            return result;
		}

		/// <summary>
		/// Checks every direct child before descending, then recurses into the children one by one
		/// and returns the first hit. With maxDeep 5 the calls run for depths 0 to 5, so controls
		/// down to six levels below the start are examined; a negative maxDeep checks direct
		/// children only. Tag names are compared without regard to case.
		/// </summary>
		private HtmlControl findHtmlControl(Control parent, string tagName, int deepLevel, int maxDeep)
		{
			foreach (object ctrla in parent.Controls) 
			{
				Control ctrl = (Control)ctrla;
				if (ctrl is HtmlControl)
				{
					HtmlControl pc = ctrl as HtmlControl;
					if (pc.TagName.ToLower() == tagName.ToLower()) return pc;
				}
			}
		
			if (maxDeep > -1 && deepLevel < maxDeep)
			{
				foreach (object ctrla in parent.Controls) 
				{
					Control ctrl = (Control)ctrla;
					HtmlControl rx = findHtmlControl(ctrl, tagName, deepLevel + 1, maxDeep);
					if (rx != null) { return rx; }
				}
			}
		
			return null;
		}

		private LiteralControl findLiteralControl(Control parent, string containedText, int maxDeep)
		{
			LiteralControl result = findLiteralControl(parent, containedText, 0, maxDeep);
			return result;
		}

		/// <summary>
		/// Uses the same search order as findHtmlControl, but matches literal controls whose text
		/// contains the given fragment, ignoring case.
		/// </summary>
		private LiteralControl findLiteralControl(Control parent, string containedText, int deepLevel, int maxDeep)
		{
			foreach (object ctrla in parent.Controls) 
			{
				Control ctrl = (Control)ctrla;
				if (ctrl is LiteralControl)
				{
					LiteralControl pc = ctrl as LiteralControl;
					if (pc.Text.ToLower().Contains(containedText.ToLower())) return pc;
				}
			}
		
			if (maxDeep > -1 && deepLevel < maxDeep)
			{
				foreach (object ctrla in parent.Controls) 
				{
					Control ctrl = (Control)ctrla;
					LiteralControl rx = findLiteralControl(ctrl, containedText, deepLevel + 1, maxDeep);
					if (rx != null) { return rx; }
				}
			}
		
			return null;
		}

		/// <summary>
		/// The basedisabled head attribute is removed once read so it never appears in the output.
		/// Only "1" or "true" (any case) disables the base tag.
		/// </summary>
		private bool getIsBaseTagDisabled()
		{
			if (Header.Attributes != null)
			{
				string val = Header.Attributes["basedisabled"];
				if (!string.IsNullOrEmpty(val))
				{
					val = val.ToLower();
					Header.Attributes.Remove("basedisabled");
					return (val == "1" || val == "true");
				}
			}
			return false;
		}

		/// <summary>
		/// Matches on the simple runtime type name, for example SchemaCssLink, across single
		/// entries and collection entries in htmlhead.
		/// </summary>
		private bool getIsUsedTagInHead(bool inclCss, string tagName)
		{
			foreach (DictionaryEntry deCtrl in (Hashtable)this.ShopManager.PageCache["htmlhead"])
			{
				// jestlize jde o mapovani pro vice controls pro jeden typ
				if (deCtrl.Value is ICollection)
				{
					foreach (object oCtrl in (ICollection)deCtrl.Value)
					{
						if (oCtrl.GetType().Name == tagName) {
							return true;
						}
					}
				}
				else
				{
					if (deCtrl.Value.GetType().Name == tagName) {
						return true;
					}
				}
			}
			return false;
		}

		private void CheckHeaderLinks(string UrlBase)
		{
			// prepise v danem html headeru vsechny odkazy, ktere jsou nepopsane, tj. nezacinaji http://, https:// - si doda na zacatek UrlBase			
			foreach (System.Web.UI.Control c in Header.Controls)
			{
				HtmlLink hc = c as HtmlLink;
				if (hc != null)
				{
					try
					{
						if (hc.Href.StartsWith("~") || hc.Href.StartsWith("/"))
							hc.Href = UrlPath.MakeVirtualPathAppAbsolute(hc.Href);
						else if (!hc.Href.ToLower().StartsWith("http://") && !hc.Href.ToLower().StartsWith("https://"))
							hc.Href = UrlPath.SimpleCombine(UrlBase, hc.Href);
					}
					catch (ArgumentOutOfRangeException anoex)
					{
						if (anoex.ParamName != "virtualPath") throw anoex;
					}
				}
			}
		}
	
		public override void VerifyRenderingInServerForm(Control control)
		{
			#pragma warning disable 618, 612
			if (!inServerForm)
			{
				base.VerifyRenderingInServerForm(control);
			}
			#pragma warning restore 618, 612
		}

		protected override void OnUnload(EventArgs e)
		{
			if (shopManager != null) shopManager.DebugToDB("Page processing completed");
			base.OnUnload (e);
		}

		/// <summary>
		/// A request validation failure stores a new validation exception in the session under
		/// "error" and redirects to the same host and path with action=showerror. Response.Redirect
		/// ends the response, so base.OnError is not reached on that path.
		/// </summary>
		protected override void OnError(EventArgs e)
		{
			Exception Ex = Server.GetLastError().GetBaseException();
			if (Ex is System.Web.HttpRequestValidationException)
			{
				// OnError can run before any ShopManager exists, so one is created before the
				// session is written.
				InitializeComponent();
				this.ShopManager.SaveDataToSession("error", new HttpRequestValidationException());
				Response.Redirect("http://" + Request.Url.Host + Request.Url.AbsolutePath + "?action=showerror");

			}
			else if (Ex is System.Web.HttpException)
			{
				Response.Write("Nenene");
			}
			base.OnError (e);
		}

		/// <summary>
		/// Runs many times per request but creates the ShopManager only once, binding it to this
		/// page and switching its business core to server mode.
		/// </summary>
		void InitializeComponent() 
		{
			if (shopManager == null) 
			{
				shopManager = new Quaretix.InShop.ShopManager.ShopManager();
				shopManager.Page = this;
				shopManager.BusinessCore.ServerMode = true;
			}
		}

		/// <summary>
		/// Scans only the direct children of the head and compares type names to includetemplate or
		/// calltemplate, ignoring case.
		/// </summary>
		bool headerContainsIncludeTemplate()
		{
			if (!_headerContainsIncludeTemplate.HasValue)
			{
				_headerContainsIncludeTemplate = false;
				if (Header != null)
				{
					foreach (Control c in Header.Controls)
					{
						if (c.GetType().Name.ToLower() == "includetemplate" || c.GetType().Name.ToLower() == "calltemplate") 
						{
							_headerContainsIncludeTemplate = true;
							break;
						}
					}
				}
			}
			return _headerContainsIncludeTemplate.Value;
		}

		/// <summary>
		/// Exact HtmlTitle, HtmlMeta and HtmlLink types first drop an equivalent existing head
		/// entry, so the queued control replaces it rather than duplicating it. An index of -1
		/// appends; otherwise the control and its line-break literal are inserted at index and
		/// index + 1.
		/// </summary>
		private void UpdateHeader(Control ctrl, int index)
		{
			if (Header != null)
			{
				if (ctrl.GetType() == typeof(HtmlTitle)
					||
					ctrl.GetType() == typeof(HtmlMeta)
					||
					ctrl.GetType() == typeof(HtmlLink)
					)
						RemoveHeaderControl(ctrl);
				if (ctrl is HtmlMeta)
				{
					HtmlMeta meta = ctrl as HtmlMeta;
					if (!string.IsNullOrEmpty(meta.HttpEquiv) && meta.HttpEquiv.ToLower() == "refresh")
					{
						string val = meta.Content;
						meta.Content = val;
					}
				}
				if (index == -1)
				{
					Header.Controls.Add(ctrl);
					Header.Controls.Add(new LiteralControl("\r\n"));
				}
				else
				{
					Header.Controls.AddAt(index, ctrl);
					Header.Controls.AddAt(index + 1, new LiteralControl("\r\n"));
				}
			}
		}

		/// <summary>
		/// Removes only the first direct head child of exactly this type. The break is required
		/// because removing from the collection during foreach would invalidate the enumerator.
		/// </summary>
		private void RemoveControl(Type type)
		{
			if (Header != null)
			{
				ControlCollection cc = Header.Controls;
				foreach (Control c in cc)
				{
					if (c.GetType() == type)
					{
						Header.Controls.Remove(c);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Rendered head markup, kept once the head has been flattened into a single literal.
		/// </summary>
		private string _headerInnerSource = string.Empty;
		/// <summary>
		/// Once true, the head consists of the mainheadersource literal and later removals edit its
		/// text instead of the control tree.
		/// </summary>
		private bool _headerRendered = false;
		
		/// <summary>
		/// First tries to remove the matching control from the tree. If none is found and the head
		/// holds include or call templates, their output only exists once rendered, so the whole
		/// head is rendered to a string, the tag is stripped from that text, and the head is
		/// replaced with one literal holding it.
		/// </summary>
		private void RemoveHeaderControl(Control controlToRemove)
		{
			if (Header != null)
			{
				bool result = RemoveControlEx(controlToRemove, Header.Controls, false);

				//jestlize uz se zacalo renderovat, musi se pracovat s inner zdrojem
				if (!_headerRendered && !result)
				{
					// test zda jsou ve zdroji direktivy vedouci k renderovani, tj. tagy ve stylu
					// include begin tag, include end tag, call template, field atd.

					if (!result)
					{
						{
							if (headerContainsIncludeTemplate())
							{
								string redd = UrlPath.ResolveAbsoluteUrl("~");
								_headerInnerSource = Quaretix.InShop.Misc.General.StaticFunctions.RenderControlContent(Header, redd);

								// odstraneni zadaneho tagu
								_headerInnerSource = removeHtmlTag(controlToRemove, _headerInnerSource);

								Header.Controls.Clear();
								LiteralControl mh = new LiteralControl();
								mh.ID = "mainheadersource";
								mh.Text = _headerInnerSource;
								Header.Controls.Add(mh);
								_headerRendered = true;
							}
						}
						
					}
				}
				if (_headerRendered)
				{
					LiteralControl mh = Header.FindControl("mainheadersource") as LiteralControl;
					if (mh != null)
					{
						_headerInnerSource = removeHtmlTag(controlToRemove, _headerInnerSource);
						mh.Text = _headerInnerSource;
					}
				}
			}
		}

		/// <summary>
		/// Descends into include and call template controls through their first child only, and
		/// into other containers except titles and metas. A title is removed on a type match. A
		/// meta is removed when its name matches, or, if it has no name, when its http-equiv
		/// matches or its property attribute matches (ignoring case). No other matching type is
		/// removed here.
		/// </summary>
		private bool RemoveControlEx(Control controlToRemove, ControlCollection controlsCollection, bool checkLiterals)
		{
			foreach (Control c in controlsCollection)
			{
				if (c.GetType().Name.ToLower() == "includetemplate" || c.GetType().Name.ToLower() == "calltemplate")
				{
					if (c.Controls.Count > 0 && RemoveControlEx(controlToRemove, c.Controls[0].Controls, false))
					{
						return true;
					}
				}
				else if (c.GetType() == controlToRemove.GetType())
				{
					if (c.GetType() == typeof(HtmlTitle))
					{
						controlsCollection.Remove(c);
						break;
					}
					else if (c.GetType() == typeof(HtmlMeta) && controlToRemove is HtmlMeta)
					{
						HtmlMeta metac = (HtmlMeta) c;
						HtmlMeta metad = (HtmlMeta) controlToRemove;

						if (!string.IsNullOrEmpty(metac.Name) && metac.Name.Equals(metad.Name, StringComparison.OrdinalIgnoreCase))
						{
							controlsCollection.Remove(c);
							return true;
						}
						else if (string.IsNullOrEmpty(metac.Name) && !string.IsNullOrEmpty(metac.HttpEquiv) && metac.HttpEquiv.Equals(metad.HttpEquiv, StringComparison.OrdinalIgnoreCase))
						{
							controlsCollection.Remove(c);
							return true;
						}
						else if (string.IsNullOrEmpty(metac.Name))
						{
							string prop = metac.Attributes["property"];
							string metdesc = metad.Attributes["property"];

							if (!string.IsNullOrEmpty(prop) && String.Compare(prop, metdesc, true) == 0)
							{
								controlsCollection.Remove(c);
								return true;
							}
						}
					}
				}
				else
				if (c is HtmlTitle || c is HtmlMeta)
				{
					//ignorujeme
				}
				else if (c.HasControls())
				{
					if (RemoveControlEx(controlToRemove, c.Controls, false))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Works on text: titles are stripped outright and metas are identified by name, http-equiv
		/// or property. Any other control type leaves the source unchanged.
		/// </summary>
		private string removeHtmlTag(Control controlToRemove, string htmlSource)
		{
			string result = htmlSource;
			if (controlToRemove.GetType() == typeof(HtmlTitle))
			{
				result = SafeHtml.RemoveHtmlTitle(htmlSource);
				return result;
			}
			else if (controlToRemove.GetType() == typeof(HtmlMeta))
			{
				HtmlMeta cmeta = (HtmlMeta) controlToRemove;
				string prop = cmeta.Attributes["property"];

				result = SafeHtml.RemoveHtmlMeta(htmlSource, cmeta.Name, cmeta.HttpEquiv, prop);
				return result;
			}
			else return result;
		}

		/// <summary>
		/// Nacita informace o pouzite sablone z databaze.
		/// </summary>
		void GetLayoutInfo()
		{
			// Returns early with no template loaded if LayInfo is null. A normal result loads the
			// layout template. A JSON result writes the action result and ends the response, a
			// not-modified result becomes a bodiless 304, and a redirect writes the status,
			// location and optional reason header, then disposes the ShopManager and ends the
			// response.
			bool shouldQuit = false;
			shopManager.TimeLogStart("GetLayoutInfo");
			shopManager.DebugToDB("Started");
			
			LayInfo = this.ShopManager.GetLayoutInfo(HttpContext.Current.Request);
			if (LayInfo != null)
			{
				if (!LayInfo.Redirected && !LayInfo.ReturnNotChanged && !LayInfo.ReturnJSON)
				{
					// dano do try/finally, protoze muze v ramci provadeni ocekavane vyhodit vyjimka
					// v takovem pripade by chybel reset CurrentTemplate
					//
					// pokud se hodnota LayInfo.TemplatesPath["layout"] nerovna tomu co je v shopManager.CurrentTemplate
					// pak shopManager.CurrentTemplate obsahuje nejakou hodnotu definovanou v .aspx. V takovem pripade neprepiseme

					string oldTemplate = shopManager.CurrentTemplate;

					// 2012-10-09: zmena pro navrh RWD - vycteme hlavni layout template.
					string infoFile = LayInfo.GetTemplatePathByPosition(GlobalConstants.TemplatePosition.Layout);

					// Falls back from the Layout position to the first template listed, and then
					// to the default layout path.
					if (string.IsNullOrEmpty(infoFile)) infoFile = LayInfo.GetFirstTemplatePath();
					if (string.IsNullOrEmpty(infoFile))
					{
						shopManager.DebugToDB("Layout Template is empty!!");
						infoFile = @"~\layout\templates\default\layout.ascx";
					}
					// A layout path that does not exist on disk leaves the page without a layout
					// and without any error.
					if (System.IO.File.Exists(Server.MapPath(infoFile)))
					{
						shopManager.DebugToDB("loadTemplate " + infoFile);
						try 
						{
							// The template path is current while loading and instantiating, so
							// code running in the template sees it. In the finally block the
							// previous value is restored only if it was non-empty; otherwise this
							// path stays current.
							shopManager.CurrentTemplate = infoFile;

							// pouze pro informaci - dlouho trvajici vypocty se pak vypisi do db - v tab logInfo
							DateTime n01 = DateTime.Now;
							shopManager.TimeLogStart("ShopBasePage.loadTemplate " + infoFile);

							ITemplate defaultPage = this.Page.LoadTemplate(infoFile);

							shopManager.TimeLogStop("ShopBasePage.loadTemplate " + infoFile);
							TimeSpan nt = DateTime.Now - n01;
							// Template loads taking more than one second, typically because of
							// compilation, are logged with their duration.
							if (nt.TotalMilliseconds > 1000) shopManager.LogToDB(string.Format("Templates compilated, time: {0}, Template: {1}", nt, infoFile));

							shopManager.DebugToDB("template loaded");
							
							dummy = new System.Web.UI.Control();
							shopManager.DebugToDB("instantiating template");

							shopManager.TimeLogStart("ShopBasePage.InstantiateIn " + infoFile);
							defaultPage.InstantiateIn(dummy);
							shopManager.TimeLogStop("ShopBasePage.InstantiateIn " + infoFile);

							shopManager.DebugToDB("template instantiated");

							Control curContainer = null;
							// On a master page the template goes into the control with ID
							// "Container"; otherwise, or if that control is missing, it goes onto
							// the page itself.
							if (Controls.Count > 0 && Controls[0] is System.Web.UI.MasterPage) curContainer = Quaretix.InShop.Misc.General.StaticFunctions.FindControlRecursive(this, "Container");
							if (curContainer == null) curContainer = this;

							shopManager.DebugToDB("including template " + infoFile);
							curContainer.Controls.Add(dummy);
							shopManager.DebugToDB("template included " + infoFile);
						}
						finally 
		                {
							if (!string.IsNullOrEmpty(oldTemplate))
								shopManager.CurrentTemplate = oldTemplate;
						}
					}
				}
				else 
				{
					if (LayInfo.ReturnJSON)
					{
						Response.Status = "200 OK";
						if (LayInfo.ActionResult != null) 
						{
							string jsonResult = getJSONResult();
							Response.Write(jsonResult);
						}
						// Ends the response so none of the normal page output is appended to the
						// JSON.
						Response.End();

					}
					else if (LayInfo.ReturnNotChanged)
					{
						Response.StatusCode = 304;
						Response.SuppressContent = true;
					}
					else
					{
						this.saveTimeDebug();
						if (!string.IsNullOrEmpty(LayInfo.RedirectStatus)) Response.Status = LayInfo.RedirectStatus;
						else Response.Status = "302 Found";
						Response.RedirectLocation = LayInfo.RedirectUrl;

						if (!string.IsNullOrEmpty(LayInfo.RedirectReason)) Response.AddHeader("x-inshop-redirectreason", LayInfo.RedirectReason);
						Response.Write("<html><head><title>Object moved</title></head><body>\r\n");
						Response.Write("<h2>Object moved to <a href=\"" + LayInfo.RedirectUrl + "\">here</a>.</h2>\r\n");
						Response.Write("</body></html>\r\n");
						shouldQuit = true;
					}
				}
				shopManager.DebugToDB("Completed");
			}
			shopManager.TimeLogStop("GetLayoutInfo");
			if (shouldQuit) 
			{
				// Response.End stops the request before Unload would run normally, so the
				// ShopManager is disposed here first; the handler's null check makes a later call
				// a no-op.
				this.ShopBasePageUnload(this, EventArgs.Empty);
				Response.End();
			}
		}

		/// <summary>
		/// Writes a leading comma and a "data" member, so it must follow already-written members of
		/// an open JSON object. An explicit action template wins; the viewtemplate action falls
		/// back to the action content template and then to the action template. JSONResult is
		/// always reset in finally, even if rendering throws.
		/// </summary>
		void appendJSONDataByTemplateToResponse()
		{
			string JSONTemplate = string.Empty; 
			if (LayInfo.TemplatesPath[GlobalConstants.TemplatePosition.ActionTemplate.ToString()]  != null)
			{
				JSONTemplate = LayInfo.TemplatesPath[GlobalConstants.TemplatePosition.ActionTemplate.ToString()].ToString();
				string JSONTemplatePath = shopManager.GetTemplatePath(JSONTemplate.Trim(), GlobalConstants.TemplatePosition.ActionTemplate, shopManager.ActualTemplateSetDirectory);
				if (!string.IsNullOrEmpty(JSONTemplatePath))
				{
					string res = string.Empty;
					this.ShopManager.JSONResult = true;
					try 
					{
						res = this.ShopManager.RenderFromTemplate(JSONTemplatePath);
					}
					finally
					{
						this.ShopManager.JSONResult = false;
					}
					Response.Write(",");
					Response.Write(string.Format("\"data\": {0}", res));
				}
			}
			else if (shopManager.CurrectAction == "viewtemplate")
			{
				JSONTemplate = LayInfo.GetTemplatePathByPosition(GlobalConstants.TemplatePosition.ActionContent);
				string JSONTemplatePath = shopManager.GetTemplatePath(JSONTemplate.Trim(), GlobalConstants.TemplatePosition.ActionContent, shopManager.ActualTemplateSetDirectory);
				if (string.IsNullOrEmpty(JSONTemplatePath)) JSONTemplatePath = shopManager.GetTemplatePath(JSONTemplate.Trim(), GlobalConstants.TemplatePosition.ActionTemplate, shopManager.ActualTemplateSetDirectory);

				if (!string.IsNullOrEmpty(JSONTemplatePath))
				{
					string res = string.Empty;
					this.ShopManager.JSONResult = true;
					try 
					{
						res = this.ShopManager.RenderFromTemplate(JSONTemplatePath);
					}
					finally
					{
						this.ShopManager.JSONResult = false;
					}
					Response.Write(",");
					Response.Write(string.Format("\"data\": {0}", res));
				}
			}
		}

		/// <summary>
		/// Applies the same template selection and JSONResult handling as
		/// appendJSONDataByTemplateToResponse but returns the rendered text, which is empty when no
		/// template applies.
		/// </summary>
		string GetJSONPageByTemplateToResponse()
		{
			string res = string.Empty; 
			string jsonTemplate;
			if (LayInfo.TemplatesPath[GlobalConstants.TemplatePosition.ActionTemplate.ToString()]  != null)
			{
				jsonTemplate = LayInfo.TemplatesPath[GlobalConstants.TemplatePosition.ActionTemplate.ToString()].ToString();
				string JSONTemplatePath = shopManager.GetTemplatePath(jsonTemplate.Trim(), GlobalConstants.TemplatePosition.ActionTemplate, shopManager.ActualTemplateSetDirectory);
				if (!string.IsNullOrEmpty(JSONTemplatePath))
				{
					this.ShopManager.JSONResult = true;
					try 
					{
						res = this.ShopManager.RenderFromTemplate(JSONTemplatePath);
					}
					finally
					{
						this.ShopManager.JSONResult = false;
					}
				}
			}
			else if (shopManager.CurrectAction == "viewtemplate")
			{
				jsonTemplate = LayInfo.GetTemplatePathByPosition(GlobalConstants.TemplatePosition.ActionContent);
				string jsTP = shopManager.GetTemplatePath(jsonTemplate.Trim(), GlobalConstants.TemplatePosition.ActionContent, shopManager.ActualTemplateSetDirectory);
				if (string.IsNullOrEmpty(jsTP)) jsTP = shopManager.GetTemplatePath(jsonTemplate.Trim(), GlobalConstants.TemplatePosition.ActionTemplate, shopManager.ActualTemplateSetDirectory);

				if (!string.IsNullOrEmpty(jsTP))
				{
					this.ShopManager.JSONResult = true;
					try 
					{
						res = this.ShopManager.RenderFromTemplate(jsTP);
					}
					finally
					{
						this.ShopManager.JSONResult = false;
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Builds the JSON by hand. "result" is always present; "error" appears only on failure and
		/// "msg" only on success; then come msgcode, actiondata, redirect and data. The message
		/// starts as SystemMessage, translated when a text exists. With a message code, an empty
		/// message is taken from the ErrorMessages tag, and an empty or exception-like one is
		/// replaced by the text for the code.
		/// </summary>
		string getJSONResult()
		{
			string res = "{";

			res += string.Format("\"result\": {0}", LayInfo.ActionResult.Result.ToString().ToLower());

			string msg = LayInfo.ActionResult.SystemMessage;

			string cmsg = this.ShopManager.GetTextValue(msg);
			if (!string.IsNullOrEmpty(cmsg)) msg = cmsg;

			if (!string.IsNullOrEmpty(LayInfo.ActionResult.SystemMessageCode))
			{
				if (string.IsNullOrEmpty(LayInfo.ActionResult.SystemMessage)) msg = shopManager.ProcessTag("ErrorMessages", new InShopModuleParametersTable()) as string;
				if (string.IsNullOrEmpty(msg) || isExceptionMessage(msg)) msg = shopManager.GetTextValue(LayInfo.ActionResult.SystemMessageCode);
			}
			if (this.ShopManager.SystemMessageConsts != null && this.ShopManager.SystemMessageConsts.Count > 0)
			{
				msg = ReplaceMessageConsts(msg, this.ShopManager.SystemMessageConsts);
			}


			if (!LayInfo.ActionResult.Result)
			{
				string err = LayInfo.ActionResult.Error;
				// Raw exception text is replaced by the user message when one exists; {0} in the
				// error is then filled from the msgConst action data.
				if ((string.IsNullOrEmpty(err) || isExceptionMessage(err)) && !string.IsNullOrEmpty(msg)) err = msg;

				string constVal = string.Empty;
				if (LayInfo.ActionResult.ResultData["msgConst"] != null) constVal = LayInfo.ActionResult.ResultData["msgConst"].ToString();
				string jsErr = string.Empty;
				if (err != null)
				{
					err = err.Replace("{0}", constVal);
					// Backslashes are escaped first; escaping them after the quotes would double
					// the backslashes added for quotes. For example, a"b becomes a\"b.
					jsErr = err.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
				}
				else
				{
					jsErr = "no error found";
				}
				res += string.Format(", \"error\": \"{0}\"", jsErr);
			}
			if (!string.IsNullOrEmpty(msg) && LayInfo.ActionResult.Result)
			{
				res += string.Format(", \"msg\": \"{0}\"", msg.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t"));
			}
			if (!string.IsNullOrEmpty(LayInfo.ActionResult.SystemMessageCode))
			{
				res += string.Format(", \"msgcode\": \"{0}\"", LayInfo.ActionResult.SystemMessageCode);
			}

			if (LayInfo.ActionResult.ResultData != null && LayInfo.ActionResult.ResultData.Count > 0)
			{
				string adata = string.Empty;
				foreach (object okey in LayInfo.ActionResult.ResultData.Keys)
				{
					// Only string keys are written; other keys are skipped silently.
					if (okey is string)
					{
						string key = okey.ToString();
						object rdval = LayInfo.ActionResult.ResultData[okey];
						
						if (!string.IsNullOrEmpty(adata)) adata += ", ";
						adata +=  "\"" + key + "\": " + this.ValueToJson(rdval);
					}
				}
				if (!string.IsNullOrEmpty(adata))
				{
					res += ", \n";
					res += " \"actiondata\": { " + adata + "} \r\n";
				}
			}

			if (LayInfo.Redirected)
			{
				res += ", \"redirect\": " + this.ValueToJson(LayInfo.RedirectUrl);
			}

			string page = GetJSONPageByTemplateToResponse();

			if (!string.IsNullOrEmpty(page))
			{
				res += ", \n";
				// The rendered template text is wrapped in braces, so a data template must produce
				// object members without outer braces. For example, "x": 1 becomes "data": { "x":
				// 1 }.
				res += " \"data\": { " + page + " } \r\n";
			}

			res += "}\r\n";
			return res;
		}

		/// <summary>
		/// Replaces each {ident} with its message constant and keeps the text between placeholders.
		/// For example, "Item {name} costs {0}" with msgconst.name = "Pen" and msgconst = "5"
		/// becomes "Item Pen costs 5". A "{" without a closing "}" stops the scan and the rest is
		/// copied unchanged, as is any text left after 100 placeholders. Unknown identifiers become
		/// empty.
		/// </summary>
		private string ReplaceMessageConsts(string msg, Hashtable consts)
		{
			string result = msg;
			if (result.IndexOf('{') >= 0)
			{
				string res = string.Empty;
				int ln = result.IndexOf('{');
				int lastRemove = -1;
				int step = 0;
				while (ln >= 0 && step < 100)
				{
					step++;
					int en = result.IndexOf('}', ln + 1);
					if (en == -1)
					{
						break;
					}
					string strindex = result.Substring(ln + 1, en - ln -1);
					string remaining = result.Substring(lastRemove + 1, ln - lastRemove - 1);
					res += remaining;
					string val = getMessageConstValue(strindex, consts);
					res += val;
					lastRemove = en;
					ln = result.IndexOf('{', en + 1);
				}
				if (lastRemove < result.Length - 1)
				{
					string remaining = result.Substring(lastRemove + 1);
					res += remaining;
				}
				result = res;
			}
			return result;
		}

		/// <summary>
		/// "0" reads msgconst, then msgconst.0. A dotted identifier such as "order.customer.name"
		/// reads msgconst.order and resolves "customer.name" through IInShopItem.GetValue or
		/// through public properties. Any other identifier reads msgconst. plus its lowercase form.
		/// Missing values give an empty string.
		/// </summary>
		private string getMessageConstValue(string ident, Hashtable consts)
		{
			string res = string.Empty;
			object value;
			if (ident == "0")
			{
				value = consts["msgconst"];
				if (value == null) value = consts["msgconst.0"];

				if (value != null) return value.ToString();
				else return string.Empty;
			}
			else if (ident.Contains("."))
			{
				int dt = ident.IndexOf('.');
				string val1 = ident.Substring(0, dt);
				string val2 = ident.Substring(dt + 1);
		
				value = consts["msgconst." + val1.ToLower()];
				if (value is IInShopItem)
				{
					IInShopItem item = value as IInShopItem;
					object val = item.GetValue(val2);
					if (val == null) return string.Empty;
					else return val.ToString();
				}
				else
				{
					object val = value != null ? GetPropertyValue(value, val2) : null;
					if (val != null) return val.ToString();
					else return string.Empty;
				}
			}
			else
			{
				value = consts["msgconst." + ident.ToLower()];
				if (value != null) 
				{
					return value.ToString();
				}
				else return string.Empty;
			}
		}

		/// <summary>
		/// Walks a dotted path of public instance properties, ignoring case; for example,
		/// "Customer.Name" reads Customer and then Name from it. A missing or unreadable property,
		/// or a null value at any step, returns null.
		/// </summary>
		private static object GetPropertyValue(object target, string name)
		{
			char[] delims = new char[] { '.' };
			string[] properties = name.Split(delims, StringSplitOptions.RemoveEmptyEntries);

			string currentProperty = string.Empty;
			object currentTarget = target;
			object currentValue = null;

			for (int i = 0; i < properties.Length; i++)
			{
				currentProperty = properties[i].Trim();

				PropertyInfo p = currentTarget.GetType().GetProperty(currentProperty, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
				if (p != null && p.CanRead)
					currentValue = p.GetValue(currentTarget, null);
				else
					currentValue = null;

				if (currentValue == null) {
					break; // nelze pokračovat dál
				}
				currentTarget = currentValue; // pokračujeme
			}
			return currentValue;
		}

		/// <summary>
		/// Strings are escaped and quoted, ints and shorts are written plainly, bools are
		/// lowercased, and doubles and floats use the round-trip format. An ArrayList becomes an
		/// array. A Dictionary&lt;string,string&gt; becomes an array of one-pair objects, so {a:
		/// "1"} gives [{ "a": "1"}]. Any other type is written unquoted via ToString.
		/// </summary>
		string ValueToJson(object value)
		{
			if (value == null) return "null";
			else
			{
				string res = string.Empty;
				if (value is string)
				{
					res = value.ToString();
					res = res.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
					return "\"" + res + "\"";
				}
				else if (value is int || value is short)
				{
					int chg = Convert.ToInt32(value);
					res = chg.ToString("G");
				}
				else if (value is bool)
				{
					bool chg = (bool)value;
					res = chg.ToString().ToLower();
				}
				else if (value is double || value is float)
				{
					double chg = Convert.ToDouble(value);
					res = chg.ToString("R");
				}
				else if (value is ArrayList)
				{
					res = "";
					foreach(object val in ((ArrayList)value))
					{
						if (!string.IsNullOrEmpty(res)) res += ", ";
						res += ValueToJson(val);
					}
					res = "[" + res + "]";
				}
				else if (value is Dictionary<string,string>)
				{
					res = "";
					Dictionary<string,string> dictValue = value as Dictionary<string,string>;
					foreach(string key in dictValue.Keys)
					{
						if (!string.IsNullOrEmpty(res)) res += ", ";
						res += "{ " + ValueToJson(key) + ": " + ValueToJson(dictValue[key]) + "}";
					}
					res = "[" + res + "]";
				}
				else res = value.ToString();
				return res;
			}
		}

		/// <summary>
		/// Treats a text as raw exception output if it contains either of two fixed Czech phrases
		/// or the word "exception" in any case.
		/// </summary>
		private bool isExceptionMessage(string msg)
		{
			if (!string.IsNullOrEmpty(msg))
			{
				if (msg.Contains("Byla vyvolána vyjímka")) return true;
				if (msg.Contains("Byla vyvolána výjimka")) return true;
				if (msg.ToLower().Contains("exception")) return true;
			}
			return false;
		}

		/// <summary>
		/// Looks up the layout by page identifier and takes the "layout" entry directly, with no
		/// fallbacks. The template container is appended to the page itself, and CurrentTemplate is
		/// restored on the same terms as in the parameterless overload.
		/// </summary>
		void GetLayoutInfo(string pageidentifier)
		{
			LayInfo = this.ShopManager.GetLayoutInfo(pageidentifier, HttpContext.Current.Request);
			if (LayInfo != null)
			{
				if (!LayInfo.Redirected)
				{
					string infoFile = LayInfo.TemplatesPath["layout"].ToString();
					if (System.IO.File.Exists(Server.MapPath(infoFile)))
					{
						// dano do try/finally, protoze muze v ramci provadeni ocekavane vyhodit vyjimka
						// v takovem pripade by chybel reset CurrentTemplate
						string oldTemplate = this.ShopManager.CurrentTemplate;
						try 
						{
							this.ShopManager.CurrentTemplate = infoFile;
							ITemplate defaultPage = this.Page.LoadTemplate(infoFile);
							System.Web.UI.Control container = new System.Web.UI.Control();
							defaultPage.InstantiateIn(container);
							this.Controls.Add(container);
						}
						finally 
		                {
							if (!string.IsNullOrEmpty(oldTemplate))
								this.ShopManager.CurrentTemplate = oldTemplate;
						}
					}
				}
				else 
				{
					if (!string.IsNullOrEmpty(LayInfo.RedirectStatus)) Response.Status = LayInfo.RedirectStatus;
					if (!string.IsNullOrEmpty(LayInfo.RedirectReason)) Response.AddHeader("x-inshop-redirectreason", LayInfo.RedirectReason);
					Response.Redirect(LayInfo.RedirectUrl);
					this.saveTimeDebug();
				}
			}
		}
		#endregion Page_Init

		/// <summary>
		/// Follows only the first MasterPage, its first HtmlForm and that form's first
		/// ContentPlaceHolder, and takes a Panel whose ID is "contentpanel" (any case). If any step
		/// is missing, it returns the page itself.
		/// </summary>
		private System.Web.UI.Control TryFindContentPanel()
		{
			System.Web.UI.Control res = this;

			foreach (Control ctrl  in Controls)
			{
				if (ctrl is System.Web.UI.MasterPage)
				{
					foreach (Control ctrl2 in ctrl.Controls)
					{
						if (ctrl2 is System.Web.UI.HtmlControls.HtmlForm)
						{
							foreach (Control ctrl3 in ctrl2.Controls)
							{
								if (ctrl3 is System.Web.UI.WebControls.ContentPlaceHolder)
								{
									foreach (Control ctrl4 in ctrl3.Controls)
									{
										if (ctrl4 is System.Web.UI.WebControls.Panel && String.Compare(ctrl4.ID, "contentpanel", true) == 0)
										{
											res = ctrl4;
											break;
										}
									}
									break;
								}
							}
							break;
						}
					}
					break;
				}
			}
			return res;
		}

		#region On_Render_Include
		// HandleEvent processing
		/// <summary>
		/// Pte se do stranky debug vystup
		/// </summary>
		/// <param name="container"></param>
		void IncludeDebugInfo(Control container)
		{
			string res = getDebugInfo();
			
			Literal dinl = new Literal();
				dinl.Text = "<!-- \r\n" + res + "\r\n -->";
				string plog = shopManager.LoadDataFromPageCache("PriceCalcLog") as string;
				if (plog != null)
				{
					dinl.Text = dinl.Text + "PriceLog: " + plog;
				}
				container.Controls.Add(dinl);
		}

		/// <summary>
		/// Reads the DB row of App_Version and formats it as major.minor.sub, for example 3.12.4.
		/// No row gives an empty string, and any failure returns the exception message in place of
		/// the version.
		/// </summary>
		private string getAppVersion()
		{
			try 
			{
				using (SqlDataReader r = shopManager.DBEngine.ExecuteReader("getAppVersion", CommandType.Text, "Select * from App_Version where strKey = 'DB'"))
				{
					if (r.HasRows)
					{
						r.Read();
						int major = (int) r["intMajorVersion"];
						int minor = (int) r["intMinorVersion"];
						int sub = (int) r["intSubVersion"];
						return string.Format("{0}.{1}.{2}", major, minor, sub);
					}
					return string.Empty;
				}
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}

		/// <summary>
		/// Collects the app version, the top 10 collection tag counters (with the header taken from
		/// the first), the top 10 template tag counters, and at most 10 long queries numbered from
		/// 1. Any exception replaces the whole text with its details.
		/// </summary>
		private string getDebugInfo()
		{
			string res = string.Empty;
			try 
			{
				res = res + "App version: " + getAppVersion() + "\r\n\r\n";
				List<CollectionTagCounter> ctcs = shopManager.GetTopCollectionTagCounters(10);
				if (ctcs.Count > 0) res = res + ctcs[0].GetHeader() + " \r\n";
				foreach (CollectionTagCounter ctc in ctcs)
				{
					string ctcv = ctc.ValuesToString() + " \r\n";
					res += ctcv;
				}
				if (!string.IsNullOrEmpty(res)) res += " \r\n\r\n";
				string tagdeb = string.Empty;
				List<TemplateTagCounter> ttcs = shopManager.GetTopTemplateTagCounters(10);
				foreach(TemplateTagCounter ttc in ttcs)
				{
					if (string.IsNullOrEmpty(tagdeb)) tagdeb = ttc.GetHeader() + "\r\n";
					string ctcv = ttc.ValuesToString() + " \r\n";
					tagdeb += ctcv;
				}
				res += tagdeb;

				if (shopManager.DBEngine != null && shopManager.DBEngine.LongQueries.Count > 0)
				{
					string longs = "\r\nDlouhe dotazy: \r\n__________________________\r\n";
					for (int z = 0; z < Math.Min(shopManager.DBEngine.LongQueries.Count, 10); z++)
					{
						longs = longs + "QUERY " + (z+1) + " " + shopManager.DBEngine.LongQueries[z].Name + ": " + shopManager.DBEngine.LongQueries[z].Duration.TotalMilliseconds + " ms: " + shopManager.DBEngine.LongQueries[z].Cmd + " \r\n\r\n";
					}
					res += longs;
				}

				return res;
			}
			catch (Exception ex)
			{
				return ex.ToString();
			}
		}
		#endregion On_Render_Include

		#region Page events
		private void ShopBasePageLoad(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Disposes the ShopManager and detaches both handlers. It can be reached directly from the
		/// redirect path in GetLayoutInfo and again through Unload, and the null check turns the
		/// second call into a no-op.
		/// </summary>
		private void ShopBasePageUnload(object sender, System.EventArgs e)
		{
			if (shopManager != null)
			{
				shopManager.TimeLogStop("ShopManager");

				shopManager.Dispose();
				shopManager = null;
				Load -= new System.EventHandler(ShopBasePageLoad);
				Unload -= new System.EventHandler(ShopBasePageUnload);
			}
			
		}
		#endregion Page events

		#region ICallbackEventHandler implementation
		public string GetCallbackResult()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void RaiseCallbackEvent(string eventArgument)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion
	}
}
