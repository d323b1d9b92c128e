/*
 * Keeps per-instance catalogue caches and helper state for BusinessCore, most of them built on
 * first use and held in fields. These cover picture-name ambiguity lookups, the sets of affected
 * levels, the tree-discount structure and per-property text-value maps. It also runs the stepwise
 * recalculation of combined properties through stored procedures, one phase at a time. Progress,
 * status and timings are stored as string key/value rows in SVR_Garbage through the
 * writeSVRGarbage and readSVRGarbage overloads, so a later call can resume the steps or refuse to
 * start a phase. Account lookups and edits to the active profile's languages round it out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Web.Configuration;
using System.Reflection;

using Quaretix.InShop;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.DatabaseLayer;

using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer 
{	
    public partial class BusinessCore
    {
        #region Ambiguity

        /// <summary>
        /// Creates one ProductPictureAmbiguityInfo per picture type the first time that type is
        /// asked for, and reuses it until ClearProductPictureAmbiguities drops it. Only PICTURE,
        /// THUMBNAIL, PICTUREID and THUMBNAILID are handled; any other type, including the AUTO
        /// ones, throws NotImplementedException.
        /// </summary>
        internal bool IsAmbiguousProductPicture(string fileName, int IDProduct, EnumProductPicture type)
        {
            if (type == EnumProductPicture.PICTURE)
            {
                if (_productPictureAmbiguity == null) _productPictureAmbiguity = new ProductPictureAmbiguityInfo(_DBEngine, EnumProductPicture.PICTURE);
                return _productPictureAmbiguity.IsAmbiguous(fileName, IDProduct);
            }
            else if (type == EnumProductPicture.THUMBNAIL)
            {
                if (_productThumbnailAmbiguity == null) _productThumbnailAmbiguity = new ProductPictureAmbiguityInfo(_DBEngine, EnumProductPicture.THUMBNAIL);
                return _productThumbnailAmbiguity.IsAmbiguous(fileName, IDProduct);
            }
            else if (type == EnumProductPicture.PICTUREID)
            {
                if (_productPictureIDAmbiguity == null) _productPictureIDAmbiguity = new ProductPictureAmbiguityInfo(_DBEngine, EnumProductPicture.PICTUREID);
                return _productPictureIDAmbiguity.IsAmbiguous(fileName, IDProduct);
            }
            else if (type == EnumProductPicture.THUMBNAILID)
            {
                if (_productThumbnailIDAmbiguity == null) _productThumbnailIDAmbiguity = new ProductPictureAmbiguityInfo(_DBEngine, EnumProductPicture.THUMBNAILID);
                return _productThumbnailIDAmbiguity.IsAmbiguous(fileName, IDProduct);
            }
            else
                throw new NotImplementedException();          
        }

        /// <summary>
        /// Works the same way for levels with LevelPictureAmbiguityInfo, and it also accepts
        /// AUTOTHUMBNAIL and AUTOPICTURE. ClearProductPictureAmbiguities does not reset the level
        /// caches.
        /// </summary>
        internal bool IsAmbiguousLevelPicture(string fileName, int IDLevel, EnumProductPicture type)
        {
            if (type == EnumProductPicture.PICTURE)
            {
                if (_levelPictureAmbiguity == null) _levelPictureAmbiguity = new LevelPictureAmbiguityInfo(_DBEngine, EnumProductPicture.PICTURE);
                return _levelPictureAmbiguity.IsAmbiguous(fileName, IDLevel);
            }
            else if (type == EnumProductPicture.THUMBNAIL)
            {
                if (_levelThumbnailAmbiguity == null) _levelThumbnailAmbiguity = new LevelPictureAmbiguityInfo(_DBEngine, EnumProductPicture.THUMBNAIL);
                return _levelThumbnailAmbiguity.IsAmbiguous(fileName, IDLevel);
            }
            else if (type == EnumProductPicture.AUTOTHUMBNAIL)
            {
                if (_levelThumbnailAmbiguity == null) _levelThumbnailAmbiguity = new LevelPictureAmbiguityInfo(_DBEngine, EnumProductPicture.AUTOTHUMBNAIL);
                return _levelThumbnailAmbiguity.IsAmbiguous(fileName, IDLevel);
            }
            else if  (type == EnumProductPicture.AUTOPICTURE)
            {
                if (_levelPictureAmbiguity == null) _levelPictureAmbiguity = new LevelPictureAmbiguityInfo(_DBEngine, EnumProductPicture.AUTOPICTURE);
                return _levelPictureAmbiguity.IsAmbiguous(fileName, IDLevel);
            }
            else if (type == EnumProductPicture.PICTUREID)
            {
                if (_levelPictureIDAmbiguity == null) _levelPictureIDAmbiguity = new LevelPictureAmbiguityInfo(_DBEngine, EnumProductPicture.PICTUREID);
                return _levelPictureIDAmbiguity.IsAmbiguous(fileName, IDLevel);
            }
            else if (type == EnumProductPicture.THUMBNAILID)
            {
                if (_levelThumbnailIDAmbiguity == null) _levelThumbnailIDAmbiguity = new LevelPictureAmbiguityInfo(_DBEngine, EnumProductPicture.THUMBNAILID);
                return _levelThumbnailIDAmbiguity.IsAmbiguous(fileName, IDLevel);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Dropping the references makes the next IsAmbiguousProductPicture call build a new
        /// instance from the database for that type.
        /// </summary>
        public void ClearProductPictureAmbiguities()
        {
            _productPictureAmbiguity = null;
            _productPictureIDAmbiguity = null;
            _productThumbnailAmbiguity = null;
            _productThumbnailIDAmbiguity = null;
        }

        #endregion

        #region Affected levels

        private bool _trackAffectedLevels;
        /// <summary>
        /// AddAffectedLevels records nothing while this is false, so set it before the changes
        /// whose levels should be collected.
        /// </summary>
        public bool TrackAffectedLevels
        {
            get { return _trackAffectedLevels; }
            set { _trackAffectedLevels = value; }
        }

        /// <summary>
        /// Created on first access, so callers get an empty list rather than null before anything
        /// is recorded.
        /// </summary>
        public List<int> AffectedLevels
        {
            get 
            {
                if (_affectedLevels == null) _affectedLevels = new List<int>();
                return _affectedLevels; 
            }
        }

        public List<int> AffectedLevelsWithParents
        {
            get
            {
                if (_affectedLevels == null) _affectedLevels = new List<int>();
                if (_affectedLevelsWithParents == null) _affectedLevelsWithParents = new List<int>();
                return _affectedLevelsWithParents;
            }
        }

        /// <summary>
        /// Each level ID is recorded once, in insertion order: the lists keep the order and the
        /// dictionaries give quick duplicate checks. AffectedLevels gets only the given levels.
        /// AffectedLevelsWithParents also gets their parent levels. A null list throws.
        /// </summary>
        public void AddAffectedLevels(List<Level> levels)
        {
            if (!TrackAffectedLevels) return;

            if (_affectedLevelsTable == null) _affectedLevelsTable = new Dictionary<int, bool>();
            if (_affectedLevels == null) _affectedLevels = new List<int>();
            if (_affectedLevelsWithParentsTable == null) _affectedLevelsWithParentsTable = new Dictionary<int, bool>();
            if (_affectedLevelsWithParents == null) _affectedLevelsWithParents = new List<int>();

            for (int i = 0; i < levels.Count; i++)
            {
                int IDLevel = levels[i].IDLevel;
                // Levels already recorded are skipped entirely, including their parents.
                if (!_affectedLevelsTable.ContainsKey(IDLevel)) 
                {
                    //levels
                    _affectedLevels.Add(IDLevel);
                    _affectedLevelsTable.Add(IDLevel, true);
                    _affectedLevelsWithParents.Add(IDLevel);
                    _affectedLevelsWithParentsTable.Add(IDLevel, true);

                    //parent levels
                    int IDParentLevelOfLevel = levels[i].IDParentLevel;
                    // The walk over ParentLevels is skipped when the direct parent's ID is already
                    // in the with-parents table. Otherwise each listed parent not yet present is
                    // appended.
                    if (!_affectedLevelsWithParentsTable.ContainsKey(IDParentLevelOfLevel))
                    {
                        for (int j = 0; j < levels[i].ParentLevels.Count; j++)
                        {
                            IDLevel = levels[i].ParentLevels[j].IDLevel;
                            if (!_affectedLevelsWithParentsTable.ContainsKey(IDLevel))
                            {
                                //levels
                                _affectedLevelsWithParents.Add(IDLevel);
                                _affectedLevelsWithParentsTable.Add(IDLevel, true);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region UpdatePrecalculatedProductCounts

        private bool _updatePrecalculatedProductCounts;
        public bool UpdatePrecalculatedProductCounts
        {
            get { return _updatePrecalculatedProductCounts; }
            set { _updatePrecalculatedProductCounts = value; }
        }

        #endregion

        #region CacheTreeDiscounts

        /// <summary>
        /// Signed-in users always get false, and for them the setting is never read. For anonymous
        /// users the web.config value "CacheTreeDiscounts.Enabled" (default false) is read once and
        /// kept in the nullable field.
        /// </summary>
        public bool CacheTreeDiscountsEnabled
        {
            get
            {
                if (UserSession.UserAccount.IsAnonymous)
                {
                    if (!_cacheTreeDiscountsEnabled.HasValue)
                    {
                        _cacheTreeDiscountsEnabled = getBoolWebConfigSetting("CacheTreeDiscounts.Enabled", false);
                    }

                    return _cacheTreeDiscountsEnabled.Value;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The shared cache is checked only while _treeStructure is still null and tree discounts
        /// are enabled. On a cache miss a new TreeStructure is initialised with this BusinessCore
        /// and stored under the same keys. When the feature is off this returns whatever
        /// _treeStructure already holds, which may be null.
        /// </summary>
        public TreeStructure TreeStructure
        {
            get
            {
                if ((_treeStructure == null) && CacheTreeDiscountsEnabled)
                {
                    _treeStructure = Cache.Get("TreeStructure", "TreeStructure", 0, 0, 0, 0, 0) as TreeStructure;
                    if (_treeStructure == null)
                    {
                        _treeStructure = new TreeStructure();
                        _treeStructure.Init(this);

                        _Cache.Add("TreeStructure", "TreeStructure", _treeStructure,
                            0, 0, 0, 0, 0,
                            1,
                            12); 
                    }
                }

                return _treeStructure;
            }
        }

        #endregion

        #region Cache

        /// <summary>
        /// A missing or empty "CombinedPropertyKey.Enabled" setting gives false. Any other value
        /// goes through ConvertToBool with false as the fallback.
        /// </summary>
        protected bool getIsCombinedPropertyKeyEnabled()
        {
            string value = WebConfigurationManager.AppSettings["CombinedPropertyKey.Enabled"];
            bool retval = false;
            if (!string.IsNullOrEmpty(value))
            {
                retval = StaticFunctions.ConvertToBool(value, false);
            }
            return retval;
        }

        /// <summary>
        /// When the feature is off, nothing is written and the result is UNKNOWN. Otherwise the
        /// FINISHED flag and the last-finished phase are reset first, so the later phases run
        /// again. Then the INIT phase runs, which only executes step 0; the 0 and 60 limits play no
        /// part on the INIT path.
        /// </summary>
        public CombinedPropertiesRecalculationResult InitPrecalculateCombinedProperties()
        {
            bool isCombinedPropertiesEnabled = getIsCombinedPropertyKeyEnabled();
            if (!isCombinedPropertiesEnabled)
            {
                return new CombinedPropertiesRecalculationResult()
                {
                    Result = false,
                    Status = CombinedPropertiesRecalculationStatusEnum.UNKNOWN
                };
            }
            else
            {
                writeSVRGarbage("COMBINEDPROPERTIES.FINISHED", false);
                writeSVRGarbage("COMBINEDPROPERTIES.LASTFINISHED.PHASE", "");
                return PrecalculateCombinedProperties(0, 60, CombinedPropertiesRecalculationPhaseEnum.INIT);
            }
        }

        /// <summary>
        /// The text is upper-cased before parsing, so "second" maps to SECOND. A null or unknown
        /// string gives defValue. Enum.TryParse also accepts a numeric string.
        /// </summary>
        private CombinedPropertiesRecalculationPhaseEnum strToRecalculationPhase(string value, CombinedPropertiesRecalculationPhaseEnum defValue)
        {
            CombinedPropertiesRecalculationPhaseEnum enumValue = CombinedPropertiesRecalculationPhaseEnum.NONE;
            if (value == null)
                return defValue;
            else if (Enum.TryParse<CombinedPropertiesRecalculationPhaseEnum>(value.ToUpper(), out enumValue))
                return enumValue;
            else
                return defValue;
        }

        /// <summary>
        /// Runs one phase and reports the outcome in the result instead of throwing. The finished
        /// and started markers read from SVR_Garbage decide whether the phase may run. INIT
        /// bypasses these checks and runs step 0. Other phases continue from the stored LASTSTEP +
        /// 1 up to maxSteps, stopping early when the time budget runs out.
        /// </summary>
        public CombinedPropertiesRecalculationResult PrecalculateCombinedProperties(int maxSteps, int maxSeconds, CombinedPropertiesRecalculationPhaseEnum phase)
        {
            CombinedPropertiesRecalculationResult retval = new CombinedPropertiesRecalculationResult();

            string strLastPhase = readSVRGarbage("COMBINEDPROPERTIES.LASTFINISHED.PHASE");
            CombinedPropertiesRecalculationPhaseEnum lastPhase = strToRecalculationPhase(strLastPhase, CombinedPropertiesRecalculationPhaseEnum.NONE);

            // A non-INIT phase that is already recorded as the last finished one returns at once
            // with Result true and status ALREADYFINISHED.
            if (phase != CombinedPropertiesRecalculationPhaseEnum.INIT)
            {
                if (phase == lastPhase)
                {
                    retval.Result = true;
                    retval.Status = CombinedPropertiesRecalculationStatusEnum.ALREADYFINISHED;
                    return retval;
                }
            }

            string strLastStartedPhase = readSVRGarbage("COMBINEDPROPERTIES.LASTSTARTED.PHASE");
            CombinedPropertiesRecalculationPhaseEnum lastStartedPhase = strToRecalculationPhase(strLastStartedPhase, CombinedPropertiesRecalculationPhaseEnum.NONE);

            // A phase that was started but never finished is not started again (DISABLEDREPEAT). A
            // phase below the last started one, by enum order, is refused (DISABLEDSTART).
            if ((phase != CombinedPropertiesRecalculationPhaseEnum.INIT) && (phase == lastStartedPhase))
            {
                retval.Result = false;
                retval.Status = CombinedPropertiesRecalculationStatusEnum.DISABLEDREPEAT;
                return retval;
            }
            else if ((phase != CombinedPropertiesRecalculationPhaseEnum.INIT) && (phase < lastStartedPhase))
            {
                retval.Result = false;
                retval.Status = CombinedPropertiesRecalculationStatusEnum.DISABLEDSTART;
                return retval;
            }

            // LAST may run only when SECOND is the last started phase and SECOND is not recorded
            // as the last finished one.
            if (phase == CombinedPropertiesRecalculationPhaseEnum.LAST)
            {
                if ((lastPhase == CombinedPropertiesRecalculationPhaseEnum.SECOND) || (lastStartedPhase != CombinedPropertiesRecalculationPhaseEnum.SECOND))
                {
                    retval.Result = false;
                    retval.Status = CombinedPropertiesRecalculationStatusEnum.DISABLEDSTART;
                    return retval;
                }
            }

            DateTime started = DateTime.Now;
            TimeSpan duration;

            // When no LASTSTEP value is stored, -1 is used, so the step loop starts at 0.
            int lastStep = readSVRGarbageInt("COMBINEDPROPERTIES.LASTSTEP", -1);

            try
            {
                // Written before any work, so a later call sees this phase as started even if it
                // fails or times out; that later call then gets DISABLEDREPEAT.
                writeSVRGarbage("COMBINEDPROPERTIES.LASTSTARTED.PHASE", phase.ToString());

                if (phase == CombinedPropertiesRecalculationPhaseEnum.INIT)
                {
                    retval.LastStartedStep = 0;
                    PrecalculateCombinedProperties(0);
                    retval.Result = true;
                    retval.Status = CombinedPropertiesRecalculationStatusEnum.SUCCESS;
                    retval.CalculatedSteps = 1;
                    retval.LastFinishedStep = 0;
                }
                else
                {
                    bool isEnough = true;
                    DateTime startedPhase1 = DateTime.Now;

                    // Example: with no stored step and maxSteps 3, steps 0, 1, 2 and 3 run, which
                    // gives CalculatedSteps 4 if no timeout occurs.
                    int actualStep = lastStep + 1;
                    retval.Result = true;
                    while (isEnough && (actualStep <= maxSteps))
                    {
                        retval.LastStartedStep = actualStep;
                        PrecalculateCombinedProperties(actualStep);
                        retval.LastFinishedStep = actualStep;
                        retval.CalculatedSteps++;


                        duration = DateTime.Now - startedPhase1;
                        // The clock is checked only after a step completes, so one step can
                        // overrun maxSeconds. Finishing the final step late is not counted as a
                        // timeout.
                        if ((duration.TotalSeconds >= maxSeconds) && (retval.LastFinishedStep < maxSteps))
                        {
                            retval.Status = CombinedPropertiesRecalculationStatusEnum.TIMEOUT;
                            retval.Result = false;
                            isEnough = false;
                        }

                        actualStep++;
                    }

                    //Phase1 recalculation is finished
                    if (retval.Result && (retval.LastFinishedStep == maxSteps))
                    {
                        writeSVRGarbage("COMBINEDPROPERTIES.FINISHED", true);
                        retval.Status = CombinedPropertiesRecalculationStatusEnum.SUCCESS;
                    }
                }


                // Only a successful run marks the phase as finished. A timed-out phase stays only
                // "started", so the guards above refuse to repeat it.
                if (retval.Result)
                    writeSVRGarbage("COMBINEDPROPERTIES.LASTFINISHED.PHASE", phase.ToString());

                // Duration and status are stored per phase, in keys such as
                // COMBINEDPROPERTIES.PHASE_SECOND.DURATION.
                duration = DateTime.Now - started;
                writeSVRGarbage("COMBINEDPROPERTIES.PHASE_" + phase.ToString() + ".DURATION", duration);
                writeSVRGarbage("COMBINEDPROPERTIES.PHASE_" + phase.ToString() + ".STATUS", retval.Status.ToString());
            }
            catch (Exception ex)
            {
                retval.Result = false;
                retval.Status = CombinedPropertiesRecalculationStatusEnum.ERROR;
                LogError(ex.ToString(), (int)EntityType.ET_InShop, -1, UserSession.IDAccount, "PrecalculateCombinedProperties");
            }

            return retval;
        }


        private void PrecalculateCombinedProperties(int step)
        {
            writeSVRGarbage("COMBINEDPROPERTIES.LASTSTEP.STARTED", DateTime.Now);
            // The FINISHED markers are blanked when a step starts, so an empty value after a crash
            // shows that the step did not complete.
            writeSVRGarbage("COMBINEDPROPERTIES.LASTSTEP.FINISHED", string.Empty);

            writeSVRGarbage("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".STARTED", DateTime.Now);
            writeSVRGarbage("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".FINISHED", string.Empty);

            DateTime StartT = DateTime.Now;

            string lastCommand = "sp_UpdateProductInLevelForCombinedProperties_step";

            try
            {
                _DBEngine.ExecuteNonQuery(CommandType.StoredProcedure, lastCommand, new SqlParameter("@step", step));
                TimeSpan duration = DateTime.Now - StartT;
                writeSVRGarbage("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".DURATION.1", duration);

                DateTime StartT2 = DateTime.Now;
                lastCommand = "sp_UpdateProductCountsForCombinedProperties2_step";
                _DBEngine.ExecuteNonQuery(CommandType.StoredProcedure, lastCommand, new SqlParameter("@step", step));

                duration = DateTime.Now - StartT2;
                writeSVRGarbage("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".DURATION.2", duration);

                duration = DateTime.Now - StartT;
                writeSVRGarbage("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".DURATION", duration);

                writeSVRGarbage("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".FINISHED", DateTime.Now);

                _Cache.Remove("MAXCOMBINEDPROPERTIES", "COUNT", 0, 0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                // The name of the procedure that was running and the step number are attached to
                // the exception. The bare throw keeps the original stack trace.
                ex.Data["LastCommand"] = lastCommand;
                ex.Data["Step"] = step;
                throw;
            }
        }

        public void writeSVRGarbage(string key, DateTime value)
        {
            // Dates use the round-trip "o" format, which readSVRGarbageDate parses back exactly.
            writeSVRGarbage(key, value.ToString("o"));
        }
        public void writeSVRGarbage(string key, TimeSpan value)
        {
            // Stored as whole minutes, two-digit seconds and three-digit milliseconds. Example:
            // 125.5 seconds gives "2:05,500".
            writeSVRGarbage(key, Math.Floor(value.TotalMinutes).ToString() + ":" + value.Seconds.ToString().PadLeft(2, '0') + "," + value.Milliseconds.ToString().PadLeft(3, '0'));
        }
        public void writeSVRGarbage(string key, int value)
        {
            writeSVRGarbage(key, value.ToString());
        }
        /// <summary>
        /// Booleans are stored as "1" or "0", which readSVRGarbageBool reads back.
        /// </summary>
        public void writeSVRGarbage(string key, bool value)
        {
            if (value)
                writeSVRGarbage(key, 1);
            else
                writeSVRGarbage(key, 0);
        }

        /// <summary>
        /// Returns the strValue of the first row with this key. Returns null when no row matches,
        /// which the typed readers treat like an empty value and answer with their default.
        /// </summary>
        public string readSVRGarbage(string key)
        {
            string command = "Select strValue from SVR_Garbage where strKey = @strKey";
            SqlDataReader rdr = _DBEngine.ExecuteReader(CommandType.Text, command, new SqlParameter("@strKey", key));
            using (rdr)
            {
                if (rdr.Read())
                {
                    return rdr.GetString(0);
                }
            }
            return null;
        }

        /// <summary>
        /// Round-trip text is parsed with RoundtripKind, so the stored DateTimeKind is kept. Any
        /// other text goes to Convert.ToDateTime under the current culture, which throws if it
        /// cannot parse it.
        /// </summary>
        public DateTime readSVRGarbageDate(string key, DateTime defValue)
        {
            string value = readSVRGarbage(key);
            if (string.IsNullOrEmpty(value))
                return defValue;
            else
            {
                DateTime retval;
                if (DateTime.TryParseExact(value, "o", null, DateTimeStyles.RoundtripKind, out retval))
                    return retval;
                else
                    return Convert.ToDateTime(value);
            }
        }
        /// <summary>
        /// A non-empty value that is not an integer makes Convert.ToInt32 throw instead of
        /// returning defValue.
        /// </summary>
        public int readSVRGarbageInt(string key, int defValue)
        {
            string value = readSVRGarbage(key);
            if (string.IsNullOrEmpty(value))
                return defValue;
            else
                return Convert.ToInt32(value);
        }
        /// <summary>
        /// Accepts "1" or "0", or "true" or "false" in any case. Any other non-empty text returns
        /// defValue.
        /// </summary>
        public bool readSVRGarbageBool(string key, bool defValue)
        {
            string value = readSVRGarbage(key);
            if (string.IsNullOrEmpty(value))
                return defValue;
            else
            {
                if ((value == "1") || ((value.ToLower() == "true")))
                    return true;
                else if ((value == "0") || ((value.ToLower() == "false")))
                    return false;
                else
                    return defValue;
            }
        }

        /// <summary>
        /// Every typed writeSVRGarbage overload ends here, sending the key and its text to the
        /// SVR_Insert_Garbage stored procedure.
        /// </summary>
        public void writeSVRGarbage(string key, string value)
        {
            _DBEngine.ExecuteNonQuery(CommandType.StoredProcedure, "SVR_Insert_Garbage", new SqlParameter("@strKey", key), new SqlParameter("@strValue", value));
        }

        #region CombinedProperties

        /// <summary>
        /// Maps each text value of a VALUELIST property to its index in PropertyTextValues, and
        /// keeps one map per property ID for this BusinessCore. Other property types return null
        /// and are not stored, so GetProperty runs again on every call for them.
        /// </summary>
        internal Dictionary<string, int> GetPropertyTextValuesTable(int IDProperty)
        {
            if (_propertyTextValuesTables == null) _propertyTextValuesTables = new Dictionary<int, Dictionary<string, int>>();
            
            if (_propertyTextValuesTables.ContainsKey(IDProperty)) 
                return _propertyTextValuesTables[IDProperty];
            else
            {
                Property prop = GetProperty(IDProperty);
                if (prop.Type == (short)EnumPropertyType.VALUELIST)
                {
                    //vytvorit cache pro tento property
                    Dictionary<string, int> rVal = loadPropertyTextTableByValue(prop);
                    _propertyTextValuesTables.Add(IDProperty, rVal);
                    return rVal;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Keys are compared ignoring case under the current culture, and the first index wins for
        /// duplicates. Example: values "Red", "red", "Blue" give Red→0 and Blue→2.
        /// </summary>
        private Dictionary<string, int> loadPropertyTextTableByValue(Property property)
        {
            Dictionary<string, int> rVal = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
            for (int i = 0; i < property.PropertyTextValues.Count; i++)
            {
                PropertyTextValue val = property.PropertyTextValues[i];
                if (!rVal.ContainsKey(val.Value)) rVal.Add(val.Value, i);
            }
            return rVal;
        }  
        #endregion

        #endregion

        #region ProductSegmentation

        /// <summary>
        /// Static, so one lock object is shared by every BusinessCore in the process.
        /// </summary>
        private static object _segmentationLock = new object();

        /// <summary>
        /// Returns true only when the catalogue is segmented and the new product ID is above the
        /// highest ID the segmentation covers.
        /// </summary>
        public bool SegmentationRebuildNeeded(int NewIDProduct)
        {
            if ((this.ProductSegmentation.IsSegmented) && (this.ProductSegmentation.MaxID < NewIDProduct))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region PropertyTextValues

        /// <summary>
        /// A UID with no matching item gives null instead of EdbItmNotExists. Any other exception
        /// still propagates.
        /// </summary>
        public PropertyTextValue GetPropertyTextValue(string UID)
        {
            PropertyTextValue retval = null;
            try
            {
                retval = new PropertyTextValue(this, UID, 1, true);
            }
            catch (EdbItmNotExists)
            {
                retval = null;
            }
            return retval;
        }
        #endregion

        #region ProfileValues

        #region Account

        /// <summary>
        /// Looks only at accounts not marked disabled, with companyId matched through a filter over
        /// the three company-ID columns. Returns the first row of the collection, or null when it
        /// is empty.
        /// </summary>
        public Account GetFirstAccountByCompanyID(string companyId)
        {
            AccountCollection accountColl = new AccountCollection(this, "AccountsWithCompanyID");
            accountColl.setBoolFilterConditionNullable("IsDisabled", false);
            accountColl.setOrFilterCondition("CompanyID", "InvoiceCompanyId", "ContactCompanyId", companyId);

            if (accountColl.Count > 0)
                return accountColl[0];
            else
                return null;
        }

        /// <summary>
        /// Same filter as GetFirstAccountByCompanyID, with an ordering on AccountID (flag true)
        /// added. The first row under that ordering is returned.
        /// </summary>
        public Account GetLastAccountWithCompanyID(string companyId)
        {
            AccountCollection accountColl = new AccountCollection(this, "AccountsWithCompanyID");
            accountColl.setBoolFilterConditionNullable("IsDisabled", false);
            accountColl.setOrFilterCondition("CompanyID", "InvoiceCompanyId", "ContactCompanyId", companyId);
            accountColl.setOrdering("AccountID", true);

            if (accountColl.Count > 0)
                return accountColl[0];
            else
                return null;
        }

        /// <summary>
        /// Looks only at accounts not marked disabled, with email matched through a filter over
        /// ContactEmail and InvoiceEmail. Returns the first row, or null.
        /// </summary>
        public Account GetFirstAccountByEmail(string email)
        {
            AccountCollection accountColl = new AccountCollection(this, "AccountsWithEmail");
            accountColl.setBoolFilterConditionNullable("IsDisabled", false);
            accountColl.setOrFilterCondition("ContactEmail", "InvoiceEmail", email);

            if (accountColl.Count > 0)
                return accountColl[0];
            else
                return null;
        }

        /// <summary>
        /// Same filter as GetFirstAccountByEmail, plus the AccountID ordering used by
        /// GetLastAccountWithCompanyID.
        /// </summary>
        public Account GetLastAccountWithEmail(string email)
        {
            AccountCollection accountColl = new AccountCollection(this, "AccountsWithEmail");
            accountColl.setBoolFilterConditionNullable("IsDisabled", false);
            accountColl.setOrFilterCondition("ContactEmail", "InvoiceEmail", email);
            accountColl.setOrdering("AccountID", true);

            if (accountColl.Count > 0)
                return accountColl[0];
            else
                return null;
        }

        /// <summary>
        /// Adds both the company-ID and e-mail filter conditions to one collection, then applies
        /// the AccountID ordering.
        /// </summary>
        public Account GetLastAccountWithCompanyIDAndEmail(string companyId, string email)
        {
            AccountCollection accountColl = new AccountCollection(this, "AccountsWithCompanyIdAndEmail");
            accountColl.setBoolFilterConditionNullable("IsDisabled", false);
            accountColl.setOrFilterCondition("CompanyID", "InvoiceCompanyId", "ContactCompanyId", companyId);
            accountColl.setOrFilterCondition("ContactEmail", "InvoiceEmail", email);
            accountColl.setOrdering("AccountID", true);

            if (accountColl.Count > 0)
                return accountColl[0];
            else
                return null;
        }

        #endregion

        #region Languages

        private static int _FirstDefaultLanguageID = -1;

        #endregion

        /// <summary>
        /// A linear scan of GetEnabledLangs, compared by IDLanguage rather than by reference.
        /// </summary>
        internal bool IsLanguageEnabledInActiveProfile(Language language)
        {
            Language[] langs = GetEnabledLangs();

            foreach (Language foundLang in langs)
            {
                if (foundLang.IDLanguage == language.IDLanguage) return true;
            }

            return false;
        }

        /// <summary>
        /// Disabling marks every matching ProfileLanguages entry as deleted. Enabling a language
        /// with no entry calls the profile's public AddLanguage method through reflection on its
        /// runtime type. The profile is saved only when one of these changes happened, so enabling
        /// an already listed language writes nothing. The ProfileLanguages collection must not be
        /// null.
        /// </summary>
        internal void SetIsLanguageEnabledInActiveProfile(Language language, bool isEnabled)
        {
            BasicCollection colLanguages = ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
            bool enabled = false,changed=false;

            //detect if language is disabled by user
            for (int i = 0; i < colLanguages.Count; i++)
            {
                Language langCol = (colLanguages[i] as BaseBusinessObject).GetValue("Language") as Language;
                if (language.IDLanguage == langCol.IDLanguage)
                {
                    if (!isEnabled)
                    {
                        BaseBusinessObject pl = colLanguages[i] as BaseBusinessObject;
                        pl.SignedAsDeleted(true);
                        changed = true;
                    }
                    else enabled = true;//take note
                }
            }
            //not existing language enabled -> add								
            if (isEnabled && !enabled)
            {

                // GetMethod looks the method up by name only, so the profile type must expose
                // exactly one public AddLanguage. The method receives the Language as its single
                // argument.
                MethodInfo methodInfo = ActiveProfile.GetType().GetMethod("AddLanguage");
                object[] args = new object[] { language };
                methodInfo.Invoke(ActiveProfile, args);
                changed = true;
            }

            if (changed) ActiveProfile.Save();
        }

        /// <summary>
        /// Returns the IsDefault flag of the first entry whose IDLanguage matches. A missing
        /// collection or no matching entry gives false. The casts require the stored values to be
        /// an int and a bool.
        /// </summary>
        internal bool IsLanguageDefaultInActiveProfile(Language language)
        {
            BasicCollection colLanguages = ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
            if (colLanguages != null)
            {
                for (int i = 0; i < colLanguages.Count; i++)
                {
                    BaseBusinessObject objProfileLang = colLanguages[i] as BaseBusinessObject;
                    int langID = (int)objProfileLang.GetValue("IDLanguage");
                    if (langID == language.IDLanguage)
                    {
                        return (bool)objProfileLang.GetValue("IsDefault");
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing when the flag already has the requested value. Making a language the
        /// default clears IsDefault on every other entry, so at most one stays default. Clearing it
        /// changes only the matching entry. Unlike SetIsLanguageEnabledInActiveProfile, this method
        /// does not call Save.
        /// </summary>
        internal void SetIsLanguageDefaultInActiveProfile(Language language, bool isDefault)
        {
            bool isCurrentlyDefault = IsLanguageDefaultInActiveProfile(language);
            if (isCurrentlyDefault != isDefault)
            {
                BasicCollection colLanguages = ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
                if (colLanguages != null)
                {
                    for (int i = 0; i < colLanguages.Count; i++)
                    {
                        BaseBusinessObject objProfileLang = colLanguages[i] as BaseBusinessObject;
                        int langID = (int)objProfileLang.GetValue("IDLanguage");
                        if (langID == language.IDLanguage)
                        {
                            objProfileLang.SetValue("IsDefault", isDefault);
                        }
                        if (isDefault && langID != language.IDLanguage) objProfileLang.SetValue("IsDefault", false);
                    }
                }
            }
        }

        #endregion

        #region DoccumentCounter

        private static object _reservedTableLocker = new object();

        private static object _reservedTableLoadLocker = new object();

        #endregion

        #region ChangeObjectInfo

        /// <summary>
        /// A plain field holder; IsConfirmed starts as false.
        /// </summary>
        internal class ChangeObjectInfo
        {
            public string ExternalID;
            public int VersionID;
            public int ISObjectType;
            public int PrimaryKey;
            public bool IsConfirmed = false;

            public ChangeObjectInfo()
            {
            }
        }

        #endregion

        #region ProductPictureAmbiguity

        private partial class ProductPictureAmbiguityInfo
        {
            /// <summary>
            /// The table is keyed by lower-cased file names or file-name prefixes, and holds counts
            /// of products.
            /// </summary>
            private DBEngine _dbEngine;
            private Dictionary<string, int> _table = new Dictionary<string, int>();
            private string _pictField;
            private bool _loaded = false;
            private bool _error = false;
            private bool _allFilesLoaded = false;
            private int _allDuplicityCount = -1;

            /// <summary>
            /// Chooses which Product column the SQL templates in Load run against, by replacing the
            /// "strPicture" text in them. The AUTO picture types, and any other type not listed,
            /// throw NotImplementedException.
            /// </summary>
            public ProductPictureAmbiguityInfo(DBEngine dbEngine, EnumProductPicture pictureType)
            {
                _dbEngine = dbEngine;
                switch (pictureType)
                {
                    case EnumProductPicture.PICTURE:
                        _pictField = "strPicture";
                        break;
                    case EnumProductPicture.PICTUREID:
                        _pictField = "strIDPicture";
                        break;
                    case EnumProductPicture.THUMBNAIL:
                        _pictField = "strThumbnail";
                        break;
                    case EnumProductPicture.THUMBNAILID:
                        _pictField = "strIDThumbnail";
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            /// <summary>
            /// First counts the distinct values of the column that at least two non-deleted
            /// products share. A zero count leaves an empty table marked as loaded. Under 500
            /// shared names, each full name is loaded. Otherwise only one- and two-character
            /// prefixes are loaded. Any failure, including a duplicate key on Add, sets _error and
            /// leaves the method quietly.
            /// </summary>
            public void Load()
            {
                try
                {
                    //count all ambiguities in Products
                    string command =
@"select COUNT(DISTINCT T1.strPicture) from Product as T1 
     INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  T1.strPicture IS NOT NULL ";


                    // When the count comes back null, the small-list branch is skipped and the
                    // prefix query runs.
                    object oCount = _dbEngine.ExecuteScalar(CommandType.Text, command.Replace("strPicture", _pictField));

                    if (oCount != null)
                    {
                        _allDuplicityCount = Convert.ToInt32(oCount);

                        //is empty - so we loaded all list and return 
                        if (_allDuplicityCount == 0)
                        {
                            _loaded = true;
                            return;
                        }

                        //for small lists 
                        if (_allDuplicityCount < 500)
                        {
                            // The != join counts every product in a sharing group. Example: three
                            // products using "a.jpg" store a.jpg→3.
                            command =
@"Select Lower(T1.strPicture), Count(DISTINCT T1.intIDProduct) 
FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct != T2.intIDProduct  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  T1.strPicture IS NOT NULL 
GROUP BY Lower(T1.strPicture) ";

                            SqlDataReader rdr = _dbEngine.ExecuteReaderWithTimeout(CommandType.Text, command.Replace("strPicture", _pictField), 10, new object[] { });
                            using (rdr)
                            {
                                while (rdr.Read())
                                {
                                    string fileName = rdr.GetString(0);
                                    int count = rdr.GetInt32(1);

                                    _table.Add(fileName.ToLower(), count);
                                }
                            }

                            _loaded = true;
                            _allFilesLoaded = true;
                            return; //nothing more to load...
                        }
                    }


                    // The < join counts only products that share the name with a higher-ID
                    // product, so the three products above add 2 to each of their prefixes. The
                    // one- and two-character rows differ in length, so UNION ALL cannot produce
                    // duplicate keys for _table.
                    command =
@"Select Lower(Left(T1.strPicture,1)), Count(DISTINCT T1.intIDProduct) 
FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  T1.strPicture IS NOT NULL 
GROUP BY Lower(Left(T1.strPicture,1)) UNION ALL  
Select Lower(Left(T1.strPicture,2)), Count(DISTINCT T1.intIDProduct) 
FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  T1.strPicture IS NOT NULL and LEN(T1.strPicture)>1
GROUP BY Lower(Left(T1.strPicture,2)) ";

                    SqlDataReader rdr2 = _dbEngine.ExecuteReaderWithTimeout(CommandType.Text, command.Replace("strPicture", _pictField), 10, new object[] { });

                    using (rdr2)
                    {
                        while (rdr2.Read())
                        {
                            string filePattern = rdr2.GetString(0);
                            int count = rdr2.GetInt32(1);

                            _table.Add(filePattern.ToLower(), count);

                        }
                    }
                    _loaded = true;
                }
                catch (Exception)
                {
                    _error = true; //nothing to do...
                }
            }
        }


        #endregion
    }
}
