/*
 * Holds watermark settings for four picture sizes (full, middle, thumb and small) plus three basic
 * flags, and moves them between memory and the "WATERMARKING" global settings section. Loading
 * goes either through business-layer section objects or through direct SQL reads, and saving goes
 * through the business layer. Both load paths cascade: full values seed middle and thumb, thumb
 * (after its own overrides) seeds small, and each size's subsection then overrides only the keys
 * it holds. Raw stored values go through lenient converters that keep the current value when input
 * is null or unparsable. Colors may be read as #hex, rgb()/rgba() or known color names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.Modules.Watermarking {

    /// <summary>
    /// Basic watermarking settings (global for all foto types, parameters can be overriden by individual settings for specified non-null picture type)
    /// </summary>
    public class AllWatermarkingSettings {
        /// <summary>
        /// Per-size settings; the load methods copy full into middle and thumb, and thumb into
        /// small, before each size's own subsection is applied.
        /// </summary>
        private WatermarkSetting _thumbSetting;
        private WatermarkSetting _middlePictureSetting;
        private WatermarkSetting _fullSetting;
        private WatermarkSetting _smallSetting;
        /// <summary>
        /// Global switch, false until a load reads BASIC/Enabled or Save recomputes it with
        /// autoSetEnabled.
        /// </summary>
        private bool _Enabled = false;
        /// <summary>
        /// Default width of 150 pixels, kept when BASIC has no usable SmallPictureWidth.
        /// </summary>
        private int _smallPictureWidth = 150;
        private bool _useSmallSetting = true;
        /// <summary>
        /// Set to true only by a load that found stored data, so a fresh instance reports false.
        /// </summary>
        private bool _isLoaded = false;
        /// <summary>
        /// MinValue means no change date was read; only Load(DBEngine) sets it, and loadChangedOn
        /// also returns MinValue on failure.
        /// </summary>
        private DateTime _dateChangedOn = DateTime.MinValue;

        /// <summary>
        /// Thumb and small get size-specific defaults through setDefaultsThumb and
        /// setDefaultsSmall, while full and middle keep what WatermarkSetting's constructor sets.
        /// </summary>
        public AllWatermarkingSettings() {
            _thumbSetting = new WatermarkSetting();
            _middlePictureSetting = new WatermarkSetting();
            _fullSetting = new WatermarkSetting();
            _smallSetting = new WatermarkSetting();
            _thumbSetting.setDefaultsThumb();
            _smallSetting.setDefaultsSmall();
            _isLoaded = false;
        }

        #region Properties

        /// <summary>
        /// Read-only here; it changes only through loading the BASIC subsection or through Save
        /// with autoSetEnabled.
        /// </summary>
        public bool Enabled {
            get { return _Enabled; }
        }

        /// <summary>
        /// Gets whether any watermarking setting was loaded from config by Load
        /// </summary>
        public bool IsLoaded {
            get { return _isLoaded; }
        }

        public WatermarkSetting ThumbSetting {
            get { return _thumbSetting; }
            set { _thumbSetting = value; }
        }

        public WatermarkSetting MiddlePictureSetting {
            get { return _middlePictureSetting; }
            set { _middlePictureSetting = value; }
        }

        /// <summary>
        /// Exposes the full-size setting, stored under the FULL subsection code.
        /// </summary>
        public WatermarkSetting PictureSetting {
            get { return _fullSetting; }
            set { _fullSetting = value; }
        }

        public WatermarkSetting SmallSetting {
            get { return _smallSetting; }
            set { _smallSetting = value; }
        }

        /// <summary>
        /// In Save with autoSetEnabled, small's Enabled counts toward the global switch only while
        /// this is true.
        /// </summary>
        public bool UseSmallSetting {
            get { return _useSmallSetting; }
            set { _useSmallSetting = value; }
        }

        /// <summary>
        /// Size of small fotos in pixels (used for comparising with UseSmallSetting)
        /// </summary>
        public int SmallPictureWidth {
            // Stored as BASIC/SmallPictureWidth; a stored value that does not parse as an integer
            // leaves the current width.
            get { return _smallPictureWidth; }
            set { _smallPictureWidth = value; }
        }

        /// <summary>
        /// Get time of last change in settings (this info should be again load)
        /// </summary>
        public DateTime ChangedOn {
            // Only Load(DBEngine) fills this, so after the business-layer Load it stays at its
            // previous value.
            get { return _dateChangedOn; }
        }

        #endregion Properties

        #region Methods

        ///<summary>Nacte instanci objektu a vse co k nemu patri z databaze</summary>
        public void Load(BusinessCore core) {
            // A missing section copies the current global Enabled into the full and thumb settings
            // only; middle and small keep their values, and IsLoaded becomes false.
            GlobalSettSection watermarkingSection = core.GetGlobalSettSection("WATERMARKING");
            if (watermarkingSection == null) {
                // pokud neni definovana, bude rovnez vypnut tisk - ovsem az pote co se enabled=true zmeni z defaultni hodnoty
                PictureSetting.Enabled = Enabled;
                ThumbSetting.Enabled = Enabled;
                _isLoaded = false;
            } else {
                // A section that exists counts as loaded even if none of its subsections are
                // present.
                Load(watermarkingSection);
                _isLoaded = true;
            }
        }

        ///<summary>Nacte instanci objektu a vse co k nemu patri z instanceni GlobalSettSection</summary>
        public void Load(GlobalSettSection section) {
            // The order of steps is part of the cascade: FULL first, then THUMB on top of a copy
            // of full, small from the finished thumb, middle from full.
            GlobalSettSubSection subsection;
            subsection = section.FindSubSection("BASIC");
            if (subsection != null) {
                // The current field value is the fallback for asBool, so a missing or unparsable
                // entry leaves the flag unchanged.
                this._Enabled = asBool(subsection.GetSettValue("Enabled", _Enabled), _Enabled);
                this._smallPictureWidth = asInteger(subsection.GetSettValue("SmallPictureWidth", _smallPictureWidth), _smallPictureWidth);
                // Unlike its two neighbours, this lookup passes no default, but a null result
                // still falls back to the current value through asBool.
                this._useSmallSetting = asBool(subsection.GetSettValue("UseSmallSetting"), _useSmallSetting);
            }
            subsection = section.FindSubSection("FULL");
            if (subsection != null) LoadSetting(subsection, this._fullSetting);
            // Thumb starts from full's values here, after FULL overrides, so THUMB only needs to
            // hold the keys that differ.
            this._fullSetting.CopyTo(this._thumbSetting);
            subsection = section.FindSubSection("THUMB");
            if (subsection != null) LoadSetting(subsection, this._thumbSetting);
            // Small is copied from thumb after THUMB overrides, and middle is copied from full,
            // not from thumb.
            this._thumbSetting.CopyTo(this._smallSetting);
            this._fullSetting.CopyTo(this._middlePictureSetting);
            subsection = section.FindSubSection("MIDDLEPICTURE");
            if (subsection != null) LoadSetting(subsection, this._middlePictureSetting);
            // SMALL is applied last so its keys win over everything inherited from thumb.
            subsection = section.FindSubSection("SMALL");
            if (subsection != null) {
                LoadSetting(subsection, this._smallSetting);
            }
        }

        //Zapise instanci objektu a vse co k nemu patri do databaze
        public void Save(BusinessCore core, bool autoSetEnabled) {
            //GlobalSettSection
            GlobalSettSection section = core.GetGlobalSettSection("WATERMARKING");
            // Save writes all five subsections and creates any that are missing, so after one save
            // both load paths find every subsection.
            if (section == null) {
                //Prvni spusteni programu - watermarking zadne parametry v DB nema - automaticky zalozit a vlozit do nej zakladni nastaveni
                section = core.CreateGlobalSettSection();
                section.SectionCode = "WATERMARKING";
            }
            //Zaznamenáme úmysl provést jeho aktualizaci
            section.PrepareForUpdate();

            //GlobalSettSubSection - globalni nastaveni+potisk fotek bez nastaveni, podnastaveni pro thumb a podnastaveni pro male nahledy
            GlobalSettSubSection subsection;

            // Each subsection is looked up by its code and added only if absent; the same pattern
            // repeats for FULL, THUMB, MIDDLEPICTURE and SMALL.
            subsection = section.FindSubSection("BASIC");
            if (subsection == null) {
                subsection = section.AddNewSubSection();
                subsection.SubSectionCode = "BASIC";
            }
            if (subsection != null) {
                // The recomputed switch is true when full or thumb is enabled, or when small is
                // enabled and UseSmallSetting is on; middle's Enabled is not part of it. Example:
                // full off, thumb off, small on, UseSmallSetting false gives false.
                if (autoSetEnabled)
                    _Enabled = _fullSetting.Enabled || _thumbSetting.Enabled || (_useSmallSetting && _smallSetting.Enabled);
           
                subsection.SettGlobalValue("Enabled", _Enabled, true);
                subsection.SettGlobalValue("SmallPictureWidth", _smallPictureWidth, true);
                subsection.SettGlobalValue("UseSmallSetting", _useSmallSetting, true);
            }

            subsection = section.FindSubSection("FULL");
            if (subsection == null) {
                subsection = section.AddNewSubSection();
                subsection.SubSectionCode = "FULL";
            }
            // SaveSetting writes every key of the setting, not only those that differ from the
            // inherited values.
            SaveSetting(subsection, this._fullSetting);

            subsection = section.FindSubSection("THUMB");
            if (subsection == null) {
                subsection = section.AddNewSubSection();
                subsection.SubSectionCode = "THUMB";
            }
            SaveSetting(subsection, this._thumbSetting);

            subsection = section.FindSubSection("MIDDLEPICTURE");
            if (subsection == null) {
                subsection = section.AddNewSubSection();
                subsection.SubSectionCode = "MIDDLEPICTURE";
            }
            SaveSetting(subsection, this._middlePictureSetting);

            subsection = section.FindSubSection("SMALL");
            if (subsection == null) {
                subsection = section.AddNewSubSection();
                subsection.SubSectionCode = "SMALL";
            }
            SaveSetting(subsection, _smallSetting);

            /* Ulozime zmeny  */
            section.Save();
        }
       

        /// <summary>
        /// Reads the same data by direct SQL instead of business objects; IsLoaded reflects only
        /// whether BASIC had rows, and a missing subsection yields no keys, so the copied values
        /// stand.
        /// </summary>
        public void Load(DBEngine dbEngine) {
            _isLoaded = loadBasicSetting(dbEngine);
            loadSetting(dbEngine, "FULL", _fullSetting);
             //nastaveni pro stredni foto z pictureSetting       
            _fullSetting.CopyTo(_middlePictureSetting);
            loadSetting(dbEngine, "MIDDLEPICTURE", _middlePictureSetting);
            _fullSetting.CopyTo(_thumbSetting);
            //nastaveni z pictureSetting muze prepsat pouze default pro thumb
            loadSetting(dbEngine, "THUMB", _thumbSetting);
            // The copy happens after THUMB overrides, so small inherits thumb-specific values as
            // well.
            _thumbSetting.CopyTo(_smallSetting);
            //nastaveni pro male foto muze prepsat jen default pro thumb
            loadSetting(dbEngine, "SMALL", _smallSetting);
        }

        /// <summary>
        /// Matches keys case-insensitively through ToUpper and ignores unknown keys; returns true
        /// when BASIC had at least one row with a non-null key, even if no key was recognised.
        /// </summary>
        private bool loadBasicSetting(DBEngine dbEngine) {
            Dictionary<string, object> parameters;
            // The reader is consumed into a dictionary and disposed before any value is converted.
            using (SqlDataReader reader = readSubsection(dbEngine, "BASIC")) {
                parameters = loadSettingParams(reader);
            }
            foreach (string key in parameters.Keys) {
                object value = parameters[key];
                switch (key.ToUpper()) {
                    case "ENABLED":
                        _Enabled = asBool(value, _Enabled);
                        break;
                    case "SMALLPICTUREWIDTH":
                        _smallPictureWidth = asInteger(value, _smallPictureWidth);
                        break;
                    case "USESMALLSETTING":
                        _useSmallSetting = asBool(value, _useSmallSetting);
                        break;
                }
            }
            // The change date comes from a separate query on each call.
            _dateChangedOn = loadChangedOn(dbEngine);
            return parameters.Count > 0;
        }

        /// <summary>
        /// Returns datChangedOn of the first non-deleted WATERMARKING section row; no row, a query
        /// failure, or a null date that makes GetDateTime throw all end in MinValue because the
        /// catch swallows every exception.
        /// </summary>
        private DateTime loadChangedOn(DBEngine dbEngine) {
            try {
                string text = "Select ISObject.datChangedOn from GlobalSettSection INNER JOIN ISObject ON ISObject.intIDISObject = GlobalSettSection.intIDISObject " +
                   "where ISObject.bitIsDeleted=0 and GlobalSettSection.strSectionCode= 'WATERMARKING'";

                using (SqlDataReader reader = dbEngine.ExecuteReader(CommandType.Text, text)) {
                    if (reader.Read()) {
                        return reader.GetDateTime(0);
                    }
                }
            } catch {
                //NOP
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Reads one subsection and hands each key and value to the setting; an absent subsection
        /// gives an empty dictionary and leaves the setting unchanged.
        /// </summary>
        private void loadSetting(DBEngine dbEngine, string subsection, WatermarkSetting setting) {
            using (SqlDataReader reader = readSubsection(dbEngine, subsection)) {
                Dictionary<string, object> parameters = loadSettingParams(reader);
                loadSetting(parameters, setting);
            }
        }

        /// <summary>
        /// Returns an open reader whose columns are key, value and default value in that order,
        /// which loadSettingParams relies on; the caller owns it and must dispose it, as both
        /// callers do with using.
        /// </summary>
        private SqlDataReader readSubsection(DBEngine dbEngine, string subsectionCode) {
            string SQLText = @"
                /*Hodnoty z GlobalSettings*/
                    SELECT
    	                GlobalSettValue.strKeyName COLLATE Czech_CI_AS,
	                    GlobalSettValue.strValue COLLATE Czech_CI_AS,
	                    GlobalSettValue.strDefaultValue COLLATE Czech_CI_AS
                    FROM
    	                GlobalSettSection
                    INNER JOIN
    	                GlobalSettSubSection
                    ON
    	                GlobalSettSection.strSectionCode = 'WATERMARKING'
	                    AND 
	                    GlobalSettSubSection.strSubSectionCode = @subsectionCode
	                    AND
	                    GlobalSettSection.intIDGlobalSettSection = GlobalSettSubSection.intIDGlobalSettSection
                    INNER JOIN
    	                GlobalSettValue
                    ON
    	                GlobalSettSubSection.intIDGlobalSettSubSection = GlobalSettValue.intIDGlobalSettSubSection";
            // The subsection code is sent as a SQL parameter rather than joined into the query
            // text.
            SqlParameter param = new SqlParameter("subsectionCode", subsectionCode);
            return dbEngine.ExecuteReader(CommandType.Text, SQLText, new SqlParameter[] { param });
        }

        /// <summary>
        /// Rows with a null key are skipped; the value is strValue, else strDefaultValue, else
        /// null. Example: strValue null and strDefaultValue "10" gives "10". A key repeated within
        /// one subsection makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, object> loadSettingParams(SqlDataReader reader) {
            Dictionary<string, object> result = new Dictionary<string, object>();
            while (reader.Read()) {
                if (!reader.IsDBNull(0)) {
                    string key = reader.GetString(0);
                    string value;
                    if (!reader.IsDBNull(1)) value = reader.GetString(1);
                    else if (!reader.IsDBNull(2)) value = reader.GetString(2);
                    else value = null;
                    if (value != null) {
                        // The literal text "String.Empty" stands for an empty value; a stored
                        // empty string is already returned as empty without this step.
                        if (value == "String.Empty") { // hack-fix pro prazdne retezce
                            value = "";
                        }
                    }
                    result.Add(key, value);
                }
            }
            return result;
        }

        /// <summary>
        /// Every pair is passed on, null values included, so SetAttribute decides what a null
        /// means.
        /// </summary>
        private void loadSetting(Dictionary<string, object> parameters, WatermarkSetting setting) {
            foreach (string key in parameters.Keys) {
                setting.SetAttribute(key, parameters[key]);
            }
        }

        /// <summary>
        /// Accepts a boxed bool, the strings "1" and "0", or whatever Boolean.TryParse accepts
        /// (such as "true" or "False"); anything else, such as "yes", returns defValue.
        /// </summary>
        private bool asBool(object value, bool defValue) {
            if (value == null) return defValue;
            else if (value is bool) return (bool)value;
            else {
                string str = value.ToString();
                if (str == "1") return true;
                else if (str == "0") return false;
                else {
                    bool b;
                    if (Boolean.TryParse(str, out b)) return b;
                    else return defValue;
                }
            }
        }

        /// <summary>
        /// A boxed int is returned as is; anything else goes through ToString and Int32.TryParse
        /// with the current culture, so "12.5" or "" returns defValue.
        /// </summary>
        private int asInteger(object value, int defValue) {
            if (value == null) return defValue;
            else if (value is int) return (int)value;
            else {
                int x;
                if (Int32.TryParse(value.ToString(), out x)) return x;
                else return defValue;
            }
        }

        /// <summary>
        /// Null or empty text returns defValue, a Color instance is returned directly, and other
        /// text goes to parseColor.
        /// </summary>
        private Color asColor(object value, Color defValue) {
            if (value == null) return defValue;
            else if (value is Color) return (Color)value;
            else {
                string str = value.ToString();
                if (str == String.Empty) return defValue;
                else return parseColor(str, defValue);
            }
        }

        /// <summary>
        /// Reads one rgb()/rgba() channel: "NN%" must be 0 to 100 and a plain number 0 to 255.
        /// Surrounding spaces are allowed by int.TryParse, so "rgb(10, 20, 30)" works; any other
        /// input throws FormatException, which parseColor catches.
        /// </summary>
        private static int parseInt(string value) {
            if (value.EndsWith("%")) {
                string nValue = value.Substring(0, value.Length - 1);
                int iValue;
                if (int.TryParse(nValue, out iValue)) {
                    if (iValue < 0 || iValue > 100) throw new FormatException("Hodnoty RGB zadávané v procentech musí být celá čísla od 0 do 100");
                    return iValue;
                } else throw new FormatException("Hodnota " + value + " není platné celé číslo");
            } else {
                int iValue;
                if (int.TryParse(value, out iValue)) {
                    if (iValue < 0 || iValue > 255) throw new FormatException("Hodnoty RGB zadávané decimálně musí být v rozsahu 0 až 255");
                    return iValue;
                } else throw new FormatException("Hodnota " + value + " není platné celé číslo");
            }
        }

        /// <summary>
        /// The percent form becomes a fraction, so "40%" gives 0.4; the numeric form is returned
        /// unchanged.
        /// </summary>
        private static double parseOpacity(string value) {
            if (value.EndsWith("%")) {
                string nValue = value.Substring(0, value.Length - 1);
                int iValue;
                if (int.TryParse(nValue, out iValue)) {
                    if (iValue < 0 || iValue > 100) throw new FormatException("Hodnoty opacity zadávané v procentech musí být celá čísla od 0 do 100");
                    return iValue / 100.0;
                } else throw new FormatException("Hodnota " + value + " není platné celé číslo");
            } else {
                double dValue;
                // A decimal point and surrounding white space are allowed, with the invariant
                // culture, so "0.5" parses on any server locale. A sign makes the parse fail, and
                // a number outside 0..1 throws.
                if (double.TryParse(value, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite, System.Globalization.CultureInfo.InvariantCulture, out dValue)) {
                    if (dValue < 0 || dValue > 1.0) throw new FormatException("Hodnoty opacity zadávané číselně musí být v rozsahu 0 až 1");
                    return dValue;
                } else throw new FormatException("Hodnota " + value + " není platné číslo v rozsahu 0 až 1");
            }
        }

        /// <summary>
        /// Recognises three forms in this order: "#" hex, rgb()/rgba(), and known color names;
        /// every failure returns defValue instead of throwing. The prefix checks are
        /// case-sensitive, so "RGB(1,2,3)" goes to the name path and yields defValue.
        /// </summary>
        private static Color parseColor(string rawValue, Color defValue) {
            string value = String.Empty;
            Color result = defValue;
            if (String.IsNullOrEmpty(rawValue)) {
                return defValue;
            }

            string R = String.Empty;
            string G = String.Empty;
            string B = String.Empty;
            string O = String.Empty;
            bool div = false;
            int a=255;
            if (rawValue.StartsWith("#")) { // hexadecimalni, format #RRGGBB
                O = "1";
                string hexnumbs = rawValue.Substring(1);
                // Eight hex digits carry alpha first (#AARRGGBB); the six- and three-digit forms
                // keep alpha at 255.
                if (hexnumbs.Length == 8) {
                    O = hexnumbs.Substring(0, 2); // #AARRGGBB - A
                    R = hexnumbs.Substring(2, 2); // #AARRGGBB - R
                    G = hexnumbs.Substring(4, 2); // #AARRGGBB - G
                    B = hexnumbs.Substring(6, 2); // #AARRGGBB - B
                    a = HexToInt(O);
                } else if (hexnumbs.Length == 6) {
                    R = hexnumbs.Substring(0, 2); // #FFFFFF - R
                    G = hexnumbs.Substring(2, 2); // #FFFFFF - G
                    B = hexnumbs.Substring(4, 2); // #FFFFFF - B
                } else if (hexnumbs.Length == 3) {
                    // Each digit of the short form is doubled, so "#f80" gives ff, 88 and 00.
                    R = new string(hexnumbs[0], 2); // #FFF - R
                    G = new string(hexnumbs[1], 2); // #FFF - G
                    B = new string(hexnumbs[2], 2); // #FFF - B
                } else {
                    result = defValue;
                    return defValue;
                }
                int rInt = HexToInt(R);
                int gInt = HexToInt(G);
                int bInt = HexToInt(B);
                // HexToInt returns -1 for non-hex pairs such as "zz", and that rejects the whole
                // color.
                if (a == -1 || rInt == -1 || gInt == -1 || bInt == -1) {
                    result = defValue;
                    return defValue;
                }
                result = Color.FromArgb(a, rInt, gInt, bInt);
                return result;
            }
            if ((rawValue.StartsWith("rgb(") && rawValue.EndsWith(")")) || (rawValue.StartsWith("rgba(") && rawValue.EndsWith(")"))) { // format rgb(100,100,100) nebo rgba(100,100,100,0)
                // Plain rgb() keeps opacity "1", which gives alpha 255.
                O = "1";
                if (rawValue.StartsWith("rgb(")) {
                    // Substring drops "rgb(" and the closing ")", leaving only the comma-separated
                    // parts.
                    value = rawValue.Substring(4, rawValue.Length - 5); // obsah zavorek
                    string[] rgb3 = value.Split(new char[] { ',' });
                    // A wrong part count, such as "rgb(1,2)", leaves div false and returns
                    // defValue.
                    if (rgb3.Length == 3) {
                        R = rgb3[0];
                        G = rgb3[1];
                        B = rgb3[2];
                        div = true;
                    }
                } else {
                    // The rgba form drops five leading characters and needs exactly four parts,
                    // the fourth being the opacity.
                    value = rawValue.Substring(5, rawValue.Length - 6); // obsah zavorek
                    string[] rgb3 = value.Split(new char[] { ',' });
                    if (rgb3.Length == 4) {
                        R = rgb3[0];
                        G = rgb3[1];
                        B = rgb3[2];
                        O = rgb3[3];
                        div = true;
                    }
                }
                if (!div) {
                    result = defValue;
                    return defValue;
                } else {
                    // Any FormatException from a channel or from the opacity falls back to
                    // defValue.
                    try {
                        int rInt = parseInt(R);
                        int gInt = parseInt(G);
                        int bInt = parseInt(B);
                        double opacity = parseOpacity(O);
                        // Opacity scales to alpha with rounding: rgba(255,0,0,0.5) gives
                        // round(127.5) = 128, since Math.Round rounds halves to the even number.
                        a = (int)System.Math.Round(opacity * 255);
                        result = Color.FromArgb(a, rInt, gInt, bInt);
                    } catch (Exception) {
                        result = defValue;
                        return defValue;
                    }
                }
                return result;
            } else {
                // Only names that Color.FromName marks as known colors are kept, so "red" works
                // and a misspelt name returns defValue.
                result = Color.FromName(rawValue);
                if (!result.IsKnownColor) {
                    result = defValue;
                    return defValue;
                }
                return result;
            }
        }

        /// <summary>
        /// Lowercase digits, so generated hex strings are lowercase; HexToInt reads either case.
        /// </summary>
        private static char[] hexNumbers = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f' };

        /// <summary>
        /// High nibble first: 200 gives 12 and 8, so the result is "c8".
        /// </summary>
        private static string IntToHex(Byte value) {
            string result = String.Empty;
            Byte cislo1 = (Byte)(value / 16);
            Byte cislo0 = (Byte)(value % 16);
            result += hexNumbers[cislo1];
            result += hexNumbers[cislo0];
            return result;
        }

        /// <summary>
        /// Drops alpha and produces "#rrggbb".
        /// </summary>
        private static string getHexaRgb(Color color) {
            string result = "#";
            result += IntToHex(color.R);
            result += IntToHex(color.G);
            result += IntToHex(color.B);
            return result;
        }

        /// <summary>
        /// Produces "#aarrggbb", the eight-digit form that parseColor reads back with alpha first.
        /// </summary>
        public static string getHexaARgb(Color color) {
            string result = "#";
            result += IntToHex(color.A);
            result += IntToHex(color.R);
            result += IntToHex(color.G);
            result += IntToHex(color.B);
            return result;
        }

        /// <summary>
        /// Empty becomes "", which asColor maps back to its default; Transparent becomes its known
        /// name; a non-opaque color such as FromArgb(128,255,0,0) becomes "#80ff0000"; an opaque
        /// color becomes six digits.
        /// </summary>
        private static string colorToString(Color value) {
            if (value.Equals(Color.Empty)) return String.Empty;
            else if (value.Equals(Color.Transparent)) return "transparent";
            else if (value.A != 255) {
                return getHexaARgb(value);
            } else return getHexaRgb(value);
        }

        /// <summary>
        /// Parses hex digits with the invariant culture and returns -1 on failure, for example "ff"
        /// gives 255 and "g1" gives -1.
        /// </summary>
        private static int HexToInt(string value) {
            int result;
            if (Int32.TryParse(value, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out result)) return result;
            else return -1;
        }

        /// <summary>
        /// Boxed float or double values are converted directly; text is parsed with the current
        /// culture's number format, and text it rejects yields defValue.
        /// </summary>
        private float asFloat(object value, float defValue) {
            if (value == null) return defValue;
            else if (value is float) {
                return (float)value;
            } else if (value is double) return (float)(double)value;
            else {
                string str = value.ToString();
                float val = defValue;
                // TryParse sets val to 0 on failure, so defValue has to be assigned again.
                if (!float.TryParse(str, out val)) val = defValue;
                return val;
            }
        }

        private string asString(object value) {
            return asString(value, null);
        }

        /// <summary>
        /// Null gives defValue; anything else, an empty string included, is returned through
        /// ToString.
        /// </summary>
        private string asString(object value, string defValue) {
            if (value == null) return defValue;
            else return value.ToString();
        }

        /// <summary>
        /// Null or empty text keeps defValue; Enum.TryParse here is case-sensitive and also accepts
        /// numeric text, including numbers that match no named member.
        /// </summary>
        private Effect asEffect(object value, Effect defValue) {
            string str = asString(value);
            if (string.IsNullOrEmpty(str)) return defValue;
            else {
                Effect effect = defValue;
                // On failure, TryParse overwrites the out variable, which is why defValue is
                // returned explicitly.
                if (Enum.TryParse<Effect>(str, out effect)) return effect;
                else return defValue;
            };
        }

        /// <summary>
        /// Same rule as asEffect: case-sensitive name or numeric text, otherwise defValue.
        /// </summary>
        private PositionEnum asPosition(object value, PositionEnum defValue) {
            string str = asString(value);
            if (string.IsNullOrEmpty(str)) return defValue;
            else {
                PositionEnum pos = defValue;
                if (Enum.TryParse<PositionEnum>(str, out pos)) return pos;
                else return defValue;
            };
        }

        /// <summary>
        /// Same rule as asEffect, applied to OutlineTransparency.
        /// </summary>
        private OutlineTransparency asOutlineTransparency(object value, OutlineTransparency defValue) {
            string str = asString(value);
            if (string.IsNullOrEmpty(str)) return defValue;
            else {
                OutlineTransparency outline = defValue;
                if (Enum.TryParse<OutlineTransparency>(str, out outline)) return outline;
                else return defValue;
            };
        }

        /// <summary>
        /// Same rule as asEffect, applied to OutlineStrength.
        /// </summary>
        private OutlineStrength asOutlineStrength(object value, OutlineStrength defValue) {
            string str = asString(value);
            if (string.IsNullOrEmpty(str)) return defValue;
            else {
                OutlineStrength strength = defValue;
                if (Enum.TryParse<OutlineStrength>(str, out strength)) return strength;
                else return defValue;
            };
        }

        /// <summary>
        /// Same rule as asEffect; it serves drop shadow and both emboss strengths.
        /// </summary>
        private ShadowStrength asShadowStrength(object value, ShadowStrength defValue) {
            string str = asString(value);
            if (string.IsNullOrEmpty(str)) return defValue;
            else {
                ShadowStrength strength = defValue;
                if (Enum.TryParse<ShadowStrength>(str, out strength)) return strength;
                else return defValue;
            };
        }

        /// <summary>
        /// Each key falls back to the setting's current value, so only present and valid entries
        /// override what the cascade copied in. Some lookups also pass that value as the
        /// GetSettValue default and others do not, but a null result keeps the value either way.
        /// </summary>
        private void LoadSetting(GlobalSettSubSection subsection, WatermarkSetting setting) {
            setting.Enabled = asBool(subsection.GetSettValue("Enabled", setting.Enabled), setting.Enabled);
            setting.AdjustColorToBackground = asBool(subsection.GetSettValue("AdjustColorToBackground", setting.AdjustColorToBackground), setting.AdjustColorToBackground);
            setting.Bold = asBool(subsection.GetSettValue("Bold", setting.Bold), setting.Bold);
            setting.DropShadow = asBool(subsection.GetSettValue("DropShadow", setting.DropShadow), setting.DropShadow);
            setting.DropShadowStrength = asShadowStrength(subsection.GetSettValue("DropShadowStrength"), setting.DropShadowStrength);
            setting.TextEmbossStrength = asShadowStrength(subsection.GetSettValue("TextEmbossStrength"), setting.TextEmbossStrength);
            setting.LogoEmbossStrength = asShadowStrength(subsection.GetSettValue("LogoEmbossStrength"), setting.LogoEmbossStrength);
            setting.DropShadowWidth = asFloat(subsection.GetSettValue("DropShadowWidth", setting.DropShadowWidth), setting.DropShadowWidth);
            setting.EmbossWidth = asFloat(subsection.GetSettValue("EmbossWidth"), setting.EmbossWidth);
            setting.FontFamily = asString(subsection.GetSettValue("FontFamily"), setting.FontFamily);
            setting.LogoFileName = asString(subsection.GetSettValue("LogoFileName"), setting.LogoFileName);
            setting.LogoID = asString(subsection.GetSettValue("LogoID"), setting.LogoID);
            setting.LogoAutoSize = asBool(subsection.GetSettValue("LogoAutoSize"), setting.LogoAutoSize);
            setting.LogoEffect = asEffect(subsection.GetSettValue("LogoEffect"), setting.LogoEffect);
            setting.LogoPosition = asPosition(subsection.GetSettValue("LogoPosition"), setting.LogoPosition);
            setting.LogoRotation = asInteger(subsection.GetSettValue("LogoRotation"), setting.LogoRotation);
            setting.LogoWidth = asInteger(subsection.GetSettValue("LogoWidth"), setting.LogoWidth);
            setting.LogoWidthRel = asInteger(subsection.GetSettValue("LogoWidthRel"), setting.LogoWidthRel);
            setting.Italic = asBool(subsection.GetSettValue("Italic", setting.Italic), setting.Italic);
            setting.Margin = asInteger(subsection.GetSettValue("Margin", setting.Margin), setting.Margin);
            // asColor returns a Color as is, so this works whether the lookup yields a Color
            // object or its text form.
            setting.ShadowColor = asColor(subsection.GetSettValue("ShadowColor", setting.ShadowColor), setting.ShadowColor);
            setting.ShadowTransparency = asInteger(subsection.GetSettValue("ShadowTransparency", setting.ShadowTransparency), setting.ShadowTransparency);
            setting.Text = asString(subsection.GetSettValue("Text"), setting.Text);
            setting.TextAutoSize = asBool(subsection.GetSettValue("TextAutoSize"), setting.TextAutoSize);
            setting.TextColor = asColor(subsection.GetSettValue("TextColor"), setting.TextColor);
            setting.TextEffect = asEffect(subsection.GetSettValue("TextEffect"), setting.TextEffect);
            setting.TextOutlineEnabled = asBool(subsection.GetSettValue("TextOutlineEnabled"), setting.TextOutlineEnabled);
            setting.TextOutlineStrength = asOutlineStrength(subsection.GetSettValue("TextOutlineStrength"), setting.TextOutlineStrength);
            setting.TextOutlineTransparency = asOutlineTransparency(subsection.GetSettValue("TextOutlineTransparency"), setting.TextOutlineTransparency);
            setting.TextOutlineColor = asColor(subsection.GetSettValue("TextOutlineColor"), setting.TextOutlineColor);
            setting.TextOutlineWidth = asFloat(subsection.GetSettValue("TextOutlineWidth"), setting.TextOutlineWidth);
            setting.TextPosition = asPosition(subsection.GetSettValue("TextPosition"), setting.TextPosition);
            setting.TextRotation = asInteger(subsection.GetSettValue("TextRotation"), setting.TextRotation);
            setting.TextSize = asFloat(subsection.GetSettValue("TextSize"), setting.TextSize);
            setting.TextWidthRel = asInteger(subsection.GetSettValue("TextWidthRel"), setting.TextWidthRel);
            setting.TextTransparency = asInteger(subsection.GetSettValue("TextTransparency"), setting.TextTransparency);
            setting.LogoTransparency = asInteger(subsection.GetSettValue("LogoTransparency"), setting.LogoTransparency);
            setting.UseDomainNameAsText = asBool(subsection.GetSettValue("UseDomainNameAsText"), setting.UseDomainNameAsText);
            setting.UseLogo = asBool(subsection.GetSettValue("UseLogo"), setting.UseLogo);
            setting.UseText = asBool(subsection.GetSettValue("UseText"), setting.UseText);
        }

        /// <summary>
        /// Writes every property; enums are written as their names through ToString so the
        /// asEffect-style readers can parse them back. Other values are passed as objects, except
        /// TextOutlineColor.
        /// </summary>
        private void SaveSetting(GlobalSettSubSection subsection, WatermarkSetting setting) {
            subsection.SettGlobalValue("Enabled", setting.Enabled, true);
            subsection.SettGlobalValue("AdjustColorToBackground", setting.AdjustColorToBackground, true);
            subsection.SettGlobalValue("Bold", setting.Bold, true);
            subsection.SettGlobalValue("DropShadow", setting.DropShadow, true);
            // Strength enums are saved by name, which asShadowStrength reads back on load.
            subsection.SettGlobalValue("DropShadowStrength", setting.DropShadowStrength.ToString(), true);
            subsection.SettGlobalValue("TextEmbossStrength", setting.TextEmbossStrength.ToString(), true);
            subsection.SettGlobalValue("LogoEmbossStrength", setting.LogoEmbossStrength.ToString(), true);
            subsection.SettGlobalValue("DropShadowWidth", setting.DropShadowWidth, true);
            subsection.SettGlobalValue("EmbossWidth", setting.EmbossWidth, true);
            subsection.SettGlobalValue("FontFamily", setting.FontFamily, true);
            subsection.SettGlobalValue("LogoFileName", setting.LogoFileName, true);
            subsection.SettGlobalValue("LogoID", setting.LogoID, true);
            subsection.SettGlobalValue("LogoAutoSize", setting.LogoAutoSize, true);
            subsection.SettGlobalValue("LogoEffect", setting.LogoEffect.ToString(), true);
            subsection.SettGlobalValue("LogoPosition", setting.LogoPosition.ToString(), true);
            subsection.SettGlobalValue("LogoRotation", setting.LogoRotation, true);
            subsection.SettGlobalValue("LogoWidth", setting.LogoWidth, true);
            subsection.SettGlobalValue("LogoWidthRel", setting.LogoWidthRel, true);
            subsection.SettGlobalValue("Italic", setting.Italic, true);
            subsection.SettGlobalValue("Margin", setting.Margin, true);
            subsection.SettGlobalValue("ShadowColor", setting.ShadowColor, true);
            subsection.SettGlobalValue("ShadowTransparency", setting.ShadowTransparency, true);
            subsection.SettGlobalValue("Text", setting.Text, true);
            subsection.SettGlobalValue("TextAutoSize", setting.TextAutoSize, true);
            subsection.SettGlobalValue("TextColor", setting.TextColor, true);
            subsection.SettGlobalValue("TextEffect", setting.TextEffect.ToString(), true);
            subsection.SettGlobalValue("TextOutlineEnabled", setting.TextOutlineEnabled, true);
            subsection.SettGlobalValue("TextOutlineStrength", setting.TextOutlineStrength.ToString(), true);
            // Only this color is written as text through colorToString; ShadowColor and TextColor
            // are passed as Color objects.
            subsection.SettGlobalValue("TextOutlineColor", colorToString(setting.TextOutlineColor), true);
            subsection.SettGlobalValue("TextOutlineTransparency", setting.TextOutlineTransparency.ToString(), true);
            subsection.SettGlobalValue("TextOutlineWidth", setting.TextOutlineWidth, true);
            subsection.SettGlobalValue("TextPosition", setting.TextPosition.ToString(), true);
            subsection.SettGlobalValue("TextRotation", setting.TextRotation, true);
            subsection.SettGlobalValue("TextSize", setting.TextSize, true);
            subsection.SettGlobalValue("TextWidthRel", setting.TextWidthRel, true);
            subsection.SettGlobalValue("TextTransparency", setting.TextTransparency, true);
            subsection.SettGlobalValue("LogoTransparency", setting.LogoTransparency, true);
            subsection.SettGlobalValue("UseDomainNameAsText", setting.UseDomainNameAsText, true);
            subsection.SettGlobalValue("UseLogo", setting.UseLogo, true);
            subsection.SettGlobalValue("UseText", setting.UseText, true);
        }
        #endregion Methods
    }
}
