/*
 * Builds the text of a SQL Server query for one statistics report from a ReportSetting and a
 * DBResultSetting, and returns it in a Query together with the date range and the flags a caller
 * needs to bind parameters. getCommand is the entry point. It settles the date range, which may
 * come from a fixed results period and, for by-time reports, is aligned to weeks or months. It
 * then builds the report conditions and loops over aux indexes, calling getJoin and then
 * createOneSelectWithConditions to get one SELECT per index, and finally adds sorting, a totals
 * statement and an optional pre-command. Calculated columns are expanded from the calculatedFields
 * table or from name prefixes. getCommand writes instance state (_resultsPeriod,
 * _prevResultsPeriod, _resIDPeriod, _period, _selPeriodParamsRequired) that later steps and the
 * public properties read, so those values mean something only after getCommand has run.
 */
using System;
using System.Collections;
using System.Data.SqlClient;


namespace Quaretix.InShop.Modules.Statistics
{
	/// <summary>
	/// Turns one report's settings into SQL text. Virtual hooks such as getJoin, getItemsTable,
	/// getPreCommand and the date-condition methods let a subclass change single parts while
	/// getCommand keeps the overall assembly.
	/// </summary>
	public class CommandBuilder
	{

		/// <summary>
		/// Set to false in getCommand when getTotalSelectDisabled returns true. Nothing shown sets
		/// it back, so once disabled, the totals statement stays off for every later getCommand
		/// call on this instance.
		/// </summary>
		private bool _TotalSelectEnabled = true;

		/// <summary>
		/// Picks how the totals statement is built: true sums the columns of the main select, false
		/// re-reads rows of the result table at the selection's IDPeriod.
		/// </summary>
		private bool _TotalAsSum = true;
		protected ReportSetting _setting;
		private Period _period;
		private DBResultSetting _dbResult;
		/// <summary>
		/// Granularity of the result rows, written as Res.IDPeriod in date conditions. It starts
		/// from the setting and is replaced by the fixed results period's type when one is
		/// configured.
		/// </summary>
		protected PeriodTypeEnum _resIDPeriod;
		private bool _selPeriodParamsRequired = false;
		private bool _CompareWithPrevious = false;
		private bool _useDailyAvgForCompare = true;
		private bool _forceGroupByTime = false;
		private string _paramsPrefix = "";

		/// <summary>
		/// Read only through the "selected" key in getSelectedValue, which supplies the value
		/// filtered on in detail mode.
		/// </summary>
		private Hashtable _detailParams = null;
		private bool _isDetail = false;
		/// <summary>
		/// ID reportu pro souhrn ShopTotals
		/// </summary>
		protected int _shopTotalsIDReport = 0;

		/// <summary>
		/// Both periods are reset and recomputed by every getCommand call. _prevResultsPeriod stays
		/// null unless comparison with the previous period is on.
		/// </summary>
		protected Period _resultsPeriod = null;
		protected Period _prevResultsPeriod = null;
		/// <summary>
		/// When true, a custom period in a non-by-time report is read through summarized derived
		/// tables split into day and month parts (see getAbnormalDateCondition) instead of a single
		/// IDPeriod filter.
		/// </summary>
		protected bool _summarizeAbnormalPeriodEnabled = true;

        /// <summary>
        /// When this equals "ENG", getCalculatedField replaces ".CZName" with ".ENName" in
        /// calculated expressions, which switches the country column.
        /// </summary>
        public string langCode = "";

		/// <summary>
		/// dbResult is stored as given; a null one is reported only later, when getCommand throws
		/// EUnknownReport. setting is dereferenced here, so it must not be null.
		/// </summary>
		public CommandBuilder( DBResultSetting dbResult, ReportSetting setting, Period forPeriod )
		{
            _setting = setting;
			_period = forPeriod;
            _CompareWithPrevious = _setting.CompareWithPrevious;
            _dbResult = dbResult;
			_resIDPeriod = _setting.ResIDPeriod;
		}

