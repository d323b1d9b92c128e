/*
 * Partial WinForms code behind a codebook list control. It keeps the grid in step with its data
 * collection: it refreshes the collection, resizes the grid and clears a per-row cache, then
 * notifies open edit forms and reports record counts and status texts to another module through
 * the inter-module method invoker. It loads saved and fast filters from a FilterManager shared
 * through the infrastructure hashtable, and translates a Filter's levels into the collection's
 * dynamic SQL operator tree. It also builds the print menus once from the templates of controls
 * that implement IPrint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Quaretix.InShop.UserFilters;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Filter = Quaretix.InShop.UserFilters.Filter;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Bazovy ciselnikovy userControl pro InShop
    /// </summary>
    public partial class BaseCodebook : System.Windows.Forms.UserControl
    {
		/// <summary>
		/// Reloads the grid after every download, but checks for agendas edited on the server only
		/// when the transfer status reports OperationFinished.
		/// </summary>
		private void downloadChangesFinished(object sender, TransferEventArgs args)
		{
			RefreshGrid();
			if (args.Status == TransferStatus.OperationFinished)
				checkAgendEditedOnServerEx();
		}

		/// <summary>
		/// Disposes a control tree depth first, so children are disposed before their parent.
		/// Layout is suspended first so disposing children does not trigger relayout of a control
		/// that is about to go away. Controls already disposed are skipped, along with their
		/// subtree.
		/// </summary>
		private void DisposeAllControls(Control.ControlCollection controlCollection)
		{
			foreach (Control ctl in controlCollection)
			{
				if (!ctl.IsDisposed)
				{
					ctl.SuspendLayout();
					DisposeAllControls(ctl.Controls);
					ctl.Dispose();
				}
			}
		}

		/// <summary>
		/// Aktualizuje obsah ikon a zazanamu v tabulce po zmne vybeneho radku v daty v lazy acci
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="newIndex"></param>
		public virtual void EditedIndexChanged(SortedCollection dataCollection, int newIndex)
		{
			try
			{
				// Nothing to do when the grid is empty, the index falls outside the grid rows, or
				// that row is already selected.
				if (dgGrid.Rows.Count == 0 || newIndex >= dgGrid.Rows.Count
					|| newIndex < 0 || dgGrid.Rows[newIndex].Selected)
					return;

				// Acts only when the caller's collection compares equal to the one this grid
				// shows. Otherwise the index belongs to other data and is ignored.
				if (this.dataCollection != null && this.dataCollection.CompareTo(dataCollection))
				{
					if (newIndex <= this.dataCollection.Count - 1)
					{
						dgGrid.ClearSelection();
						if (dgGrid.RowCount >= newIndex)
						{
							// Scrolls before selecting so that the newly selected row is visible.
							dgGrid.FirstDisplayedScrollingRowIndex = newIndex;
							dgGrid.Rows[newIndex].Selected = true;
						}
						UpdateToolbar();
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged and swallowed, so a failed selection sync never reaches
				// the caller.
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// Odstrani datovy radek kese.
		/// Pouzije se pokud je radek na datavem serveru zmenen, pak se do DG nacte znovu
		/// </summary>
		/// <param name="rowIndex"></param>
		public void RemoveItemFromGridCache(int rowIndex)
		{
			// With the cache disabled there is nothing to evict. An out-of-range index is ignored
			// as well.
			if (!useGridCache)
				return;

			if (rowIndex < gridCache.Length && rowIndex >= 0)
			{
				// Clears the cached row data and invalidates the row so it is repainted and no
				// longer drawn from the stale slot.
				gridCache[rowIndex] = null;
				dgGrid.InvalidateRow(rowIndex);
			}
		}

		/// <summary>
		/// Titulek modalniho okna vyberu
		/// </summary>
		public virtual string ModalWindowCaption
		{
			get
			{
				if (infrastructure != null)
					return infrastructure.LanguageManager.GetString(259);	// Seznam
				else
					return string.Empty;
			}
		}
		
		/// <summary>
		/// Titulek okna ciselniku
		/// </summary>
		public virtual string WindowCaption
		{
			get
			{
				if (infrastructure != null)
					return infrastructure.LanguageManager.GetString(259);	// Seznam
				else
					return string.Empty;
			}
		}
		
		/// <summary>
		/// Outside a modal dialog a click opens the editor, but only when the Edit button is
		/// enabled. Inside a modal selection dialog the click confirms the dialog with OK instead.
		/// Unlike most handlers here, the exception is rethrown after logging.
		/// </summary>
		private void ProcessMouseDownClick()
		{
			try
			{
				if (this.masterModalDialog == null)
				{
					if(btnEdit.Enabled) EditItem();
				}
				else
					this.masterModalDialog.DialogResult = DialogResult.OK;
			}
			catch (Exception ex) 
			{
				ProtocolSender.Instance.LogException(ex, this.Infrastructure);
				throw;
			}
		}

        /// <summary>
        /// Vrati pole typu reprezentujici vsechna data, ktera ma smysl v referencni casti cache refreshovat
        /// </summary>
        /// <returns></returns>
		protected virtual Type[] getAllDataTypes()
		{
			// Default is null, meaning no extra types. RefreshAllData then skips the type-based
			// cache eviction.
			return null;
		}

        /// <summary>
        /// Evicts cached data for this codebook before reloading. Cache keys have the form
        /// "$$__&lt;type name&gt;__". They are removed for the collection's type name in lower case
        /// and in upper case, and for the config's SubItem name in lower case. After that come the
        /// types from getAllDataTypes. RefreshGrid runs last, so it reads fresh data.
        /// </summary>
        public virtual void RefreshAllData()
        {
            Type[] allTypes = getAllDataTypes();

			if (dataCollection != null)
			{
				BasicCollection col = dataCollection.BasicCollection;
				if (col != null)
				{
					infrastructure.CacheManager.RemoveAllByObjectType(string.Format("$$__{0}__", col.GetType().ToString().ToLower()));
					// dirty trick for collections with subitems - their basictype stays in collection..
					infrastructure.CacheManager.RemoveAllByObjectType(string.Format("$$__{0}__", col.GetType().ToString().ToUpper()));

					string st = dataCollection.BasicCollection.GetConfig().SubItem;
					infrastructure.CacheManager.RemoveAllByObjectType(string.Format("$$__{0}__", st.ToLower()));
				}
			}
			
            if (allTypes != null)
            {
                infrastructure.CacheManager.RemoveAllByObjectTypes(allTypes);
                BasicCollection.RemoveFromCacheBySubitemTypes(allTypes, infrastructure.BusinessCore);
            }

            RefreshGrid();
        }

        /// <summary>
        /// Refreshuje obsah primeho ciselniku se zjisteni prislusnych dat z dataly a update zobrazeni
        /// </summary>
        public virtual void RefreshGrid()
        {
            if (dataCollection != null)
            {
                // Remembered so open edit forms can be told whether the number of items changed.
                int countBefore = dataCollection.Count;
                dataCollection.Refresh();

                dgGrid.RowCount = dataCollection.Count;
            
                // The row count may have changed and rows may have shifted, so every cached row is
                // dropped before the grid repaints.
                clearGridCache();

                dgGrid.Refresh();
                UpdateToolbar();
                DoGridSelectionChanged();

                // A changed count makes each open form rebuild against the collection. An
                // unchanged count only refreshes the item each form shows.
                if(countBefore != dataCollection.Count)
                    DataCollectionChanged(true);
                else
                {
                    DataCollectionChanged(false);
                }
            }        
        }

        private void DataCollectionChanged(bool countChanged)
        {
            foreach (MasterEditForm f in openedForms)
            {
                if(countChanged)
                    f.DataCollectionChanged();
                else
                    f.RefreshActualItem(); 
            }
        }

        /// <summary>
        /// Selects the first row when rows exist but none is selected, so the grid gets focus with
        /// a current row.
        /// </summary>
        public void FocusGrid()
        {
            if (dgGrid.RowCount > 0 && dgGrid.SelectedRows.Count == 0)
                dgGrid.Rows[0].Selected = true;
			dgGrid.Focus();
		}
    
        /// <summary>
        /// When set, a click on the grid confirms this dialog rather than opening an editor. See
        /// ProcessMouseDownClick.
        /// </summary>
        public MasterModalDialog MasterModalDialog
        {
            get { return masterModalDialog; }
            set { masterModalDialog = value; }
        }

		protected void DoGridSelectionChanged()
		{
			// The early return below still runs the finally block, so the cursor and status are
			// restored even without infrastructure.
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				if(infrastructure == null)
					return;
				updateMenuMoveUpDownEnabled();

				ShowTempStatus(infrastructure.LanguageManager.GetString(728));    // Loading...
				// Pumps the message queue so the temporary status text is painted before the
				// possibly slow GridSelectionChanged override runs.
				Application.DoEvents();
				GridSelectionChanged();
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, this.Infrastructure);
			}
			finally
			{
				RestoreStatus();
				// Reports counts to the module identified by this GUID. A single page sends the
				// full count and the selected row count. Several pages send three values instead:
				// the loaded count, then the full count, then the selected count.
				if (this.infrastructure != null && this.infrastructure.InterModuleMethodInvoker != null &&
					this.DataCollection != null && this.DataGrid != null && this.DataGrid.SelectedRows != null)
				{
					if(this.DataCollection.PageCount == 1)
					{
						this.infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "ShowRecordsCount", new object[] { this.DataCollection.FullCount, this.DataGrid.SelectedRows.Count });
					}
					else
					{
						this.infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "ShowRecordsCount", new object[] { this.DataCollection.Count, this.DataCollection.FullCount, this.DataGrid.SelectedRows.Count });
					}
				}
				// RestoreStatus above cleared the temporary text, so a running search is shown
				// again.
				if (_searching)
					this.ShowTempStatus(getText("StatusSearchInProgress")); // Search in progress
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// This method and the three status helpers below all forward to the same module through
		/// the invoker. Without infrastructure or an invoker they silently do nothing.
		/// </summary>
		public void ShowStatus(string text)
		{
			if (this.infrastructure != null && this.infrastructure.InterModuleMethodInvoker != null)
				this.infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "UpdateStatusLabelInfo", new object[] { text });
		}

		public void RestoreStatus()
		{
			if (this.infrastructure != null && this.infrastructure.InterModuleMethodInvoker != null)
				this.infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "RestoreStatus", new object[] { });
		}

		public void ShowTempStatus(string text)
		{
			if (this.infrastructure != null && this.infrastructure.InterModuleMethodInvoker != null)
				this.infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "ShowTempStatus", new object[] { text });
		}
		private void ShowTempStatus(string text, int timeout)
		{
			if (this.infrastructure != null && this.infrastructure.InterModuleMethodInvoker != null)
				this.infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "ShowTempStatus", new object[] { text, timeout });
		}

		/// <summary>
		/// Hook for derived codebooks, called from DoGridSelectionChanged after the status text has
		/// been shown.
		/// </summary>
		public virtual void GridSelectionChanged()
		{
		}

		public virtual void DataObjectChanged()
        {
        }

		/// <summary>
		/// Returns null for a missing collection or an index outside 0..Count-1, instead of
		/// throwing.
		/// </summary>
		public virtual Quaretix.InShop.Modules.IInShopItem GetItemFromCollection(int index)
		{
			if (dataCollection != null && index >= 0 && index <= dataCollection.Count - 1)
			{
				return (Quaretix.InShop.Modules.IInShopItem)dataCollection[index];
			}

			return null;
		}

        /// <summary>
        /// Finds the first open edit form in preview mode whose current item has this primary key.
        /// Returns null when there is none.
        /// </summary>
        public MasterEditForm GetOpenedMasterForm(int primaryKeyID)
        {
            MasterEditForm openedForm = null;
            foreach(MasterEditForm mef in openedForms)
            {
                if (mef.EditorMode == EditorModes.emPreview && ((BaseBusinessObject)mef.DataCollection[mef.Index]).PrimaryKey == primaryKeyID)
                {
                    openedForm = mef;
                    break;
                }
            }
            return openedForm;
        }

        /// <summary>
        /// Pripravi (naconfiguruje) ciselnik. 
        /// </summary>
        public virtual void InitializeCodebook()
		{
			// Settings and print templates are loaded only while SettingsLoaded is false, so
			// repeated calls do not reload them.
			if (!SettingsLoaded)
			{
				LoadSettings();
				LoadPrintTemplates();
			}
		}

		/// <summary>
		/// Ulozi nastaveni ciselniku a finalizuje jeho instanci
		/// </summary>
		public virtual void FinalizeCodebook()
		{
			// Settings are saved before the open forms are disposed.
			SaveSettings();

			// Finalize opened forms
			if (this.openedForms.Count > 0)
			{
				// Iterates backwards because, per the existing note, Dispose alters the
				// openedForms collection. Going from the end keeps the remaining indices valid.
				for (int i = this.openedForms.Count-1; i >= 0; i--)
				{
					MasterEditForm meForm = this.openedForms[i]; //meForm.Dispose() mska Collection!!!
					meForm.Dispose();                     // a .Dispose() ma Formular pri zavreni nastavit HideOnClose = false
					meForm = null;
				}
				this.openedForms.Clear();
			}
		}

		/// <summary>
		/// Provede akci po zmene aktivniho jazyka
		/// </summary>
		/// <param name="language"></param>
		public virtual void ActiveLanguageChanged(Language language)
		{
			// Open forms update their own controls first. Then the grid is refreshed so its rows
			// pick up the new language.
			foreach(MasterEditForm meForm in openedForms)
				((IMasterEditControl)meForm.ClientUserControl).ActiveLanguageChanged();
			RefreshGrid();
		}

		/// <summary>
		/// Provede akci po zmene standardni meny
		/// </summary>
		/// <param name="currency"></param>
		public virtual void DefaultCurrencyChanged(Currency currency)
		{
			// Same order as a language change: open forms first, then the grid, so amounts are
			// redrawn in the new currency.
			foreach(MasterEditForm meForm in openedForms)
				((IMasterEditControl)meForm.ClientUserControl).DefaultCurrencyChanged();
			RefreshGrid();
		}

		public virtual void OnItemDeleted()
		{
		}

		/// <summary>
		/// Poleme si aktualni zaznam
		/// </summary>
		/// <returns></returns>
		public virtual object GetSelectedObject()
		{
			// Only the first selected row is used, even when several are selected.
			if (dgGrid.SelectedRows.Count == 0)
				return null;
			else
				return GetItemFromCollection(dgGrid.SelectedRows[0].Index);
		}


		#region Filter

		private void LoadFilters()
		{
			// Without a module ID there are no stored filters. The fast filters are then left as
			// they were.
			if (moduleID == Guid.Empty)
            {
                filters = null;
            }
            else
			{
				Cursor.Current = Cursors.WaitCursor;

				try
				{
					// One FilterManager is shared through the infrastructure hashtable. The first
					// caller creates and stores it, and later codebooks reuse it.
					FilterManager fm = (FilterManager)infrastructure.GetObjectFromHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager);

					if(fm == null)
					{
						fm = new FilterManager(infrastructure);
						infrastructure.SetObjectToHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager, fm);
					}

					List<Filter> listTmp = new List<Filter>();
					// Each listed filter is reloaded by ID through GetFilter. An empty list turns
					// into a null filters field, which SetFilterNames passes on as a null Filters
					// list.
					listTmp = fm.GetFilters(moduleID);
					if (listTmp.Count > 0)
					{
						filters = new List<Filter>();
						foreach(Filter fltr in listTmp)
						{
							filters.Add(fm.GetFilter(fltr.ID));
						}
					}
					else
						filters = null;

					SetFilterNames();

					List<Filter> filtersFast = fm.GetFastFilters(moduleID);

					List<FastFilter> lfilters = new List<FastFilter>();
					string keyPrefix = getTextKeyPrefix();

					foreach (Filter f in filtersFast)
					{
						// The caption key is the control's type name followed by ".FastFilter."
						// and the filter name, for example "C.FastFilter.F" for class C and filter
						// F. A missing translation falls back to the filter name.
						string text = Infrastructure.LanguageManager.GetString("Normal", keyPrefix + "FastFilter." + f.Name);
						if (string.IsNullOrEmpty(text))
							text = f.Name;

						FastFilter ff = new FastFilter(fm.GetFilter(f.ID), text);
						lfilters.Add(ff);
					}

					FastFilters = lfilters;
				}
				finally
				{
					// The cursor is reset even when loading throws. The exception itself still
					// propagates.
					Cursor.Current = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Looks the key up in the context of this control. If nothing is found, the key itself is
		/// returned.
		/// </summary>
		protected string getText(string key) { return getText(key, key); }
		protected string getText(string key, string defValue)
		{
			if (this.Infrastructure != null && this.Infrastructure.LanguageManager != null)
			{
				string text = this.Infrastructure.LanguageManager.GetString(this, "Normal", key);
				if (string.IsNullOrEmpty(text))
					return defValue;
				else
					return text;
			}
			else
				return defValue;
		}

		/// <summary>
		/// Unlike getText, looks the key up without the control context, and defaults to an empty
		/// string.
		/// </summary>
		protected string getTextAbs(string key) { return getTextAbs(key, string.Empty); }
		protected string getTextAbs(string key, string defValue)
		{
			if (this.Infrastructure != null && this.Infrastructure.LanguageManager != null)
			{
				string text = this.Infrastructure.LanguageManager.GetString("Normal", key);
				if (string.IsNullOrEmpty(text))
					return defValue;
				else
					return text;
			}
			else
				return defValue;
		}

		#region QuickFilter

		/// <summary>
		/// Overridable name of the date column used by period quick filters.
		/// </summary>
		protected virtual string DateConstraintName
		{
			get{ return "DateCreated"; }
		}

		/// <summary>
		/// Builds a one-level AND filter for the half-open interval from &lt;= date &lt; to on
		/// DateConstraintName, so adjacent periods do not overlap. A null period gives a null
		/// filter.
		/// </summary>
		private Filter createFilterForPeriod(Period period)
		{
			if (period == null)
				return null;

			Filter filter = new Filter();
			filter.AccountID = 0;
			
			FilterLevel level = new FilterLevel();
			level.LogicalOperator = EnumLogicalOperator.And;

			SelectCondition sc1 = new SelectCondition();
			sc1.Constraint = new Constraint();
			sc1.Constraint.ConstraintName = DateConstraintName;
			sc1.Constraint.DataType = typeof(DateTime);
			sc1.SearchOperator = EnumSearchOperator.greaterThanOrEqual;
			sc1.Value = period.from;
			level.SelectConditions.Add(sc1);

			SelectCondition sc2 = new SelectCondition();
			sc2.Constraint = new Constraint();
			sc2.Constraint.ConstraintName = DateConstraintName;
			sc2.Constraint.DataType = typeof(DateTime);
			sc2.SearchOperator = EnumSearchOperator.lessThan;
			sc2.Value = period.to;
			level.SelectConditions.Add(sc2);
			
			filter.Levels.Add(level);

			return filter;
		}

		private string getTextKeyPrefix()
		{
			string keyPrefix = this.GetType().Name;
			keyPrefix += ".";
			return keyPrefix;
		}

		/// <summary>
		/// Pushes only the filter names to the filter control. A null list clears it.
		/// </summary>
		private void SetFilterNames()
		{
			if (filters == null)
				ftcFilter.Filters = null;
			else
			{
				List<string> filterNames = new List<string>();
				foreach (Filter f in filters)
				{
					filterNames.Add(f.Name);
				}

				ftcFilter.Filters = filterNames;
			}
		}

		#region quick filter

		/// <summary>
		/// Not and NamedEx map to the plain AND and OR operators. The surrounding NOT is added
		/// separately in ProcessLevelToCollection, so together they give NOT(AND …) and NOT(OR …).
		/// </summary>
		private EnumBindOperator GetEnumBindOperator(EnumLogicalOperator logicalOperator)
		{
			switch (logicalOperator)
			{
				case EnumLogicalOperator.And:
					return EnumBindOperator.AND;

				case EnumLogicalOperator.Not:
					return EnumBindOperator.AND;

				case EnumLogicalOperator.Or:
					return EnumBindOperator.OR;

				case EnumLogicalOperator.NamedEx:
					return EnumBindOperator.OR;

				default:
					return EnumBindOperator.AND;
			}

		}

		/// <summary>
		/// startsWith shares LIKE with like, and the two differ only in the pattern built in
		/// ProcessLevelToCollection. The day-offset operators compare against a date expression.
		/// Unknown values fall back to ISEQUAL.
		/// </summary>
		private EnumCompareOperator GetEnumCompareOperator(EnumSearchOperator searchOperator)
		{
			switch (searchOperator)
			{
				case EnumSearchOperator.equal:
					return EnumCompareOperator.ISEQUAL;

				case EnumSearchOperator.notEqual:
					return EnumCompareOperator.NONEQUAL;

				case EnumSearchOperator.lessThan:
					return EnumCompareOperator.LESS;

				case EnumSearchOperator.like:
					return EnumCompareOperator.LIKE;

				case EnumSearchOperator.greaterThan:
					return EnumCompareOperator.HIGHER;

				case EnumSearchOperator.greaterThanOrEqual:
					return EnumCompareOperator.HIGHEREQUAL;

				case EnumSearchOperator.lessThanOrEqual:
					return EnumCompareOperator.LESSEQUAL;

				case EnumSearchOperator.startsWith:
					return EnumCompareOperator.LIKE;

				case EnumSearchOperator.lessThanDayOffset:
					return EnumCompareOperator.LESS;

				case EnumSearchOperator.greaterThanOrEqualDayOffset:
					return EnumCompareOperator.HIGHEREQUAL;

				case EnumSearchOperator.equalDayRangeOffset:
					return EnumCompareOperator.BETWEEN;

				default:
					return EnumCompareOperator.ISEQUAL;
			}
		}

		/// <summary>
		/// The first pass adds the ordinary conditions under FilterRoot. A second pass, run only
		/// for parameter-search filters, adds the parameter conditions under ParamsFilterRoot.
		/// </summary>
		protected void ApplyFilterToCollection(Filter filter, BasicCollection collection)
		{
			ProcessLevelToCollection(filter.Levels, collection, null, false);
			if (filter.IsParamSearch())
				ProcessLevelToCollection(filter.Levels, collection, null, true);
		}

		/// <summary>
		/// Recursively mirrors the filter levels as a tree of bind operators. Each level hangs
		/// under the given parent, or under one of the two roots, chosen by paramSearch.
		/// </summary>
		private void ProcessLevelToCollection(BindingList<FilterLevel> levels, BasicCollection collection, FilterBindOperator parentBind, bool paramSearch)
		{
			// The parameter is copied because parentBind is reused below as the current level's
			// operator. rootBind keeps every sibling level attached to the same parent.
			FilterBindOperator rootBind = parentBind;
			FilterBindOperator currentParent;
			FilterBindOperator levelBind;
			FilterBindOperator tmpBind;
			Property prop;

			foreach (FilterLevel level in levels)
			{
				currentParent = null;

				if (paramSearch && (level.IsParamSearch() == false))
					continue;

				if (rootBind == null)
				{
					if (paramSearch == false)
						levelBind = collection.DynamicSql.FilterRoot;
					else
						levelBind = collection.DynamicSql.ParamsFilterRoot;
				}
				else
					levelBind = rootBind;

				// Negated levels get a NOT node first, and the level's own AND or OR operator is
				// placed beneath it.
				if (level.LogicalOperator == EnumLogicalOperator.Not || level.LogicalOperator == EnumLogicalOperator.NamedEx)
				{
					tmpBind = levelBind.AddFilterOperator(EnumBindOperator.NOT);
					levelBind = tmpBind;
				}

				parentBind = levelBind.AddFilterOperator(GetEnumBindOperator(level.LogicalOperator));

				foreach (SelectCondition sc in level.SelectConditions)
				{
					// The two checks keep the passes disjoint. Each condition is emitted only in
					// the pass that matches its constraint.
					if (paramSearch && (sc.Constraint.IsParamSearch() == false))
						continue;

					if (paramSearch == false && (sc.Constraint.IsParamSearch()))
						continue;


					FilterBindOperator currentParentBind = parentBind;
					if (paramSearch)
					{
						// A parameter condition without a known property is skipped. Otherwise an
						// AND group matching PropertyID is added, and the value itself goes into a
						// sibling OR group under the same parent.
						if(string.IsNullOrEmpty(sc.PropertyUID))
							continue;
						
						prop = infrastructure.BusinessCore.GetProperty(sc.PropertyUID);
						if (prop == null)
							continue;
						
						currentParentBind = parentBind.AddFilterOperator(EnumBindOperator.AND);
						WhereFilterValue wfvTmp = currentParentBind.AddFilterValue(infrastructure.BusinessCore.Config.GetConstraint("PropertyID"));
						wfvTmp.Value = prop.IDProperty;
						wfvTmp.CompareOperator = EnumCompareOperator.ISEQUAL;

						currentParentBind = parentBind.AddFilterOperator(EnumBindOperator.OR);
					}

					WhereFilterValue wfv = currentParentBind.AddFilterValue(infrastructure.BusinessCore.Config.GetConstraint(sc.Constraint.ConstraintName));
					wfv.CompareOperator = GetEnumCompareOperator(sc.SearchOperator);

					if (sc.SearchOperator == EnumSearchOperator.like && sc.Value is string)
					{
						// Escapes a literal % as [%], turns ? into _ and * into %, then wraps the
						// result for a contains match. For example, "ab*c?" becomes "%ab%c_%", and
						// a blank value becomes "%", which matches everything.
						string val = ((System.Object)sc.Value).ToString().Trim().Replace("%", "[%]").Replace('?', '_').Replace('*', '%');
						if (val == string.Empty)
							val = "%";
						else
							val = "%" + val + "%";

						wfv.Value = val;
					}
					else if (sc.SearchOperator == EnumSearchOperator.startsWith && sc.Value is string)
					{
						// Same escaping as like, but only a trailing % is added, so "ab?" becomes
						// "ab_%".
						string val = ((System.Object)sc.Value).ToString().Trim().Replace("%", "[%]").Replace('?', '_').Replace('*', '%');
						if (val == string.Empty)
							val = "%";
						else
							val = val + "%";

						wfv.Value = val;
					}
					else if (sc.SearchOperator == EnumSearchOperator.lessThanDayOffset)
					{
						// Sends a SQL date expression rather than a literal date. A value of 7
						// gives "DateAdd(day, -7, GetDate())". sc.Value must hold a boxed double
						// here, or the unboxing cast throws.
						wfv.Value = "DateAdd(day, " + (-(double)sc.Value).ToString() + ", GetDate())"; // vraci CONSTv hodnote datum
					}
					else if (sc.SearchOperator == EnumSearchOperator.greaterThanOrEqualDayOffset)
					{
						wfv.Value = "DateAdd(day, " + (-(double)sc.Value).ToString() + ", GetDate())"; // vraci CONSTv hodnote datum
					}
					else
					{
						// Enum values are sent as their integer values.
						if (sc.Value is Enum)
							wfv.Value = Convert.ToInt32(sc.Value);
						else
							wfv.Value = sc.Value;
					}
				}
				// Child levels attach under this level's operator, so they combine with its
				// conditions through its AND or OR.
				if (level.ChildLevels.Count > 0)
				{
					currentParent = parentBind;
					ProcessLevelToCollection(level.ChildLevels, collection, currentParent, paramSearch);
				}
				// A level that produced no conditions is removed from levelBind, which is the NOT
				// node when one was inserted.
				if (parentBind.ChildItems.Count == 0)
				{
					levelBind.ChildItems.Remove(parentBind);
				}
			}
		}

		#endregion

		/// <summary>
		/// Applying a filter rebuilds the data through DoPrepareData(true), then refreshes the
		/// selection-dependent UI and counts. Failures are logged, not thrown.
		/// </summary>
		private void ftcFilter_OnActivateFilterClicked(object sender, bool buttonState)
        {
            try
            {
                DoPrepareData(true);
                DoGridSelectionChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

		private void CheckConstraints()
		{
			if (infrastructure != null)
			{
				// The stored procedure returns a count, and constraints are reported as present
				// only when it is exactly 1.
				int cnt = Convert.ToInt32(infrastructure.DbEngine.ExecuteScalar("DSG_Filters_ModuleConstraintsExists", new object[] { moduleID }));
				ftcFilter.ConstraintExists = (cnt == 1);
			}
		}

		#endregion

		private void CreatePrintButtons()
		{
			// The flag is set before any work, so the menus are built at most once, even when
			// there are no templates or the early return is taken.
			if (printButtonsCreated)
				return;
			printButtonsCreated = true;

			// The IPrint interface is found by its full name through reflection before this
			// control is cast to it.
			if (this.GetType().GetInterface("Quaretix.InShop.Designer.Modules.IPrint") != null)
			{
				if (((IPrint)this).SupportPrinting)
				{
					List<PrinterTemplate> templates = ((IPrint)this).GetPrintTemplates();
					if (templates == null)
						return;

					if (templates.Count > 0)
					{
						tsToolStrip.Items.Add(new ToolStripSeparator());

						printButton = new ToolStripDropDownButton();
						printButton.Image = Properties.Resources.printer;
						printButton.Text = Infrastructure.LanguageManager.GetString(1772); // Tisk
						printButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;

						printStrip = new ToolStripMenuItem();
						printStrip.Image = Properties.Resources.printer;
						printStrip.Text = Infrastructure.LanguageManager.GetString(1772); // Tisk
						((ToolStripMenuItem)printStrip).DropDownDirection = ToolStripDropDownDirection.Right;

						tsToolStrip.Items.Add(printButton);

						// Every template gets a separate menu item in the toolbar drop-down and in
						// the context menu, because a ToolStripItem can belong to only one item
						// collection at a time. The Tag carries the template to printButton_Click.
						for (int i = 0; i < templates.Count; i++)
						{
							ToolStripMenuItem item = new ToolStripMenuItem(
								templates[i].TemplateName,
								(templates[i].Image != null) ? templates[i].Image : Properties.Resources.printer);
							item.Tag = templates[i];
							item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
							item.Click += new EventHandler(printButton_Click);
							item.TextImageRelation = TextImageRelation.ImageBeforeText;
							printButton.DropDownItems.Add(item);


							item = new ToolStripMenuItem(
								templates[i].TemplateName,
								(templates[i].Image != null) ? templates[i].Image : Properties.Resources.printer);
							item.Tag = templates[i];
							item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
							item.Click += new EventHandler(printButton_Click);
							item.TextImageRelation = TextImageRelation.ImageBeforeText;
							((ToolStripMenuItem)printStrip).DropDownItems.Add(item);
						}

						// Custom-template entry for the toolbar. Its text comes from getText with
						// a built-in fallback, while the context-menu copy below uses a numbered
						// language string.
						ToolStripMenuItem itemTmpl = new ToolStripMenuItem(
							getText("tsPrintByCustomTemplate", "Podle vlastní šablony..."),
							Properties.Resources.printer);
						itemTmpl.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
						itemTmpl.Click += new EventHandler(printButtonByOwnTemplate_Click);
						itemTmpl.TextImageRelation = TextImageRelation.ImageBeforeText;
						printButton.DropDownItems.Add(itemTmpl);

						itemTmpl = new ToolStripMenuItem(
							infrastructure.LanguageManager.GetString(2670), // Podle vlastní šablony...
							Properties.Resources.printer);
						itemTmpl.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
						itemTmpl.Click += new System.EventHandler(printButtonByOwnTemplate_Click);
						itemTmpl.TextImageRelation = TextImageRelation.ImageBeforeText;
						((ToolStripMenuItem)printStrip).DropDownItems.Add(itemTmpl);

						printButton.DropDownItems.Add(new ToolStripSeparator());

						// Adding and removing templates are offered only in the toolbar drop-down,
						// not in the context menu.
						itemTmpl = new ToolStripMenuItem(
							infrastructure.LanguageManager.GetString(3510), // Pridat šablonu
							Properties.Resources.btnAddProperty);
						itemTmpl.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
						itemTmpl.Click += new System.EventHandler(AddOwnPrintButtonTemplate_Click);
						itemTmpl.TextImageRelation = TextImageRelation.ImageBeforeText;
						printButton.DropDownItems.Add(itemTmpl);

						removeTemplateButton = new ToolStripMenuItem(
							infrastructure.LanguageManager.GetString(3511), // Odstranit šablonu
							Properties.Resources.btnDeleteProperty);
						removeTemplateButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
						removeTemplateButton.TextImageRelation = TextImageRelation.ImageBeforeText;
						printButton.DropDownItems.Add(removeTemplateButton);

						printButton.DropDownItems.Add(new ToolStripSeparator());

						if (printStrip != null)
						{
							// A separator is added only when the context menu already has items,
							// so the menu never starts with one.
							if (this.ContextMenuStrip.Items.Count > 0)
								this.ContextMenuStrip.Items.Add(new ToolStripSeparator());

							this.ContextMenuStrip.Items.Add(printStrip);
						}
					}
				}
			}
		}

		#endregion
	}
}
