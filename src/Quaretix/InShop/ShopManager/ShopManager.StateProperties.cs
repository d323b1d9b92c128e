/*
 * Keeps the shop manager's per-visitor state in the session. Most properties read and write a
 * named entry through LoadDataFromSession and SaveDataToSession, and several also cache the value
 * in a nullable or "loaded" backing field, so later reads on the same instance skip the session.
 * The three filter sets (full-time, applied and search) are LayoutFilters objects held in
 * FrontEndSession and created empty on first read. ApplyAllFilters pushes them onto a
 * BasicCollection in a fixed order, then sets ordering. The search-parameter helpers read
 * SearchFilters.ParamsConstraints as consecutive node pairs: the first holds a property ID and the
 * second its value conditions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Caching;
using System.Web.Security;


using Quaretix.InShop.Modules;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;


namespace Quaretix.InShop.ShopManager
{
	/// <summary>
	/// ShopManager obsluhuje session, a spojuje businessLayer a LayoutModule.
	/// </summary>
    public partial class ShopManager : IDisposable, Quaretix.InShop.Modules.IBaseShopManager
	{
		#region ConstructDestruct

		/// <summary>
		/// The first read loads from the session, with int.MinValue meaning no level stored, and
		/// caches the result. After that the session is not reread, so the setter writes to both
		/// the session and the cache to keep them equal.
		/// </summary>
		public int ProductListLevelID
		{
			get
			{
				if (!_ProductListLevelID.HasValue)
					_ProductListLevelID = (int) this.LoadDataFromSession("ProductList.Level.IDLevel", int.MinValue);
				return _ProductListLevelID.Value;
			}
			set
			{
				SaveDataToSession("ProductList.Level.IDLevel",value);
				_ProductListLevelID = value;
			}
		}

        public Level SelectedLevel
        {
            get
            {

                // The level is reloaded only when nothing is cached or the cached IDLevel differs
                // from ActualLevelID. For example, with level 5 cached and ActualLevelID now 7,
                // level 7 is fetched. A failed fetch yields null and is not remembered, so the
                // next read tries again.
                if ((actualLevel == null) || (actualLevel.IDLevel != this.ActualLevelID))
                {
                    try
                    {
                        actualLevel = BusinessCore.GetLevel(ActualLevelID, true);
                    }
                    catch (Exception)
                    {
                        actualLevel = null;
                    }
                }

                return actualLevel;
            }
        }

        /// <summary>
        /// Nothing is cached here, so every read calls GetLevel again. Any exception is turned into
        /// null, so callers must handle a null level.
        /// </summary>
        public Level SelectedDepartment
        {
            get
            {
                try
                {
                    return businessCore.GetLevel(ActualDepartmentID, true);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Works like SelectedDepartment: an uncached lookup by ActualCategorizationID, returning
        /// null on any exception.
        /// </summary>
        public Level SelectedCategorization
        {
            get
            {
                try
                {
                    return businessCore.GetLevel(ActualCategorizationID, true);
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// A Hashtable in FrontEndSession that maps an IDLevel to its visit count. The getter
        /// returns null when there is no session. The setter replaces an existing entry or adds a
        /// new one.
        /// </summary>
        Hashtable VisitedLevels
        {
            get
            {
                if(FrontEndSession != null)
                return (Hashtable)FrontEndSession["VisitedLevelsTable"];
                return null;
            }
            set
            {
                if(FrontEndSession["VisitedLevelsTable"] != null)
                    FrontEndSession["VisitedLevelsTable"] = value; 
                else
                    FrontEndSession.Add("VisitedLevelsTable", value);
            }
        }
        /// <summary>
        /// jestli bylo visitnuto jeste nekdy jindy
        /// </summary>
        public bool LevelFirstTimeVisited(int IDLevel)
        {
            // Returns true only when IDLevel is the current level and its stored count is above 1.
            // For example, a count of 2 with ActualLevelID equal to IDLevel gives true, while a
            // count of 1 or a different current level gives false.
            if (VisitedLevels != null && VisitedLevels.ContainsKey(IDLevel) && ActualLevelID == IDLevel && (int)VisitedLevels[IDLevel] > 1)
                return true;
            
            return false;        
        }
        public void UpdateVisitedLevels(int IDLevel)
        {

            // On first use, an empty table is created and stored in the session through the
            // setter. Later increments work on that same session-held table. For level 3, the
            // first call stores 3→1 and the second stores 3→2.
            if (VisitedLevels == null)
                VisitedLevels = new Hashtable();
            if (VisitedLevels.ContainsKey(IDLevel))
                VisitedLevels[IDLevel] = (int)VisitedLevels[IDLevel] + 1;
            else
                VisitedLevels.Add(IDLevel, 1);
        }

		/// <summary>
		/// Cached after the first read. A value of 0 means no profile is stored in the session.
		/// </summary>
		public int ActualProfileID
		{
			get
			{
				if (!_ActualProfileID.HasValue)

                    _ActualProfileID = (int)LoadDataFromSession("LayoutModule.Profile.IDProfile", 0);
				return _ActualProfileID.Value;
			}
			set
			{
				SaveDataToSession("LayoutModule.Profile.IDProfile",value);	
				_ActualProfileID = value;
			}			
		}

		/// <summary>
		/// Not cached: each read goes to the session and falls back to an empty string.
		/// </summary>
		public string ActualPageIdentifier
		{
			get
			{
				return (string)LoadDataFromSession("ActualPageIdentifier", string.Empty);
			}
			set
			{
				SaveDataToSession("ActualPageIdentifier", value);
			}
		}

		/// <summary>
		/// Read and written the same way as ActualPageIdentifier, under its own session key.
		/// </summary>
		public string LastPageIdentifier
		{
			get
			{
				return (string)LoadDataFromSession("LastPageIdentifier", string.Empty);
			}
			set
			{
				SaveDataToSession("LastPageIdentifier", value);
			}
		}

		/// <summary>
		/// Returns true when the last and actual identifiers are equal, ignoring case.
		/// </summary>
		private bool PageIdentChanged()
		{
			return LastPageIdentifier.Equals(ActualPageIdentifier, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The session default is string.Empty rather than null, so after the first read the cache
		/// is never null and the session is not consulted again.
		/// </summary>
		public string ActualTemplateSetDirectory
		{
			get
			{
				if (_ActualTemplateSetDirectory == null)
					_ActualTemplateSetDirectory = (string)LoadDataFromSession("TemplateSet.Directory", string.Empty);
				return _ActualTemplateSetDirectory;
			}
			set
			{
				SaveDataToSession("TemplateSet.Directory", value);
				_ActualTemplateSetDirectory = value;
			}
		}

		/// <summary>
		/// A non-empty "ActiveTemplateSetVariant" session entry takes precedence over
		/// "TemplateSet.SelectedVariant". The setter writes only the latter, so a fresh instance
		/// may still pick the former even after a value has been set.
		/// </summary>
		public string ActualTemplateSetVariant
		{
			get
			{
				if (_actualTemplateSetVariant != null)
					return _actualTemplateSetVariant;
				else
				{
					// The "as" cast yields null for a missing or non-string entry, which sends the
					// read to the fallback key.
					string s = LoadDataFromSession("ActiveTemplateSetVariant") as string;

					if (!string.IsNullOrEmpty(s))
					{
						// v session nalezen varband
						_actualTemplateSetVariant = s;
						return s;
					}
					else
					{
						_actualTemplateSetVariant = (string)LoadDataFromSession("TemplateSet.SelectedVariant", string.Empty);
						return _actualTemplateSetVariant;
					}
				}
			}
			set
			{
				SaveDataToSession("TemplateSet.SelectedVariant", value);
				_actualTemplateSetVariant = value;
			}
		}


		/// <summary>
		/// Not cached. int.MinValue is returned when no template set ID is stored.
		/// </summary>
		public int ActualTemplateSetID
		{
			get
			{
				return (int)LoadDataFromSession("TemplateSet.ID", int.MinValue);
			}
			set
			{
				SaveDataToSession("TemplateSet.ID", value);
			}
		}
		
		/// <summary>
		/// Not cached. 0 means no skin has been chosen explicitly, which GetSkin relies on.
		/// </summary>
		public int ActualSkinID
		{
			get
			{
				return (int)LoadDataFromSession("Skin.IDSkin", 0);
			}
			set
			{
				SaveDataToSession("Skin.IDSkin", value);
			}
		}

		/// <summary>
		/// A positive ActualSkinID selects that skin directly. For 0 or below, the skin comes from
		/// the business core's active profile, which is cast to the layout Profile type.
		/// </summary>
		public Skin GetSkin()
		{
            return (this.ActualSkinID > 0) ? layoutModule.GetSkin(this.ActualSkinID)
				: layoutModule.GetSkin((Quaretix.InShop.LayoutModule.Profile)this.businessCore.ActiveProfile);
		}

		/// <summary>
		/// Passes no default, so the result is whatever the session holds under "SkinsTable",
		/// possibly null.
		/// </summary>
		public Hashtable SkinsTable
		{
			get
			{
				return (Hashtable)LoadDataFromSession("SkinsTable");
			}
			set
			{
				SaveDataToSession("SkinsTable", value);
			}
		}

		/// <summary>
		/// Not cached. 0 is returned when no product is selected.
		/// </summary>
		public int ActualProductID
		{
			get
			{
				return (int)LoadDataFromSession("BusinessLayer.Product.IDProduct",0);
			}
			set
			{
				SaveDataToSession("BusinessLayer.Product.IDProduct",value);
			}
		}

		/// <summary>
		/// Cached after the first read, with int.MinValue meaning no language is stored. The setter
		/// updates the session and the cache together.
		/// </summary>
		public int ActualLanguageID
		{
			get
			{
				if (!_actualLanguageID.HasValue)
                    _actualLanguageID = (int) LoadDataFromSession("BusinessCore.ActiveLanguage.IDLanguage", int.MinValue);
				return _actualLanguageID.Value;
				
			}
			set
			{
				SaveDataToSession("BusinessCore.ActiveLanguage.IDLanguage",value);
				_actualLanguageID = value;
			}
		}

		/// <summary>
		/// Follows the same cached pattern as ActualLanguageID, with int.MinValue meaning no
		/// currency is stored.
		/// </summary>
		public int ActualCurrencyID
		{
			get
			{
				if (!_ActualCurrencyID.HasValue)
                    _ActualCurrencyID = (int)LoadDataFromSession("BusinessLayer.Currency.IDCurrency", int.MinValue);
				return _ActualCurrencyID.Value;
			}
			set
			{
				SaveDataToSession("BusinessLayer.Currency.IDCurrency",value);
				_ActualCurrencyID = value;
			}
		}

		/// <summary>
		/// Follows the same cached pattern, keyed to the VAT country used by the price module.
		/// int.MinValue means unset.
		/// </summary>
		public int ActualTargetCountryID
		{
			get
			{
				if (!_ActualTargetCountryID.HasValue)
                    _ActualTargetCountryID = (int) LoadDataFromSession("BusinessLayer.PriceModule.ActiveVatCountry.IDCountry", int.MinValue);
				return _ActualTargetCountryID.Value;
			}
			set
			{
				SaveDataToSession("BusinessLayer.PriceModule.ActiveVatCountry.IDCountry",value);
				_ActualTargetCountryID = value;
			}
		}

		/// <summary>
		/// Stored under the session key "LastMainBar", which differs from the property name.
		/// </summary>
		public string LastMainTemplate
		{
			get
			{
                return (string)LoadDataFromSession("LastMainBar", string.Empty);
			}
			set
			{
				SaveDataToSession("LastMainBar", value);
			}
		}

		/// <summary>
		/// Not cached. int.MinValue is returned when no manufacturer is selected.
		/// </summary>
		public int ActualManufacturerID
		{
			get
			{
                return (int)LoadDataFromSession("BusinessLayer.Manufacturer.IDManufacturer", int.MinValue);
			}
			set
			{
                SaveDataToSession("BusinessLayer.Manufacturer.IDManufacturer", value);
			}
		}

		/// <summary>
		/// Not cached. int.MinValue is returned when no supplier is selected.
		/// </summary>
		public int ActualSupplierID
		{
			get
			{
                return (int)LoadDataFromSession("BusinessLayer.Supplier.IDSupplier", int.MinValue);
			}
			set
			{
                SaveDataToSession("BusinessLayer.Supplier.IDSupplier", value);
			}
		}

		/// <summary>
		/// The fallback comes from the Basic1/InitialTemplate configuration value and is evaluated
		/// on every read, even when the session has a value. Convert.ToString turns a missing
		/// config value into an empty string.
		/// </summary>
		public string ActualProductListDisplayType
		{
			get
			{
                return (string)LoadDataFromSession("Products.Display.Type",
                    Convert.ToString(this.GetConfigValue("Basic1", "InitialTemplate")));
			}
			set
			{
				SaveDataToSession("Products.Display.Type", value);
			}
		}

		/// <summary>
		/// The phrase kept across requests in the session. SearchPhrase below lives only in this
		/// instance.
		/// </summary>
		public string LastSearchPhrase
		{
			get
			{
                return (string)LoadDataFromSession("SearchPhrase", string.Empty);
			}
			set
			{
                SaveDataToSession("SearchPhrase", value);
			}
		}

        /// <summary>
        /// Plain field, not stored in the session, so it does not survive to the next request.
        /// </summary>
        private string _searchPhrase;
        public string SearchPhrase
        {
            get { return _searchPhrase; }
            set { _searchPhrase = value; }
        }

		/// <summary>
		/// Stored under the session key "CurrentAction".
		/// </summary>
		public string CurrectAction
		{
			get
			{
                return (string)LoadDataFromSession("CurrentAction", string.Empty);
			}
			set
			{
                SaveDataToSession("CurrentAction", value);
			}
		}
		
		/// <summary>
		/// Passes no default, so the cast is applied to whatever the session holds under
		/// "NextAction".
		/// </summary>
		public InShopNextAction NextAction
		{
			get
			{
				return (InShopNextAction) LoadDataFromSession("NextAction");
			}
			set
			{
				SaveDataToSession("NextAction", value);
			}
		}

		/// <summary>
		/// Page indexes default to 1 when nothing is stored.
		/// </summary>
		public int ProductListPageIndex
		{
			get
			{
				return (int) LoadDataFromSession("ProductListPageIndex",1);
			}
			set
			{
				SaveDataToSession("ProductListPageIndex",value);
			}
		}

		public int ProductDetailPageIndex
		{
			get
			{
				return (int) LoadDataFromSession("ProductDetailPageIndex",1);
			}
			set
			{
				SaveDataToSession("ProductDetailPageIndex",value);
			}
		}

		#region CzechPointPattern

		/// <summary>
		/// 0 means no default delivery has been stored.
		/// </summary>
		public int DefaultDeliveryID
		{
			get
			{
				return (int)LoadDataFromSession("SESSION.DEFAULTDELIVERYID", 0);
			}
			set
			{
				SaveDataToSession("SESSION.DEFAULTDELIVERYID", value);
			}
		}

		/// <summary>
		/// 0 means no default payment has been stored.
		/// </summary>
		public int DefaultPaymentID
		{
			get
			{
				return (int)LoadDataFromSession("SESSION.DEFAULTPAYMENTID", 0);
			}
			set 
			{
				SaveDataToSession("SESSION.DEFAULTPAYMENTID", value);
			}
		}

		#endregion

		/// <summary>
		/// A stored non-empty ID wins. Otherwise the cart is keyed by the current HTTP session's
		/// ID.
		/// </summary>
		public string MainCartSessionID
		{
			get
			{
				string sessionID = (string)LoadDataFromSession("MainCartSessionID");
				if (!string.IsNullOrEmpty(sessionID))
					return sessionID;
				else
					return this.HttpFrontEndSession.SessionID;
			}
			set
			{
				SaveDataToSession("MainCartSessionID", value);
			}
		}

		/// <summary>
		/// Computed once per instance and then cached, so the query string below is looked at only
		/// on the first read. A DesignerMode value of "1"/"true" or "0"/"false" (case-insensitive
		/// for the words) overrides the session and is saved there. Any other value is ignored.
		/// </summary>
		public bool IsDesignerMode
		{
			get
			{
				if (_IsDesignerMode.HasValue)
					return _IsDesignerMode.Value;
				else
				{
					object val = LoadDataFromSession("IsDesignerMode");

					#region Dynamic Querystring DesignerMode can Turn On / Turn Off

					// HttpContext.Current is null outside a web request, in which case only the
					// session value is used.
					if(System.Web.HttpContext.Current != null)
					{
						string DesignerMode = System.Web.HttpContext.Current.Request.QueryString["DesignerMode"];
						if(!string.IsNullOrEmpty(DesignerMode))
						{
							if(DesignerMode == "1" || DesignerMode.ToLower() == "true")
							{
								this.SaveDataToSession("IsDesignerMode", true);
								val = true;
							}
							else 
							{
								if(DesignerMode == "0" || DesignerMode.ToLower() == "false")
								{
									this.SaveDataToSession("IsDesignerMode", false);
									val = false;
								}
							}
								
						}
					}
					#endregion
                    
					// A missing or non-bool session entry yields false. For example,
					// "?DesignerMode=TRUE" lowercases to "true" and gives true.
					bool rc = false;
					if (val != null && val is bool)
						rc = (bool)val;
					_IsDesignerMode = rc;
					return rc;
				}
			}
			set
			{
				_IsDesignerMode = value;
				SaveDataToSession("IsDesignerMode", value);
			}
		}

		/// <summary>
		/// Not cached in a field, so each read goes to FrontEndSession. A missing entry is replaced
		/// by an empty LayoutFilters stored in the session. The getter returns null when there is
		/// no session.
		/// </summary>
		public LayoutFilters FullTimeFilters
		{
			get 
			{
				if (FrontEndSession != null)
				{
					if (FrontEndSession["FullTimeFilters"] != null)
						return (LayoutFilters)FrontEndSession["FullTimeFilters"];
					else
					{
						FrontEndSession.Add("FullTimeFilters", new LayoutFilters());
						return (LayoutFilters)FrontEndSession["FullTimeFilters"];
					}
				}
				else
					return null;
			}
			set
			{
				if (FrontEndSession != null)
				{
					if (FrontEndSession["FullTimeFilters"] != null)
						FrontEndSession["FullTimeFilters"] = value;
					else
						FrontEndSession.Add("FullTimeFilters", value);
				}
			}
		}

		/// <summary>
		/// The loaded flag is set even when there is no session, so a null result is cached too.
		/// Later reads on this instance do not retry.
		/// </summary>
		public LayoutFilters AppliedFilters
		{
			get 
			{
				if (!_AppliedFiltersLoaded)
				{
					if (FrontEndSession != null)
					{
						if (FrontEndSession["AppliedFilters"] != null)
							_AppliedFilters = (LayoutFilters)FrontEndSession["AppliedFilters"];
						else
						{
							FrontEndSession.Add("AppliedFilters", new LayoutFilters());
							_AppliedFilters = (LayoutFilters)FrontEndSession["AppliedFilters"];
						}
					}
					else
						_AppliedFilters = null;
					_AppliedFiltersLoaded = true;
				}
				return _AppliedFilters;
			}
			set
			{
				// The setter marks the value as loaded, so the getter returns it without going
				// back to the session.
				_AppliedFilters = value; _AppliedFiltersLoaded = true;
				if (FrontEndSession != null)
				{
					if (FrontEndSession["AppliedFilters"] != null)
						FrontEndSession["AppliedFilters"] = value;
					else
						FrontEndSession.Add("AppliedFilters", value);
				}
			}
		}

		/// <summary>
		/// Uses int.MinValue when the entry is absent or there is no session. Unlike the filter
		/// getters, it adds nothing to the session on read.
		/// </summary>
		public int CountItemsOnPage
		{
			get
			{
				if (!_CountItemsOnPage.HasValue)
				{
					if (FrontEndSession != null)
					{
						if (FrontEndSession["CountItemsOnPage"] != null)
							_CountItemsOnPage = (int)FrontEndSession["CountItemsOnPage"];
                        else
                        {
							_CountItemsOnPage = int.MinValue;
						}
					}
					else
						_CountItemsOnPage = int.MinValue;
				}
				return _CountItemsOnPage.Value;
			}
			set
			{
				_CountItemsOnPage = value;
				if (FrontEndSession != null)
				{
					if (FrontEndSession["CountItemsOnPage"] != null)
						FrontEndSession["CountItemsOnPage"] = value;
					else
						FrontEndSession.Add("CountItemsOnPage", value);
				}
			}
		}
        /// <summary>
        /// Uses the same lazy load and flag pattern as AppliedFilters, under the session key
        /// "SearchFilters".
        /// </summary>
        public LayoutFilters SearchFilters
		{
			get 
			{
				if (!_SearchFiltersLoaded)
				{
					if (FrontEndSession != null)
					{
						if (FrontEndSession["SearchFilters"] != null)
							_SearchFilters = (LayoutFilters)FrontEndSession["SearchFilters"];
						else
						{
							FrontEndSession.Add("SearchFilters", new LayoutFilters());
							_SearchFilters = (LayoutFilters)FrontEndSession["SearchFilters"];
						}
					}
					else
						_SearchFilters = null;
					_SearchFiltersLoaded = true;
				}
				return _SearchFilters;
			}
			set
			{
				_SearchFilters = value; _SearchFiltersLoaded = true;
				if (FrontEndSession != null)
				{
					if (FrontEndSession["SearchFilters"] != null)
						FrontEndSession["SearchFilters"] = value;
					else
						FrontEndSession.Add("SearchFilters", value);
				}
			}
		}

		/// <summary>
		/// True when the search constraints name any of the four text constraints, whatever their
		/// values.
		/// </summary>
		public bool IsAdvancedSearch
		{
			get
			{
				if (SearchFilters != null && SearchFilters.HasConstraints)
				{
					return (IsAppledConstraint("ProductName", string.Empty, false)
						|| IsAppledConstraint("ProductCatalogueNumber", string.Empty, false)
						|| IsAppledConstraint("ProductDescription", string.Empty, false))
						|| IsAppledConstraint("ProductEnhancedDescription", string.Empty, false);
				}
				return false;
			}
		}

		#endregion ConstructDestruct

		#region FilteringAndOrdering

        /// <summary>
        /// Applies all four steps: full-time filters, applied filters, search filters, then
        /// ordering.
        /// </summary>
        public void ApplyAllFilters(BasicCollection collection, bool SetDefaultOrdering)
        {
            ApplyAllFilters(collection, SetDefaultOrdering, true, true, true, true);
        }

		/// <summary>
		/// The flags let a caller skip individual steps. Ordering runs last, after the constraints
		/// have been added.
		/// </summary>
		public void ApplyAllFilters(BasicCollection collection, bool SetDefaultOrdering,bool applyFullTime,bool applyApplied,bool applySearch,bool applyOrdering)
		{
			if (applyFullTime) this.ApplyFullTimeFilters(collection);
			if (applyApplied) this.ApplyAppliedFilters(collection);
			if (applySearch) this.ApplySearchFilters(collection);
		 	if(applyOrdering) 	this.ApplyAllOrdering(collection, SetDefaultOrdering);
		}

		/// <summary>
		/// Precedence is search ordering, then applied ordering, then the configured default. The
		/// default is used only if the collection has no ordering yet and SetDefaultOrdering is
		/// true. Both filter getters are dereferenced directly, so a FrontEndSession is required.
		/// </summary>
		private void ApplyAllOrdering(BasicCollection collection, bool SetDefaultOrdering)
		{
			if (SearchFilters.HasOrdering)
				SetViewFilterOrdering(collection, SearchFilters.Ordering);
			else if (AppliedFilters.HasOrdering)
				SetViewFilterOrdering(collection, AppliedFilters.Ordering);
			else if (collection.ViewFilter.Ordering.Count == 0 && SetDefaultOrdering)
				ApplyDefaultOrdering(collection);
		}

		/// <summary>
		/// The ordering column comes from Basic1/ImplicitOrdering, or "ProductName" when that is
		/// missing. Basic1/IsDescOrdering sets OrderType. With no configuration at all, the result
		/// is ProductName with OrderType false.
		/// </summary>
		private void ApplyDefaultOrdering(BasicCollection collection)
		{
			ArrayList orderingList = new ArrayList();
			// get configuration
			string implicitOrderingVal = (string)this.GetConfigValue("Basic1","ImplicitOrdering");
			// filling in the default value if none was found
			if (implicitOrderingVal == null)
				implicitOrderingVal = "ProductName";
			// creating oreder condition
			OrderCondition orderingCondition = new OrderCondition(implicitOrderingVal, 1);
			// loading order
			object config = this.GetConfigValue("Basic1", "IsDescOrdering");
			// When the config value is present it must be a bool, because the cast throws
			// otherwise.
			if (config != null)
				orderingCondition.OrderType = (bool)config;
			else
				orderingCondition.OrderType = false;
			// add all the constraints and set filtering
			orderingList.Add(orderingCondition);
			SetViewFilterOrdering(collection, orderingList);
		}

		/// <summary>
		/// Funkce prochazi rekurzivne jednotlive filtry ve search filters a vraci true pokud nesenli nalezen jeden z hledanych parametru
		/// </summary>
		private bool FindConstraint(InshopTreeNode root, string constraint, object Value, bool valueCheck)
		{
			// Depth-first walk: nodes whose Data is a SelectCondition are leaves compared by
			// constraint name, ignoring case, and any other node is searched recursively. With
			// valueCheck, PossibleValues must equal Convert.ToString(Value) exactly. A name match
			// with a different value does not stop the search.
			LayoutModule.SelectCondition rootData = null;

			for (int i = 0; i < root.Nodes.Count; i++)
			{
				if (root.Nodes[i].Data is LayoutModule.SelectCondition)
				{
					rootData = root.Nodes[i].Data as LayoutModule.SelectCondition;
					if (rootData.Constraint.ToLower() == constraint.ToLower())
					{
						if (valueCheck)
						{
							if (rootData.PossibleValues == Convert.ToString(Value))
								return true;
						}
						else
						{
							return true;
						}
					}
				}
				else
				{
					if (FindConstraint(root.Nodes[i], constraint, Value, valueCheck))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Funkce vymaze filtr, jestliže existuje constraint a jestli se shoduje value, když bude valueCheck true
		/// </summary>
		public bool RemoveConstraint(InshopTreeNode root, string constraint, object Value, bool valueCheck)
		{
			// Uses the same walk as FindConstraint but removes only the first matching leaf, from
			// its parent's node list, and then stops.
			LayoutModule.SelectCondition rootData = null;

			for (int i = 0; i < root.Nodes.Count; i++)
			{
				if (root.Nodes[i].Data is LayoutModule.SelectCondition)
				{
					rootData = root.Nodes[i].Data as LayoutModule.SelectCondition;
					if (rootData.Constraint.ToLower() == constraint.ToLower())
					{
						if (valueCheck)
						{
							if (rootData.PossibleValues == Convert.ToString(Value))
							{
								root.Nodes.RemoveAt(i);
								return true;
							}
						}
						else
						{
							root.Nodes.RemoveAt(i);
							return true;
						}
					}
				}
				else
				{
					if (RemoveConstraint(root.Nodes[i], constraint, Value, valueCheck))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// ParamsConstraints is read in pairs (i, i+1): node1 carries the property ID and node2 one
		/// or more value conditions. If the node count is odd, the last node is ignored.
		/// </summary>
		public bool RemoveParamConstraint(int idproperty, Object Value, bool valueCheck)
		{
			KeyValuePair<int, string> item;
			bool rc = false;

			for (int i = 0; i <= SearchFilters.ParamsConstraints.Nodes.Count - 2; i = i + 2)
			{
				InshopTreeNode node1 = SearchFilters.ParamsConstraints.Nodes[i];
				InshopTreeNode node2 = SearchFilters.ParamsConstraints.Nodes[i + 1];

				if (node2.Nodes.Count > 1)
				{
					// Children are scanned from the end so that RemoveAt(j) does not shift the
					// indexes still to be visited. In this branch, matches in several pairs can be
					// removed, because the loop continues until a pair becomes empty.
					for (int j = node2.Nodes.Count - 1; j >= 0; j--)
					{
						InshopTreeNode node3 = node2.Nodes[j];

						item = GetParamItem(node1, node3);

						if (item.Key == idproperty)
						{
							if (valueCheck)
							{
								// The stored value has already had "%" stripped by GetParamItem,
								// so a stored "%abc%" matches "abc".
								if (item.Value.CompareTo(Value) == 0)
								{
									node2.Nodes.RemoveAt(j);
									rc = true;
								}
							}
							else
							{
								node2.Nodes.RemoveAt(j);
								rc = true;
							}
						}
					}

					if (node2.Nodes.Count == 0)
					{
						// i+1 is removed before i so that index i still points at the pair's first
						// node. After the pair is removed, the loop stops.
						SearchFilters.ParamsConstraints.Nodes.RemoveAt(i + 1);
						SearchFilters.ParamsConstraints.Nodes.RemoveAt(i);
						break;
					}
				}
				else
				{
					// With at most one value child, the whole pair is removed on the first match,
					// and the loop stops there.
					item = GetParamItem(node1, node2);

					if (item.Key == idproperty)
					{
						if (valueCheck)
						{
							if (item.Value.CompareTo(Value) == 0)
							{
								SearchFilters.ParamsConstraints.Nodes.RemoveAt(i + 1);
								SearchFilters.ParamsConstraints.Nodes.RemoveAt(i);
								rc = true;
								break;
							}
						}
						else
						{
							SearchFilters.ParamsConstraints.Nodes.RemoveAt(i + 1);
							SearchFilters.ParamsConstraints.Nodes.RemoveAt(i);
							rc = true;
							break;
						}
					}
				}
			}

			return rc;
		}

		/// <summary>
		/// Returns false when there are no search filters or no constraints. Otherwise
		/// FindConstraint searches the constraint tree.
		/// </summary>
		public bool IsAppledConstraint(string constraint, Object Value, bool valueCheck)
		{
			bool ok = false;

			if (SearchFilters != null && SearchFilters.HasConstraints)
			{
				ok = FindConstraint(SearchFilters.Constraints.Root, constraint, Value, valueCheck);
			}

			return ok;
		}

		public string GetParamSearchValue(int idproperty)
		{
			return GetParamSearchValue(idproperty, null);
		}

		/// <summary>
		/// At least one full pair (two nodes) is needed before any lookup is made. Otherwise the
		/// result is null.
		/// </summary>
		public string GetParamSearchValue(int idproperty, EnumSearchOperator? searchOperator)
		{
			if (SearchFilters != null && SearchFilters.ParamsConstraints.Nodes.Count >= 2)
			{
				return GetParamSearchValue(SearchFilters, idproperty, searchOperator);
			}

			return null;
		}

		/// <summary>
		/// Returns null rather than an empty list when there is no complete pair.
		/// </summary>
		public List<string> GetAllParamSearchValues(int idproperty, EnumSearchOperator? searchOperator)
		{
			if (SearchFilters != null && SearchFilters.ParamsConstraints.Nodes.Count >= 2)
			{
				return GetAllParamSearchValues(SearchFilters, idproperty, searchOperator);
			}

			return null;
		}

		/// <summary>
		/// The property ID is parsed from node1's first child, and int.Parse throws on non-numeric
		/// text. The value is taken from node2 itself when it is a SelectCondition leaf, otherwise
		/// from its first child. "%" is then removed, so "%red%" becomes "red".
		/// </summary>
		private KeyValuePair<int, string> GetParamItem(InshopTreeNode node1, InshopTreeNode node2)
		{
			int PropertyID = int.Parse(((LayoutModule.SelectCondition)node1.Nodes[0].Data).PossibleValues);
			string PropertyValue = string.Empty;

			if (node2.Nodes.Count == 0 && node2.Data is LayoutModule.SelectCondition)
			{
				PropertyValue = ((LayoutModule.SelectCondition)node2.Data).PossibleValues;
			}
			else
				PropertyValue = ((LayoutModule.SelectCondition)node2.Nodes[0].Data).PossibleValues;

			PropertyValue = PropertyValue.Replace("%", string.Empty);

			KeyValuePair<int, string> item = new KeyValuePair<int, string>(PropertyID, PropertyValue);

			return item;
		}

		/// <summary>
		/// Like GetParamItem, but collects the value of every child of node2, each with "%"
		/// removed.
		/// </summary>
		private KeyValuePair<int, List<string>> GetParamItems(InshopTreeNode node1, InshopTreeNode node2)
		{
			int PropertyID = int.Parse(((LayoutModule.SelectCondition)node1.Nodes[0].Data).PossibleValues);
			string PropertyValue = string.Empty;
			List<string> PropertyValues = new List<string>();

			if (node2.Nodes.Count == 0 && node2.Data is LayoutModule.SelectCondition)
			{
				PropertyValue = ((LayoutModule.SelectCondition)node2.Data).PossibleValues;
				PropertyValue = PropertyValue.Replace("%", string.Empty);
				PropertyValues.Add(PropertyValue);
			}
			else
			{
				foreach (InshopTreeNode node in node2.Nodes)
				{
					PropertyValue = ((LayoutModule.SelectCondition)node.Data).PossibleValues;
					PropertyValue = PropertyValue.Replace("%", string.Empty);
					PropertyValues.Add(PropertyValue);
				}
			}

			KeyValuePair<int, List<string>> item = new KeyValuePair<int, List<string>>(PropertyID, PropertyValues);

			return item;
		}

		private string GetParamSearchValue(LayoutFilters SearchFilters, int idproperty)
		{
			return GetParamSearchValue(SearchFilters, idproperty, null);
		}

		/// <summary>
		/// Returns the first pair whose property ID matches. When an operator is given, it is read
		/// from the same node as the value, and a pair with a different operator is skipped in
		/// favour of later pairs.
		/// </summary>
		private string GetParamSearchValue(LayoutFilters SearchFilters, int idproperty, EnumSearchOperator? searchOperator)
		{
			if (SearchFilters.ParamsConstraints.Nodes.Count >= 2)
			{
				KeyValuePair<int, string> item;

				for (int i = 0; i <= SearchFilters.ParamsConstraints.Nodes.Count - 2; i = i + 2)
				{
					InshopTreeNode node1 = SearchFilters.ParamsConstraints.Nodes[i];
					InshopTreeNode node2 = SearchFilters.ParamsConstraints.Nodes[i + 1];

					item = GetParamItem(node1, node2);

					if (item.Key == idproperty)
					{
						bool returnOK = true;

						if (searchOperator != null)
						{
							EnumSearchOperator opType = 0;
							if (node2.Nodes.Count == 0 && node2.Data is LayoutModule.SelectCondition)
							{
								opType = ((LayoutModule.SelectCondition)node2.Data).SearchOperator;
							}
							else
								opType = ((LayoutModule.SelectCondition)node2.Nodes[0].Data).SearchOperator;

							returnOK = (searchOperator.Value == opType);
						}

						if (returnOK)
							return item.Value;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Gathers values from every matching pair rather than stopping at the first. Returns an
		/// empty list when nothing matches.
		/// </summary>
		private List<string> GetAllParamSearchValues(LayoutFilters SearchFilters, int idproperty, EnumSearchOperator? searchOperator)
		{
			List<string> searchList = new List<string>();

			if (SearchFilters.ParamsConstraints.Nodes.Count >= 2)
			{
				KeyValuePair<int, List<string>> items;

				for (int i = 0; i <= SearchFilters.ParamsConstraints.Nodes.Count - 2; i = i + 2)
				{
					InshopTreeNode node1 = SearchFilters.ParamsConstraints.Nodes[i];
					InshopTreeNode node2 = SearchFilters.ParamsConstraints.Nodes[i + 1];

					items = GetParamItems(node1, node2);

					if (items.Key == idproperty)
					{
						bool returnOK = true;

						if (searchOperator != null)
						{
							EnumSearchOperator opType = 0;
							if (node2.Nodes.Count == 0 && node2.Data is LayoutModule.SelectCondition)
							{
								opType = ((LayoutModule.SelectCondition)node2.Data).SearchOperator;
							}
							else
								opType = ((LayoutModule.SelectCondition)node2.Nodes[0].Data).SearchOperator;

							returnOK = (searchOperator.Value == opType);
						}

						if (returnOK)
							searchList.AddRange(items.Value);
					}
				}
			}

			return searchList;
		}

		/// <summary>
		/// objProfile must be a layout Profile, or the cast throws; the finally block still stops
		/// the timer. Each profile filter merges its constraint node into the full-time constraint
		/// root and its order conditions into the full-time ordering. Both live in the session-held
		/// FullTimeFilters, so the merged result persists.
		/// </summary>
		public void SetFullTimeFilters(object objProfile)
		{
			TimeLogStart("SetFullTimeFilters");

			try
			{
				Quaretix.InShop.LayoutModule.Profile profile = (Quaretix.InShop.LayoutModule.Profile)objProfile;
				ProfileFilter profileFilter = null;
				if (FullTimeFilters != null)
				{
					InshopTreeNode root = FullTimeFilters.Constraints.Root;

					for (int i = 0; i < profile.Filters.Count; i++)
					{
						profileFilter = profile.Filters[i];
						SetDbConstraints(profileFilter.Filter.SelectConditionNode, root);
						SetDbOrdering(profileFilter.Filter.OrderConditions, FullTimeFilters.Ordering);
					}
				}
			}
			finally
			{
				TimeLogStop("SetFullTimeFilters");
			}
		}

		/// <summary>
		/// The match ignores case. Null or empty text gives Equal, and unknown text gives NotUsed.
		/// For example, "GE" and "from" both give GreaterOrEqual.
		/// </summary>
		private EnumSearchOperator strToSearchOperator(string value)
		{
			if (string.IsNullOrEmpty(value))
				return EnumSearchOperator.Equal;

			switch (value.ToLower())
			{
				case "eq":
				case "equal":
				case "isequal":
					return EnumSearchOperator.Equal;
				case "empty":
					return EnumSearchOperator.IsEmpty;
				case "gt":
					return EnumSearchOperator.Greater;
				case "from":
				case "ge":
					return EnumSearchOperator.GreaterOrEqual;
				case "lt":
					return EnumSearchOperator.Less;
				case "to":
				case "le":
					return EnumSearchOperator.LessOrEqual;
				case "contains":
					return EnumSearchOperator.Contains;
				case "like":
					return EnumSearchOperator.Like;
			}

			return EnumSearchOperator.NotUsed;
		}

		/// <summary>
		/// Session-held full-time constraints are attached under the parent of the collection's
		/// filter root. Restrictions from the web config string are then added, joined with "and".
		/// </summary>
		public void ApplyFullTimeFilters(BasicCollection collection)
		{
            if (FullTimeFilters != null && FullTimeFilters.HasConstraints)
				SetViewFilter(collection, collection.ViewFilter.FilterRoot.Parent, FullTimeFilters.Constraints.Root);

			if (!string.IsNullOrEmpty(CfgFullTimeFilters))
			{
				Quaretix.InShop.Modules.ConditionParser.ApplyRestrictions(businessCore, collection, CfgFullTimeFilters, "and");
			}
		}

        /// <summary>
        /// Read from the web config once and cached. An empty value means ApplyFullTimeFilters
        /// skips the config restrictions.
        /// </summary>
        public string CfgFullTimeFilters
        {
            get
            {
                if (_cfgFullTimeFilters == null)
                    _cfgFullTimeFilters = this.getWebConfigValue("Catalogue.FullTimeFilters", string.Empty);
                return _cfgFullTimeFilters;
            }
        }
		/// <summary>
		/// Each SetAppliedFilters overload hands the session-backed AppliedFilters to
		/// SetAdHocFilters together with the given search table and/or ordering.
		/// </summary>
		public void SetAppliedFilters(InshopSearchTable searchTable, ArrayList orderingList)
		{
			SetAdHocFilters(AppliedFilters, searchTable, orderingList);
		}

		public void SetAppliedFilters(InshopSearchTable searchTable)
		{
			SetAdHocFilters(AppliedFilters, searchTable);
		}

		public void SetAppliedFilters(ArrayList orderingList)
		{
			SetAdHocFilters(AppliedFilters, orderingList);
		}

		#endregion
	}
}