		/// <summary>
		/// withTotal appends a second statement after ";" that returns totals, withSort appends
		/// ORDER BY, and withTop limits each SELECT with TOP.
		/// </summary>
		public virtual Query getCommand(bool withTotal, bool withSort, bool withTop)
		{
            // The setting's dates are the default, and a period passed to the constructor
            // overrides them.
            DateTime StartDate = _setting.StartDate;
            DateTime EndDate = _setting.EndDate;

			if (_period != null)
			{
                StartDate = _period.StartDate;
                EndDate = _period.EndDate;
			}

            Period prevPeriod = null;
			_prevResultsPeriod = null;
			bool customPeriod = false;

			// MakeOuter runs before the copy on the next line, so _resultsPeriod starts from the
			// adjusted main period. The main period is also handed back as Query.SelPeriod.
			Period mainPeriod = new Period(StartDate, EndDate, false);
			mainPeriod.MakeOuter();

			_resultsPeriod = new Period(mainPeriod);
            bool fixedPeriod = false;
            // _resultsPeriod must already be set here, because getFixedResultsPeriod starts the
            // fixed period at _resultsPeriod.StartDate. The fixed period then also replaces
            // _period, _resIDPeriod and the working dates, so later calls on this instance start
            // from it.
            if (getIsFixedResultsPeriod())
            {
                _resultsPeriod = getFixedResultsPeriod();
				_resIDPeriod = _resultsPeriod.Type;
				_period = _resultsPeriod;
                StartDate = _period.StartDate;
				EndDate = _period.EndDate;

                // customPeriod feeds splitPeriod below, which decides whether summarized split
                // tables are used.
                customPeriod = (_resultsPeriod.Type == PeriodTypeEnum.Custom);
				fixedPeriod = true;
            }
            else
                customPeriod = (mainPeriod.Type == PeriodTypeEnum.Custom);

			DBResultSetting res = _dbResult;
			// The null check comes after the period work, so a missing result setting is only
			// reported once the periods have already been recomputed.
			if (res == null)
				throw new EUnknownReport("Unknown report requested: " + _setting.Selection);

			// By-time alignment applies only when the result granularity differs from the
			// selection granularity.
			bool byTime = _setting.ByTime && (_resIDPeriod != _setting.SelIDPeriod);

			if (byTime)
			{
				// For weeks and months the start moves to the start of its period and the end to
				// the end of the period containing EndDate. Days and any other type leave the
				// dates as they are.
				switch (_resIDPeriod)
				{
					case PeriodTypeEnum.Day:
						break;
					case PeriodTypeEnum.Week:
						StartDate = MyCal.getPeriodStartEx(SelPeriodTypeEnum.Week, StartDate);
						DateTime newEndDate = MyCal.getPeriodStartEx(SelPeriodTypeEnum.Week, EndDate);
						EndDate = MyCal.getPeriodEndEx(SelPeriodTypeEnum.Week, newEndDate, EndDate);
						break;
					case PeriodTypeEnum.Month:
						StartDate = MyCal.getPeriodStartEx(SelPeriodTypeEnum.Month, StartDate);
						DateTime newEndDate2 = MyCal.getPeriodStartEx(SelPeriodTypeEnum.Month, EndDate);
						EndDate = MyCal.getPeriodEndEx(SelPeriodTypeEnum.Month, newEndDate2, EndDate);
						break;
				}
			}

			// The previous period is derived from the possibly aligned dates. With a fixed results
			// period it is rebuilt from the start of the _prevResultsPeriod just assigned, using
			// the fixed type, and multiplied by the configured count when that count is above 1.
			if (_CompareWithPrevious)
			{
				prevPeriod = (new Period(StartDate, EndDate, false)).getPrevPeriod();
				_prevResultsPeriod = new Period(prevPeriod);
                if (_setting.Options.FixedResultsPeriod != null && _setting.Options.FixedResultsPeriod.HasValue)
                {
                    _prevResultsPeriod = new Period(PrevResultsPeriod.StartDate, asSelPeriodTypeEnum(_setting.Options.FixedResultsPeriod.Value), true);
					if (_setting.Options.FixedResultsPeriodCount > 1) _prevResultsPeriod.Multiply(_setting.Options.FixedResultsPeriodCount);
				}
			}

            // A split period moves all date filtering into the summarized derived tables, so the
            // plain date conditions stay empty.
            bool splitPeriod = (customPeriod && !_setting.ByTime && _summarizeAbnormalPeriodEnabled);

            string resCond1;
            string prevCond1;
            if (splitPeriod)
            {
                resCond1 = "";
                prevCond1 = "";
            }
            else
            {
                // Without a split this gives text such as "Res.IDPeriod=<n> AND
                // Res.DateFrom>=@StartDate and Res.DateTo<=@EndDate", where n is the integer value
                // of _resIDPeriod.
                resCond1 = getDateCondition((int)_resIDPeriod, _resultsPeriod, false, splitPeriod);
                prevCond1 = getDateCondition((int)_resIDPeriod, PrevResultsPeriod, true, splitPeriod);
            }

			// For example, PageLen 20 gives TOP 200. By-time reports use a flat 100.
			int itemsLimit = _setting.PageLen * 10;
			if (_setting.ByTime)
			{
				itemsLimit = 100;
			}

			bool unionResults = false;
			bool NonZeroItemsOnly = _setting.NonZeroItemsOnly;

			// Customer selections are further limited to the current root level through
			// Res.IDRootLevel.
			unionResults = _setting.Selection.ToLower().StartsWith("customer");
			// Result table 2 forces the non-zero filter unless the report runs by time.
			NonZeroItemsOnly = NonZeroItemsOnly || ((res.ResTable == 2) && !_setting.ByTime);

			// ReportCondition goes into the summarized tables, the join conditions and the totals,
			// so everything added to it narrows all of them.
			string ReportCondition = "Res.IDReport=" + res.IDReport;
			if (unionResults)
			{
				if (ReportCondition != "") ReportCondition += " AND ";
				ReportCondition += "Res.IDRootLevel=" + _setting.CurrentLevel;
			}

			if (_setting.SelectedItemID > 0)
			{
				if (ReportCondition != "") ReportCondition += " AND ";
				ReportCondition += "Res.IDItem=" + _setting.SelectedItemID;
			}

			// mainResCondition is the date condition plus the report condition, or only the report
			// condition when the period is split.
			string mainResCondition = resCond1;
			if (!string.IsNullOrEmpty(mainResCondition) && !string.IsNullOrEmpty(ReportCondition))
				mainResCondition += " AND ";
			mainResCondition += ReportCondition;

			if (getTotalSelectDisabled())
			{
				_TotalSelectEnabled = false;
			}

            bool splitPeriod2 = splitPeriod;
			// totalCondition is taken before mainResCondition can be cleared, so the non-sum
			// totals statement still filters by report.
			string totalCondition = mainResCondition;
            // Without a split, resCond1 becomes the full ON condition passed to getJoin. With a
            // split the summarized table already applies the report condition, so the main
            // condition is emptied.
            if( !splitPeriod2 )
			{
				if (resCond1 != "" && ReportCondition != "") resCond1 += " AND ";
                resCond1 += ReportCondition;
			}
			else
			{
                mainResCondition = "";
			}

			// splitPeriod requires !ByTime, so resCond1 here still holds the date condition and
			// the leading " AND " joins onto it.
			if (_setting.Selection.ToLower().StartsWith("levelvisits") && _setting.ByTime)
			{
				resCond1 += " AND Res.IDItem=" + _setting.CurrentLevel;
			}


            string beforeSelect = "";

			string sSelect = "";
			string sMainCols = "";
			string sFromPart = "";
			string otherFields = "";
			string sqlOtherStuff = "";
            // Entry/exit point selections, except the "byaction" ones, are built as ten UNION ALL
            // parts (aux 0 to 9), each reading a different Res.IDAux slice.
            bool isLevelsOrItemsSelection = (_setting.Selection.ToLower().StartsWith("entrypoints") || _setting.Selection.ToLower().StartsWith("exitpoints")) && !_setting.Selection.ToLower().EndsWith("byaction");
            bool selectingLevels = false;
            bool langFieldsRequired = false;
            string isTimeField = string.Empty;
            string mainResField = string.Empty;
            int levelAuxMax = 0;
            string nameForGroupLevels = "";
            string valuesForGroupLevels = "";
			string groupField = "";

            // The user's grouping takes priority over the default one, and grouping is needed only
            // when either is non-empty.
            if (_setting.Grouping != "")
            {
                groupField = _setting.Grouping;
            }
            else
            {
                if (_setting.DefGrouping != "")
                {
                    groupField = _setting.DefGrouping;
                }
            }
            bool groupingRequired = groupField != "";

            // isTimeField tells the Query which column holds the time axis: Date1 for date
            // grouping, or DateFrom when forced time grouping is active.
            if (groupField.ToLower() == "date1") isTimeField = "Date1";
            if (! _setting.ByTime && _forceGroupByTime && (groupField != "") && (groupField.ToLower() != "date1") && (groupField.ToLower() != "datefrom")) 
                groupField += ", DateFrom";
            if (groupingRequired && !_setting.ByTime && _forceGroupByTime) isTimeField = "DateFrom";
			// With sum set to false, getSqlFields returns "Res.*" and ignores groupField, so each
			// part selects every result column.
			string sqlFields = getSqlFields(res, "Res", "", false, true, groupField);
			if (isLevelsOrItemsSelection)
			{
				levelAuxMax = 9;
				// The placeholder columns keep the column lists of all union parts the same when a
				// part's join brings no name fields of its own.
				nameForGroupLevels = " null as name, 0 as intIDLevel, ";
				valuesForGroupLevels = "name, intIDLevel, ";
			}


			// Byaction selections read only rows with IDText 0.
			if (_setting.Selection.ToLower() == "entrypointsbyaction" || _setting.Selection.ToLower() == "exitpointsbyaction")
			{
				sqlOtherStuff = "Res.IDText=0 ";
			}
			if (_setting.Selection.ToLower() == "referersbysearchexp")
			{
                // Without a split the IDAux filter goes into the part's WHERE clause. With a split
                // it is added to ReportCondition so that the summarized derived table applies it.
                if (!splitPeriod2)
                {
					sqlOtherStuff = "Res.IDAux=0 ";
                }
                else
                {
					sqlOtherStuff = "";
					string cond1 = "Res.IDAux=0 ";
					if (ReportCondition != "")
						ReportCondition += "\n\t AND ";
					ReportCondition += cond1;
				}
			}

            int iAux = 0;
            while( iAux <= levelAuxMax)
            {
                // getJoin can return a different items table per aux; for entry/exit points, aux 1
                // joins Level and aux 2 joins Product.
                QueryJoin join = getJoin( res, iAux, resCond1, ReportCondition, _resultsPeriod, prevPeriod, splitPeriod2);

                // Pre-select texts (CTE definitions) from all parts are collected and put in front
                // of the whole statement, separated by ";".
                if (join.beforeSelect != "")
				{
					if (beforeSelect != "") beforeSelect += ";";
					beforeSelect += join.beforeSelect;
				}

                if (join.isLang)
                {
					langFieldsRequired = true;
                }

                if (join.fields == "")
                {
					join.fields = nameForGroupLevels;
                }

				// mainResField keeps the value from the last part and is handed to the Query.
				mainResField = join.mainResField;

                // Calculated columns come from the default setting's field list and are recomputed
                // for every part.
                if( getContainsCalculatedFields( _setting.DefSetting.Fields))
                {
					bool checkValues = false;
					otherFields = ", " + getSQLCalculatedFields( true, "Res.", "", checkValues);
                }

				// _resultsPeriod is set above, so each part also returns StartResultsDate and
				// EndResultsDate as literal timestamps.
				if (_resultsPeriod != null)
				{
					otherFields = otherFields + ", " + getResultsPeriodFields();
				}

                // The out values sMainCols and sFromPart keep the column list and FROM/WHERE/GROUP
                // text of the last part, and the sum totals statement reuses them.
                string resultsSQL = createOneSelectWithConditions(res, join, withTop, itemsLimit, iAux, NonZeroItemsOnly, splitPeriod2, isLevelsOrItemsSelection, groupingRequired, sqlFields, otherFields, groupField, ReportCondition, mainResCondition, sqlOtherStuff, out sMainCols, out sFromPart);
				sSelect += resultsSQL;
                if (join.table.ToLower() == "level")
                {
					selectingLevels = _setting.Selection.ToLower().EndsWith("bylevels") || _setting.Selection.ToLower().EndsWith("bydepartments");
                }

                // UNION ALL goes between parts only, not after the last one.
                if( iAux < levelAuxMax)// neplatí pro poslední prvek
				{
					sSelect += "\n UNION ALL \n";
				}
				iAux++;
			}

			// The union is wrapped in an outer select so that TOP and ORDER BY apply to the
			// combined rows, not to each part.
			if (isLevelsOrItemsSelection)
			{
				sMainCols = valuesForGroupLevels + sqlFields + otherFields + " \n";
				if (withTop)
				{
					sSelect = "Select TOP " + itemsLimit + " " + sMainCols + " FROM (" + sSelect + ") as Res";
				}
				else
				{
					sSelect = "Select " + sMainCols + " FROM (" + sSelect + ") as Res";
				}
			}

			if (withSort)
			{
				string sSort = "";
				// A calculated sort key is expanded to its SQL expression. If that expression
				// refers to Prev. columns while comparison is off, the default setting's sort, or
				// the result's default sort, is used instead, because the Prev alias would not
				// exist.
				if ((_setting.Sorting == "") || (_setting.Sorting == null))
				{
					sSort = res.DefaultSorting;
				}
				else
				{
					sSort = _setting.Sorting;
				}
				bool isCalcField = false;
				if (isCalculatedField(sSort))
				{
					sSort = getCalculatedField("Res.", sSort);
					isCalcField = true;
					if (sSort.Contains("Prev.") && !_setting.CompareWithPrevious)
					{
						sSort = _setting.DefSetting.Sorting;
						if (String.IsNullOrEmpty(sSort)) sSort = res.DefaultSorting;
						isCalcField = false;
					}
				}

				// Transposed reports get no ORDER BY. Value columns are wrapped in IsNull(...,0)
				// so that missing values sort as zero. For example, VisitsCount becomes
				// "IsNull(Res.VisitsCount, 0)" and newvisitscount becomes
				// "IsNull((Res.VisitsCount-Res.OldVisitsCount), 0)". Label columns
				// (getIsXColField) are sorted as they are.
				if ((sSort != "") && ! _setting.DefSetting.Transpone)
				{
					if (!getIsXColField(sSort))
					{
						string fieldPrefix = "";
						if (!isCalcField)
							fieldPrefix = "Res.";
						sSort = "IsNull(" + fieldPrefix + sSort + ", 0)";
					}

					sSelect = sSelect + " order by " + sSort;
					if (_setting.SortDescending)
					{
						sSelect += " Desc";
					}
				}
			}

			// CTE definitions must come directly before the statement that uses them, so they are
			// prepended after sorting is appended.
			if (beforeSelect != "")
				sSelect = beforeSelect + sSelect;

			string sTotal = string.Empty;

			if (_TotalSelectEnabled && withTotal)
			{
				// The non-sum variant reads the stored rows at the selection's IDPeriod, limited
				// to the current level when levels are being listed.
				if (!_TotalAsSum)
				{
					sTotal = "Select * from " + res.TableName + " as Res where " + totalCondition + " and Res.IDPeriod=" + (int)_setting.SelIDPeriod + " ";
					if (selectingLevels)
					{
						sTotal = sTotal + " and Res.IDItem=" + _setting.CurrentLevel;
					}
				}
				else
				{
					// The sum variant aggregates over the last part's columns and FROM text. Share
					// columns are then computed against one shop-totals row matched on @StartDate
					// and @EndDate.
					string sumFields = getSumFields();
					sTotal = " Select " + sumFields + " from ( Select " + sMainCols + sFromPart + ") as MainSelect";
					string shareFields = getShareFields("SumSelect.");
					if (!string.IsNullOrEmpty(shareFields))
					{
						sTotal = "Select SumSelect.*, " + shareFields + " from \n (" + sTotal + "\n) as SumSelect  \n" +
							" LEFT JOIN STAT_Results_ShopTotals as Totals ON Totals.IDReport=" + _shopTotalsIDReport + " and Totals.IDPeriod=" + ((int)_resIDPeriod).ToString() + " and Totals.DateFrom=@StartDate and Totals.DateTo=@EndDate \n ";
					}

					// beforeSelect is repeated here because a CTE applies only to the single
					// statement that follows it, and the totals form a separate statement.
					sTotal = beforeSelect + sTotal;
				}

				sSelect = sSelect + ";\n " + sTotal;
			} // !withTotal

			// From here on EndDate is an exclusive bound. For a period ending on the last day of a
			// month it becomes the first day of the next month, which the DaysInPeriod CTE
			// conditions such as Date1+1<@EndDate rely on.
			EndDate = EndDate.AddDays(1); // prida posledni den

			string preCommand = getPreCommand();
			if (!string.IsNullOrEmpty(preCommand))
				sSelect = preCommand + ";\n" + sSelect;

			// When a fixed results period was used, Query.period is set and overrides DateFrom,
			// DateTo and EndParamDate with that period's dates.
			Query result = new Query(sSelect, StartDate, EndDate, langFieldsRequired, mainResField, isTimeField);
			result.SelPeriodParamsRequired = SelPeriodParamsRequired;
			result.SelPeriod = mainPeriod;
			if (fixedPeriod)
				result.period = _resultsPeriod;

			return result;

		} // getCommand

