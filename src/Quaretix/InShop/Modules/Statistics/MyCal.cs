/*
 * Renders a date-range picker for statistics pages on top of the ASP.NET Calendar, and keeps the
 * chosen range in fStartDate/fEndDate. Render draws four parts in order: a previous/next period
 * bar, either a month grid or a year grid of quarters and months, from/to text boxes, and a
 * period-type drop-down. The range moves into SelectedDates through setSelectedDatesByStartEnd,
 * which OnPreRender also calls, and comes back through OnSelectionChanged. Links post back
 * arguments counted in days from 2000-01-01, and RaisePostBackEvent and LoadPostData read them.
 * The base Calendar handles any argument that RaisePostBackEvent does not recognize.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using System.Drawing;
namespace Quaretix.InShop.Modules.Statistics
{
	public class MyCal : System.Web.UI.WebControls.Calendar,IPostBackEventHandler, IPostBackDataHandler
	{
		#region FIELDS

		/// <summary>
		/// Day zero for every day number posted back. GetDaysFromZenith, getDayNumber and the
		/// "Range-" parser in RaisePostBackEvent must all count from this date.
		/// </summary>
		private static DateTime dateZenith = new DateTime(2000, 1, 1);
		/// <summary>
		/// Set at the start of each Render from the current thread's culture. Day and month names
		/// and DisplayFirstDayOfWeek read it, so the grid helpers only work when called from
		/// Render.
		/// </summary>
		System.Globalization.DateTimeFormatInfo dateInfo;
		ViewPeriodTypeEnum fPeriodType = ViewPeriodTypeEnum.Month;
		DateTime fStartDate = DateTime.Today;
		DateTime fEndDate = DateTime.Today;
		/// <summary>
		/// True only for the Month view. It tells Render to draw the month grid instead of the year
		/// grid or the custom view.
		/// </summary>
		bool fStandard = true;
		/// <summary>
		/// The same d/M/yyyy pattern appears in RenderCustom and in LoadPostData's ParseExact. In
		/// .NET the "/" stands for the culture's date separator, so rendering and parsing agree
		/// when both use the current culture.
		/// </summary>
		private string _dateFormat = "{0:d/M/yyyy}";
		private string _weekFormat = "{0}. týden {1:yyyy}";
		private string _monthFormat = "{0:MMMM yyyy}";
		private string _quorterFormat = "{0}. čtvrtletí {1:yyyy}";
		private string _yearFormat = "Rok {0:yyyy}";
		private string _selectQuoterText = "";
		private string _periodTypeText = "Kalendář: ";
		private string _DisplayMonthText = "Měsíční";
		private string _DisplayYearText = "Roční";
		private string _DisplayOwnText = "Od-do";
		private string _dateFromText = "Od:";
		private string _dateToText = "Do:";
		private string _selectWeekTitle = "Vybrat týden";
		private string _selectFutureWeekText = "";
		private string _selectFutureWeekTitle = "Nelze vybrat období v budoucnu";
		private string _selectMonthTitle = "Vybrat celý měsíc";
		/// <summary>
		/// The "~" is swapped for the application path in RenderPrevNextPeriod. The markup is
		/// concatenated into the period bar as is.
		/// </summary>
		private string _nextPeriodText = "<img src=\"~/images/stats/next.gif\" alt=\"\">";
		private string _prevPeriodText = "<img src=\"~/images/stats/prev.gif\" alt=\"\">";
		private string _nextPeriodTitle = "Přejít na následující období: ";
		private string _prevPeriodTitle = "Přejít na předchozí období: ";
		private string _prevMonthTitle = "Zobrazit předchozí kalendář";
		private string _nextMonthTitle = "Zobrazit následující kalendář";
		private string _selectedPeriodTitle = "Vybrané období";
		private int daysInAWeek = 7;


		/// <summary>
		/// When false, future days, weeks, months and periods are shown without selection links.
		/// </summary>
		bool _futureSelectionEnabled = false;
		/// <summary>
		/// When false, RenderSelector leaves out the custom (from-to) option.
		/// </summary>
		bool _ownCalendarTypeEnabled = false;
		#endregion
		string _debug="";

		/// <summary>
		/// Starts in the Month view without touching the selection, so SelectionMode becomes
		/// DayWeekMonth. It then builds the image markup for the base text properties.
		/// </summary>
		public MyCal(): base()
		{
			setPeriodType(fPeriodType,false);
			updateTexts();
		}

		/// <summary>
		/// Builds the base Calendar's selector and navigation texts as image markup carrying the
		/// current title strings. The title setters call it again so the markup stays current. The
		/// "~" placeholders are only resolved at Render time.
		/// </summary>
		private void updateTexts()
		{
			SelectWeekText = "<img src=\"~/images/stats/selectWeek.gif\" alt=\"\" title=\"" + _selectWeekTitle + "\">";
			SelectFutureWeekText = "<img src=\"~/images/stats/selectWeek_grey.gif\" alt=\"\" title=\"" + _selectFutureWeekTitle + "\">";
			SelectMonthText = "<img src=\"~/images/stats/selectMonth.gif\" alt=\"\" title=\"" + _selectMonthTitle + "\">";
			PrevMonthText = "<img src=\"~/images/stats/prevMonth.gif\" alt=\"\" title=\"" + _prevMonthTitle + "\">";
			NextMonthText = "<img src=\"~/images/stats/nextMonth.gif\" alt=\"\" title=\"" + _nextMonthTitle + "\">";
		}
		/// <summary>
		/// Month and Year map to the same selection types. Every other view type, including Custom,
		/// maps to Custom.
		/// </summary>
		public static SelPeriodTypeEnum ViewToSelPeriodType(ViewPeriodTypeEnum value)
		{
			switch (value)
			{
				case ViewPeriodTypeEnum.Month:
					return SelPeriodTypeEnum.Month;

				case ViewPeriodTypeEnum.Year:
					return SelPeriodTypeEnum.Year;

				default:
					return SelPeriodTypeEnum.Custom;
			}

		}

		/// <summary>
		/// Does no validation. If EndDate is before StartDate, setSelectedDatesByStartEnd clamps
		/// the end to the start, which gives a one-day selection.
		/// </summary>
		public void SetDates(DateTime StartDate, DateTime EndDate)
		{
			fStartDate =StartDate;
			fEndDate = EndDate;
				
			setSelectedDatesByStartEnd();
		}
		/// <summary>
		/// Switching to Month also sets SelectionMode to DayWeekMonth. With updateSelection set,
		/// and for any view except Custom, a range that Period does not recognize as a standard
		/// period is snapped to the whole period containing its start. For example, switching to
		/// Month with 10 Mar to 20 Apr gives 1 Mar to 31 Mar, because getPeriodEndEx ignores the
		/// old end for Month.
		/// </summary>
		private void setPeriodType(ViewPeriodTypeEnum value,bool updateSelection)
		{
			fPeriodType = value;
			if (fPeriodType == ViewPeriodTypeEnum.Month)
			{
				fStandard =true;
				SelectionMode = CalendarSelectionMode.DayWeekMonth;
			} else
			{
				fStandard = false;
			}

			if (updateSelection)
			{
				if (! (fPeriodType == ViewPeriodTypeEnum.Custom))
				{
					Period period = new Period(fStartDate, fEndDate, false);
					if (period.SelType == SelPeriodTypeEnum.Custom) //jde o vlastni
					{
						DateTime periodStart = getPeriodStart(fStartDate);
						DateTime periodEnd = getPeriodEndEx(ViewToSelPeriodType(fPeriodType), periodStart, fEndDate);
						if (periodStart != fStartDate || periodEnd != fEndDate)
						{
							fStartDate = periodStart;
							fEndDate = periodEnd;

							setSelectedDatesByStartEnd();
						}
					}
				}
			}
		}
		/// <summary>
		/// Maps a month to its quarter by rounding Month/3 up. May gives 5/3 = 1, and since 3 &lt;
		/// 5 the result becomes 2. June gives 6/3 = 2, and since 6 is not less than 6 it stays 2.
		/// </summary>
		int getQuorter(DateTime value)
		{
			int quorter = value.Month / 3;
			if (quorter * 3 < value.Month) quorter++;
			return quorter;
		}

		/// <summary>
		/// Formats a period with the format fields that match its type. A week passes its week
		/// number and start date, a quarter passes getQuorter's number and the start date, and a
		/// custom range joins two formatted dates with " - ".
		/// </summary>
		public string getDescription(Period period)
		{
			switch (period.SelType)
			{
				case SelPeriodTypeEnum.Day:
					return String.Format(_dateFormat,period.StartDate);
				case SelPeriodTypeEnum.Week:
				return String.Format(_weekFormat,period.getWeekOfYear(),period.StartDate);
				case SelPeriodTypeEnum.Month:
				return string.Format(_monthFormat,period.StartDate);
				case SelPeriodTypeEnum.Quorter:
				return String.Format(_quorterFormat,getQuorter(period.StartDate),period.StartDate);
				case SelPeriodTypeEnum.Year:
				return String.Format(_yearFormat,period.StartDate);
				case SelPeriodTypeEnum.Custom:
				return string.Format(_dateFormat, period.StartDate) + " - " + string.Format(_dateFormat, period.EndDate);
				default:
					return "";
			}
		}
		//---
		DateTime DisplayDate
		{
			// An unset VisibleDate is DateTime.MinValue, so the calendar then falls back to
			// TodaysDate.
			get
			{
				DateTime date = VisibleDate;
				if (date == DateTime.MinValue)
					date = TodaysDate;
				return date;
			}
		}

		DayOfWeek DisplayFirstDayOfWeek
		{
			get
			{
				// The web FirstDayOfWeek values from Sunday to Saturday match DayOfWeek
				// numerically, so the cast works. Default defers to the culture held in dateInfo.
				if (FirstDayOfWeek != System.Web.UI.WebControls.FirstDayOfWeek.Default)
					return (DayOfWeek)FirstDayOfWeek;
				else
					return dateInfo.FirstDayOfWeek;
			}
		}
		System.Globalization.Calendar GetGlobalCalendar()
		{
			return DateTimeFormatInfo.CurrentInfo.Calendar;
		}

		/// <summary>
		/// Compares the first date of the week row with today. A week starting today or earlier
		/// keeps its link even if it runs into the future.
		/// </summary>
		bool getWeekSelectorLinkEnabled(DateTime date)
		{
			return _futureSelectionEnabled || date.CompareTo(DateTime.Today) <=0;
		}

		/// <summary>
		/// Builds the same outer table the base Calendar would, copying spacing, style, attributes
		/// and ID. It then writes the caption (only when non-empty), the title, the day header and
		/// the six week rows.
		/// </summary>
		protected  virtual void RenderStandard(HtmlTextWriter writer)
		{
			Table table = new Table();
			table.CellSpacing = this.CellSpacing;
			table.CellPadding = this.CellPadding;
			if (this.ControlStyleCreated) table.ControlStyle.CopyFrom(this.ControlStyle);
			table.CopyBaseAttributes(this);
			table.ID = this.ID;
			if (this.ShowGridLines)
				table.GridLines = GridLines.Both;
			table.RenderBeginTag(writer);
			if (this.Caption != "")
				WriteCaption(writer);
			if (this.ShowTitle)
				WriteTitle(writer);
			if (this.ShowDayHeader)
				WriteDayHeader(writer);
			WriteDays(writer);
			table.RenderEndTag(writer);
		}

    /// <summary>
    /// Writes one header row. In DayWeek mode it adds an empty leading cell above the week
    /// selectors, and in DayWeekMonth mode a leading month-select link. It then writes seven day
    /// names starting at the display first day.
    /// </summary>
    private void WriteDayHeader(HtmlTextWriter writer)
    {
      DayOfWeek daysFirstDayOfWeek = this.DisplayFirstDayOfWeek;
      int firstDayIndex = (int) daysFirstDayOfWeek;
      int dayIndex = (int) daysFirstDayOfWeek;

      writer.RenderBeginTag(HtmlTextWriterTag.Tr);

      if (SelectionMode == System.Web.UI.WebControls.CalendarSelectionMode.DayWeek)
      {
        TableCell _tableCell1 = new TableCell();
        _tableCell1.HorizontalAlign = HorizontalAlign.Center;
        _tableCell1.ApplyStyle(DayHeaderStyle);
        _tableCell1.RenderBeginTag(writer);
        _tableCell1.RenderEndTag(writer);
      }
      else if (SelectionMode == CalendarSelectionMode.DayWeekMonth)
      {
        TableCell _tableCell3 = new TableCell();
        _tableCell3.ApplyStyle(SelectorStyle);
        _tableCell3.HorizontalAlign = HorizontalAlign.Center;
        DateTime _date1 = new DateTime(DisplayDate.Year, DisplayDate.Month, 1);
        int _daysInMonth = DateTime.DaysInMonth(DisplayDate.Year, DisplayDate.Month);
        _tableCell3.RenderBeginTag(writer);
        // The argument is "R", the day number of the 1st, then the month length, which is always
        // two digits (28 to 31). For February 2024 the last part is "29", and the base Calendar
        // selects the whole month.
        writer.Write(BuildLink("R" + GetDaysFromZenith(_date1) + _daysInMonth.ToString(), SelectMonthText, DayHeaderStyle.ForeColor, this.Enabled));
        
        _tableCell3.RenderEndTag(writer);
      }

      while (true)
      {
        DayOfWeek dayOfWeek = (DayOfWeek) dayIndex;
        string content = this.dateInfo.GetDayName(dayOfWeek);

        TableCell _tableCell2;
        if (UseAccessibleHeader)
        {
          // The attributes are added to the writer before RenderBeginTag, so they land on this
          // header cell's tag.
          writer.AddAttribute(HtmlTextWriterAttribute.Abbr, content);
          writer.AddAttribute(HtmlTextWriterAttribute.Scope, "col");
          _tableCell2 = new TableHeaderCell();
        }
        else
          _tableCell2 = new TableCell();
        _tableCell2.HorizontalAlign = HorizontalAlign.Center;
        _tableCell2.ApplyStyle(DayHeaderStyle);
        _tableCell2.RenderBeginTag(writer);
        switch (DayNameFormat)
        {
          case DayNameFormat.FirstLetter:
            content = content.Substring(0, 1);
            break;
          case DayNameFormat.FirstTwoLetters:
            content = content.Substring(0, 2);
            break;
          case DayNameFormat.Full:
            break;
          default:
            content = dateInfo.GetAbbreviatedDayName(dayOfWeek);
            break;
        }
        writer.Write(content);
        _tableCell2.RenderEndTag(writer);

        // Wraps from Saturday (6) back to Sunday (0). The loop stops when it reaches the first
        // index again, so exactly seven cells are written. For example, a Monday start writes 1
        // through 6 and then 0.
        if (dayIndex >= daysInAWeek - 1)
        {
          dayIndex = 0;
        }
        else
        {
          dayIndex++;
        }

        if (dayIndex == firstDayIndex)
        {
          break;
        }

      }
      writer.RenderEndTag();
    }

    /// <summary>
    /// Builds a CalendarDay, lets OnDayRender decide whether it is selectable, and layers the
    /// styles. Later CopyFrom calls override earlier ones, so Selected beats OtherMonth, OtherMonth
    /// beats Today, Today beats Weekend, and Weekend beats Day. It then replaces the cell text with
    /// a postback link when the day is selectable and the control is enabled.
    /// </summary>
    private void WriteDay(DateTime date, HtmlTextWriter writer)
    {
      Style style = new Style();

      TableCell tableCell = new TableCell();

 
      CalendarDay day = new CalendarDay(
        date,
        IsWeekEnd(date.DayOfWeek),
        date == TodaysDate,
        SelectedDates.Contains(date),
        GetGlobalCalendar().GetMonth(DisplayDate) != GetGlobalCalendar().GetMonth(date),
        date.Day.ToString()
      );

      // This value is provisional. The overridden OnDayRender replaces IsSelectable before the
      // link is built.
      day.IsSelectable = !(SelectionMode == CalendarSelectionMode.None);
      tableCell.HorizontalAlign = HorizontalAlign.Center;
      tableCell.Width = Unit.Percentage(GetCellWidth());

      LiteralControl dayText = new LiteralControl(day.DayNumberText);

      tableCell.Controls.Add(dayText);

      OnDayRender(tableCell, day);

      //Apply styles

      if (DayStyle != null && !DayStyle.IsEmpty)
      {
        style.CopyFrom(DayStyle);
      }
      if (day.IsWeekend && WeekendDayStyle != null && !WeekendDayStyle.IsEmpty)
      {
        style.CopyFrom(WeekendDayStyle);
      }
      if (day.IsToday && TodayDayStyle != null && !TodayDayStyle.IsEmpty)
      {
        style.CopyFrom(TodayDayStyle);
      }
      if (day.IsOtherMonth && OtherMonthDayStyle != null && !OtherMonthDayStyle.IsEmpty)
      {
        style.CopyFrom(OtherMonthDayStyle);
      }
      // Silver on white is the default look for selected days. A non-empty SelectedDayStyle then
      // overrides it.
      if (day.IsSelected && Enabled)
      {
        style.BackColor = System.Drawing.Color.Silver;
        style.ForeColor = System.Drawing.Color.White;


        if (SelectedDayStyle != null && !SelectedDayStyle.IsEmpty)
        {
          style.CopyFrom(SelectedDayStyle);
        }
      }

      tableCell.ApplyStyle(style);

      // A bare day number falls through RaisePostBackEvent to the base Calendar as a single-day
      // selection.
      dayText.Text = BuildLink(GetDaysFromZenith(date).ToString(), day.DayNumberText, tableCell.ForeColor, day.IsSelectable && this.Enabled);

      tableCell.RenderControl(writer);
    }

    /// <summary>
    /// Steps back from the 1st of the displayed month to the first display weekday. If the 1st
    /// already falls on that weekday, it steps back a further full week, so a row from the previous
    /// month always leads. dateMax is 42 days past the start, so exactly six rows are drawn.
    /// </summary>
    private void WriteDays(HtmlTextWriter writer)
    {
      DateTime date = new DateTime(DisplayDate.Year, DisplayDate.Month, 1);
      int daysBack;
      for (daysBack = 0; daysBack < daysInAWeek; ++daysBack)
      {
        if (date.DayOfWeek == DisplayFirstDayOfWeek)
        {
          break;
        }

        date = GetGlobalCalendar().AddDays(date, -1);
      }

      if (daysBack == 0)
        date = GetGlobalCalendar().AddDays(date, -daysInAWeek);

			DateTime dateMax = GetGlobalCalendar().AddDays(date, 6 * daysInAWeek);
			TableCell weekSelectCell = null;
			while (true)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);

				if (HasWeekSelectors(SelectionMode))
				{
					if (weekSelectCell == null)
					{
						weekSelectCell = new TableCell();
						weekSelectCell.ApplyStyle(SelectorStyle);
						weekSelectCell.HorizontalAlign = HorizontalAlign.Center;
						weekSelectCell.Width = Unit.Percentage(GetCellWidth());
					}

          weekSelectCell.RenderBeginTag(writer);

          if (getWeekSelectorLinkEnabled(date))
          {
            // "R", the day number of the row's first date, then "07" selects the seven days of
            // that row.
            writer.Write(BuildLink("R" + GetDaysFromZenith(date) + "07",
              SelectWeekText, weekSelectCell.ForeColor, this.Enabled));
          }
          else
          {
            writer.Write(_selectFutureWeekText);
          }

          weekSelectCell.RenderEndTag(writer);
				}


				for (int index = 0; index < daysInAWeek; ++index)
				{
					WriteDay(date, writer);
					date = GetGlobalCalendar().AddDays(date, 1);
				}

        writer.RenderEndTag();

        if (date >= dateMax) return;

      }

    }
		//---------------------------------
		private string BuildLink(string arg, string text, Color foreColor,bool hasLink)
		{
			string url = string.Empty;

			hasLink = this.Page != null && hasLink ? true : false;

			if (hasLink)
			{

				url = "<a href=\"";
				url +=this.Page.ClientScript.GetPostBackClientHyperlink(this, arg);
				url +="\"";

				Color color;
				if (!foreColor.IsEmpty) color = foreColor; else
				color = this.ForeColor.IsEmpty ? Color.Black : this.ForeColor;

				url = url + " style=color:" + ColorTranslator.ToHtml(color);
				url += ">";

				url += text;

				url += "</a>";
			}
			else
				url +=text;

			return url;
		}

		/// <summary>
		/// Whole days since 2000-01-01. For example, 2000-01-31 gives 30.
		/// </summary>
		private int GetDaysFromZenith(DateTime date)
		{
      return date.Subtract(dateZenith).Days;
		}

		private void WriteCaption(HtmlTextWriter writer)
		{
			if (CaptionAlign != TableCaptionAlign.NotSet)
				writer.AddAttribute(HtmlTextWriterAttribute.Align, CaptionAlign.ToString(CultureInfo.InvariantCulture));
			writer.RenderBeginTag(HtmlTextWriterTag.Caption);
			writer.Write(this.Caption);
			writer.RenderEndTag();
		}

    /// <summary>
    /// Writes a title row spanning 8 columns with week selectors and 7 without, holding a nested
    /// table of prev link, month name and next link. The prev and next links post "V" plus the day
    /// number of the 1st of the neighbouring month. For example, a DisplayDate of 15 Mar 2024 gives
    /// 15 Feb, then 1 Feb.
    /// </summary>
    private void WriteTitle(HtmlTextWriter writer)
    {
      TableCell cell = null;
      TableCell tableCell = new TableCell();
      Table table = new Table();
      writer.RenderBeginTag(HtmlTextWriterTag.Tr);
      tableCell.ColumnSpan = HasWeekSelectors(SelectionMode) ? 8 : 7;

      if (TitleStyle != null && !TitleStyle.IsEmpty && !TitleStyle.BackColor.IsEmpty)
        tableCell.BackColor = TitleStyle.BackColor;
      else
        tableCell.BackColor = Color.Silver;

      tableCell.RenderBeginTag(writer);
      table.Width = Unit.Percentage(100);


      if (TitleStyle != null && !TitleStyle.IsEmpty)
      {
        table.ApplyStyle(TitleStyle);
      }

      table.RenderBeginTag(writer);

      writer.RenderBeginTag(HtmlTextWriterTag.Tr);

      DateTime dtmMonth;
      if (ShowNextPrevMonth)
      {
        cell = new TableCell();
        cell.ApplyStyle(NextPrevStyle);
        cell.Width = Unit.Percentage(15);
        dtmMonth = GetGlobalCalendar().AddMonths(DisplayDate, -1);
        dtmMonth = GetGlobalCalendar().AddDays(dtmMonth, -DisplayDate.Day + 1);

        cell.RenderBeginTag(writer);
        writer.Write(BuildLink("V"+GetDaysFromZenith(dtmMonth), GetNextPrevFormatText(dtmMonth, false),cell.ForeColor,this.Enabled));

        cell.RenderEndTag(writer);
      }

      TableCell monthCell = new TableCell();
      monthCell.Width = Unit.Percentage(70);
      monthCell.HorizontalAlign = HorizontalAlign.Center;
      monthCell.RenderBeginTag(writer);
      string month = dateInfo.GetMonthName(GetGlobalCalendar().GetMonth(DisplayDate));
      if (TitleFormat == TitleFormat.MonthYear) 
        month = month + " " + DisplayDate.Year.ToString();
      writer.Write(month);
      monthCell.RenderEndTag(writer);

      if (ShowNextPrevMonth)
      {
        dtmMonth = GetGlobalCalendar().AddMonths(DisplayDate, 1);
        dtmMonth = GetGlobalCalendar().AddDays(dtmMonth, -DisplayDate.Day + 1);
        // The same cell object serves the prev link, so only the next link is right-aligned.
        cell.HorizontalAlign = HorizontalAlign.Right;
        cell.RenderBeginTag(writer);
        writer.Write(BuildLink("V"+GetDaysFromZenith(dtmMonth),GetNextPrevFormatText(dtmMonth, true),cell.ForeColor,this.Enabled));

        cell.RenderEndTag(writer);
      }
      writer.RenderEndTag();
      table.RenderEndTag(writer);
      tableCell.RenderEndTag(writer);

      writer.RenderEndTag();

    }

    private string GetNextPrevFormatText(DateTime date, bool next)
    {
      string strNextPrevText;
      switch (NextPrevFormat)
      {
        case NextPrevFormat.FullMonth:
          strNextPrevText = dateInfo.GetMonthName(GetGlobalCalendar().GetMonth(date));
          break;
        case NextPrevFormat.ShortMonth:
          strNextPrevText = dateInfo.GetAbbreviatedMonthName(GetGlobalCalendar().GetMonth(date));
          break;
        default:
          strNextPrevText = next ? NextMonthText : PrevMonthText;
          break;
      }
      return strNextPrevText;
    }

    private bool IsWeekEnd(DayOfWeek day)
    {
      return day == DayOfWeek.Saturday || day == DayOfWeek.Sunday;
    }

		/// <summary>
		/// With week selectors, eight columns of 12% each fill 96%. Without them, 100 / 7 is
		/// integer division and gives 14.
		/// </summary>
		private double GetCellWidth()
		{
			return HasWeekSelectors(SelectionMode) ? 12 : 100 / 7;
		}

		/// <summary>
		/// The "~" replacements rewrite the base text properties themselves, so later renders find
		/// nothing left to replace. In the month view, the month-select link is blanked when
		/// VisibleDate is in the future and future selection is off. The Custom view draws no grid,
		/// but RenderCustom and RenderSelector are written in every view.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			dateInfo = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat;
			string appPath = this.Page.Request.ApplicationPath.TrimEnd('/');
			
			PrevMonthText = PrevMonthText.Replace("~", appPath);
			NextMonthText = NextMonthText.Replace("~", appPath);



			writer.Write("<div class=\"calendar\">");

			RenderPrevNextPeriod(writer);
			
			if (fStandard)
			{
	
				SelectWeekText = SelectWeekText.Replace("~", appPath);
				SelectFutureWeekText = SelectFutureWeekText.Replace("~", appPath);
				if (_futureSelectionEnabled ||VisibleDate.CompareTo(DateTime.Today)<=0)
					SelectMonthText = SelectMonthText.Replace("~", appPath);
				else
					SelectMonthText = "";

				RenderStandard(writer);
			} else
			{
				switch (fPeriodType)
				{
					case ViewPeriodTypeEnum.Year:
						RenderYear(writer);
						break;
					case ViewPeriodTypeEnum.Custom:
						break;
					default:
						RenderStandard(writer);
						break;
				}
			}
			RenderCustom(writer);
			// tady render selector, ten je videt vzdy
			RenderSelector(writer);

      writer.Write("<span>"+_debug+"</span>");
			writer.Write("</div>");
		}

		/// <summary>
		/// The select is named with UniqueID, so its value posts under the control's own key, where
		/// LoadPostData reads it. The onchange postback carries an empty argument, which
		/// RaisePostBackEvent ignores.
		/// </summary>
		private void RenderSelector(HtmlTextWriter writer)
		{

			string url = "javascript:" + this.Page.ClientScript.GetPostBackEventReference(this, "");

			string s="";

			s = "<div class=\"periodType\">" + _periodTypeText + "<select class=\"periodType\" name=\"" + this.UniqueID + "\" onchange=\"" + url + "\" id=\"" + this.ClientID + "\"> \n";

			s = s + "\t<option value=\"month\"";
			if (fPeriodType == ViewPeriodTypeEnum.Month)
				s = s + " selected=\"selected\"";
			s = s + ">" + _DisplayMonthText + "&nbsp;&nbsp;</option>\n";

			s = s + "\t<option value=\"year\"";
			if (fPeriodType == ViewPeriodTypeEnum.Year)
				s = s + " selected=\"selected\"";
			s = s + ">" + _DisplayYearText + "</option>\n";
			if (_ownCalendarTypeEnabled)
			{
				s = s + "\t<option value=\"custom\"";
				if (fPeriodType == ViewPeriodTypeEnum.Custom)
					s = s + " selected=\"selected\"";
				s = s + ">" + _DisplayOwnText + "</option>\n";
			}
			s = s + "</select></div>";
			writer.Write(s);
		}
		/// <summary>
		/// Builds the period bar: a link to the previous period, the description of the current
		/// range, and a link to the next period. When the next period lies wholly in the future and
		/// future selection is off, the next arrow is shown unlinked with the grey image.
		/// </summary>
		private void RenderPrevNextPeriod(HtmlTextWriter writer)
		{
			string s;

			Period selectedPeriod = new Period(fStartDate, fEndDate, false);


			string dPrevPeriodTitle="";
			string dNextPeriodTitle="";

			string dPrevPeriodUrl;
			string dNextPeriodUrl;

			Period prevPeriod = selectedPeriod.getPrevPeriod();
			Period nextPeriod = selectedPeriod.getNextPeriod();
			dPrevPeriodUrl = getPostBackUrl("R",prevPeriod);
			dNextPeriodUrl = getPostBackUrl("R",nextPeriod);

			dPrevPeriodTitle = _prevPeriodTitle + " " + getDescription(prevPeriod);
			dNextPeriodTitle = _nextPeriodTitle + " " + getDescription(nextPeriod);
			string appPath = this.Page.Request.ApplicationPath.TrimEnd('/');
			_nextPeriodText = _nextPeriodText.Replace("~", appPath);
			_prevPeriodText = _prevPeriodText.Replace("~", appPath);
			s =
				"<table class=\"PrevNextSelection\" cellspacing=\"0\" cellpadding=\"0\" width=\"100%\"><tr><td><a href=\"" + dPrevPeriodUrl + "\" title=\""+dPrevPeriodTitle+"\">" + _prevPeriodText + "</a>" +
				"</td><td align=\"center\" title=\""+_selectedPeriodTitle+"\">" +
				getDescription(selectedPeriod) +
				"</td>";

			if (this._futureSelectionEnabled || !nextPeriod.IsAllInFuture)
			{
				s = s + "<td width=\"10\"><a href=\"" + dNextPeriodUrl + "\" title=\"" + dNextPeriodTitle + "\">" + _nextPeriodText + "</a></td>";
			} else
			{
				s = s + "<td width=\"10\">" + _nextPeriodText.Replace("next.gif", "next_grey.gif") + "</td>";
			}
			s = s + "</tr></table>";
			writer.Write(s);
		}

		/// <summary>
		/// 2007-01-01 is 2557 days after 2000-01-01 (seven years of 365 days plus the leap days of
		/// 2000 and 2004). The result therefore matches GetDaysFromZenith.
		/// </summary>
		int getDayNumber(DateTime value)
		{
			DateTime zenith = new DateTime(2007, 1, 1);
			return (value - zenith).Days + 2557;
		}

		/// <summary>
		/// Only the "V" operation produces a link. Any other operation returns an empty string.
		/// </summary>
		private string getPostBackUrl(string Op, DateTime date)
		{
			string day = getDayNumber(date).ToString();
			if (Op.ToUpper() == "V")
			{
				return "javascript:" + this.Page.ClientScript.GetPostBackEventReference(this, Op + day);
			}
			else return "";
		}


		/// <summary>
		/// Encodes a period as "R" plus the start day number plus a day count padded to two digits.
		/// For example, a 7-day week starting on day N posts "R" followed by N and "07".
		/// </summary>
		private string getPostBackUrl(string Op, Period period)
		{
			string start = getDayNumber(period.StartDate).ToString();
			string days = period.getDaysCount().ToString();
			if (days.Length == 1) days = "0" + days;
			if (Op.ToUpper() == "R")
			{
				// The calendar's own range takes at most 99 days, so a longer period is posted as
				// "Range-<first day>-<days>" and selected by RaisePostBackEvent.
				if (period.SelType != SelPeriodTypeEnum.Year)
					return "javascript:" + this.Page.ClientScript.GetPostBackEventReference(this, days.Length > 2 ? "Range-" + start + "-" + days : Op + start + days);
				else
					return getPostBackUrl("Year", period);
			}
			else if (Op.ToUpper() == "YEAR")
				return "javascript:" + this.Page.ClientScript.GetPostBackEventReference(this, "Year-" + period.StartDate.Year); 
			else return "";
		}

		/// <summary>
		/// Writes a header with year navigation, then four rows, one per quarter. Each row is a
		/// quarter link cell followed by three month cells. Prev/next and year links appear only
		/// when that year is not wholly in the future. The month cells of the selected period get
		/// the "selectedDay" class, and future months lose their links and get "future".
		/// </summary>
		private void RenderYear(HtmlTextWriter writer)
		{
			string s = "<table cellspacing=\"0\" cellpadding=\"0\" border=\"0\">";

			string linkPrevYear = "";
			string linkNextYear = "";

			string yearText = "";
			string yearPre = "";
			string yearPost = "";

			string dMonthStart;
			string dMonthEnd;
			string dMonthUrl;
			string dMonthPre;
			string dMonthPost;
			string dQuorterUrl;
			string dQuorterText;
			string dMonthClass;
			string dQuorterPost;


			Period yearSelectorPrev = new Period(new DateTime(DisplayDate.Year - 1, 1, 1), SelPeriodTypeEnum.Year, false);
			if (!yearSelectorPrev.IsAllInFuture)
			{
				linkPrevYear = "<a href=\"" + getPostBackUrl("V",new DateTime(DisplayDate.Year - 1, 1, 1)) + "\">" + PrevMonthText + "</a>";
			}

			Period yearSelectorNext = new Period(new DateTime(DisplayDate.Year + 1, 1, 1), SelPeriodTypeEnum.Year, false);
			if (!yearSelectorNext.IsAllInFuture)
			{
				linkNextYear = "<a href=\"" + getPostBackUrl("V",new DateTime(DisplayDate.Year + 1, 1, 1)) + "\">" + NextMonthText + "</a>";
			}

			Period yearSelector = new Period(new DateTime(DisplayDate.Year, 1, 1), SelPeriodTypeEnum.Year, false);
			if (!yearSelector.IsAllInFuture)
			{
				yearPre = "<a href=\"" + getPostBackUrl("Year", yearSelector) + "\">";
				yearPost = "</a>";
			}
			yearText = yearPre + DisplayDate.Year + yearPost;

			s = s + "<tr class=\"header\">\n" + 
				"<td colspan=\"4\"><table cellspacing=\"0\" cellpadding=\"0\" border=\"0\"><tr>" +
				"<td width=\"5%\">" + linkPrevYear + "</td>" +
				"<td align=\"center\">"+String.Format(_yearFormat,yearText)+"</td>" +
				"<td align=\"right\" width=\"5%\">" + linkNextYear + "</td></tr></table></td>\n" +
							 "</tr>\n";


			bool BSelected = false;

			Period selectedPeriod = new Period(fStartDate,fEndDate, false);



			for (int i = 1; i <= 12; i++)
			{
				// Months 1, 4, 7 and 10 open a row with the quarter link. i / 3 + 1 gives the
				// labels Q1 to Q4.
				if (i % 3 == 1)
				{
					DateTime value = new DateTime(DisplayDate.Year, 1, 1).AddMonths(i - 1);
					Period qouterPeriod = new Period(value, SelPeriodTypeEnum.Quorter, false);

					dMonthStart = getDayNumber(value).ToString();
					dMonthEnd = qouterPeriod.getDaysCount().ToString();
					if (dMonthEnd.Length == 1) dMonthEnd = "0" + dMonthEnd;
					// A quarter spans 90 to 92 days, so the count is always two digits and the
					// short "R" form works.
					dQuorterUrl = "javascript:" + this.Page.ClientScript.GetPostBackEventReference(this,
						"R" + dMonthStart + dMonthEnd);

					dQuorterText = "<a href=\"" + dQuorterUrl + "\" title=\"" + getDescription(qouterPeriod) + "\">";
					dQuorterPost = "</a>";

					string prefix = "Q" + (i / 3 + 1);
					string postfix = "";

          if (_selectQuoterText != "")
          {
            prefix = _selectQuoterText;
          }
          else
          {
            postfix = ":";
          }

					// BSelected stays set across the following months until one starts after the
					// selected end. For example, with 1 Apr to 30 Jun selected, it turns on at the
					// Q2 cell, marks April to June, and turns off at July.
					if (selectedPeriod.isEqual(qouterPeriod)) BSelected = true;


					s = s+ "<tr><td>" + dQuorterText + prefix + dQuorterPost + postfix + "</td>";
				}

				DateTime monthStartValue = new DateTime(DisplayDate.Year, 1, 1).AddMonths(i - 1);
				Period monthPeriod = new Period(monthStartValue,SelPeriodTypeEnum.Month, false);
				dMonthUrl = getPostBackUrl("R", monthPeriod);
				dMonthPre = "<a href=\"" + dMonthUrl + "\" title=\"" + getDescription(monthPeriod) + "\">";
				dMonthPost = "</a>";

				if (selectedPeriod.isEqual(monthPeriod)) BSelected = true;
				if (selectedPeriod.EndDate.CompareTo(monthPeriod.StartDate)<0) BSelected = false;

				dMonthClass = "";
				if (BSelected)
				{
					dMonthClass = "selectedDay";
				}

				if (monthPeriod.IsAllInFuture) {
					dMonthPre = "";
					dMonthPost = "";
					if (dMonthClass != "") dMonthClass = dMonthClass + " ";
					dMonthClass = dMonthClass + "future";
				}
				string dMonthTextClass = "";
				if (dMonthClass!="")
					dMonthTextClass = " class=\"" + dMonthClass + "\"";

				s = s + "<td" + dMonthTextClass + ">&nbsp;"+dMonthPre + string.Format("{0:MMMM}", monthPeriod.StartDate) + dMonthPost + "</td>";

				if (i % 3 == 0) 
				{
					s = s +  "</tr>\n";
				}
			}
			s = s  + "</table>";


			writer.Write(s);
		}
		/// <summary>
		/// Writes the from/to text boxes named UniqueID plus the separator plus DateFrom or DateTo,
		/// prefilled with the current range. LoadPostData reads those names back. The OK button
		/// posts back with an empty argument, so only the posted text values carry the change.
		/// </summary>
		private void RenderCustom(HtmlTextWriter writer)
		{


			writer.Write("<div class=\"custom\">");
			writer.Write(_dateFromText);
      writer.WriteBeginTag("input");
      writer.WriteAttribute("type", "text");
      writer.WriteAttribute("size", "12");
      writer.WriteAttribute("name", this.UniqueID + this.ClientIDSeparator + "DateFrom");
      writer.WriteAttribute("id", this.ClientID + this.ClientIDSeparator + "DateFrom");
      writer.WriteAttribute("value", string.Format("{0:d/M/yyyy}", fStartDate));
      writer.Write(HtmlTextWriter.TagRightChar);
			writer.Write("<br />");
      writer.Write(_dateToText);
      writer.WriteBeginTag("input");
      writer.WriteAttribute("type", "text");
      writer.WriteAttribute("size", "12");
			writer.WriteAttribute("name", this.UniqueID + this.ClientIDSeparator + "DateTo");
			writer.WriteAttribute("id", this.ClientID + this.ClientIDSeparator + "DateTo");
      writer.WriteAttribute("value", string.Format("{0:d/M/yyyy}", fEndDate));
      writer.Write(HtmlTextWriter.TagRightChar);
      string _onButtonClickJSCode = this.Page.ClientScript.GetPostBackEventReference(this, "");
      writer.WriteBeginTag("input");
      writer.WriteAttribute("type", "button");
      writer.WriteAttribute("onclick", _onButtonClickJSCode);
      writer.WriteAttribute("name", this.UniqueID);
			writer.WriteAttribute("id", this.ClientID + this.ClientIDSeparator + "ok");
      writer.WriteAttribute("value", "OK");
      writer.Write(HtmlTextWriter.TagRightChar);

			writer.Write("</div>");
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			base.RenderContents(writer);
		}

		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			base.RenderBeginTag(writer);
		}

		public override void RenderControl(HtmlTextWriter writer)
		{
			base.RenderControl(writer);
		}

		protected override void RenderChildren(HtmlTextWriter writer)
		{
			base.RenderChildren(writer);
		}

		public override void RenderEndTag(HtmlTextWriter writer)
		{
			base.RenderEndTag(writer);
		}


		#region PROPERTIES
		/// <summary>
		/// Popisek odkazu pro vyber celeho ctvrtleti
		/// </summary>
		public string SelectQuoterText
		{
			get { return _selectQuoterText; }
			set { _selectQuoterText = value; }
		}

		/// <summary>
		/// Popisek um uvadejici druh kalendare
		/// </summary>
		public string PeriodTypeText
		{
			get { return _periodTypeText; }
			set { _periodTypeText = value; }
		}

		/// <summary>
		/// Popisek pred datem ZACATKU vlastniho obdobi
		/// </summary>
		public string DateFromText
		{
			get { return _dateFromText; }
			set { _dateFromText = value; }
		}
		/// <summary>
		/// Popisek pred datem KONCE vlastniho obdobi
		/// </summary>
		public string DateToText
		{
			get { return _dateToText; }
			set { _dateToText = value; }
		}
		#endregion


		/// <summary>
		/// Snaps a date to the start of the period for the current view type.
		/// </summary>
		private DateTime getPeriodStart(DateTime value)
		{
			return getPeriodStartEx(ViewToSelPeriodType(fPeriodType), value);
		}

		/// <summary>
		/// Weeks start on Monday because getDayOfWeek counts Sunday as 7. A Wednesday (3) moves
		/// back 2 days, and a Sunday moves back 6. For a quarter, 17 May goes to 1 May, month index
		/// 4, offset 1, giving 1 Apr.
		/// </summary>
		public static DateTime getPeriodStartEx(SelPeriodTypeEnum PeriodType,DateTime value)
		{
			switch (PeriodType)
			{
				case SelPeriodTypeEnum.Day:
					return value;
				case SelPeriodTypeEnum.Week:
					return value.AddDays(1-getDayOfWeek(value.DayOfWeek));
				case SelPeriodTypeEnum.Month:
					return value.AddDays(-value.Day + 1);
				case SelPeriodTypeEnum.Quorter:
					DateTime qMonth = value.AddDays(-value.Day + 1);
					int qOrd = qMonth.Month - 1; //poradi mesice 0..11
					int qIx = qOrd % 3;
					return qMonth.AddMonths(-qIx);
				case SelPeriodTypeEnum.Year:
					return value.AddDays(-value.DayOfYear + 1);
				case SelPeriodTypeEnum.Custom:
					return value;
				default:
					return value;
			}
		}

		/// <summary>
		/// Maps Sunday from 0 to 7, so Monday is 1 and Sunday is the last day of the week.
		/// </summary>
		static int getDayOfWeek(DayOfWeek dayOfWeek)
		{
			int dayWeek = (int)(dayOfWeek);
			if (dayWeek == 0) return 7; else return dayWeek;
		}

		public static bool isWeekStart(DateTime value)
		{
			return getDayOfWeek(value.DayOfWeek) == 1;
		}

		bool isMonthStart(DateTime value)
		{
			return value.Day == 1;
		}

		private DateTime getPeriodEnd(DateTime periodStart, DateTime periodEnd)
		{
			return getPeriodEndEx(ViewToSelPeriodType(fPeriodType), periodStart, periodEnd);

		}

		/// <summary>
		/// Computes the period end from its start, assuming the start is already snapped. For
		/// example, Month from 1 Feb 2024 gives 29 Feb. Only Custom and unknown types keep the
		/// given end.
		/// </summary>
		public static DateTime getPeriodEndEx(SelPeriodTypeEnum PeriodType,DateTime periodStart, DateTime periodEnd)
		{
			switch (PeriodType)
			{
				case SelPeriodTypeEnum.Day:
					return periodStart;
				case SelPeriodTypeEnum.Week:
					return periodStart.AddDays(6);
				case SelPeriodTypeEnum.Month:
					return periodStart.AddMonths(1).AddDays(-1);
				case SelPeriodTypeEnum.Quorter:
					return periodStart.AddMonths(3).AddDays(-1);
				case SelPeriodTypeEnum.Year:
					return periodStart.AddYears(1).AddDays(-1);
				case SelPeriodTypeEnum.Custom:
					return periodEnd;
				default:
					return periodEnd;
			}
		}

		/// <summary>
		/// Runs before the styles and link are applied in WriteDay. A day wholly in the future is
		/// made unselectable unless future selection is enabled.
		/// </summary>
		protected override void OnDayRender(TableCell cell, CalendarDay day)
		{
			Period period = new Period(day.Date,day.Date,false);

			day.IsSelectable = _futureSelectionEnabled || !period.IsAllInFuture;

			base.OnDayRender(cell, day);
		}

		public ViewPeriodTypeEnum PeriodType
		{
			get { return fPeriodType; }
			set { setPeriodType(value, false); }
		}

		void UpdateEndDate()
		{
			fEndDate = getPeriodEnd(fStartDate, fEndDate);
		}

		/// <summary>
		/// Maps the posted select value to a view type, with anything unknown becoming Month. The
		/// selection is re-snapped only when switching to Month with more than 31 selected days, so
		/// a long range becomes its first month. PeriodTypeChanged is raised afterwards.
		/// </summary>
		void DoViewChanged(string type)
		{
			ViewPeriodTypeEnum period;
			switch (type)
			{
				case "custom":
					period = ViewPeriodTypeEnum.Custom;
					break;
				case "year":
					period = ViewPeriodTypeEnum.Year;
					break;
				case "month":
					period = ViewPeriodTypeEnum.Month;
					break;
				default:
					period = ViewPeriodTypeEnum.Month;
					break;
			}

			bool forceUpdate = false;
			forceUpdate = (period == ViewPeriodTypeEnum.Month && SelectedDates.Count>31); //pokud se to prejde z vlastniho na mesicni a je delsi: vybrat mesic
			
			setPeriodType(period, forceUpdate);
			EventArgs args = new EventArgs();
			OnPeriodTypeChanged(args);
		}

		/// <summary>
		/// Copies the first and last selected dates back into the range fields. SelectedDates must
		/// hold at least one date at this point.
		/// </summary>
		protected override void OnSelectionChanged()
		{
			base.OnSelectionChanged();

			fStartDate = SelectedDates[0];
			fEndDate = SelectedDates[SelectedDates.Count - 1];
		}

		/// <summary>
		/// Rebuilds SelectedDates only when it is empty or its first or last date differs from the
		/// fields. A reversed range collapses to the start day. For example, 1 Mar to 3 Mar adds
		/// three dates.
		/// </summary>
		protected void setSelectedDatesByStartEnd()
		{
			
			bool forceUpdate = false;
			if (SelectedDates!=null)
			{
				if (SelectedDates.Count>0)
				{
					if (fStartDate != SelectedDates[0] || fEndDate != SelectedDates[SelectedDates.Count - 1])
					{
						forceUpdate = true;
					}
				} else forceUpdate = true;
			}
			else
				forceUpdate = true;

			if (forceUpdate)
			{
				SelectedDates.Clear();
				DateTime dt;
				int i = 0;
				if (fEndDate.CompareTo(fStartDate)<0) fEndDate = fStartDate;
				while (fStartDate.AddDays(i).CompareTo(fEndDate) <= 0)
				{
					dt = fStartDate.AddDays(i);
					SelectedDates.Add(dt);
					i++;
				}
			}
		}


		protected override void OnPreRender(EventArgs e)
		{
			
			// Syncs the range fields into SelectedDates before rendering, so ranges set through
			// SetDates or through postbacks show up in the grid.
			setSelectedDatesByStartEnd();
			base.OnPreRender(e);
		}

		/// <summary>
		/// A year of zero or less falls back to the current year. The range becomes 1 Jan to 31 Dec
		/// of that year.
		/// </summary>
		void selectYear(int y)
		{
			if (y <= 0)
			{
				y = DateTime.Today.Year;
			}
			
			fStartDate = new DateTime(y, 1, 1);
			fEndDate = fStartDate.AddYears(1).AddDays(-1);
			setSelectedDatesByStartEnd();
			OnSelectionChanged();
		}

		/// <summary>
		/// View names switch the period type, and an empty argument (from the select or the OK
		/// button) does nothing. "Year-y" selects a whole year. "Range-start-count" rebuilds a
		/// range too long for the two-digit form. Anything else, including "R", "V" and bare day
		/// numbers, goes to the base Calendar.
		/// </summary>
		protected override void RaisePostBackEvent(string eventArgument)
		{
			switch (eventArgument)
			{
				case "year":
				case "month":
				case "custom":
					DoViewChanged(eventArgument);
					return;
				case "":
					return;
				default:
					if (eventArgument.StartsWith("Year-"))
					{
						selectYear(Func.asInteger(eventArgument.Substring(5)));
					}
					else if (eventArgument.StartsWith("Range-"))
					{
						string[] range = eventArgument.Split('-');
						fStartDate = dateZenith.AddDays(Func.asInteger(range[1]));
						// The count includes the start day, so "Range-N-120" ends 119 days after
						// day N.
						fEndDate = fStartDate.AddDays(Func.asInteger(range[2]) - 1);
						setSelectedDatesByStartEnd();
						OnSelectionChanged();
					}
					else
					{
						base.RaisePostBackEvent(eventArgument); //kdyz to neni moje akce, tak to predam kalendari
					}
					return;
			}

		}


		#region IPostBackDataHandler Members

		/// <summary>
		/// Applies a changed view type first and then the posted from/to dates, so typed dates
		/// override any range set by the view change. Both boxes must be non-empty, and an
		/// unparseable date returns false without changing anything. The method always returns
		/// false, so ASP.NET never calls RaisePostDataChangedEvent.
		/// </summary>
		public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
      string value = postCollection[postDataKey];

			//iniciace dat pri zmene zobrazeni
			if (value == "year" || value=="month" || value=="custom")
			{
        DoViewChanged(value);
			}

			string dStart;
			string dEnd;

			//pokud se posilaji zpet hodnoty u kontrol
			dStart = postCollection[postDataKey + this.ClientIDSeparator + "DateFrom"];
			dEnd = postCollection[postDataKey + this.ClientIDSeparator + "DateTo"];

			DateTime dt1, dt2;
      if (!string.IsNullOrEmpty(dStart) && !string.IsNullOrEmpty(dEnd))
			{
				try
				{
					dt1 = DateTime.ParseExact(dStart, "d/M/yyyy", CultureInfo.CurrentCulture);
					dt2 = DateTime.ParseExact(dEnd, "d/M/yyyy", CultureInfo.CurrentCulture);
					if (dt1 != fStartDate || dt2!=fEndDate)
					{
						fStartDate = dt1;
						fEndDate = dt2;

						setSelectedDatesByStartEnd();
		
						OnSelectionChanged();
					}
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
			
		}

		#endregion

		#region Events
		/// <summary>
		/// pokud se zmeni zvoleny typ obdobi, tak je generovana udalost, tu pak spracujte a zmente definice vlastniho kalendare
		/// </summary>
		public event EventHandler PeriodTypeChanged;

		private void OnPeriodTypeChanged(EventArgs e)
		{
			if (this.PeriodTypeChanged != null)
			{
				this.PeriodTypeChanged(this, e);
			}
		}
		#endregion

		#region CUSTOM LOCALIZATION

		public string DisplayMonthText
		{
			get { return _DisplayMonthText; }
			set { _DisplayMonthText = value; }
		}

		public string DisplayYearText
		{
			get { return _DisplayYearText; }
			set { _DisplayYearText = value; }
		}

		public string DisplayOwnText
		{
			get { return _DisplayOwnText; }
			set { _DisplayOwnText = value; }
		}

		public string SelectWeekTitle
		{
			get { return _selectWeekTitle; }
			set
			{
				_selectWeekTitle = value;
				updateTexts();
			}
		}

		public string SelectFutureWeekTitle
		{
			get { return _selectFutureWeekTitle; }
			set
			{
				_selectFutureWeekTitle = value;
				updateTexts();
			}
		}

		public string SelectFutureWeekText
		{
			get { return _selectFutureWeekText; }
			set { _selectFutureWeekText = value; }
		}
	

		public string SelectMonthTitle
		{
			get { return _selectMonthTitle; }
			set
			{
				_selectMonthTitle = value;
				updateTexts();
			}
		}

		public string SelectedPeriodTitle
		{
			get { return _selectedPeriodTitle; }
			set { _selectedPeriodTitle = value; updateTexts(); }
		}

		public string NextPeriodTitle
		{
			get { return _nextPeriodTitle; }
			set { _nextPeriodTitle = value; updateTexts(); }
		}

		public string PrevPeriodTitle
		{
			get { return _prevPeriodTitle; }
			set { _prevPeriodTitle = value; updateTexts(); }
		}

		/// <summary>
		/// Title textu pro posun na spraznovy kalendar
		/// </summary>
		public string PrevMonthTitle
		{
			get
			{
				return _prevMonthTitle;
			}
			set
			{
				_prevMonthTitle = value;
				updateTexts();
			}
		}
		/// <summary>
		/// Title textu pro posun na spraznovy kalendar
		/// </summary>
		public string NextMonthTitle
		{
			get
			{
				return _nextMonthTitle;
			}
			set
			{
				_nextMonthTitle = value;
				updateTexts();
			}
		}

		public string DateFormat
		{
			get { return _dateFormat; }
			set { _dateFormat = value; }
		}
		public string WeekFormat
		{
			get { return _weekFormat; }
			set { _weekFormat = value; }
		}
		public string MonthFormat
		{
			get { return _monthFormat; }
			set { _monthFormat = value; }
		}
		public string QuorterFormat
		{
			get { return _quorterFormat; }
			set { _quorterFormat = value; }
		}
		public string YearFormat
		{
			get { return _yearFormat; }
			set { _yearFormat = value; }
		}

		/// <summary>
		/// Reads and writes the same field as SelectQuoterText.
		/// </summary>
		public string SelectQuorterText
		{
			get { return _selectQuoterText; }
			set { _selectQuoterText = value; }
		}
		#endregion
	}
}
