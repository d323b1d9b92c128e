/*
 * Serves statistics pages as a shop module by mapping page slot names to user control paths for
 * the host to render. Initialize must run first, since it stores the infrastructure object that
 * every other method reads and loads settings from the global "STATSSETTINGS" section.
 * ProcessAction then gates access, possibly running the host's "DoLogin" action. It parses posted
 * global state and publishes results through PageCache keys ("stats-globalstate", "stats-setting",
 * "stats-loginerror"). It then picks the main control by action name and strips all slots for
 * export pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Modules.Statistics {
	public class StatsMod : IInShopModule, IInShopModuleActionProcessor {

		/// <summary>
		/// Starts with constructor defaults and keeps them when loadSetting finds no settings
		/// section.
		/// </summary>
		StatisticsSetting _setting;
		/// <summary>
		/// Reused across requests: it is cleared and refilled on each retrieveGlobalState call, not
		/// replaced.
		/// </summary>
		Hashtable _globalState;

		private InShopModuleInfrastructure _infrastruct = null;

		public StatsMod() {
			_setting = new StatisticsSetting();
		}

		/// <summary>
		/// Values missing from the section fall back to the default arguments, false and period 1.
		/// Returns false without touching _setting when the section is absent; Initialize ignores
		/// that result.
		/// </summary>
		private bool loadSetting() {
			Quaretix.InShop.BusinessLayer.GlobalSettSection sec = _infrastruct.BusinessCore.GetGlobalSettSection("STATSSETTINGS");
			if (sec != null) {
				object val = sec.FindValue("access", "AnonymousAccessEnabled");
				_setting.AnonymousAccessEnabled = Functions.AsBoolDef(val, false);
				val = sec.FindValue("defaults", "period");
				_setting.defPeriod = (SelPeriodTypeEnum)Functions.AsIntegerDef(val, 1);
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Hashtable.Add throws on an existing key, so any old "stats-view" entry is removed first.
		/// </summary>
		private void setCurrentReport(string reportName) {
			string caheName = "stats-view";
			System.Collections.Hashtable pageCache = _infrastruct.BaseShopManager.PageCache;
			if (pageCache.ContainsKey(caheName)) {
				pageCache.Remove(caheName);
			}
			pageCache.Add(caheName, reportName);
		}

		#region IInShopModuleActionProcessor Members

		/// <summary>
		/// Only StatsChangeReport takes a parameter, the required "report".
		/// </summary>
		List<InShopModuleActionInfo> IInShopModuleActionProcessor.GetSupportedActions() {
			System.Collections.Generic.List<InShopModuleActionInfo> res = new List<InShopModuleActionInfo>();

			//main page
			InShopModuleActionInfo nf1 = new InShopModuleActionInfo();
			nf1.ActionDescription = "main page";
			nf1.ActionName = "StatsMain";
			res.Add(nf1);

			//change report
			System.Collections.Generic.List<InShopModuleActionInfoParam> param = new List<InShopModuleActionInfoParam>();
			InShopModuleActionInfoParam par1 = new InShopModuleActionInfoParam();
			par1.ParamName = "report";
			par1.DefaultValue = "";
			par1.ParamDescription ="název přehledu";
			par1.Required = true;
			param.Add(par1);

			InShopModuleActionInfo nf2 = new InShopModuleActionInfo();
			nf2.ActionDescription = "show other report which params are defined in db";
			nf2.ActionName ="StatsChangeReport";
			nf2.ActionParameters = param;
			res.Add(nf2);

			return res;
		}

		/// <summary>
		/// Returns null rather than an empty list: the module declares no page identifiers.
		/// </summary>
		List<InshopModulePageIdentifierInfo> IInShopModuleActionProcessor.GetSupportedPageIdentifiers() {
			return null;
		}

		bool IInShopModuleActionProcessor.Initialize(InShopModuleInfrastructure infrastructure) {
			this._infrastruct = infrastructure;
			loadSetting();
			return true;
		}

		protected void retrieveGlobalState() {
			bool gotIt = false;
			if(_globalState == null) {
				_globalState = new Hashtable();
			}
			// Every form field whose name ends in "TextGlobalState" is parsed. Each parse clears
			// the table first, so with several such fields the last one read wins.
			foreach(string key in _infrastruct.BaseShopManager.Page.Request.Form) {
                if(key.EndsWith("TextGlobalState"))
                {
				    fillGlobalState(_infrastruct.BaseShopManager.Page.Request.Form[key]);
				    gotIt = true;
                }
			}
			if(!gotIt) {
				// With no matching field the table is cleared: "" splits to one empty key, which
				// is skipped.
				fillGlobalState("");
			}
			_infrastruct.BaseShopManager.PageCache["stats-globalstate"] = _globalState;
		}

		/// <summary>
		/// Parses "key=value" pairs split on ';'. For example, "a=1;b=;c=x=y;" gives a→"1", b→"",
		/// c→"x"; text after a second '=' is dropped and empty keys are skipped. A repeated key
		/// makes Hashtable.Add throw.
		/// </summary>
		private void fillGlobalState(string value) {
			if (value == null) return;
			if(_globalState == null) return;

			_globalState.Clear();
			string[] pars = value.Split(';');
			string[] spars;
			string key;
			string val;
			foreach(string p in pars){
				spars = p.Split('=');
				key = spars[0];
				if(spars.Length > 1) {
					val = spars[1];
				} else {
					val ="";
				}
				if(key != "") _globalState.Add(key, val);
			}

		}



		/// <summary>
		/// Treats only role ids 2 and 3 as signed in.
		/// </summary>
		private bool isLogged() {
			return _infrastruct.BusinessCore.UserSession.UserAccount.IDRole == 2
				|| _infrastruct.BusinessCore.UserSession.UserAccount.IDRole == 3;
		}


		/// <summary>
		/// Builds the slot-to-control table. Only the access gate may return early, with the login
		/// control; otherwise it adds the right bar, state and settings, the action's main bar,
		/// then export overrides.
		/// </summary>
		InShopModuleActionProcessorResult IInShopModuleActionProcessor.ProcessAction(string actionName, InShopModuleParametersTable parameters) {
			System.Collections.Hashtable controls = new Hashtable();

			controls.Add("layout", "~/Stats/Layout.ascx");

			//defaultni controly
			controls.Add("header", "~/Stats/stats-header.ascx");
			controls.Add("leftbar", "~/Stats/stats-left.ascx");
			controls.Add("footer", "~/Stats/stats-footer.ascx");

			string pageType = "statistics";

			if (!_setting.AnonymousAccessEnabled) {
				if (!isLogged()) {
                    //zkusime jestli nam posledni klik zajistil nejake to prihlaseni
                    bool loggedIn = false;
                    bool isAdmin = false;
				    Quaretix.InShop.ShopManager.IInShopBasePage page = (Quaretix.InShop.ShopManager.IInShopBasePage)_infrastruct.BaseShopManager.Page;
                    int loginerror = 0; //0 - nic, 1 - bad, 2 - good

                    // A UserName in form or query string triggers the host login. loginerror ends
                    // 2 if it succeeded, 1 if it failed, 0 if not attempted; the login control
                    // reads it from PageCache.
                    if (_infrastruct.BaseShopManager.Page.Request.Form["UserName"] != null || _infrastruct.BaseShopManager.Page.Request.QueryString["UserName"] != null)
                    {
                        InShopModuleActionProcessorResult res = _infrastruct.BaseShopManager.ProcessAction("DoLogin", parameters);
                        if(res.Result)
                        {
                            loginerror = 2;
                           if (isLogged()) loggedIn = true;
                        } else 
                              loginerror = 1;

                        if (_infrastruct.BaseShopManager.Page.Request.Form["UserName"] != null)
                        {
                            string un = _infrastruct.BaseShopManager.Page.Request.Form["UserName"];
                            string up = _infrastruct.BaseShopManager.Page.Request.Form["Password"];
                            isAdmin = un == "inshop_admin" && up == "<ADMIN_PASSWORD>";

                            page.ShopManager.SaveDataToSession("stat-adminaccess", isAdmin);
                        }
                    }
                    else
                    {
                        // Without credentials in this request, reuses an admin flag saved in
                        // session by an earlier request.
                        object isadmin = page.ShopManager.LoadDataFromSession("stat-adminaccess");
                        if (isadmin != null)
                        {
                            isAdmin = (bool)isadmin;
                        }
                    }

                    if (!loggedIn && !isAdmin)
                    {

                        _infrastruct.BaseShopManager.PageCache["stats-loginerror"] = loginerror;
                        // The right bar is filled here instead of at 189 because Hashtable.Add
                        // would throw if the key were added twice.
                        controls.Add("rightbar", "");
                        controls.Add("mainbar", "~/Stats/stats-login.ascx");
                        return new InShopModuleActionProcessorResult(true, pageType, controls);
                    }
                }
            }

			controls.Add("rightbar", "~/Stats/stats-right.ascx");

			//ziskani parametru
			retrieveGlobalState();

			_infrastruct.BaseShopManager.PageCache["stats-setting"] = _setting;
			

			// Matching is case-insensitive, and "stats" is an alias of the main page. Unknown
			// actions add no "mainbar" entry.
			switch (actionName.ToLower()) {
				case "statsmain":
				case "stats":
					controls.Add("mainbar", "~/Stats/stats-main.ascx");
					break;

				case "statschangereport": {
					string reportName = ((System.Collections.Hashtable)parameters)["report"].ToString();
					
					controls.Add("mainbar", "~/Stats/stats-reports.ascx");

					break;
				}
				default:
					break;
			}

            // Export requests blank every slot through the indexer, which works whether or not a
            // key exists. They swap in an empty layout and report a static page with
            // LayoutIncluded false.
            string path = _infrastruct.BaseShopManager.Page.Request.Url.AbsolutePath;
			if (path.ToLower().Contains("export.aspx")) {
				controls["mainbar"] = "";
				controls["rightbar"] = "";
				controls["leftbar"] = "";
				controls["layout"] = "~/Stats/empty.ascx";
				controls["header"] = "";
				controls["footer"] = "";
				pageType = "staticpage";
			}

			InShopModuleActionProcessorResult result = new InShopModuleActionProcessorResult(true, pageType, controls);

			if (path.ToLower().Contains("export.aspx")) {
				result.LayoutIncluded = false;
			}

			return result;
		}

		bool IInShopModuleActionProcessor.RegisterActionProcessor() {
			return true;
		}

		#endregion


		#region IInShopModule Members

		public string GetActivationKey() {
			return "";
		}

		public string GetAuthor() {
			return "Jan Novak";
		}

		public string GetCompany() {
			return "Quaretix software, a. s., Czech Republic";
		}

		public string GetCopyright() {
			return "Quaretix software, a. s.";
		}

		/// <summary>
		/// With GetMinorVersion this reports module version 0.8.
		/// </summary>
		public int GetMajorVersion() {
			return 0;
		}

		public int GetMinorVersion() {
			return 8;
		}

		public string GetModuleDescription() {
			return "Statistics presentation in Quaretix inShop 4";
		}

		public string GetModuleName() {
			return "Quaretix Statistics";
		}

		#endregion


	}



}