		/// <summary>
		/// Starts out from the setting in the constructor. Turning it on adds Prev joins, Prev
		/// columns and change columns to later builds.
		/// </summary>
		public bool CompareWithPrevious
		{
			get
			{
				return _CompareWithPrevious;
			}
			set
			{
				_CompareWithPrevious = value;
			}
		}

		public bool UseDailyAvgForCompare
		{
			get
			{
				return _useDailyAvgForCompare;
			}
			set
			{
				_useDailyAvgForCompare = value;
			}
		}

		/// <summary>
		/// Forces grouping by DateFrom as well for non-by-time reports that have a grouping.
		/// </summary>
		public bool ForceGroupByTime
		{
			get
			{
				return _forceGroupByTime;
			}
			set
			{
				_forceGroupByTime = value;
			}
		}

		/// <summary>
		/// getCommand may overwrite this with the fixed results period's type.
		/// </summary>
		public PeriodTypeEnum ResIDPeriod
		{
			get
			{
				return _resIDPeriod;
			}
			set
			{
				_resIDPeriod = value;
			}
		}

		/// <summary>
		/// The value is clamped to the SqlDateTime range first, then written as an ODBC timestamp
		/// literal with zero-padded parts; for example, month 3 becomes "03" and millisecond 7
		/// becomes "007".
		/// </summary>
		public static string DateTimeToSql(DateTime Value)
		{
            // make sure dates are in boundaries of SqlDateTime
			if (Value < System.Data.SqlTypes.SqlDateTime.MinValue)
			{
				Value = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			}
			if (Value > System.Data.SqlTypes.SqlDateTime.MaxValue)
			{
				Value = System.Data.SqlTypes.SqlDateTime.MaxValue.Value;
			}

            string result = "{" +
                    string.Format("ts '{0}-{1}-{2} {3}:{4}:{5}.{6}'", Value.Year,
                                                                      Value.Month.ToString().PadLeft(2,'0'),
                                                                      Value.Day.ToString().PadLeft(2,'0'),
                                                                      Value.Hour.ToString().PadLeft(2, '0'),
                                                                      Value.Minute.ToString().PadLeft(2, '0'),
                                                                      Value.Second.ToString().PadLeft(2, '0'),
                                                                      Value.Millisecond.ToString().PadLeft(3, '0')) +
                   "}";
			return result;
		}

		/// <summary>
		/// Returns an empty string when no results period exists, although getCommand appends ", "
		/// before it regardless.
		/// </summary>
		protected virtual string getResultsPeriodFields()
		{
			string str = string.Empty;
			if (_resultsPeriod != null)
			{
				str = DateTimeToSql(_resultsPeriod.StartDate) + " as StartResultsDate, " + DateTimeToSql(_resultsPeriod.EndDate) + " as EndResultsDate";
			}
			return str;
		}

		public Period ResultsPeriod
		{
			get
			{
				return _resultsPeriod;
			}
		}

		public Period PrevResultsPeriod
		{
			get
			{
				return _prevResultsPeriod;
			}
		}

		#region Fixed results period methods

        /// <summary>
        /// A non-empty result is put in front of the whole command, followed by ";".
        /// </summary>
        virtual protected string getPreCommand()
        {
            return string.Empty;
        }
        
		/// <summary>
		/// Requires FixedResultsPeriod to have a value, since reading .Value of an empty Nullable
		/// throws InvalidOperationException. A count above 1 multiplies the period, for example
		/// three months instead of one.
		/// </summary>
		virtual protected Period getFixedResultsPeriod()
		{
			Period result = new Period(_resultsPeriod.StartDate, asSelPeriodTypeEnum(_setting.Options.FixedResultsPeriod.Value), false);
			if (_setting.Options.FixedResultsPeriodCount > 1) result.Multiply(_setting.Options.FixedResultsPeriodCount);
			return result;
		}

		/// <summary>
		/// true pokud počítáme s cevně daným porovnávacím obdobím
		/// </summary>
		virtual protected bool getIsFixedResultsPeriod()
		{
            // The null comparison and HasValue test the same thing for a Nullable, so either alone
            // decides the result.
            return _setting.Options.FixedResultsPeriod != null && _setting.Options.FixedResultsPeriod.HasValue;
		}
		#endregion


    /// <summary>
    /// Parameter names differ from what callers pass: summarize gets the split flag, unionResults
    /// gets the entry/exit-point union flag, and isGrouping gets groupingRequired. T1 returns the
    /// column list and T2 the FROM/WHERE/GROUP BY text.
    /// </summary>
    private string createOneSelectWithConditions(DBResultSetting res, QueryJoin join, bool withTop, int iTopItems, int aux, bool NonZeroItemsOnly, bool summarize, bool unionResults, bool isGrouping, string sqlFields, string otherFields, string groupField, string ReportCondition, string MainCondition, string AuxCondition, out string T1, out string T2)
    {
        // Entry/exit points "inlevel" on Level are filtered through the descendant CTE. Product
        // selections ending in "inlevel" are filtered through InLevels.
        bool allLevelsContidionForSelect = join.table.ToLower() == "level" && (_setting.Selection.ToLower() == "entrypointsinlevel" || _setting.Selection.ToLower() == "exitpointsinlevel");
        bool joinWithInlevels = join.table.ToLower() == "product" && ((_setting.Selection.ToLower().EndsWith("inlevel") || _setting.Selection.ToLower() == "entrypointsinlevel" || _setting.Selection.ToLower() == "exitpointsinlevel"));
        
        string condition = MainCondition;
        string sqlForSelect = join.fields + sqlFields + otherFields + " \n";

        string resTableName = res.TableName;
        string selectFrom;
        // For a split period the plain table is replaced by a summarized derived table, already
        // filtered by date and report.
        if (summarize)
        {
            resTableName = getSummarizedResTable(res, _resultsPeriod, false, ReportCondition, join.mainResField);
        }

        // The detail mailing-by-time join starts with its own INNER JOIN on the items table, so
        // its FROM names the items table instead of Res.
        if (!join.FromItemsTable)
            selectFrom = "  from " + resTableName + " as Res \n " + join.fullJoin;
        else
            selectFrom = "  from " + join.table + "  \n " + join.fullJoin;

        selectFrom += " \n ";
        if (_CompareWithPrevious)
        {
            selectFrom += join.prevJoin;
            selectFrom += " \n ";
        }
        // When a join exists, the main condition is already inside the RIGHT JOIN's ON clause.
        // Filtering there keeps items rows that have no results, while repeating it in WHERE would
        // drop them.
        if (join.fullJoin != "")
        {
            condition = "";
        }
        // Level and product listings replace the condition with a parent-level filter that selects
        // the children of the current level.
        if (join.table.ToLower() == "level")// musime provest selekci dat napred
        {
            if (_setting.Selection.ToLower().EndsWith("bylevels") || _setting.Selection.ToLower().EndsWith("bydepartments"))
            {
                condition = "Level.intIDParentLevel=" + _setting.CurrentLevel;
            }
        }

        if (join.table.ToLower() == "product")// musime provest selekci dat napred
        {
            if (_setting.Selection.ToLower().EndsWith("byproducts"))
            {
                condition = "Level.intIDParentLevel=" + _setting.CurrentLevel;
            }
        }

        if (joinWithInlevels)
        {
            if (condition != "")
                condition += "\n\t AND ";
            condition += "InLevels.intIDLevel=" + _setting.CurrentLevel;
        }

        if (allLevelsContidionForSelect)
        {
            if (condition != "")
                condition += "\n\t AND ";
            condition += "AllLevelsChildrenCTE.RootID=" + _setting.CurrentLevel;
        }

        if (AuxCondition != "")
        {
            if (condition != "")
                condition += "\n\t AND ";
            condition += AuxCondition;
        }


        // Result table 2 needs the text-meaning filter unless getJoin already put it into its
        // join.
        if (_dbResult.ResTable == 2 && _dbResult.TextMeaning > 0 && !join.TextMeaningIncluded)
        {
            // Neni zahrnuto v prescanconditions
            if (condition != "")
                condition += "\n\t AND ";
            condition += " VLOG_Texts.Meaning=" + _dbResult.TextMeaning;
        }

        // Each union part reads its own Res.IDAux value, equal to its loop index.
        if (unionResults)
        {
            if (condition != "")
                condition += "\n\t AND ";
            condition += " Res.IDAux=" + aux;
        }

        if (!string.IsNullOrEmpty(join.whereConditions))
        {            
            if (condition != "")
                condition += "\n\t AND ";
			condition += join.whereConditions;
        }

        // In detail mode the selected-value filter is added unless the join already contains it.
        if (isDetail)
        {
            if (!join.SelectedConditionIncluded)
            {
                string selectedCondition = getSelectedCondition(_setting.Selection);
                if (!string.IsNullOrEmpty(selectedCondition))
                {
                    if (condition != "")
                        condition += "\n\t AND ";
					condition += selectedCondition;
                }
            }
        }

        if ((condition != "") || NonZeroItemsOnly)
        {
            selectFrom += "\n where ";
            if (condition != "")
                selectFrom += "(" + condition + ")";
            // For example, fields [Name, VisitsCount] give "(Res.VisitsCount > 0 OR
            // Prev.VisitsCount>0)" with comparison on, so a row stays if either period has a
            // non-zero value.
            if (NonZeroItemsOnly)
            {
                string firstValueField = getFirstValueField();
                if (firstValueField != "")
                {
                    string currentCond;
                    string currentValue;
                    if (isCalculatedField(firstValueField))
                        currentValue = getCalculatedField("Res.", firstValueField);
                    else
                        currentValue = "Res." + firstValueField;

                    currentCond = string.Empty;
                    currentCond = currentValue + " > 0";
                    if (_CompareWithPrevious)
                        currentCond += " OR Prev." + firstValueField + ">0";
                    if (condition != "") selectFrom += "\n\t AND ";
                    selectFrom += "(" + currentCond + ")";
                }
            }
        }
        selectFrom += "\n";

        if (isGrouping)
        {
            selectFrom += " GROUP BY " + groupField;
			// The same forced DateFrom rule used for groupField in getCommand is applied to the
			// GROUP BY text here.
			if (!_setting.ByTime && _forceGroupByTime)
			{
				if (groupField != "") selectFrom += ", ";
				selectFrom += "DateFrom";
			}
            selectFrom += " \n ";
        };

        T1 = sqlForSelect;
        T2 = selectFrom;

        string result = " Select ";
        if (withTop)
            result += " TOP " + iTopItems;
        result += " " + sqlForSelect + selectFrom;

        return result;
    }

    /// <summary>
    /// Returns the first configured field that isValueField accepts, or "" when every field is a
    /// label or key column.
    /// </summary>
    private string getFirstValueField()
    {
        foreach (string fld in _setting.Fields)
        {
            if (isValueField(fld))
            {
                return fld;
            }
        }
        return "";
    }

