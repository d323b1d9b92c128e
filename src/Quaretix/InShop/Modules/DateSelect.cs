/*
 * Renders a date chooser as day, month and year drop-down lists plus two hidden fields, and reads
 * the chosen date back on postback. Render builds the HTML from the control's style, font and
 * colour settings and marks the options that match DatePicked, while OnPreRender registers the
 * JavaScript from getScript once per page. In the browser, setdays fits the day list to the chosen
 * month and writes the date into both hidden fields, one in the DateMode layout and one as
 * day.month.year. LoadPostData reads both back and parses the second into DatePicked, which the
 * next Render shows again.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Security.Permissions;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Serversky prvek pro vyber data - jakys takovy kalendar DateTimePicker
    /// </summary>
    [
        ToolboxData("<{0}:DateSelect runat=server></{0}:DateSelect>"),
        DefaultProperty("Text")
    ]
    public class DateSelect : WebControl, System.Web.UI.IPostBackDataHandler
    {
        //promenne
        private int _BeginYear = System.DateTime.Today.Year - 2;
        /// <summary>
        /// The year list runs from BeginYear to EndYear inclusive. By default that is two years
        /// either side of the current year, so five options. A DatePicked year outside this range
        /// gets no selected option.
        /// </summary>
        private int _EndYear = System.DateTime.Today.Year + 2;
        /// <summary>
        /// Picks the layout setdays writes into the main hidden field: 1 gives month/day/year, 2
        /// day/month/year, 3 (the default) yyyymmdd and 4 a GMT date string. Other values match no
        /// branch in the script.
        /// </summary>
        private int _DateMode = 3;
        /// <summary>
        /// 2, the default, puts the day list before the month list. Any other value puts the month
        /// first, and the year list always comes last.
        /// </summary>
        private int _DisplayMode = 2;
        /// <summary>
        /// Render overwrites these three from DatePicked on every call, or sets them to 0 when no
        /// date is set, so their initial values never reach the output.
        /// </summary>
        private int _SelMonth = System.DateTime.Today.Month;
        private int _SelDay = System.DateTime.Today.Day;
        private int _SelYear = System.DateTime.Today.Year;
        /// <summary>
        /// Starts as today, so a control with no postback and no DatePicked assignment shows
        /// today's date.
        /// </summary>
        private System.DateTime _DatePicked = System.DateTime.Today;
        /// <summary>
        /// Holds the main hidden field exactly as posted, in the DateMode layout; it stays null
        /// until LoadPostData runs.
        /// </summary>
        private string _DatePickedToString;
        private string _SelDateConvert;

        #region " Properties "
        /// <summary>
        /// RO - Vraci vybrane datum jako retezec
        /// </summary>
        [Description("Vraci vybrane datum jako retezec")]
        [Category("Returned Values")]
        [Bindable(true)]
        [DefaultValue("")]
        public string DatePickedToString
        {
            // Returns the main hidden field value as posted, without parsing; it is null before
            // any postback.
            get { return _DatePickedToString; }
        }

        /// <summary>
        /// Nacteni POST dat a nastaveni navratovych hodnot datumu
        /// </summary>
        /// <param name="postDataKey"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public bool LoadPostData(string postDataKey, NameValueCollection values)
        {
            // ASP.NET passes post data to this handler because the main hidden input is named with
            // UniqueID, and the same key reads its DateMode-formatted value here.
            _DatePickedToString = values[this.UniqueID.ToString()];
            // Only the "_string" value is parsed, as day.month.year with the invariant culture.
            // An empty, missing or unparseable value becomes DateTime.MinValue, which the rest of
            // the control treats as "no date".
            _SelDateConvert = values[this.UniqueID.ToString() + "_string"];
            //nastaveni hodnoty navratove promenne datepicked
            DateTime parsed;
            if (string.IsNullOrEmpty(_SelDateConvert) || !DateTime.TryParseExact(_SelDateConvert, "d.M.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                _DatePicked = DateTime.MinValue;
            else
                _DatePicked = parsed.Date;
            // Returning false means ASP.NET does not call RaisePostDataChangedEvent for this
            // control.
            return false;
        }

        /// <summary>
        /// Metoda pro nastaveni eventu - typ OnChange ...
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
        }

        /// <summary>
        /// RW - Nastavi / vrati vybrane datum (datetime)
        /// </summary>
        [Description("Nastavi / vrati vybrane datum (datetime)")]
        [Bindable(true)]
        [Category("Returned Values")]
        [DefaultValue("")]
        public DateTime DatePicked
        {
            // Setting DateTime.MinValue marks the control as empty, and Render then selects none
            // of the day, month and year options.
            get { return _DatePicked; }
            set { _DatePicked = value; }
        }

        /// <summary>
        /// RO - Vrati vybrany mesic (int)
        /// </summary>
        [Description("Vrati vybrany mesic (int)")]
        [Bindable(false)]
        [Category("Returned Values")]
        [DefaultValue("")]
        public int Month
        {
            // With no date set (DateTime.MinValue) this returns 1, as do Day and Year, not 0.
            get
            {
                //vraci vybrany mesic
                return _DatePicked.Month;
            }
        }

        /// <summary>
        /// RO - Vrati vybrany den (int)
        /// </summary>
        [Description("Vrati vybrany den (int)")]
        [Bindable(false)]
        [Category("Returned Values")]
        [DefaultValue("")]
        public int Day
        {
            get
            {
                //vraci vybrany den
                return _DatePicked.Day;
            }
        }

        /// <summary>
        /// RO - Vrati vybrany rok (int)
        /// </summary>
        [Description("Vrati vybrany rok (int)")]
        [Bindable(false)]
        [Category("Returned Values")]
        [DefaultValue("")]
        public int Year
        {
            get
            {
                //vraci vybrany rok
                return _DatePicked.Year;
            }
        }

        /// <summary>
        /// RW - Nastaveni pocatecniho roku
        /// </summary>
        [Bindable(true)]
        [Category("Settings")]
        [DefaultValue("")]
        [Description("Pocatecni zobrazovany rok")]
        public int BeginYear
        {
            // Changing BeginYear or EndYear only changes which years are listed; DatePicked itself
            // is not checked against them.
            get { return _BeginYear; }
            set { _BeginYear = value; }
        }

        /// <summary>
        /// RW - Nastaveni konecneho roku
        /// </summary>
        [Bindable(true)]
        [Category("Settings")]
        [DefaultValue("")]
        [Description("Konecny zobrazovany rok")]
        public int EndYear
        {
            get { return _EndYear; }
            set { _EndYear = value; }
        }

        /// <summary>
        /// RW - Nastaveni formatu data (datum[hidden])
        /// </summary>
        [Bindable(true)]
        [Category("Settings")]
        [DefaultValue("")]
        [Description("Nastavi / vrati format vybraneho data (DatePickedToString)- (MM/DD/YYYY || DD/MM/YYYY || YYYYMMDD)")]
        public int DateMode
        {
            // The server only passes this number to setdays and never formats a date with it
            // itself.
            get { return _DateMode; }
            set { _DateMode = value; }
        }

        /// <summary>
        /// RW - Nastaveni formatu datumu na strance
        /// </summary>
        [Bindable(true)]
        [Category("Settings")]
        [DefaultValue("")]
        [Description("Nastavi / vrati format zobrazovaneho data na strance (MM/DD/YYYY || DD/MM/YYYY)")]
        public int DisplayMode
        {
            get { return _DisplayMode; }
            set { _DisplayMode = value; }
        }
        #endregion

        #region " Public/private methods "
        /// <summary>
        /// Vykresleni samotneho serverskeho prvku
        /// </summary>
        /// <param name="output"></param>
        protected override void Render(HtmlTextWriter output)
        {
            // The default rendering offers no empty "---" option and writes id attributes.
            Render(output, false, true);
        }

        /// <summary>
        /// Vykresleni serverskeho prvku
        /// </summary>
        /// <param name="output">Vystup HtmlTextWriter</param>
        /// <param name="allowEmpty">Umozneni prazdneho zaznamu dnr,mesic,rok</param>
        /// <param name="useIDs">Zapnuto pouziti jedinecneho identifikatoru pro prvek</param>
        public void Render(HtmlTextWriter output, bool allowEmpty, bool useIDs)
        {

            // UniqueID names every generated element. The main hidden field takes it as is, and
            // the others add _day, _month, _year and _string, the suffixes that setdays and
            // LoadPostData look for.
            string sObjName = this.UniqueID.ToString();
            string curSel = "";
            string scriptobj = sObjName;

            // Format object selects
            string script = " onChange=\"setdays('" + scriptobj.Replace(":", "$") + "'," + DateMode + ", this)\"";
            // The onChange handler passes the name with ':' replaced by '$', and setdays also turns
            // any ':' into '$' before looking up elements. The inline setdays call fills the hidden
            // fields on load. It is left out only when empty entries are allowed and no date is
            // set, so that the hidden fields stay empty.
            string fscript = string.Empty;
            if (allowEmpty == false || _DatePicked > DateTime.MinValue)
            {
                fscript = "<script language=javascript>setdays('" + scriptobj + "'," + DateMode + ")</script>";
            }
            string style = "";
            string temp = "";

            // Copies each entry of the Style collection into one inline CSS string, such as
            // "width: 200px; ", which then wraps the whole output in a div.
            int num = Style.Count;
            foreach (string s in Style.Keys)
            {
                temp = Convert.ToString(Style[s]);
                style += s + ": " + temp + "; ";
            }

            // sb gathers the whole output, which is written to output in one call at the end.
            StringBuilder sb = new StringBuilder();
            if (style != "")
            {
                sb.Append("<div style=\"" + style + "\">");
            }

            string fc = "";
            if (ForeColor.IsEmpty == false)
            {
                fc = ForeColor.Name.ToString();
                if (fc != "")
                {
                    // A colour that is neither named nor a system colour has the eight hex digits
                    // of its ARGB value as Name, so dropping the first two leaves RGB: ff336699
                    // becomes #336699.
                    if (ForeColor.IsNamedColor == false && ForeColor.IsSystemColor == false)
                    {
                        fc = "#" + fc.Substring(2, 6);
                    }
                }
            }

            // The background colour goes through the same conversion.
            string bc = "";
            if (BackColor.IsEmpty == false)
            {
                bc = BackColor.Name;
                if (bc != "")
                {
                    if (BackColor.IsNamedColor == false && BackColor.IsSystemColor == false)
                    {
                        bc = "#" + bc.Substring(2, 6);
                    }
                }
            }

            string fn = Font.Name;
            string fs = Font.Size.ToString();

            string cs = CssClass;
            bool fi = Font.Italic;
            bool fb = Font.Bold;
            bool fu = Font.Underline;
            bool fo = Font.Overline;
            bool fst = Font.Strikeout;

            string fd = "";
            // Each set flag adds its word, so underline with overline gives "TEXT-DECORATION:
            // underline overline ;".
            if (fu == true || fo == true || fst == true)
            {
                fd = "TEXT-DECORATION: ";
                if (fu == true)
                {
                    fd += "underline ";
                }
                if (fo == true)
                {
                    fd += "overline ";
                }
                if (fst == true)
                {
                    fd += "strikeout ";
                }
                fd += ";";
            }

            if (cs != "")
            {
                cs = " class=\"" + cs + "\"";
            }

            string textStyle = "";

            // Font, colour and decoration end up in one style attribute, followed by any class
            // attribute, and this is repeated on all three lists, e.g. style="FONT-FAMILY:
            // Arial;COLOR: Red;" class="x".
            textStyle = " style=\"";

            if (fn != "")
            {
                textStyle = textStyle + "FONT-FAMILY: " + fn + ";";
            }
            if (fs != "")
            {
                textStyle = textStyle + "FONT-SIZE: " + fs + ";";
            }
            if (fi == true)
            {
                textStyle += "FONT-STYLE: italic;";
            }
            if (fb == true)
            {
                textStyle += "FONT-WEIGHT: bold;";
            }
            if (fc != "")
            {
                textStyle = textStyle + "COLOR: " + fc + ";";
            }
            if (bc != "")
            {
                textStyle = textStyle + "BACKGROUND-COLOR: " + bc + ";";
            }
            if (fd != "")
            {
                textStyle += fd;
            }
            textStyle = textStyle + "\"" + cs;

            // 0 matches no option value, so with no date nothing is preselected.
            if (_DatePicked != DateTime.MinValue)
            {
                _SelMonth = _DatePicked.Month;
                _SelDay = _DatePicked.Day;
                _SelYear = _DatePicked.Year;
            }
            else
            {
                _SelMonth = 0;
                _SelDay = 0;
                _SelYear = 0;
            }

            // Steps forward a day at a time from the picked date while the month stays the same,
            // so DaysInMonth ends as that month's last day: from 10 February 2024 it stops at 29.
            // With no date _SelMonth is 0, the loop never runs and 31 days are listed.
            DateTime curd = _DatePicked.Date;
            int DaysInMonth = 31;
            while (_SelMonth == curd.Month)
            {
                DaysInMonth = curd.Day;
                curd = curd.AddDays(1);
            }

            // Day and month lists are built apart so DisplayMode can order them before the year
            // list is appended.
            StringBuilder month = new StringBuilder();
            StringBuilder day = new StringBuilder();

            string slnfield, selday, selyear, selhidden, selhidden_conv;
            slnfield = string.Empty;
            selday = string.Empty;
            selyear = string.Empty;
            selhidden = string.Empty;
            selhidden_conv = string.Empty;

            // setdays looks the elements up by id, while the name attributes that carry the posted
            // values are written either way.
            if (useIDs == true)
            {
                selday = " id=\"" + sObjName + "_day\"";
                slnfield = " id=\"" + sObjName + "_month\"";
                selyear = " id=\"" + sObjName + "_year\"";
                selhidden = " id=\"" + sObjName + "\"";
                selhidden_conv = " id=\"" + sObjName + "_string\"";
            }

            // Generate months
            month.Append("\r\n<select name=\"" + sObjName + "_month\"" + slnfield + script + textStyle + ">\r\n");
            // When present, the empty option is index 0. setdays spots it by the empty value of
            // the first day option and shifts its indexes by one.
            if (allowEmpty) month.Append("<option value=\"\">---</option>\r\n");
            curSel = CheckSelected(1, _SelMonth);
            month.Append("<option value=1" + curSel + ">1</option>\r\n");
            curSel = CheckSelected(2, _SelMonth);
            month.Append("<option value=2" + curSel + ">2</option>\r\n");
            curSel = CheckSelected(3, _SelMonth);
            month.Append("<option value=3" + curSel + ">3</option>\r\n");
            curSel = CheckSelected(4, _SelMonth);
            month.Append("<option value=4" + curSel + ">4</option>\r\n");
            curSel = CheckSelected(5, _SelMonth);
            month.Append("<option value=5" + curSel + ">5</option>\r\n");
            curSel = CheckSelected(6, _SelMonth);
            month.Append("<option value=6" + curSel + ">6</option>\r\n");
            curSel = CheckSelected(7, _SelMonth);
            month.Append("<option value=7" + curSel + ">7</option>\r\n");
            curSel = CheckSelected(8, _SelMonth);
            month.Append("<option value=8" + curSel + ">8</option>\r\n");
            curSel = CheckSelected(9, _SelMonth);
            month.Append("<option value=9" + curSel + ">9</option>\r\n");
            curSel = CheckSelected(10, _SelMonth);
            month.Append("<option value=10" + curSel + ">10</option>\r\n");
            curSel = CheckSelected(11, _SelMonth);
            month.Append("<option value=11" + curSel + ">11</option>\r\n");
            curSel = CheckSelected(12, _SelMonth);
            month.Append("<option value=12" + curSel + ">12</option>\r\n");
            month.Append("</select>\r\n");

            // Generate days of month
            day.Append("\r\n<select name=\"" + sObjName + "_day\"" + selday + script + textStyle + ">\r\n");
            if (allowEmpty) day.Append("<option value=\"\">---</option>\r\n");
            // Values are unpadded and labels are padded to two digits, e.g. value 5 is shown as
            // 05. setdays later adds or removes options to fit the chosen month.
            for (int i = 1; i < DaysInMonth + 1; i++)
            {
                string sn = Convert.ToString(i);
                if (sn.Length == 1)
                {
                    sn = "0" + sn;
                }
                curSel = CheckSelected(i, _SelDay);
                day.Append("<option value=" + Convert.ToString(i) + curSel + ">" + sn + "</option>\r\n");
            }
            day.Append("</select>\r\n");

            // Display days and months
            if (DisplayMode == 2)
            {
                sb.Append(day);
                sb.Append(month);
            }
            else
            {
                sb.Append(month);
                sb.Append(day);
            }

            // Generate years 
            sb.Append("\r\n<select name=\"" + sObjName + "_year\"" + selyear + script + textStyle + ">\r\n");
            if (allowEmpty) sb.Append("<option value=\"\">---</option>\r\n");
            // With BeginYear greater than EndYear the year list holds no numbered options.
            for (int i = _BeginYear; i <= _EndYear; i++)
            {
                string sn = Convert.ToString(i);
                curSel = CheckSelected(i, _SelYear);
                sb.Append("<option value=" + Convert.ToString(i) + curSel + ">" + Convert.ToString(i) + "</option>\r\n");
            }
            sb.Append("</select>\r\n");

            // Generate hidden fields main result
            //SETDAYS method separates the string values in script code and sets the datetime value
            sb.Append("\r\n<input type=hidden name=\"" + sObjName + "\"" + selhidden + ">\r\n");
            // Both hidden fields are written empty and only setdays fills them: the main one in
            // the DateMode layout and the _string one as day.month.year.
            sb.Append("\r\n<input type=hidden name=\"" + sObjName + "_string\"" + selhidden_conv + ">\r\n");

            if (style != "")
            {
                sb.Append("</div>");
            }
            // The inline setdays call comes last so the lists and hidden fields exist when it
            // runs. The function itself is in the block OnPreRender registers, which ASP.NET
            // writes near the top of the form.
            sb.Append(fscript);
            output.Write(sb.ToString());
        }

        //sets <option value=10 SELECTED></option> if current_selection is equal compair_selection
        private string CheckSelected(int current_selection, int compair_selection)
        {
            if (current_selection == compair_selection)
            {
                return " SELECTED";
            }
            return "";
        }

        /// <summary>
        /// Js pro nastaveni dnu dle uvedeneho mesice a roku + kontrola v pripade prazdneho dne, mesice ci roku.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // Registering here, before rendering, puts the script block on the page ahead of the
            // setdays call that Render writes.
            RegisterScript(this.Page);
        }

        /// <summary>
        /// Registrovani scriptu na strance
        /// </summary>
        /// <param name="page">Stranka ve ktere se script vykresli</param>
        public void RegisterScript(System.Web.UI.Page page)
        {
            string script = DateSelect.getScript();
            // The fixed type and key "date_picker" make ASP.NET emit the block once, however many
            // DateSelect controls a page holds. The false argument adds no script tags, so
            // getScript supplies its own.
            page.ClientScript.RegisterClientScriptBlock(this.GetType(), "date_picker", script, false);
        }

        /// <summary>
        /// Vraci kod scriptu pro tento prvek.
        /// </summary>
        public static string getScript()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("\r\n<SCRIPT LANGUAGE=javascript>\r\n");
            // daysinmonth adds 2332800000 ms, which is 27 days, to the 1st. It then steps 86400000
            // ms, one day, at a time, counting up from 28 until the month changes: February 2024
            // reaches the 29th and stops at 1 March, giving 29. Results above 31 are capped.
            sb.Append("function daysinmonth(lnMonth,lnYear) {\r\n");
            sb.Append("var dt1, cmn1, cmn2, dtt, lflag, dycnt, lmn;\r\n");
            // JavaScript months count from 0, so month 2 from the list becomes 1 for new Date.
            sb.Append("lmn = lnMonth-1;\r\n");
            sb.Append("dt1 = new Date(lnYear,lmn,1);\r\n");
            sb.Append("cmn1 = dt1.getMonth();\r\n");
            sb.Append("dtt=dt1.getTime()+2332800000;\r\n");
            sb.Append("lflag = true;\r\n");
            sb.Append("dycnt=28;\r\n");
            sb.Append("while (lflag) {\r\n");
            sb.Append("   dtt = dtt + 86400000;\r\n");
            sb.Append("   dt1.setTime(dtt);\r\n");
            sb.Append("   cmn2 = dt1.getMonth();\r\n");
            sb.Append("   if (cmn1!=cmn2) {\r\n");
            sb.Append("      lflag = false; }\r\n");
            sb.Append("   else {dycnt = dycnt + 1}}\r\n");
            sb.Append("if (dycnt > 31) {dycnt = 31}\r\n");
            sb.Append("return dycnt;\r\n");
            sb.Append("}\r\n");
            sb.Append("\r\n");
            sb.Append("function setdays(sobjname, datemode){\r\n");
            sb.Append("  setdays(sobjname, datemode, this);\r\n");
            sb.Append("};\r\n");
            sb.Append("\r\n");
            sb.Append("function setdays(sobjname, datemode, sender){\r\n");
            sb.Append("  sobjname = sobjname.split(\":\").join(\"$\");\r\n");
            sb.Append("  var dobj = document.getElementById(sobjname + \"_day\");\r\n");
            sb.Append("  var mobj = document.getElementById(sobjname + \"_month\");\r\n");
            sb.Append("  var yobj = document.getElementById(sobjname + \"_year\");\r\n");
            sb.Append("  var hobj = document.getElementById(sobjname);\r\n");
            sb.Append("  var hobjconv = document.getElementById(sobjname + \"_string\");\r\n");
            // monthdays comes from the month and year selected when setdays is called, before any
            // empty list is filled below.
            sb.Append("  var monthdays = daysinmonth(mobj.options[mobj.selectedIndex].value,yobj.options[yobj.selectedIndex].value);\r\n");
            // The call Render writes at load passes no sender, so this branch runs only for
            // onChange calls, which pass the changed list.
            sb.Append("  if (sender != null){\r\n");
            sb.Append("    var curValue = sender.options[sender.selectedIndex].value;\r\n");
            // A real value fills any list still on "---". Day and month go to their first real
            // option; year goes to the current year if listed, otherwise to the first year.
            sb.Append("    if (curValue != null && curValue != ''){\r\n");
            sb.Append("      //if some value is empty, set default\r\n");
            sb.Append("      if (dobj.options[dobj.selectedIndex].value == null || dobj.options[dobj.selectedIndex].value == ''){\r\n");
            sb.Append("          dobj.selectedIndex = 1;}\r\n");
            sb.Append("      if (mobj.options[mobj.selectedIndex].value == null || mobj.options[mobj.selectedIndex].value == ''){\r\n");
            sb.Append("          mobj.selectedIndex = 1;}\r\n");
            sb.Append("      if (yobj.options[yobj.selectedIndex].value == null || yobj.options[yobj.selectedIndex].value == ''){\r\n");
            sb.Append("          //set current year\r\n");
            sb.Append("          var curyear = new Date().getFullYear().toString();\r\n");
            sb.Append("          for(var i = 1; i<yobj.options.length; i++){\r\n");
            sb.Append("              if (yobj.options[i].value == curyear){\r\n");
            sb.Append("                  yobj.selectedIndex = i;\r\n");
            sb.Append("                  break;\r\n");
            sb.Append("              }\r\n");
            sb.Append("          }\r\n");
            sb.Append("          if (yobj.selectedIndex == 0)\r\n");
            sb.Append("              yobj.selectedIndex = 1;\r\n");
            sb.Append("      }\r\n");
            sb.Append("    }else{\r\n");
            sb.Append("      //current combo is set to empty, so empty all combos\r\n");
            sb.Append("      dobj.selectedIndex = 0;\r\n");
            sb.Append("      mobj.selectedIndex = 0;\r\n");
            sb.Append("      yobj.selectedIndex = 0;\r\n");
            // Cleared hidden fields post empty values, which LoadPostData turns into
            // DateTime.MinValue.
            sb.Append("      hobj.value = '';\r\n");
            sb.Append("      hobjconv.value = '';\r\n");
            sb.Append("      return;\r\n");
            sb.Append("    }\r\n");
            sb.Append("  }\r\n");
            // doff is 1 when the day list starts with the empty option, so selectdays counts only
            // real days and option indexes shift by it.
            sb.Append("  var doff = (dobj.options[0].value == '') ? 1 : 0;\r\n");
            sb.Append("  var selectdays = dobj.length - doff;\r\n");
            sb.Append("  var curdy = dobj.options[dobj.selectedIndex].value;\r\n");
            sb.Append("  if (curdy.length==1) {curdy = \"0\"+curdy};\r\n");
            sb.Append("  var curmn = mobj.options[mobj.selectedIndex].value;\r\n");
            sb.Append("  if (curmn.length==1) {curmn = \"0\"+curmn};\r\n");
            sb.Append("  var curyr = yobj.options[yobj.selectedIndex].value;\r\n");
            // Removes days from the end or appends new ones until the count matches the month,
            // e.g. 31 options for March shrink to 30 when April is chosen.
            sb.Append("  if (selectdays > monthdays) {\r\n");
            sb.Append("    for (var dlp=selectdays; dlp > monthdays; dlp--) {\r\n");
            sb.Append("       dobj.options[dlp-1+doff] = null }}\r\n");
            sb.Append("  else if (monthdays > selectdays) {\r\n");
            sb.Append("    for (var dlp=selectdays; dlp < monthdays; dlp++) {\r\n");
            sb.Append("       dobj.options[dlp+doff] = new Option(dlp+1,dlp+1); }}\r\n");
            // A day past the new month's end moves to its last day: 31 with April chosen becomes
            // 30.
            sb.Append("  if (curdy > monthdays) {\r\n");
            sb.Append("    dobj.options[monthdays-1+doff].selected = true;\r\n");
            sb.Append("    curdy = monthdays; }\r\n");
            // Day and month were padded above, so 5 February 2024 gives 05.02.2024 here and
            // 20240205 in mode 3.
            sb.Append("  var curdateconv = curdy+\".\"+curmn+\".\"+curyr;\r\n");
            sb.Append("  if (datemode==1) {\r\n");
            sb.Append("    var curdate = curmn+\"/\"+curdy+\"/\"+curyr }\r\n");
            sb.Append("  else if (datemode==2) {\r\n");
            sb.Append("    var curdate = curdy+\"/\"+curmn+\"/\"+curyr }\r\n");
            sb.Append("  else if (datemode==3) {\r\n");
            sb.Append("    var curdate = curyr+curmn+curdy }\r\n");
            sb.Append("  else if (datemode==4) {\r\n");
            sb.Append("    var cdate = new Date(curyr,curmn-1,curdy);\r\n");
            sb.Append("    var curdate = cdate.toGMTString(); }\r\n");
            sb.Append("  hobj.value = curdate;\r\n");
            sb.Append("  hobjconv.value = curdateconv;\r\n");
            sb.Append("}\r\n");

            sb.Append("</SCRIPT>\r\n");
            sb.Append("\r\n");

            return sb.ToString();
        }
        #endregion

    }
}
