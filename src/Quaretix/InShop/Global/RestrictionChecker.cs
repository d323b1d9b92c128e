/*
 * Compares the limits stored in Restrictions.Table with what the database currently holds.
 * CheckRestrictions visits every key and picks a RestrictionValidityInfo subclass by the
 * lower-cased key. The subclass constructor does the whole check: it reads the database or the
 * configured value and sets CurrentValue and State, and the database-backed subclasses turn an
 * exception into State Error with Error filled. Counts and on/off features share CountComparer and
 * BoolComparer, while list limits stay UNKNOWN until a caller sets CurrentList or the template
 * properties. RestrictionsInfo collects every recognised check and, separately, those that ended
 * INVALID or Error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.MicroCore;
using System.Xml;
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.Global
{
    #region Informace o neplatnsti omezen

    public static class RestrictionChecker
    {

        /// <summary>
        /// Zkontroluje platnost omezen uloench v Restrictions.Table
        /// </summary>
        /// <param name="dbEngine"></param>
        /// <returns>Naplnn informace o omezench</returns>
        public static RestrictionsInfo CheckRestrictions(DBEngine dbEngine)
        {
            // Uses Client = true, so inputcondition_count is reported UNKNOWN instead of counted.
            // The connector name is null, so the ES check falls back to its default connector
            // name.
            return CheckRestrictions(dbEngine, true, null);
        }

        /// <summary>
        /// Zkontroluje platnost omezen uloench v Restrictions.Table
        /// </summary>
        /// <param name="dbEngine"></param>
        /// <returns>Naplnn informace o omezench</returns>
        public static RestrictionsInfo CheckRestrictions(DBEngine dbEngine, string connectorName)
        {
            // The connector name only reaches ESRestrictionValidityInfo, and it is kept there only
            // when it contains the ES name.
            return CheckRestrictions(dbEngine, true, connectorName);
        }

        /// <summary>
        /// Zkontroluje platnost omezen uloench v Restrictions.Table
        /// </summary>
        /// <param name="dbEngine"></param>
        /// <param name="Client">False => Klientsk licence => bez ov verze</param>
        /// <returns>Naplnn informace o omezench</returns>
        public static RestrictionsInfo CheckRestrictions(DBEngine dbEngine, Boolean Client, string connectorName)
        {
            // Returned even when the table is empty, with both lists left as RestrictionsInfo
            // creates them.
            RestrictionsInfo invalidRestrictions = new RestrictionsInfo();;
            // Assigned in every branch, default included, so an unrecognised key never re-adds the
            // object built for the previous key.
            RestrictionValidityInfo restrictionValidity = null;
            foreach (String restrictionKey in Restrictions.Table.Keys)
            {
                // Only the switch uses the lower-cased key. The table lookups and the stored Key
                // keep the original spelling.
                switch (restrictionKey.ToLower())
                {
                    #region Kontrola jednotlivch omezen
                    case "accountgroup_count":
                        // Counts AccountGroup rows whose ISObject is not deleted and whose intType
                        // is not 3, against the configured maximum.
                        restrictionValidity = new CountRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], "AccountGroup", true, dbEngine, "intType != 3");
                        break;
                    case "googleanalytics_enabled":
                        restrictionValidity = new AvailabilityRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], dbEngine, "GoogleAnalytics", "Enabled");
                        break;
                    case "heureka_enabled":
                        restrictionValidity = new AvailabilityRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], dbEngine, "Heureka", "Enabled");
                        break;
                    case "inputcondition_count":
                        // With Client true this check is always UNKNOWN. With false it counts
                        // every LAY_InputCondition row, with no deletion filter.
                        if (Client) restrictionValidity = new UnknwnRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], dbEngine);
                        else restrictionValidity = new CountRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], "LAY_InputCondition", false, dbEngine);
                        break;
                    case "language_count" :
                        // Plain table count with no deletion filter, since the table is not
                        // ISObject-based.
                        restrictionValidity = new CountRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], "LAY_ProfileLanguage", false, dbEngine);
                        break;
                    case "paymentmethod_select" :
                        restrictionValidity = new PaymentRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], dbEngine);
                        break;
                    case "pricelist_count" :
                        // Counts live price lists other than the one with that external ID.
                        restrictionValidity = new CountRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], "Pricelist", true, dbEngine, "strExternalID != 'PRICELIST_DEFAULTACTION'");
                        break;
                    case "usedpricelist_count" :
                        // Limits how many price lists and minimum-amount tiers a single product
                        // may use.
                        restrictionValidity = new UsedPriceListCountValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], dbEngine);
                        break;
                    case "currency_count":
                        // Compares the largest number of currencies held by any profile language
                        // with the limit.
                        restrictionValidity = new CurrencyCountValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], dbEngine);
                        break;
                    case "product_count" :
                        // Counts live products whose bitForbidden is null or 0.
                        restrictionValidity = new CountRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], "Product", true, dbEngine, "IsNull(bitForbidden,0)=0");
                        break;
                    case "rss_enabled" :
                        // On/off features are read from a tag property and rated by BoolComparer.
                        restrictionValidity = new AvailabilityRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], dbEngine, "RSS", "RSS_Enabled");
                        break;
                    case "skinconditions_count" :
                        restrictionValidity = new CountRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], "LAY_SkinUsageCondition", false, dbEngine);
                        break;
                    case "smssender_enabled" :
                        restrictionValidity = new AvailabilityRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], dbEngine, "SMSSender", "Enabled");
                        break;
                    case "visualsearch_enabled":
                        restrictionValidity = new AvailabilityRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], dbEngine, "OpenSearch", "OpenSearch_Enabled");
                        break;
                    case "volumediscount_count" :
                        // Counts live discounts with DiscountType 5.
                        restrictionValidity = new CountRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], "Discount", true, dbEngine, "DiscountType=5");
                        break;
                    case "webadminorders_enabled" :
                        // This key and currentmanager_count are not measured here, so they always
                        // land in AllRestrictions and never in InvalidRestrictions.
                        restrictionValidity = new UnknwnRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], dbEngine);
                        break;
                    case "currentmanager_count" :
                        restrictionValidity = new UnknwnRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], dbEngine);
                        break;
                    case "uncustomizabletemplateset_select":
                        // No database access. The state stays UNKNOWN at this point and only
                        // becomes real once a caller sets UsedTemplateSet and ViolatingTemplates
                        // on the returned object.
                        restrictionValidity = new UncustomizableTemplatesetRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey]);
                        break;
                    case "moneysx_enabled" :
                        // Judged by how recently the connector last imported data, not by a stored
                        // setting.
                        restrictionValidity = new ESRestrictionValidityInfo(restrictionKey, Restrictions.Table[restrictionKey], dbEngine, connectorName, "MoneySx");
                        break;
                    default:
                        restrictionValidity = null;
                        break;
                    #endregion
                }
                if (restrictionValidity != null)
                {
                    invalidRestrictions.AllRestrictions.Add(restrictionValidity);
                    // VALID and UNKNOWN are left out, so both INVALID and Error count as invalid.
                    // For example, a count query that throws puts its key in InvalidRestrictions.
                    if (restrictionValidity.State != RestrictionValidityState.VALID && restrictionValidity.State != RestrictionValidityState.UNKNOWN)
                        invalidRestrictions.InvalidRestrictions.Add(restrictionValidity);
                }
            }
            return invalidRestrictions;
        }

        /// <summary>
        /// Informace o neplatnosti omezen
        /// </summary>
        public abstract class RestrictionValidityInfo
        {
            /// <summary>
            /// Copies the configured limit and its metadata. A null value throws here, before any
            /// subclass try block can catch it.
            /// </summary>
            internal RestrictionValidityInfo(String key, RestrictionValue value)
            {
                this.Key = key;
                this.EnabledValue = value.Value;
                this.EnabledVersion = value.Version;
                this.BuyEnabled = value.BuyEnabled;
                this.Rank = value.Rank;
            }

            #region Properties
            public string Key { get; private set; }

            /// <summary>
            /// The measured value that is compared with EnabledValue. It stays null when nothing
            /// was measured.
            /// </summary>
            public object CurrentValue { get; protected set; }

            /// <summary>
            /// The configured limit. Its runtime type decides how the comparers and the list check
            /// read it.
            /// </summary>
            public object EnabledValue { get; private set; }

            public string EnabledVersion { get; private set; }

            public Type ValueType { get; set; }

            /// <summary>
            /// Stays UNKNOWN, the enum's zero value, until a subclass assigns it.
            /// </summary>
            public RestrictionValidityState State { get; protected set; }

            /// <summary>
            /// Filled by the catch blocks. The used-price-list helpers also store it while still
            /// returning a result.
            /// </summary>
            public Exception Error { get; set; }

            public bool BuyEnabled { get; set; }

            public int? Rank { get; set; }
            #endregion

            /// <summary>
            /// Extra text for a broken restriction. The list and used-price-list checks override
            /// it; all other checks return it empty.
            /// </summary>
            public virtual String GetViolationRemark()
            {
                return String.Empty;
            }

            #region Rzn porovnvac hodnot
            /// <summary>
            /// Porovnava na pocet
            /// </summary>
            internal class CountComparer : IValueComparer
            {
                /// <summary>
                /// Porovna hodnoty a naplni RestrictionValidityInfo
                /// </summary>
                /// <param name="CurrentValue">Aktuln hodnota</param>
                /// <param name="EnabledValue">Povolen hodnota - maximum</param>
                /// <returns>Vrac RestrictionValidityState</returns>
                public RestrictionValidityState CompareValue(Object CurrentValue, Object EnabledValue)
                {
                    // Starts INVALID and only turns VALID when the count is within the limit. A
                    // non-Int32 current value counts as 0 and a non-Int32 limit as Int32.MaxValue,
                    // so a null count or a missing limit passes. Example: current 5 with limit 3
                    // gives 3 < 5, which is INVALID; current 3 with limit 3 is VALID.
                    RestrictionValidityState state = RestrictionValidityState.INVALID;
                    Int32 currentValue = 0;
                    Int32 enabledValue = Int32.MaxValue;
                    if (CurrentValue is Int32) currentValue = (Int32)CurrentValue;
                    if (EnabledValue is Int32) enabledValue = (Int32)EnabledValue;

                    //Pokud je aktuln hodnota mensi nebo rovna vypnut hodnot => platne omezen
                    if (!(enabledValue < currentValue)) state = RestrictionValidityState.VALID;
                    return state;
                }
            }

            internal class BoolComparer : IValueComparer
            {
                /// <summary>
                /// Porovna hodnoty a naplni RestrictionValidityInfo
                /// </summary>
                /// <param name="CurrentValue">Aktuln hodnota</param>
                /// <param name="EnabledValue">Povolen hodnota - maximum</param>
                /// <returns>Vrac RestrictionValidityState</returns>
                public RestrictionValidityState CompareValue(Object CurrentValue, Object EnabledValue)
                {
                    // INVALID only when the feature is on and the limit forbids it. A non-Boolean
                    // current value counts as off, and a non-Boolean limit as allowed. Example:
                    // current true with limit false is INVALID; current false is VALID whatever
                    // the limit.
                    RestrictionValidityState state = RestrictionValidityState.INVALID;
                    bool currentValue = false;
                    bool enabledValue = true;
                    if (CurrentValue is Boolean) currentValue = (Boolean)CurrentValue;
                    if (EnabledValue is Boolean) enabledValue = (Boolean)EnabledValue;

                    //Pokud je enabledValue!=true nebo currentValue !=true  => platn omezen
                    if (enabledValue || !currentValue) state = RestrictionValidityState.VALID;
                    return state;
                }
            }

            /// <summary>
            /// Porovnava hodnoty
            /// </summary>
            internal interface IValueComparer
            {
                /// <summary>
                /// Maps a measured value and a limit to a state. The two implementations here
                /// return only VALID or INVALID.
                /// </summary>
                RestrictionValidityState CompareValue(Object CurrentValue, Object EnabledValue);
            }
            #endregion
        }

        /// <summary>
        /// Informace o omezen typu Dostupnost
        /// </summary>
        internal class AvailabilityRestrictionValidityInfo : RestrictionValidityInfo
        {
            #region ctor

            /// <summary>
            /// Passes a null comparer, so the full constructor falls back to BoolComparer.
            /// </summary>
            public AvailabilityRestrictionValidityInfo(String key, RestrictionValue value,  DBEngine dbEngine, String Tag, String TagProperty)
                : this(key, value, dbEngine, Tag, TagProperty, null)
            {
            }

            /// <summary>
            /// ctor
            /// </summary>
            /// <param name="key">Klo</param>
            /// <param name="value">Omezen hodnoty</param>
            /// <param name="dbEngine">DBEngine</param>
            /// <param name="Tag">Objekt Tag</param>
            /// <param name="TagProperty">Vlastnost TAG (Tag.TagProp)</param>
            public AvailabilityRestrictionValidityInfo(String key, RestrictionValue value, DBEngine dbEngine, String Tag, String TagProperty, IValueComparer valueComparer)
                : base(key, value)
            {
                try
                {
                    // ValueType is fixed to Boolean whatever type the stored property declares.
                    ValueType = typeof(Boolean);
                    if (valueComparer == null) valueComparer = new BoolComparer();
                    // Reads the feature's value for profile 1, falling back to the property's
                    // default value, together with the stored .NET type name of that value.
                    String sql = "select isNull(TagPropertiesValues.strValue,TagProperties.strDefaultValue),TagProperties.strType from TagProperties " +
                                 " left join TagPropertiesValues on [TagPropertiesValues].intIDTagProperties = TagProperties.intIDTagProperties and TagPropertiesValues.intIDProfile = 1 " +
                                 " inner join Tag on Tag.intIDTag = TagProperties.intIDTag " +
                                 " WHERE Tag.strName = '{0}' and TagProperties.strName='{1}'";
                    // Doubling single quotes keeps the tag and property names inside their SQL
                    // string literals.
                    sql = String.Format(sql, Tag.Replace("'", "''"), TagProperty.Replace("'", "''"));

                    using (SqlDataReader reader = dbEngine.ExecuteReader("AvailabilityRestrictionValidityInfo", CommandType.Text, sql))
                    {
                        // Only the first row is used, and an empty stored value means off.
                        // Type.GetType with throwOnError false returns null for an unknown name,
                        // which falls back to String. A value that parses to anything other than
                        // Boolean is then treated as off by BoolComparer.
                        if (reader.Read())
                        {
                            //ulozena hodnota v DB
                            String valueValue = reader.IsDBNull(0) ? String.Empty : reader.GetString(0);
                            //typ hodnoty (napr. System.Int32)
                            String valueType = reader.IsDBNull(1) ? String.Empty : reader.GetString(1);

                            //Ziskame System.Type pro Type z DB.
                            Type type = System.Type.GetType(valueType, false);

                            //kdyby byla chyba, tak je to retezec
                            if (type == null) type = typeof(String);

                            //Zjistime aktulani hodnotu z Tag prop ulozene v databazi => implicitn hodnota ve smyslu, ze je zakazana
                            if (String.IsNullOrEmpty(valueValue))
                                CurrentValue = false;
                            else CurrentValue = Quaretix.InShop.Misc.Xml.XmlFormatter.Parse(valueValue, type);

                            //Porovname hodnoty
                            State = valueComparer.CompareValue(CurrentValue, EnabledValue);
                        }
                        else
                        {
                            // With no matching property row the feature counts as off, which
                            // BoolComparer always rates VALID.
                            CurrentValue = false;
                            State = valueComparer.CompareValue(CurrentValue, EnabledValue);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Covers query, type and parse failures alike. CurrentValue keeps whatever was
                    // set before the failure.
                    State = RestrictionValidityState.Error;
                    Error = ex;
                }
            }
            #endregion
        }

        /// <summary>
        /// Informace o omezen typu ES
        /// </summary>
        internal class ESRestrictionValidityInfo : RestrictionValidityInfo
        {
            /// <summary>
            /// Rated on recent activity: the state stays UNKNOWN unless a transfer in the last
            /// seven days is found, in which case the feature counts as in use.
            /// </summary>
            public ESRestrictionValidityInfo(String key, RestrictionValue value, DBEngine dbEngine, string connectorName, String ESName)
                : base(key, value)
            {
                try
                {
                    State = RestrictionValidityState.UNKNOWN;
                    ValueType = typeof(bool);
                    BoolComparer comparer = new BoolComparer();
                    // A connector name that is null or does not contain ESName is replaced by
                    // ESName plus "Connector". For example, ESName X with no connector name gives
                    // XConnector.
                    if (connectorName == null || connectorName.IndexOf(ESName) == -1)
                    {
                        connectorName = ESName + "Connector";
                    }
                    // A null dbEngine leaves the state UNKNOWN.
                    if (dbEngine != null)
                    {
                        // MinValue stands for no known transfer.
                        DateTime lastTransferTime = DateTime.MinValue;
                        string strGarbageQuery = "SELECT strValue From [SVR_GARBAGE] WHERE strKEY = @strKey";
                        // The catalogue-import timestamp is tried first, e.g. key
                        // LAST_TRANSFER_XConnector_ImportCatalogue. The product-import key is
                        // tried only when that lookup returns null.
                        Object lastTransfer = dbEngine.ExecuteScalar(connectorName + ".getLastTransfer", CommandType.Text, strGarbageQuery,
                            new SqlParameter[] { new SqlParameter("@strKey", String.Format("LAST_TRANSFER_{0}_ImportCatalogue", connectorName)) });
                        if (lastTransfer == null)
                        {
                            lastTransfer = dbEngine.ExecuteScalar(connectorName + ".getLastTransfer", CommandType.Text, strGarbageQuery,
                                new SqlParameter[] { new SqlParameter("@strKey", String.Format("LAST_TRANSFER_{0}_ImportProduct", connectorName)) });
                        }
                        if (lastTransfer != null)
                        {
                            // The stored text is parsed first as an exact xsd:dateTime with no
                            // fraction or zone, then with Convert.ToDateTime. If both fail,
                            // lastTransferTime stays DateTime.MinValue, which is never within
                            // seven days.
                            String dateString = lastTransfer.ToString();
                            try
                            {
                                //pokud formt je xsd:dateTime
                                lastTransferTime = DateTime.ParseExact(dateString, "yyyy-MM-ddTHH:mm:ss", null);
                            }
                            catch
                            {
                                try
                                {
                                    lastTransferTime = Convert.ToDateTime(dateString);
                                }
                                catch
                                { }
                            }
                        }
                        // TimeSpan.Days counts whole days, so a transfer 6 days 23 hours ago gives
                        // 6 and counts as recent, while one 7 days ago does not. A future
                        // timestamp gives a negative count and also counts.
                        if ((DateTime.Now - lastTransferTime).Days < 7)
                        {
                            CurrentValue = true;
                            // CurrentValue is always true here, so the result is INVALID exactly
                            // when the limit is false.
                            State = comparer.CompareValue(CurrentValue, EnabledValue);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Parse failures are absorbed above, so a failure of either database lookup
                    // ends here.
                    State = RestrictionValidityState.Error;
                    Error = ex;
                }
            }
        }

        /// <summary>
        /// Informace o omezen, ktere nelze skontrolovat
        /// </summary>
        internal class UnknwnRestrictionValidityInfo : RestrictionValidityInfo
        {
            /// <summary>
            /// Records the configured limit without measuring anything. ValueType follows the
            /// limit's runtime type, or String when the limit is null, and State is always UNKNOWN.
            /// </summary>
            public UnknwnRestrictionValidityInfo(String key, RestrictionValue value, DBEngine dbEngine)
                : base(key, value)
            {
                if (value.Value != null)
                    ValueType = value.Value.GetType();
                else ValueType = typeof(String);
                CurrentValue = null;
                State = RestrictionValidityState.UNKNOWN;
            }
        }

        /// <summary>
        /// Informace o omezen typu ValueList a urenou hodnotou CurrentList
        /// </summary>
        public class ListRestrictionValidityInfo : RestrictionValidityInfo
        {
            /// <summary>
            /// Allowed entry names when the limit is given as a list; null when the limit is a
            /// plain count.
            /// </summary>
            protected String[] allowedList = null;
            /// <summary>
            /// The maximum number of entries, or the length of allowedList. A value of 0 allows
            /// only an empty list.
            /// </summary>
            protected Int32 allowedCount = 0;
            protected String[] _currentList = null;
            /// <summary>
            /// Reads the limit by its runtime type. An Int32 is a plain count. A string is split on
            /// ';' into allowedList, e.g. "A;B" gives [A, B] and a count of 2. A string[] is used
            /// as it is. Any other type leaves allowedList null and the count 0. State stays
            /// UNKNOWN until CurrentList is set.
            /// </summary>
            public ListRestrictionValidityInfo(String key, RestrictionValue value)
                : base(key, value)
            {
                if (value.Value != null)
                {
                    ValueType = value.Value.GetType();
                    if (ValueType == typeof(Int32))
                        allowedCount = Convert.ToInt32(value.Value);
                    else
                    {
                        if (value.Value is string)
                            allowedList = value.Value.ToString().Split(new Char[] { ';' });
                        else if (value.Value is string[])
                            allowedList = (string[])value.Value;
                        if (allowedList != null)
                            allowedCount = allowedList.Length;
                        else allowedCount = 0;
                    }
                }
                else ValueType = typeof(String[]);
                CurrentValue = null;
                State = RestrictionValidityState.UNKNOWN;
            }

            /// <summary>
            /// Sets only a count, so validation compares list lengths and allowedList stays null.
            /// </summary>
            public ListRestrictionValidityInfo(String key, RestrictionValue value, Int32 maxCount)
                : base(key, value)
            {
                CurrentValue = null;
                allowedCount = maxCount;
                ValueType = typeof(Int32);
                State = RestrictionValidityState.UNKNOWN;
            }

            public String[] CurrentList
            {
                get { return _currentList; }
                // Setting the list is what evaluates the restriction: CurrentValue becomes its
                // length (0 for null), and validate then sets State.
                set
                {
                    _currentList = value;
                    CurrentValue = 0;
                    if (_currentList != null)
                        CurrentValue = _currentList.Length;
                    validate();
                }
            }

            protected virtual void validate()
            {
                if (isValidList(_currentList))
                    State = RestrictionValidityState.VALID;
                else State = RestrictionValidityState.INVALID;
            }

            /// <summary>
            /// The rules apply in order. A null list always passes. With a count of 0 or less, only
            /// an empty list passes. With a positive count and no allowedList, the length must not
            /// exceed the count. With allowedList, every entry must appear there by exact,
            /// case-sensitive match, whatever the length. Example: allowedList [A, B] with list [A,
            /// C] fails on C; count 2 with list [x, y, z] fails because 3 &gt; 2.
            /// </summary>
            protected Boolean isValidList(String[] list)
            {
                if (allowedCount == 0 && (list == null || list.Length == 0))
                    return true;

                else if (list == null)
                    return true;
                else
                {
                    if (allowedCount > 0)
                    {
                        if (allowedList == null)
                        {
                            return list.Length <= allowedCount;
                        }
                        else
                        {
                            foreach (String s in list)
                            {
                                Int32 index = Array.IndexOf(allowedList, s);
                                if (index == -1)
                                    return false;
                            }
                            return true;
                        }
                    }
                    else
                    {
                        Boolean isValid = list.Length == 0;
                        return isValid;
                    }
                    
                }
            }

            /// <summary>
            /// Lists the current entries separated by ", ", or returns empty when no list was set.
            /// </summary>
            public override string GetViolationRemark()
            {
                if (CurrentList == null)
                    return String.Empty;
                else return String.Join(", ", CurrentList);
            }
        }

        /// <summary>
        /// Applies the list check only when the template set in use is one of the restricted sets;
        /// otherwise the restriction is VALID.
        /// </summary>
        public class UncustomizableTemplatesetRestrictionValidityInfo : ListRestrictionValidityInfo
        {
            private String _usedTemplateSet;
            private String[] _restrictedTemplateSets;
            private String[] _violatingTemplates;

            /// <summary>
            /// The base constructor has already read the same value, splitting a string only on
            /// ';'. Here a string is split again on commas, semicolons and spaces, dropping empty
            /// parts, to get the restricted set names; e.g. "A, B;C" gives [A, B, C].
            /// </summary>
            public UncustomizableTemplatesetRestrictionValidityInfo(String key, RestrictionValue value)
                : base(key, value)
            {
                if (value.Value != null)
                {
                    if (value.Value is string[])
                        _restrictedTemplateSets = value.Value as string[];
                    else if (value.Value is string)
                    {
                        _restrictedTemplateSets = value.Value.ToString().Split(new char[]{ ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                }
            }

            public String UsedTemplateSet
            {
                get { return _usedTemplateSet; }
                set
                {
                    _usedTemplateSet = value;
                    // Re-evaluates at once, so State reflects the latest template set.
                    validate();
                }
            }

            /// <summary>
            /// When restricted sets exist, set UsedTemplateSet before this. This setter validates,
            /// and IsRestriction throws NullReferenceException while the used set is null.
            /// </summary>
            public String[] ViolatingTemplates
            {
                get { return _violatingTemplates; }
                set {
                    _violatingTemplates = value;
                    // Assigning CurrentList already updates CurrentValue and runs validate; the
                    // setter then runs validate once more.
                    CurrentList = _violatingTemplates;
                    validate(); 
                }
            }

            public Boolean IsRestriction
            {
                get
                {
                    if (_restrictedTemplateSets == null)
                        return false;
                    
                    // Only the used set name is upper-cased before an exact match, so configured
                    // names must be upper-case to match.
                    Int32 index = Array.IndexOf(_restrictedTemplateSets, _usedTemplateSet.ToUpper());
                    return !(index == -1);
                }
            }

            protected override void validate()
            {
                // A set outside the restricted list is VALID whatever templates were reported.
                if (IsRestriction)
                    base.validate();
                else State = RestrictionValidityState.VALID;
            }
        }

        /// <summary>
        /// Informace o omezen typu platebnch metod
        /// </summary>
        internal class PaymentRestrictionValidityInfo : RestrictionValidityInfo
        {
            /// <summary>
            /// INVALID when any built-in, enabled, non-deleted payment method is missing from the
            /// configured comma-separated list. A value of just "all" allows everything.
            /// </summary>
            public PaymentRestrictionValidityInfo(String key, RestrictionValue value, DBEngine dbEngine)
                : base(key, value)
            {
                try
                {
                    ValueType = typeof(String);

                    String restrictionValue = String.Empty;
                    List<string> restrictionList = new List<string>();

                    if (value.Value != null)
                    {
                        restrictionValue = value.Value.ToString();
                        // Entries are split on commas and lower-cased but not trimmed, so "cod,
                        // card" yields "cod" and " card".
                        string[] valueList = restrictionValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (String s in valueList)
                        {
                            restrictionList.Add(s.ToLower());
                        }
                    }
                                                    
                    // Selects the external IDs of payment methods that are built in, not deleted
                    // and enabled for use.
                    String sql = "Select strExternalID From [PaymentMethod] " +
                                 " INNER JOIN [ISObject] on [ISObject].[intIDISObject] = [PaymentMethod].[intIDISObject] " +
                                 " WHERE IsNull([ISObject].bitBuiltIn,0)=1 " +
                                 " AND [ISObject].[bitISDeleted]=0 AND isNull([PaymentMethod].bitUsageEnabled,0)=1";
                    
                    List<string> builtInPayments = new List<string>();
                    using (SqlDataReader dr = dbEngine.ExecuteReader("PaymentRestrictionValidityInfo", CommandType.Text, sql))
                    {
                        while (dr.Read())
                        {
                            builtInPayments.Add(dr.GetString(0).ToLower());
                        }
                    }

                    // CurrentValue reports the lower-cased IDs joined with commas.
                    CurrentValue = String.Join(",", builtInPayments.ToArray());
                    
                    Boolean res = false;
                    
                    //pokud je obsah 'all', pak nemusme kontrolovat vbec, jiank se projede cyklus
                    if (restrictionValue.ToLower() != "all")
                    {
                        // The skip test compares the whole lower-cased value, so only exactly
                        // "all" skips this loop. Example: allowed "cod,card" with built-in cod and
                        // transfer finds transfer missing and sets res.
                        foreach (String s in builtInPayments)
                        {
                            //Pokud se ve value nenachz dan platebn metoda, je to
                            if (restrictionList.IndexOf(s) < 0)
                            {
                                res = true;
                                break;
                            }
                        }
                    }

                    // An empty result set leaves res false, so having no built-in methods is
                    // VALID.
                    if (res)
                        State = RestrictionValidityState.INVALID;
                    else State = RestrictionValidityState.VALID;
                    
                }
                catch (Exception ex)
                {
                    State = RestrictionValidityState.Error;
                    Error = ex;
                }
            }
        }
        
        /// <summary>
        /// Informace o omezen typu Poet
        /// </summary>
        internal class CountRestrictionValidityInfo : RestrictionValidityInfo
        {
            /// <summary>
            /// Pro vsechny objekty bez WhereCondition
            /// </summary>
            /// <param name="key">Klic omezeni</param>
            /// <param name="value">Metadata omezeni</param>
            /// <param name="Table">Tabulka pro poet zznam</param>
            /// <param name="IsISObjectBase"></param>
            /// <param name="dbEngine"></param>
            public CountRestrictionValidityInfo(String key, RestrictionValue value, String Table, Boolean IsISObjectBase, DBEngine dbEngine)
                : this(key, value, Table, IsISObjectBase, dbEngine, String.Empty)
            {
            }

            /// <summary>
            /// Builds a COUNT(*) over Table, in brackets, with the where text inserted as raw SQL.
            /// A null WhereCondition throws on Trim and ends as Error; the shorter constructor
            /// passes String.Empty.
            /// </summary>
            public CountRestrictionValidityInfo(String key, RestrictionValue value, String Table, Boolean IsISObjectBase, DBEngine dbEngine, String WhereCondition)
                : base(key, value)
            {
                try
                {
                    ValueType = typeof(Int32);

                    String sql;
                    // For ISObject-based tables the count joins ISObject and skips deleted rows,
                    // appending the condition with AND. Example: Product with its condition gives
                    // ... WHERE [ISObject].bitIsDeleted = 0 AND IsNull(bitForbidden,0)=0.
                    if (IsISObjectBase)
                    {
                        //Pokud je objekt potomkem ISObjectBase (v DB), pak je nutne bridt zaznamy, ktere bylo propuceno
                        String whereCondition = WhereCondition;
                        if (!String.IsNullOrEmpty(WhereCondition.Trim()))
                            whereCondition = " AND " + WhereCondition;
                        sql = String.Format("SELECT COUNT(*) FROM [{0}] INNER JOIN ISObject ON [ISObject].intIDISObject = [{0}].[intIDISObject] WHERE [ISObject].bitIsDeleted = 0 {1}", Table, whereCondition);
                    }
                    else
                    {
                        // Other tables get the condition as their only WHERE clause, or no clause
                        // when it is blank.
                        if (!String.IsNullOrEmpty(WhereCondition.Trim()))
                            WhereCondition = " WHERE " + WhereCondition;
                        sql = String.Format("SELECT COUNT(*) FROM [{0}] {1}", Table, WhereCondition);
                    }
                    Object result = dbEngine.ExecuteScalar("CountRestrictionValidityInfo", CommandType.Text, sql);
                    // A null result leaves CurrentValue null, which CountComparer treats as 0, so
                    // the check passes.
                    if (result != null) CurrentValue = Convert.ToInt32(result);

                    State = new CountComparer().CompareValue(CurrentValue, EnabledValue);
                }
                catch (Exception ex)
                {
                    State = RestrictionValidityState.Error;
                    Error = ex;
                }
            }
        }

        /// <summary>
        /// Informace o omezen typu Poet mn
        /// </summary>
        internal class CurrencyCountValidityInfo : RestrictionValidityInfo
        {
            public CurrencyCountValidityInfo(String key, RestrictionValue value, DBEngine dbEngine)
                : base(key, value)
            {
                try
                {
                    ValueType = typeof(Int32);
                    
                    // Counts the currencies of each language used by a profile and takes the
                    // largest; e.g. languages with 2 and 3 currencies give 3.
                    String sql = "SELECT MAX(c) FROM (SELECT count(*) as C " +
                    " FROM CurrenciesForLanguage " +
                       "        INNER JOIN Lay_ProfileLanguage ON Lay_ProfileLanguage.intIDLanguage = CurrenciesForLanguage.intIDLanguage " +
                       " group by CurrenciesForLanguage.intIDLanguage) as s";

                    Object result = dbEngine.ExecuteScalar("CurrencyCountValidityInfo", CommandType.Text, sql);
                    // With no rows, MAX returns NULL, which arrives as DBNull. CurrentValue then
                    // stays null and counts as 0.
                    if (result != null && result != DBNull.Value)
                        CurrentValue = Convert.ToInt32(result);

                    State = new CountComparer().CompareValue(CurrentValue, EnabledValue);
                }
                catch (Exception ex)
                {
                    State = RestrictionValidityState.Error;
                    Error = ex;
                }
            }
        }

        /// <summary>
        /// Informace o omezen
        /// </summary>
        public class ProductRestrictionValidityInfo : RestrictionValidityInfo
        {
            /// <summary>
            /// Adds ViolatedProductCount, the number of products that break the limit.
            /// </summary>
            public ProductRestrictionValidityInfo(String key, RestrictionValue value) : base(key, value)
            {
            }

            /// <summary>
            /// Pet produkt, kter poruuj omezen
            /// </summary>
            public Int32 ViolatedProductCount { get; protected set; }
        }

        /// <summary>
        /// Informace o potu okamitch slev, kter jsou v pouit
        /// </summary>
        internal class UsedPriceListCountValidityInfo : ProductRestrictionValidityInfo
        {
            private DBEngine _dbEngine;

            /// <summary>
            /// The limit is judged per product, but the totals are checked first as a screen. Only
            /// if they exceed the limit are the products counted, and State is INVALID only when at
            /// least one product exceeds it.
            /// </summary>
            public UsedPriceListCountValidityInfo(String key, RestrictionValue value, DBEngine dbEngine)
                : base(key, value)
            {
                // Stored first because the helper methods below read it.
                _dbEngine = dbEngine;
                try
                {
                    ValueType = typeof(Int32);
                    // The sum of the most price lists any product uses and the number of distinct
                    // positive minimum amounts. A helper that fails returns -1 and stores Error
                    // without throwing, so the sum is one lower and the check continues.
                    CurrentValue = getUsedPriceLists() + getAmountPrices();

                    CountComparer comparer = new CountComparer();
                    RestrictionValidityState res = comparer.CompareValue(CurrentValue, EnabledValue);
                    // A non-Int32 limit never reaches the product count, because the comparer
                    // treats it as unlimited. A -1 from a failed count ends VALID with Error kept.
                    if (res == RestrictionValidityState.INVALID)
                        ViolatedProductCount = getProductCountWithMorePriceLists(EnabledValue);
                    else ViolatedProductCount = 0;

                    if (ViolatedProductCount > 0)
                        State = RestrictionValidityState.INVALID;
                    else State = RestrictionValidityState.VALID;
                }
                catch (Exception ex)
                {
                    State = RestrictionValidityState.Error;
                    Error = ex;
                }
            }

            /// <summary>
            /// Returns count of unique price lists
            /// </summary>
            /// <returns></returns>
            public int getUsedPriceLists()
            {
                // For each live product with at least one price value, counts the distinct price
                // lists carrying a value, then takes the maximum. IsNull gives 0 when there are no
                // such prices.
                String sql = @"select IsNull(max(PriceListCount), 0) 
from(
Select count(DISTINCT Price.intIDPriceList) as PriceListCount
from Price WITH (NOLOCK)  
	INNER JOIN Product WITH (NOLOCK) ON Product.intIDProduct = Price.intIDProduct 
	INNER JOIN ISObject WITH (NOLOCK)  ON ISObject.intIDISObject = Product.intIDISObject and ISObject.bitIsDeleted=0
where Price.numValue is not null or Price.numValueWithVat is not null
group by Price.intIDProduct	
) as T
";
                try
                {
                    // The unboxing cast needs an Int32 result, which COUNT gives. Any failure
                    // returns -1 with Error set.
                    int count = (int)_dbEngine.ExecuteScalar("UsedPriceListCountValidityInfo", CommandType.Text, sql);
                    return count;
                }
                catch (Exception ex)
                {
                    Error = ex;
                    return -1;
                }
            }

            public int getAmountPrices()
            {
                // Counts distinct positive minimum amounts across the prices of all live products,
                // not per product. For example, tiers 10 and 50 on one product and 10 on another
                // give 2.
                String sql = "Select count(DISTINCT Price.numMinAmount) from Price WITH (NOLOCK)  INNER JOIN Product WITH (NOLOCK) ON Product.intIDProduct = Price.intIDProduct INNER JOIN ISObject WITH (NOLOCK)  ON ISObject.intIDISObject = Product.intIDISObject and ISObject.bitIsDeleted=0 WHERE Price.numMinAmount > 0";
                try
                {
                    int count = (int)_dbEngine.ExecuteScalar("UsedPriceListCountValidityInfo.getAmountPrices", CommandType.Text, sql);
                    return count;
                }
                catch (Exception ex)
                {
                    Error = ex;
                    return -1;
                }
            }

            /// <summary>
            /// Vrac poet produkt, kter uvaj vce okamitch slev, ne je povoleno
            /// </summary>
            /// <param name="objAllowedPriceListsCount">Poet povolench slev na produkt</param>
            /// <returns>Poet zznam (produkt,sleva) pro pekroen, -1 pokud chyba</returns>
            private Int32 getProductCountWithMorePriceLists(Object objAllowedPriceListsCount)
            {
                // Needs an Int32 limit; anything else returns -1.
                if (objAllowedPriceListsCount != null && objAllowedPriceListsCount is Int32)
                {
                    Int32 AllowedPriceListsCount = (Int32)objAllowedPriceListsCount;
                    // For each product, among price rows with a value, adds the distinct price
                    // lists to the number of rows with a positive minimum amount (not distinct),
                    // then counts the products above the parameter. Example: with limit 3, a
                    // product in 2 lists with 2 tiered rows scores 4 and is counted.
                    String sql = @"select count(*) from ( 
   select Price.intIDProduct, count(Distinct Price.intIDPriceList)+Count(case when numMinAmount>0 then numMinAmount else null end) as UsedPriceLists 
   from Price WITH (NOLOCK) 
   WHERE Price.numValue is not null or Price.numValueWithVat is not null 
   Group by Price.intIDProduct 
    HAVING Count(Distinct intIDPriceList) + Count(case when numMinAmount>0 then numMinAmount else null end) > @intAllowedPriceListCount 
      ) as T ";

                    try
                    {
                        Int32 count = (Int32)_dbEngine.ExecuteScalar("UsedPriceListCountValidityInfo.getProductCountWithMorePriceLists", CommandType.Text, sql, new SqlParameter("@intAllowedPriceListCount", AllowedPriceListsCount));
                        return count;
                    }
                    catch (Exception ex)
                    {
                        Error = ex;
                        return -1;
                    }
                }
                else return -1;
            }

            /// <summary>
            /// Reports the number of violating products: 0 when valid, -1 when counting failed.
            /// </summary>
            public override string GetViolationRemark()
            {
                return ViolatedProductCount.ToString();
            }
        }

        /// <summary>
        /// Stav omezen
        /// </summary>
        public enum RestrictionValidityState
        {
            /// <summary>
            /// CheckRestrictions keeps UNKNOWN and VALID out of InvalidRestrictions, while INVALID
            /// and Error go in.
            /// </summary>
            UNKNOWN = 0,
            VALID = 1,
            INVALID = 2,
            Error = 3
        }

    }
    #endregion

}