    /// <summary>
    /// Returns null when there are no detail parameters or no "selected" entry.
    /// </summary>
    protected string getSelectedValue()
	{
		if (_detailParams != null)
		{
            object value = _detailParams["selected"];
            if (value != null)
                return value.ToString();
		}
		return null;
	}

	/// <summary>
	/// Only result settings with ProcName "campaigns" get a condition. Single quotes are doubled,
	/// so ab'c becomes 'ab''c'. Selections containing "mailing" match on the campaign name in
	/// MailingCampaign instead of the text value.
	/// </summary>
	protected virtual string getSelectedCondition(string selection)
	{
		string result = string.Empty;
		string selectedValue = getSelectedValue();
		if (string.IsNullOrEmpty(selectedValue))
			return string.Empty;

		switch (_dbResult.ProcName.ToLower())
		{
			case "campaigns":
				result = string.Format("VLOG_Texts.strValue='{0}'", selectedValue.Replace("'", "''"));
				if (selection.ToLower().Contains("mailing"))
					result = string.Format("MailingCampaign.strCampaign='{0}'", selectedValue.Replace("'", "''"));
				break;
		}
		return result;
	}

    /// <summary>
    /// Types without a counterpart, such as Custom, map to Day.
    /// </summary>
    private SelPeriodTypeEnum asSelPeriodTypeEnum(PeriodTypeEnum value)
    {
        switch (value)
		{
            case PeriodTypeEnum.Day:
                return SelPeriodTypeEnum.Day;
            case PeriodTypeEnum.Week:
                return SelPeriodTypeEnum.Week;
            case PeriodTypeEnum.Month:
                return SelPeriodTypeEnum.Month;
            case PeriodTypeEnum.Year:
                return SelPeriodTypeEnum.Year;
			default:
				return SelPeriodTypeEnum.Day;
		}
    }

	/// <summary>
	/// Each share field is expanded relative to Totals. For example, "ShareVisitsCount" with prefix
	/// "SumSelect." gives "CASE WHEN Totals.VisitsCount&gt;0 THEN cast(SumSelect.VisitsCount as
	/// float) / Totals.VisitsCount ELSE NULL END *100.0".
	/// </summary>
	private string getShareFields(string prefix)
	{
		string result = string.Empty;
		string sNextColumn;
		foreach(string sFld1 in _setting.Fields)
		{
			if (sFld1.ToLower().StartsWith("share"))
			{
				sNextColumn = getCalculatedField(prefix, sFld1) + " as " + sFld1;
				if (!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(sNextColumn)) result += ", ";
				result += sNextColumn + "\n";
			}
		}
		return result;
	}

	/// <summary>
	/// The bare aliases are used when the totals come from the summarized subquery, which already
	/// names its columns. The qualified form is for the direct join to STAT_Results_ShopTotals.
	/// </summary>
	static public string[] GetJoinedTotalsFields(bool onlyAliasNames)
	{
		if (onlyAliasNames)
		{
			return ("TotalsVisitsCount;TotalsOrdersCount;TotalsOrdersPrice;TotalsOrdersPriceWithVat").Split(';');
		}
		else
		{
			return ("Totals.VisitsCount as TotalsVisitsCount;Totals.OrdersCount as TotalsOrdersCount;Totals.OrdersPrice as TotalsOrdersPrice;Totals.OrdersPriceWithVat as TotalsOrdersPriceWithVat").Split(';');
		}
	}

	/// <summary>
	/// Builds the join for one union part: it picks the items table and its key, adds
	/// selection-specific joins, shop totals and the Prev join, and reports through flags what it
	/// has already filtered, so that createOneSelectWithConditions does not repeat those filters.
	/// </summary>
	virtual protected QueryJoin getJoin(DBResultSetting res, int aux, string ConditionForJoin, string ReportCondition, Period SelPeriod, Period PrevPeriod, bool summarize)
	{
		bool isLevelsInLevel = _setting.Selection.ToLower().EndsWith("inlevel");

        string beforeSelect;
        string itemsTableAlias;
		string itemsTableName = getItemsTable(_setting.Selection, aux, out beforeSelect, out itemsTableAlias);
		string itemIDField = getItemsIDField(itemsTableName, itemsTableAlias);
		string fields = "";
		string prevJoin = string.Empty;
		string resAlias = "Res";
		string resIDField = res.IDField;
		string whereForSelect = "";
		bool detectedTextMeaning = false;
		bool isSelectedCondIncluded = false;
		bool selectFromItemsTable = false;
		bool fromItemsTable = false;
        // By-time reports join result rows on DateFrom. Otherwise "_items" tables join on IDItem
        // and other tables on the result's IDField.
        if (_setting.ByTime)
        {
            resIDField = "DateFrom";
        }
        string AuxCondition = "";
        string mainResField = "";
        string resTableName = res.TableName;

        if (resTableName.ToLower().EndsWith("_items") && !_setting.ByTime)
		{
			resIDField = "IDItem";
		}

        // For day tables, AuxCondition shifts the Prev match by the length of the previous period.
        // If PrevPeriod.getDaysCount() returns 31, the join reads
        // "DaysInPeriod.Date1=Prev.DateFrom+31", which lines up each previous day with the current
        // day.
        if (itemsTableName.ToLower() == "daysinperiod")
        {
			itemIDField = "Date1";
			fields = "DaysInPeriod.Date1, ";
			if (PrevPeriod != null)
			{
                AuxCondition = "+" + PrevPeriod.getDaysCount();
			}			
        }

		mainResField = itemIDField;
		if (string.IsNullOrEmpty(itemsTableAlias)) itemsTableAlias = itemsTableName;
		// With comparison on and no items table, a one-row derived table gives the Prev join
		// something to join against. "Points" selections join on IDText, which that row sets to 0.
		if (_CompareWithPrevious && itemsTableName == "")
		{
			itemsTableName = "(Select IDReport, 0 as IDText from STAT_Reports where ProcName='ShopTotals') as MainTable";
			itemsTableAlias = "MainTable";
			itemIDField = "IDReport";
			if (_setting.Selection.ToLower().Contains("points"))
			{
				itemIDField = "IDText";
			}
		}

		if (itemsTableAlias != "")
			resAlias = itemsTableAlias;

        string sqlJoinForRes = "";

		// The date and report condition sit in the RIGHT JOIN's ON clause so that items without
		// results still come back.
		if (!string.IsNullOrEmpty(ConditionForJoin)) ConditionForJoin = " AND " + ConditionForJoin;
		sqlJoinForRes = " \tRIGHT JOIN " + itemsTableName + " ON Res." + resIDField + "=" + itemsTableAlias + "." + itemIDField + ConditionForJoin + " \n ";

		// Product and level names come in the language given by @Lang, so the caller must bind it
		// when LangFieldsRequired is true.
		if (itemsTableName.ToLower() == "product")
		{
            sqlJoinForRes += " \tINNER JOIN ProductBaseLangAttrs ON Product.intIDProductBase = ProductBaseLangAttrs.intIDProductBase  and ProductBaseLangAttrs.intIDLanguage =@Lang \n ";
			fields = "ProductBaseLangAttrs.strName as Name, Product.intIDProduct, ";
			fromItemsTable = true;
			resAlias = "Product";
			mainResField = "intIDProduct";
			if (isLevelsInLevel)
            {
				sqlJoinForRes += " \tINNER JOIN Inlevels ON inLevels.intIDProduct=Res." + resIDField + " \n ";
            }
		}

		if (itemsTableName.ToLower() == "level")
		{
            sqlJoinForRes += " \tINNER JOIN LevelLangAttrs ON Level.intIDLevel = LevelLangAttrs.intIDLevel and LevelLangAttrs.intIDLanguage=@Lang \n ";

            if (isLevelsInLevel)
            {
				sqlJoinForRes += " \tINNER JOIN AllLevelsChildrenCTE ON Level.intIDLevel=AllLevelsChildrenCTE.ChildID \n";
				beforeSelect = getAllLevelsChildrenCTE();
            }

			fields = "LevelLangAttrs.strName as Name, Level.intIDLevel, ";
			// Only the part with aux 0 gets the HasChildren column.
			if (aux == 0)
				fields += "case when exists(Select top 1 1 from Level as Children where intIDParentLevel=Level.intIDLevel) then 1 else 0 end as HasChildren, ";
			resAlias = "Level";
			mainResField = "intIDLevel";
			fromItemsTable = true;
		}

        string reportSelection = _setting.Selection.ToLower();
        if (reportSelection == "refsearchexpressionsfordomain")
        {
            // The domain is put in quotes with single quotes doubled, and a null domain is treated
            // as empty.
            sqlJoinForRes += " \tINNER JOIN VLOG_Texts as Domains ON Domains.strValue='" + (_setting.Domain ?? "").Replace("'", "''") + "' and Domains.Meaning=10 and Domains.intIDText=Res.IDAux \n ";
        }
        else if (reportSelection == "mailinglist")
		{
            if (_setting.ByTime)
                sqlJoinForRes += " \tINNER JOIN VLOG_Texts ON VLOG_Texts.intIDText = Res.IDText  \n ";

            sqlJoinForRes += " \tINNER JOIN MailingCampaign ON MailingCampaign.strCampaign = VLOG_Texts.strValue \n \tINNER JOIN EXCH_Mailing as Mailing ON Mailing.intIDMailing = MailingCampaign.intIDMailing \n ";
		}
        else if (isMailingByTime(reportSelection))
		{
			if (_setting.ByTime)
			{
				// The detail variant replaces the whole join. It selects from the items table,
				// joins the mailing with the selected condition, and then left-joins texts and
				// results, setting the flags that stop the caller from adding these filters again.
				if (!isDetail)
					sqlJoinForRes += " \tLEFT JOIN VLOG_Texts ON VLOG_Texts.intIDText = Res.IDText  \n " + 
						" \tINNER JOIN ( EXCH_Mailing as Mailing  \n " +
						" \tINNER JOIN MailingCampaign ON Mailing.intIDMailing = MailingCampaign.intIDMailing  " +
						"\n) ON MailingCampaign.strCampaign = VLOG_Texts.strValue  \n";
				else
				{
					selectFromItemsTable = true;
					sqlJoinForRes = " \tINNER JOIN ( EXCH_Mailing as Mailing  \n " +
						" \t\tINNER JOIN MailingCampaign ON Mailing.intIDMailing = MailingCampaign.intIDMailing  \n" +
						") ON ";
					sqlJoinForRes += "    " + getSelectedCondition(reportSelection);
					isSelectedCondIncluded = true;
					detectedTextMeaning = true;
					sqlJoinForRes = sqlJoinForRes +" \tLEFT JOIN VLOG_Texts ON VLOG_Texts.Meaning=" + _dbResult.TextMeaning + " AND VLOG_Texts.strValue=MailingCampaign.strCampaign \n " +
						" \tLEFT JOIN STAT_Results_Texts as Res ON VLOG_Texts.intIDText = Res.IDText AND Res." + resIDField + "=" + itemsTableAlias + "." + itemIDField + ConditionForJoin + " \n ";
				}
			}
			else
				sqlJoinForRes += " \tINNER JOIN MailingCampaign ON MailingCampaign.strCampaign = VLOG_Texts.strValue \n \tINNER JOIN EXCH_Mailing as Mailing ON Mailing.intIDMailing = MailingCampaign.intIDMailing \n ";
		}
        else if (reportSelection == "campaignbydays")
		{
			// Campaigns by days exclude mailing campaigns by keeping only rows with no
			// MailingCampaign match.
			if (_setting.ByTime)
			{
                if (!isDetail)
                    sqlJoinForRes += " \tLEFT JOIN VLOG_Texts ON VLOG_Texts.intIDText = Res.IDText  \n ";
				else
				{
					sqlJoinForRes += " \tLEFT JOIN VLOG_Texts ON VLOG_Texts.intIDText = Res.IDText and VLOG_Texts.Meaning=" + _dbResult.TextMeaning + " \n ";
					sqlJoinForRes += "    AND " + getSelectedCondition(reportSelection);
					isSelectedCondIncluded = true;
					detectedTextMeaning = true;
				}
				sqlJoinForRes += " \tLEFT JOIN MailingCampaign ON MailingCampaign.strCampaign = VLOG_Texts.strValue  \n";
				whereForSelect = "MailingCampaign.intIDMailing is null ";
			}
		}
        else if (reportSelection == "startedmailinglist")
		{
			if (_setting.ByTime)
                sqlJoinForRes += " \tINNER JOIN VLOG_Texts ON VLOG_Texts.intIDText = Res.IDText  \n ";
			sqlJoinForRes += " \tRIGHT JOIN (MailingCampaign \n \t\t INNER JOIN EXCH_Mailing as Mailing ON Mailing.intIDMailing = MailingCampaign.intIDMailing \n ) ON MailingCampaign.strCampaign = VLOG_Texts.strValue ";
			// This gives "Mailing.datDateTime>=@SelStartDate and Mailing.datDateTime<=@SelEndDate"
			// without IDPeriod and without ParamsPrefix, which is why the Sel parameters are
			// flagged as required.
			whereForSelect = getDateCondition("Mailing", "Sel", 0, null, false, false, "datDateTime", "datDateTime", false);
			_selPeriodParamsRequired = true;
			if (_dbResult.TextMeaning > 0)
			{
				sqlJoinForRes += "AND VLOG_Texts.Meaning=" + _dbResult.TextMeaning;
				detectedTextMeaning = true;
			}
			sqlJoinForRes += "\n";
		}
		else if (reportSelection == "campaigns" || reportSelection == "startedcampaigns")
		{
			// Campaign lists exclude mailing campaigns the same way.
			sqlJoinForRes += " \tLEFT JOIN MailingCampaign ON MailingCampaign.strCampaign = VLOG_Texts.strValue \n";
			if (!string.IsNullOrEmpty(whereForSelect)) whereForSelect += " AND ";
			whereForSelect += " (MailingCampaign.intIDMailing is null) ";
		}

		bool countingWithShopTotals = getJoinToShopTotalsRequired();
		if (countingWithShopTotals)
		{
			// Without a split, totals are read directly for the whole period or per day. With a
			// split, a summed subquery supplies already aliased columns.
			if (!summarize)
			{
				fields = fields + "Totals.VisitsCount as TotalsVisitsCount, Totals.OrdersCount as TotalsOrdersCount, Totals.OrdersPrice as TotalsOrdersPrice, Totals.OrdersPriceWithVat as TotalsOrdersPriceWithVat" + ", ";
				sqlJoinForRes += getShopTotalsJoin(itemsTableAlias);
			}
			else
			{
				string dateCondition = getDateConditionForSummarizedShopTotals(SelPeriod, false);
				string shopTotalsSumJoin = getShopTotalsJoinSummarized(dateCondition);
				sqlJoinForRes += shopTotalsSumJoin;
				foreach (string field in GetJoinedTotalsFields(true))
				{
					fields = fields + field + ", ";
				}
			}
		}

		if (_CompareWithPrevious)
		{
            string sqlPrevFields = getSQLPreviousFields();
            fields += sqlPrevFields;
			string prevTableName = res.TableName;
			string condOnPrev = "";
			if (summarize)
			{
				// The summarized previous table gets the report condition rewritten from Res. to
				// Prev., matching the alias used inside it.
				prevTableName = getSummarizedResTable(res, PrevPeriod, true, ReportCondition.Replace("Res.", "Prev."), resIDField);
				condOnPrev = "";
			}
			else
			{
				condOnPrev = getDateCondition((int)_resIDPeriod, PrevPeriod, true, false);
			}

			if ( string.IsNullOrEmpty( mainResField))
			{
				mainResField = resIDField;
			}

            prevJoin = " LEFT" + " JOIN " + prevTableName + " as Prev ON ";
			if (mainResField != "")
			{
				if (condOnPrev != "")
				{
					condOnPrev = " AND " + condOnPrev;
				}

				// When there is no items alias, a one-row ShopTotals report table stands in as the
				// left side of the Prev join.
				if( string.IsNullOrEmpty( resAlias) || resAlias == "Res")
                {
					// pro shop totals
					resAlias = "(Select IDReport from STAT_Reports where ProcName='ShopTotals') as MainTab";
				}
				prevJoin = " " + "LEFT" + " JOIN " + prevTableName + " as Prev ON " + resAlias + "." + mainResField + "=Prev." + resIDField + AuxCondition + condOnPrev;

                // Unsummarized Prev rows must be limited to this report. The summarized table
                // already applies ReportCondition.
                if( !summarize )
                { 
                   prevJoin = prevJoin + " AND Prev.IDReport=" + res.IDReport;
                }
			}
		}

		QueryJoin result;
		// With no items table, fullJoin stays empty, so createOneSelectWithConditions keeps the
		// main condition in WHERE.
		if (itemsTableName == "")
			result = new QueryJoin("", fields, "", prevJoin, "", false, resIDField);
		else
			result = new QueryJoin(itemsTableName, fields, sqlJoinForRes, prevJoin, beforeSelect, fromItemsTable, resIDField);
		result.whereConditions = whereForSelect;
		result.TextMeaningIncluded = detectedTextMeaning;
        result.SelectedConditionIncluded = isSelectedCondIncluded;
        // This replaces the constructor value, so FromItemsTable ends up true only in the detail
        // mailing-by-time case.
        result.FromItemsTable = selectFromItemsTable;

		return result;
	}

	virtual protected string getShopTotalsJoin(string itemsTableAlias)
	{
		string result = string.Empty;
		if (!_setting.ByTime)
		{
			result = " \tLEFT JOIN STAT_Results_ShopTotals as Totals ON Totals.IDReport = " + _shopTotalsIDReport + " and Totals.IDPeriod=" + ((int)_resIDPeriod).ToString() + " and Totals.DateFrom = @StartDate and Totals.DateTo=@EndDate \n";
		}
		else
		{
			result = " \tLEFT JOIN STAT_Results_ShopTotals as Totals ON Totals.IDReport = " + _shopTotalsIDReport + " and Totals.IDPeriod=" + ((int)_resIDPeriod).ToString() + 
				" and Totals.DateFrom = " + itemsTableAlias + ".Date1 and Totals.DateTo<=@EndDate \n";
		}
		return result;
	}

	private bool isMailingByTime(string selection)
	{
		string reportSelection = selection.ToLower();
		return reportSelection == "mailingbydays" ||
			reportSelection == "mailingbyweeks" ||
			reportSelection == "mailingbymonths";
	}

	private bool isMailingSelection(string selection)
	{
		string reportSelection = selection.ToLower();
		return reportSelection == "mailingbydays" ||
			reportSelection == "mailingbyweeks" ||
			reportSelection == "mailingbymonths" ||
			reportSelection == "mailinglist" || reportSelection == "startedmailinglist";
	}

    private bool isCampaingSelection(string selection)
    {
        string reportSelection = selection.ToLower();
        return reportSelection == "campaigns" || reportSelection == "startedcampaigns" ||
               reportSelection == "campaignbydays" || reportSelection == "campaignbyweeks" ||
               reportSelection == "campaignbymonths";
    }

	/// <summary>
	/// Sums the totals rows that fall in the split date condition and groups them by IDReport into
	/// one row, joined back on the same report ID.
	/// </summary>
	virtual protected string getShopTotalsJoinSummarized(string dateCondition)
	{
		string result = " \tLEFT JOIN (Select IDReport, Sum(VisitsCount) as TotalsVisitsCount, Sum(OrdersCount) as TotalsOrdersCount, Sum(OrdersPrice) as TotalsOrdersPrice, Sum(OrdersPriceWithVat) as TotalsOrdersPriceWithVat" +
			" from STAT_Results_ShopTotals as Totals WHERE Totals.IDReport = " + _shopTotalsIDReport + " and " +
			dateCondition + " Group by IDReport) as Totals ON Totals.IDReport=" + _shopTotalsIDReport + "\n";
		return result;
	}

	/// <summary>
	/// true pokud jeste spojujeme vysledky s ShopTotals - count of visits a orders
	/// </summary>
	virtual protected bool getJoinToShopTotalsRequired()
	{
		string selection = _setting.Selection.ToLower();
		bool result =
			isMailingSelection(selection) || isCampaingSelection(selection);
		return result;
	}

	/// <summary>
	/// No totals statement is produced for new/old visitors and for entry or exit points.
	/// </summary>
	virtual protected bool getTotalSelectDisabled()
	{
		return (_setting.Selection.ToLower() == "shopnewoldvisitors" || _setting.Selection.ToLower().StartsWith("entrypoint") || _setting.Selection.ToLower().StartsWith("exitpoint"));
	}

	/// <summary>
	/// Maps lower-case field names to SQL expressions. A key may list several names separated by
	/// commas. getCalculatedField replaces the lower-case "res." and "tab." with the caller's
	/// prefix. The first matching row wins, so "campaignid" resolves through the multi-name row.
	/// </summary>
	private static readonly string[,] calculatedFields =
	{
	{"newvisitscount", "res.VisitsCount-res.OldVisitsCount"},
	{"visitsorderingrate",   "case when res.VisitsCount>0 then 100.0 * res.OrdersCount/res.VisitsCount else null end"},
	{"domain", "VLOG_Texts.strValue"},
	{"country", "Countries.CZName"},
	{"boundcount", "res.ParInt1"},
	{"searchexp,searchedexp,searchedphrase,searchphrase,searchedexpression,campaignid", "VLOG_Texts.strValue" },
	{"action", "res.IDAux"},
	{"entrypoint", "res.IDAux"},
	{"exitpoint", "res.IDAux"},
	{"campaignid", "VLOG_Texts.strValue"},
	{"totalvisitscount", "Total.VisitsCount"},
	{"totalorderscount", "Total.OrdersCount"},
	{"totalordersprice", "Total.OrdersPrice"},
	{"totalorderspricewithvat", "Total.OrdersPriceWithVat"},

	{"mailingname", "MailingCampaign.strCampaign"},
	{"senderrorcount", "Mailing.intErrors"},
	{"openedmailingcount", "Res.count"},
	{"emailscount", "Mailing.intAddressesCount"},
	{"allvisitsbymailing", "Res.ParInt1"},
	{"unsubscribemailingcount", "Res.ParInt2"},
	{"countperemails",   "case when Mailing.intAddressesCount > 0 then 100.0 * res.Count / Mailing.intAddressesCount else null end"},
	{"visitsperemails",  "case when Mailing.intAddressesCount > 0 then 100.0 * res.VisitsCount / Mailing.intAddressesCount else null end"}
	};

	/// <summary>
	/// Label columns that are sorted as they are, without IsNull wrapping.
	/// </summary>
	public static bool getIsXColField(string field)
	{
		string curField = field.ToLower();
		switch (curField)
		{
			case "date1":
			case "strname":
			case "domain":
			case "searchexp":
			case "searchphrase":
			case "country":
			case "name":
			case "action":
			case "entrypoint":
			case "exitpoint":
			case "campaignid":
			case "mailingname":
				return true;
		}
		return false;
	}

    /// <summary>
    /// Names listed here are keys or labels. Every other field counts as a value that is summed,
    /// compared and used for the non-zero filter.
    /// </summary>
    public static bool isValueField(string fieldName)
    {
        switch (fieldName.ToLower())
        {
            case "iditem":
            case "strname":
            case "name":
            case "intidproduct":
            case "intidlevel":
            case "date1":
            case "domain":
            case "country":
            case "searchphrase":
            case "searchedphrase":
            case "searchexpression":
            case "searchedexpression":
            case "searchexp":
            case "searchedexp":
            case "action":
            case "entrypoint":
            case "exitpoint":
            case "campaignid":
            case "mailingname":
                return false;
        }
        return true;
    }

    public static bool isDateField(string fieldName)
    {
        switch (fieldName.ToLower())
        {
            case "date1":
            case "datefrom":
				return true;
        }
        return false;
    }

    
    /// <summary>
    /// Builds the SUM list for the totals statement over the main select's columns. Share fields
    /// are left out because getShareFields computes them afterwards. Auto-calculated fields are
    /// summed as their expressions; for example, AvgOrdersPrice becomes the sum of "CASE WHEN
    /// OrdersCount&gt;0 THEN OrdersPrice / OrdersCount ELSE NULL END".
    /// </summary>
    private string getSumFields()
    {
		string result = "";
		string sSumColumn;
		bool addField;
		
		foreach (string sFld in _setting.Fields)
		{
            if (isValueField(sFld) && !isDateField(sFld))
            {
				sSumColumn = sFld;
				addField = true;
				if (isAutoCalculatedField(sFld))
				{
					if (sFld.ToLower().StartsWith("share"))
						addField = false;
					sSumColumn = getCalculatedField("", sFld);
				}
				if (addField)
				{
					if (result != "") result += ", ";
					result += "    Sum( IsNull(" + sSumColumn + ",0)) as " + sFld;
					if (_CompareWithPrevious)
					{
						if (isAutoCalculatedField(sFld))
						{
							sSumColumn = getCalculatedField("Prev", sFld);
						}

						result = result + ",\n   Sum( IsNull(" + sSumColumn + ",0)) as Prev" + sFld + "\n, ";

						result = result + "\t " + getSQLSumPrevRelField(sFld) + "\n";
					}
				}
			}
        }

        return result;

    }

    /// <summary>
    /// Without summing this returns "prefix.*". With summing, each value field becomes
    /// Sum(prefix+field) with an optional alias, and AvgVisitDuration becomes a visit-weighted
    /// average. For example, 60 s over 10 visits and 30 s over 30 visits gives (600+900)/40 = 37.5.
    /// </summary>
    private string getSqlFields(DBResultSetting res, string prefix, string aliasPrefix, bool sum, bool withAliases, string groupFields)
    {
        if (!sum || res.ValueFields == null)
        {
			if (!string.IsNullOrEmpty(prefix) && !prefix.EndsWith(".")) prefix += ".";
            return prefix + "*";
        }
        else
        {
            // SUMA

            string mySql = "";
			string pref = prefix;
			if (!string.IsNullOrEmpty(pref) && !pref.EndsWith(".")) pref += ".";

			if (!string.IsNullOrEmpty(prefix) && prefix.EndsWith(".")) prefix = prefix.Substring(0, prefix.Length - 1);
            
			string sFld;
            foreach (string sFldo in res.ValueFields)
            {
                sFld = sFldo;
                if (mySql != "") mySql += ", ";
				if (sFld.ToLower() != "avgvisitduration")
					mySql += "Sum(" + pref + sFld + ")";
				else
					mySql += "case WHEN Sum(" + pref + "VisitsCount)>0 THEN Sum ( cast( " + pref + "AvgVisitDuration as Float) * IsNull(" + pref + "VisitsCount,0) )/ Sum(" + pref + "VisitsCount) ELSE NULL END ";
                if (withAliases) mySql += " as " + aliasPrefix + sFld;
            }

			// Group fields are placed first so that they line up with the GROUP BY the caller
			// adds.
			if (!string.IsNullOrEmpty(groupFields))
			{
				mySql = groupFields + ", " + mySql;
			}
				
            return mySql;
        }
    }

    /// <summary>
    /// Previous-period conditions use the Prev alias and Prev-prefixed parameters, so the current
    /// and previous ranges are bound separately.
    /// </summary>
    private string getDateCondition(int IDPeriod, Period period, bool previous, bool splitPeriod)
    {
        string prefix = "Res";
		string parPrefix = _paramsPrefix;
        if (previous)
        {
            prefix = "Prev";
			parPrefix = "Prev" + _paramsPrefix;
        }
		return getDateCondition(prefix, parPrefix, IDPeriod, period, previous, splitPeriod, "DateFrom", "DateTo", true);
    }

	private string getDateCondition(string prefix, string parPrefix, int IDPeriod, Period period, bool previous, bool splitPeriod, string dateFromField, string dateToField, bool includeIDPeriod)
	{
		string sDateCondition = "";
		if (splitPeriod)
		{
			sDateCondition = getAbnormalDateCondition(period, previous);
		}
		else
		{
			sDateCondition = string.Empty;
			if (includeIDPeriod)
				sDateCondition += prefix + ".IDPeriod=" + IDPeriod;
			if (!string.IsNullOrEmpty(sDateCondition)) sDateCondition += " AND ";
			sDateCondition += prefix + "." + dateFromField + ">=@" + parPrefix + "StartDate and " + prefix + "." + dateToField + "<=@" + parPrefix + "EndDate";
		}
		return sDateCondition;
	}

    private string getAbnormalDateCondition(Period period, bool previous)
    {
        string prefix = previous ? "Prev" : "Res";
		string parPrefix = previous ? "Prev" + _paramsPrefix : _paramsPrefix;

		return getAbnormalDateCondition(period, prefix, parPrefix);
    }

	/// <summary>
	/// splitAbnormal returns the leading days, the trailing days and the whole months between them,
	/// and each non-null part becomes one alternative joined with OR. The day parts use IDPeriod=0
	/// with the Days1 and Days2 parameters, and the month part uses IDPeriod=3 with the Months
	/// parameters.
	/// </summary>
	virtual protected string getAbnormalDateCondition(Period period, string tabPrefix, string parPrefix)
	{
		Period period1;
		Period period3;
		Period period2;
		period.splitAbnormal(out period1, out period3, out period2);
		
		string result = "";
		if (period1 != null)
		{
			period1.MakeOuter();
			result = "(" + tabPrefix + ".IDPeriod=0 and " +
				tabPrefix + ".DateFrom>=@" + parPrefix + "Days1StartDate and " + tabPrefix + ".DateTo<=@" + parPrefix + "Days1EndDate)";
		}

		if (period3 != null)
		{
			period3.MakeOuter();
			if (result != "") result += " OR ";
			result += "(" + tabPrefix + ".IDPeriod=3 and " +
				tabPrefix + ".DateFrom>=@" + parPrefix + "MonthsStartDate and " + tabPrefix + ".DateTo<=@" + parPrefix + "MonthsEndDate)";
		}

		if (period2 != null)
		{
			period2.MakeOuter();
			if (result != "") result += " OR ";
			result += "(" + tabPrefix + ".IDPeriod=0 and " +
				tabPrefix + ".DateFrom>=@" + parPrefix + "Days2StartDate and " + tabPrefix + ".DateTo<=@" + parPrefix + "Days2EndDate)";
		}
		result = "(" + result + ")";
		return result;
	}

	/// <summary>
	/// Returns a derived table that sums the values per MainResField within the split date
	/// condition and the report condition. For IDText it also groups by IDAux, so the different aux
	/// slices stay apart.
	/// </summary>
	virtual protected string getSummarizedResTable(DBResultSetting res, Period period, bool previous, string ReportCondition, string MainResField)
	{
        string sRes = "";
		string sSrc;
        string sResPrefix;
        string sAliasPrefix;
        if (previous)
        {
            sSrc = "Prev";
            sResPrefix = "Prev.";
            sAliasPrefix = "";
        }
        else
        {
            sSrc = "Res";
            sResPrefix = "Res.";
            sAliasPrefix = "";
        }
		

        string resSQL = getSqlFields(res, sResPrefix, sAliasPrefix, true, true, "");
		if (!string.IsNullOrEmpty(MainResField))
		{
			if (MainResField == "IDText")
			{
				MainResField += ", IDAux";
			}
			resSQL = MainResField + ", " + resSQL;
		}

		string otherFields = "";

		// Summed calculated columns are added only when the default setting contains
		// NewVisitsCount.
		if (_setting.DefSetting.ContainsField("NewVisitsCount"))
		{
            otherFields = ", " + getSQLCalculatedFields(true, sResPrefix, sAliasPrefix, true);
		}

        bool queryParInt1 = getIsParInt1Needed();
        if (queryParInt1)
        {
            otherFields += ", Sum(" + sResPrefix + "ParInt1) as " + sAliasPrefix + "ParInt1";
        }

        bool queryParInt2 = getIsParInt2Needed();
        if (queryParInt2)
        {
            otherFields += ", Sum(" + sResPrefix + "ParInt2) as " + sAliasPrefix + "ParInt2";
        }


        resSQL += otherFields;


		string resTable = res.TableName + " as " + sSrc;
		string joins = getJoinsForSummarizedResTable(res, sSrc);

		string dateCondition = getDateConditionForSummarizedResTable(period, previous);

        sRes = "(Select " + resSQL + " \n from " + resTable + joins + " \n where " + dateCondition + " \n    and " + 
			ReportCondition + " \n";
		
		if (MainResField != "")
			sRes = sRes + " Group By " + MainResField;

		sRes += ")";
		
		return sRes;
	}

    /// <summary>
    /// ParInt1 is summed only when BoundCount is shown, since that calculated field reads ParInt1.
    /// </summary>
    virtual protected bool getIsParInt1Needed()
    {
        return _setting.DefSetting.ContainsField("BoundCount");
    }

    virtual protected bool getIsParInt2Needed()
    {
        return false;
    }

	virtual protected string getDateConditionForSummarizedResTable(Period period, bool previous)
	{
		return getAbnormalDateCondition(period, previous);
	}

	virtual protected string getDateConditionForSummarizedShopTotals(Period period, bool previous)
	{
		string tabPrefix = "Totals";
		string parPrefix = string.Empty;
		return getAbnormalDateCondition(period, tabPrefix, parPrefix);
	}


	virtual protected string getJoinsForSummarizedResTable(DBResultSetting res, string tabAlias)
	{
		return string.Empty;
	}


	/// <summary>
	/// Result table 2 maps its ProcName to a fixed items table. For entry/exit points, aux 1 means
	/// Level, aux 2 means Product, and other aux values fall through to the checks on the Selection
	/// suffix. Day, week and month selections produce a recursive DaysInPeriod CTE.
	/// </summary>
	virtual protected string getItemsTable(string Selection, int aux, out string beforeSelect, out string alias)
	{
		beforeSelect = "";
		alias = "";
		bool levelsTable = false;
		bool productsTable = false;
		if (_dbResult.ResTable == 2)
		{
			switch (_dbResult.ProcName.ToLower())
			{
				case "countries":
					alias = "Countries";
					return "fnSTAT_GetCountriesTable() as Countries";
				case "entrypoints":
				case "entrypointsbyaction":
				case "entrypointsinlevel":
				case "exitpoints":
				case "exitpointsbyaction":
				case "exitpointsinlevel":
					switch (aux)
					{
						case 1:
							levelsTable = true;
							break;
						case 2:
							productsTable = true;
							break;
					}
					break;
				default:
					// Non-time selections on result table 2 list text values from VLOG_Texts.
					if (!isTimeSelection(Selection))
						return "VLOG_Texts";
					break;
			}
		}

		if ((Selection.ToLower().EndsWith("bylevels")) || levelsTable)
		{
			return "Level";
		}
		else if ((Selection.ToLower().EndsWith("products")) || (Selection.ToLower().EndsWith("items")) || productsTable)
		{
			return "Product";
		}
		else if (Selection.ToLower().EndsWith("bydays"))
		{
			// Produces @StartDate, @StartDate+1, and so on, while the next value is below the
			// exclusive @EndDate. The week and month variants step by 7 days or one month.
			beforeSelect = "with DaysInPeriod( Date1) as (" +
								"\tselect @" + _paramsPrefix + "StartDate as Date1 union all " +
									"\tselect Date1+1 from DaysInPeriod" +
										"\twhere Date1+1<@" + _paramsPrefix + "EndDate)";
			return "DaysInPeriod";
		}
		else if (Selection.ToLower().EndsWith("byweeks"))
		{
			beforeSelect = "with DaysInPeriod( Date1) as (" + 
								"\tselect @" + _paramsPrefix + "StartDate as Date1 union all " + 
									"\tselect Date1+7 from DaysInPeriod" +
										"\twhere Date1+7<@" + _paramsPrefix + "EndDate)";
			return "DaysInPeriod";
		}
		else if (Selection.ToLower().EndsWith("bymonths"))
		{
			beforeSelect = "with DaysInPeriod( Date1) as (" +
								"\tselect @" + _paramsPrefix + "StartDate as Date1 union all " +
									"\tselect DateAdd(month, 1, Date1) from DaysInPeriod" +
										"\twhere DateAdd(month, 1, Date1)<@" + _paramsPrefix + "EndDate)";
			return "DaysInPeriod";
		}
		else if( Selection.ToLower().StartsWith("itemvisits"))
		{
			return "Product";
		}
		else
		return "";
	}

	private bool isTimeSelection(string selection)
	{
		string curSelection = selection.ToLower();
		return (curSelection.EndsWith("bydays") || (curSelection.EndsWith("byweeks"))
			||
			curSelection.EndsWith("bymonths"));
	}

	/// <summary>
	/// Countries are matched by alias. Unknown tables return "", and getJoin overrides the
	/// DaysInPeriod key with Date1.
	/// </summary>
	private string getItemsIDField(string table, string alias)
	{
		if (alias.ToLower() == "countries")
		{
			return "intIDCountry";
		}
		else
			switch (table.ToLower())
			{
				case "level":
					return "intIDLevel";
				case "product":
					return "intIDProduct";
				case "daysinperiod":
					return "DateFrom";
				case "vlog_texts":
					return "intIDText";
			}
		return "";
	}

	/// <summary>
	/// Recursively pairs every level with itself and all its descendants, with lvl as the depth. If
	/// A is the parent of B and B the parent of C, the rows include (A,A,0), (A,B,1) and (A,C,2).
	/// </summary>
	private string getAllLevelsChildrenCTE()
	{
		return " WITH AllLevelsChildrenCTE( RootID,ChildID,lvl) AS " + 
	        "(     SELECT intIDLevel as RootID, intIDLevel as ChildID,0    FROM   [Level]" +
	        " UNION ALL" +
	        " SELECT M.RootID,  A.intIDLevel as ChildID, M.lvl+1  FROM [Level] as A" +
            " INNER JOIN AllLevelsChildrenCTE as M" + 
            " ON (A.intIDParentLevel = M.ChildID) )";   
	}

    /// <summary>
    /// AvgVisitDuration is a stored column, so it is not treated as derived from a base field even
    /// though it starts with "avg".
    /// </summary>
    private bool isAutoCalculatedField(string field)
    {
        return ((field.ToLower().StartsWith("avg")) && (field.ToLower() != "avgvisitduration")) ||
            ((field.ToLower().StartsWith("rel")) ||
            (field.ToLower().StartsWith("dailyavg")) ||
            (field.ToLower().StartsWith("share")) ||
            (field.ToLower().StartsWith("rat")) ||
            (field.ToLower().StartsWith("per")));
    }

    /// <summary>
    /// Strips the prefix by length: "dailyavgchange_" is 15 characters, "dailyavg" 8, "share" 5,
    /// and avg, rel, rat and per are 3. For example, RelVisitsCount gives VisitsCount.
    /// </summary>
    private string getAutoCalculatedBaseField(string field)
    {
        if (field.ToLower().StartsWith("dailyavgchange_"))
        {
            return field.Substring(15);
        }
        else if (field.ToLower().StartsWith("dailyavg"))
        {
            return field.Substring(8);
        }
        else if (field.ToLower().StartsWith("share"))
        {
            return field.Substring(5);
        }
        else
        {
            return field.Substring(3);
        }
    }

    private bool isCalculatedField(string field)
    {
        return getCalculatedIndex(field) >= 0 || isAutoCalculatedField(field);
    }

    /// <summary>
    /// Compares the lower-cased name first against the whole key and then against each
    /// comma-separated name, and returns -1 when nothing matches.
    /// </summary>
    private int getCalculatedIndex(string field)
    {
        string curField = field.ToLower();
        for (int i = calculatedFields.GetUpperBound(0), result = 0; result < i+1; result++)
        {
            if (calculatedFields[result, 0] == curField) return result;
            if (calculatedFields[result, 0].Contains(","))
            {
                string[] multiFields = calculatedFields[result, 0].Split(',');
                foreach (string multiField in multiFields)
                {
                    if (multiField == curField) return result;
                }
            }
        }
        return -1;
    }

	private bool getContainsCalculatedFields(string []fields)
	{
		foreach (string field in fields)
		{
			if (isCalculatedField(field))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Table entries are used first. Auto-calculated names are then built from their base field:
	/// price bases divide by OrdersCount, others by VisitsCount, and rat, per and share are
	/// multiplied by 100. For example, PerOrdersCount with "Res." gives "CASE WHEN
	/// Res.VisitsCount&gt;0 THEN cast(Res.OrdersCount as float) / Res.VisitsCount ELSE NULL END
	/// *100.0".
	/// </summary>
	private string getCalculatedField(string Prefix, string field)
	{
		int checkIndex = getCalculatedIndex(field);
		string fldPrefix = Prefix;
		if (checkIndex > -1)
		{
			string result = calculatedFields[checkIndex, 1].Replace("tab.", Prefix).Replace("res.", Prefix);
			if (langCode == "ENG")
			{
				result = result.Replace(".CZName", ".ENName");
			}
			return "(" + result + ")";
		}
		else if (isAutoCalculatedField(field))
		{
			string baseField = getAutoCalculatedBaseField(field);
			if (field.ToLower().StartsWith("dailyavgchange_"))
			{
				return getSQLPrevRelField(baseField, true, false);
			}
			else if (field.ToLower().StartsWith("dailyavg"))
			{
				// Divides by the day span between the parameters. Since @EndDate is exclusive, a
				// 30-day period divides by 30.
				return "cast(IsNull(" + Prefix + baseField + ",0) as float)/ (cast(@EndDate - @StartDate as float))";
			}
			else
			{
				// The base may itself be calculated, so the expansion recurses, for example a
				// ratio of NewVisitsCount.
				string baseValue;
				if (isCalculatedField(baseField))
				{
					baseValue = getCalculatedField(Prefix, baseField);
				}
				else
				{
					baseValue = Prefix + baseField;
				}

                if (field.ToLower().StartsWith("share"))
				{
                    fldPrefix = "Totals.";
				}

				string sSql;
                if (isPriceField(baseField))
				{
                    sSql = "CASE WHEN " + fldPrefix + "OrdersCount>0 THEN " + baseValue + " / " + fldPrefix + "OrdersCount ELSE NULL END ";
				}
				else
				{
                    sSql = "CASE WHEN " + fldPrefix + "VisitsCount>0 THEN cast(" + baseValue + " as float) / " + fldPrefix + "VisitsCount ELSE NULL END ";
				}
				if (field.ToLower().StartsWith("rat") || field.ToLower().StartsWith("per") || field.ToLower().StartsWith("share"))
				{
					sSql += "*100.0";
				}
				return sSql;
			}
		}
		else
		{
			return Prefix + field;
		}
	}

	private bool isPriceField(string field)
	{
		return field.ToLower().Contains("price");
	}

	/// <summary>
	/// Reads the default setting's fields, not the user's, so the columns exist whatever the user
	/// has chosen to show.
	/// </summary>
	private string getSQLCalculatedFields(bool withAliases, string Prefix, string aliasPrefix, bool sum)
	{
		string result = "";
		string sSql;
		foreach (string fld1 in _setting.DefSetting.Fields)
		{
			if (isCalculatedField(fld1))
			{
				sSql = getCalculatedField(Prefix, fld1);
				if (sum)
				{
					sSql = "Sum(" + sSql + ")";
				}
				if (! string.IsNullOrEmpty(result)) result += ",";
				result += sSql;
				if (withAliases)
				{
					result = result + " as " + aliasPrefix + fld1;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// For each value field this adds Prev&lt;field&gt; and its change columns. An auto-calculated
	/// field whose base field is not shown also gets the base's Prev and change columns.
	/// </summary>
	private string getSQLPreviousFields()
	{
		string result = "";
        string calcField;
        string sqlField;

        foreach (string fieldName in _setting.Fields)
        {
            if (isValueField(fieldName))
            {
                calcField = getCalculatedField("Prev.", fieldName);
                result += calcField + " as Prev" + fieldName + ",\n ";
                sqlField = getSQLPrevRelField(fieldName);
                result = result + sqlField + ",\n ";
                if (isAutoCalculatedField(fieldName))
                {
                    string baseField = getAutoCalculatedBaseField(fieldName);
                    if (Func.getIndexInArray(_setting.Fields, baseField) == -1)
                    {
                        string sFld;
                        sFld = "";
                        sFld = getCalculatedField("Prev.", baseField) + " as Prev" + baseField + ",\n ";
                        result += sFld;
                        sFld = getSQLPrevRelField(baseField) ?? "";
                        result = result + sFld + ",\n ";

                    }
                }
            }
        }
        return result;
	}

	private string getSQLPrevRelField(string field)
	{
		return getSQLPrevRelField(field, false, true);
	}

    /// <summary>
    /// A percent change. For example, prev 50 and current 75 give 100*(75-50)/50 = 50, both zero
    /// give 0, and prev 0 with a non-zero current gives 100. The daily version compares per-day
    /// values: 60 over 30 days against 40 over 20 days gives 0.
    /// </summary>
    private string getSQLPrevRelField(string field, bool dailyavgonly, bool withNames)
    {
        string result = "";
        string sPrevField = getCalculatedField("Prev.", field);
        string sResField = getCalculatedField("Res.", field);

        if (!dailyavgonly)
        {
            result = "CASE " +
                " WHEN IsNull(" + sPrevField + ",0)<>0 " +
                "   THEN 100.0*(IsNull(" + sResField + ",0)-IsNull(" + sPrevField + ",0))/" + sPrevField + 
				" WHEN IsNull(" + sPrevField + ",0)=0 and IsNull(" + sResField + ",0) = 0 " +
                "   THEN 0 "+
                " ELSE 100.0 " +
                " END";
			if (withNames) result += " as Change_" + field;
        }

        if (_useDailyAvgForCompare)
        {
            if (!dailyavgonly)
                result += ", ";
            result = result + " CASE " +
                " WHEN IsNull(" + sPrevField + ",0)<>0 " +
                "   THEN 100.0*(IsNull(" + sResField + ",0)/@DaysCount-IsNull(" + sPrevField + ",0)/@PrevDaysCount)/(" + sPrevField + "/@PrevDaysCount)" +
                " WHEN IsNull(" + sPrevField + ",0)=0 and IsNull(" + sResField + ",0) = 0 " +
                "   THEN 0 " +
                " ELSE 100.0 " +
                " END";
			if (withNames) result += " as DailyAvgChange_" + field;
        }
        return result;
    }

    /// <summary>
    /// Same percentages as getSQLPrevRelField, but over the sums in the totals statement. For
    /// auto-calculated fields the sums are of their expressions, with Prev and empty prefixes.
    /// </summary>
    private string getSQLSumPrevRelField(string field)
    {
        string result = "";

        string prevFieldName = "Prev" + field;
        string resFieldName = field;
        if (isAutoCalculatedField(field))
        {
            prevFieldName = getCalculatedField("Prev", field);
            resFieldName = getCalculatedField("", field);
        }

        result = "CASE " +
            " WHEN Sum(IsNull(" + prevFieldName + ",0))<>0 " +
            "   THEN 100.0*( Sum(IsNull(" + resFieldName + ",0)) - Sum(IsNull(" + prevFieldName + ",0)))/ (Sum(IsNull(" + prevFieldName + ",0)))" +
			" WHEN Sum(IsNull(" + prevFieldName + ",0))=0 and Sum(IsNull(" + resFieldName + ",0)) = 0 " +
                "   THEN 0 " +
            " ELSE 100.0 "+
            " END as Change_"+field;

        if (_useDailyAvgForCompare)
        {
            result += 
            ", CASE " +
            " WHEN Sum(IsNull(" + prevFieldName + ",0))<>0 " +
            "   THEN 100.0*( Sum(IsNull(" + resFieldName + ",0))/@DaysCount - Sum(IsNull(" + prevFieldName + ",0))/@PrevDaysCount)/ (Sum(IsNull(" + prevFieldName + ",0))/@PrevDaysCount)" +
			" WHEN Sum(IsNull(" + prevFieldName + ",0))=0 and Sum(IsNull(" + resFieldName + ",0)) = 0 " +
                "   THEN 0 "+
            " ELSE 100.0 "+
            " END as DailyAvgChange_"+field;
        }
        return result;
    }

    private bool isPrevField(string fieldName)
    {
        return fieldName.ToLower().StartsWith("prev");
    }

    /// <summary>
    /// Case-insensitive check that the name is among the configured value fields.
    /// </summary>
    private bool hasPrevField(string fieldName)
    {
        foreach (string prevFieldName in _setting.Fields)
        {
            if (isValueField(prevFieldName))
            {
                if (prevFieldName.ToLower() == fieldName.ToLower())
                {
                    return true;
                }
            }
        }
        return false;
    }

	/// <summary>
	/// The IDReport under which shop totals rows are stored; every join to STAT_Results_ShopTotals
	/// uses it.
	/// </summary>
	public int ShopTotalsIDReport
	{
		get
		{
			return _shopTotalsIDReport;
		}
		set
		{
			_shopTotalsIDReport = value;
		}
	}

	public Hashtable DetailParams { get => ((_detailParams)); set => _detailParams = value; }
	/// <summary>
	/// Detail mode changes the mailing and campaign joins and adds the selected-value filter from
	/// DetailParams.
	/// </summary>
	public bool isDetail { get => ((_isDetail)); set => _isDetail = value; }
	public bool SelPeriodParamsRequired
	{
		get
		{
			return this._selPeriodParamsRequired;
		}
	}

	public bool SummarizeAbnormalPeriodEnabled
	{
		get
		{
			return _summarizeAbnormalPeriodEnabled;
		}
		set
		{
			_summarizeAbnormalPeriodEnabled = value;
		}
	}

	public string ParamsPrefix
	{
		get
		{
			return _paramsPrefix;
		}
		set
		{
			_paramsPrefix = value;
		}
	}

	} // Class




	/// <summary>
	/// Carries the generated SQL together with the dates the caller binds as parameters. A non-null
	/// period overrides the stored dates.
	/// </summary>
	public class Query
	{
		private string sSql;
		private string sMainResField;
		private string sDateTable;
		private DateTime StartDate;
		private DateTime EndDate;
		private bool langFieldsRequired;
		public Period period = null;
		public Query( string sSql, DateTime StartDate, DateTime EndDate, bool langFieldsRequired, string sMainColsField, string timeField)
		{
			this.sSql = sSql;
			this.StartDate = StartDate;
			this.EndDate = EndDate;
			this.langFieldsRequired = langFieldsRequired;
			sMainResField = sMainColsField;
			sDateTable = timeField;
		}

        public string SQL
        {
			get
			{
				return sSql;
			}
        }

		public bool SelPeriodParamsRequired;

        public Period SelPeriod;

		public bool LangFieldsRequired
		{
			get
			{
				return langFieldsRequired;
			}
		}

		/// <summary>
		/// Returns the exclusive end that getCommand advanced by one day, unless a fixed period is
		/// set, in which case that period's end is returned.
		/// </summary>
		public DateTime EndParamDate
		{
			get
			{
				if (period != null)
					return period.EndDate;
				else
					return EndDate; // pro ukonceni cyklu
			}
		}

		/// <summary>
		/// Subtracts the day added in getCommand again to give the last day included.
		/// </summary>
		public DateTime DateTo
		{
			get
			{
				if (period != null)
					return period.EndDate;
				else
					return EndDate.AddDays(-1);
			}
		}

		public DateTime DateFrom
		{
			get
			{
				if (period != null)
					return period.StartDate;
				else
					return StartDate;
			}
		}
	}

	/// <summary>
	/// The per-part join description returned by getJoin. Its flags tell
	/// createOneSelectWithConditions which filters the join already contains.
	/// </summary>
	public class QueryJoin
	{
        public string table;
        public string fields;
        public string fullJoin;
        public string prevJoin;
        public string beforeSelect;
		private string sMainField;
		private bool bFromItemsTable;

		/// <summary>
		/// weidentifiedField, zatym nepouzivam
		/// </summary>
		private string weJoin;


		public QueryJoin(string table, string fields, string fullJoin, string prevJoin, string beforeSelect, bool fromItemsTable, string resMainField)
		{
			this.bFromItemsTable = fromItemsTable;
			this.table = table;
			this.fields = fields;
			this.fullJoin = fullJoin;
			this.prevJoin = prevJoin;
			this.beforeSelect = beforeSelect;
			sMainField = resMainField;
		}

		public string whereConditions;

		/// <summary>
		/// mainResField - pouzitoPouzito v rozsirene selekci v CampaignByDays 
		/// (potrebuji vedet, ktery field z Res se spojuje s Texts.intIDItem)
		/// </summary>
		public string mainResField
		{
			get
			{
				return sMainField;
			}
		}
        /// <summary>
        /// indikuje, ze pracuji s daty z pevne tabulky (VLOG_Texts, Level, Product, 
        /// </summary>
        public bool isLang
        {
            get
            {
					// getCommand reads this to decide whether the query needs the @Lang parameter.
					return sMainField != "";
            }
        }

        /// <summary>
        /// indikuje, ze je v prevJoin zahrnuto nastaveni TextMeaning (tam kde mam join na VLOG_Texts)
        /// </summary>
        public bool TextMeaningIncluded;

        /// <summary>
        /// indikuje, ze v podminkach jiz je zahrnut symputator popisny v rozvinute selekci
        /// </summary>
        public bool SelectedConditionIncluded;

		/// <summary>
		/// indikuje, ze se informace berou primo z itemsTable
		/// </summary>
		public bool FromItemsTable
        {
			get
            {
				return bFromItemsTable;
            }
			set
            {
				bFromItemsTable = value;
            }
        }

		public string WEjoin
        {
			get
            {
				return weJoin;
            }
        }
	} // QueryJoin - class
} // namespace Quaretix.InShop.Modules.Statistics;
