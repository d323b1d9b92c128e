/*
 * Holds the per-language texts of a catalogue level (name, descriptions, titles, friendly names,
 * banner, free texts) as a business object backed by a LevelLangAttributes record. Getters call
 * CheckAttributes before reading, and setters go through the base's SetAttrribute. An instance can
 * be loaded by primary key or by its level and language, or created in memory as INSERTED when no
 * row exists; a 20-minute cache maps level/language pairs to primary keys. Friendly URL names are
 * generated before a changed object is saved. Reflected field lists are built once per type, with
 * a reduced set for objects loaded with only short data.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore.Catalogue.Levels;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore.Orders;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
    public class LevelLangAttrs : BaseBusinessObject
    {
        /// <summary>
        /// Static initializers run in textual order, so this lock exists before the two field-info
        /// arrays below are built.
        /// </summary>
        private static object _initLock = new object();
        private LevelLangAttributes _Attributes;
        private Level _Level;
        private Language _Language;
        /// <summary>
        /// FriendlyName as it was before the first set; FriendlyNameChanged compares against it.
        /// </summary>
        private string _prevFriendlyName;
        /// <summary>
        /// Filled on the first call to GetPrimaryKeyLabelLower and shared by all instances.
        /// </summary>
        private static string _primaryKeyLabelLower = null;
        private static BusinessObjectConfig _config = null;

        /// <summary>
        /// Every public field of LevelLangAttributes, used unless the object data is marked
        /// OnlyShortData.
        /// </summary>
        private static BaseBusinessObject.EnhFieldInfo[] _attrFieldInfos = initAttrFieldInfos(false);

        /// <summary>
        /// Only Name, IDLevel, IDLanguage, IDRow, FriendlyName and AutoFriendlyName, used for
        /// short-data loads.
        /// </summary>
        private static BaseBusinessObject.EnhFieldInfo[] _shortAttrFieldInfos = initAttrFieldInfos(true);

        [ExchangeAttrs(true)]
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set
            {
                // SetAttrribute receives the field by ref, and its return value is what ends up
                // stored back in that field.
                _Attributes.Name = SetAttrribute(ref _Attributes.Name, value);
            }
        }

        /// <summary>
        /// Goes through the lazy Language getter, so calling it may resolve the language from
        /// IDLanguage.
        /// </summary>
        public string GetLangCode()
        {
            return this.Language.Code;
        }

        [ExchangeAttrs(true)]
        public string Keywords
        {
            get
            {
                CheckAttributes("Keywords");
                return _Attributes.Keywords;
            }
            set
            {
                _Attributes.Keywords = SetAttrribute(ref _Attributes.Keywords, value);
            }
        }

        [ExchangeAttrs(true)]
        public string Banner
        {
            get
            {
                CheckAttributes("Banner");
                return _Attributes.Banner;
            }
            set
            {
                _Attributes.Banner = SetAttrribute(ref _Attributes.Banner, value);
                // Clearing the banner text also clears IDBanner through its own setter, so the two
                // are emptied together.
                if (string.IsNullOrEmpty(_Attributes.Banner)) IDBanner = string.Empty;
            }
        }

        [ExchangeAttrs(true)]
        public string IDBanner
        {
            get
            {
                CheckAttributes("IDBanner");
                return _Attributes.IDBanner;
            }
            set
            {
                _Attributes.IDBanner = SetAttrribute(ref _Attributes.IDBanner, value);
            }
        }

        [ExchangeAttrs(true)]
        public bool Disabled
        {
            get
            {
                CheckAttributes("Disabled");
                return _Attributes.Disabled;
            }
            set
            {
                _Attributes.Disabled = SetAttrribute(ref _Attributes.Disabled, value);
            }
        }

        [ExchangeAttrs(true)]
        public string Description
        {
            get
            {
                CheckAttributes("Description");
                return _Attributes.Description;
            }
            set
            {
                _Attributes.Description = SetAttrribute(ref _Attributes.Description, value);
            }
        }

        [ExchangeAttrs(true)]
        public string EnhancedDescription
        {
            get
            {
                CheckAttributes("EnhancedDescription");
                return _Attributes.EnhancedDescription;
            }
            set
            {
                _Attributes.EnhancedDescription = SetAttrribute(ref _Attributes.EnhancedDescription, value);
            }
        }

        public string FriendlyName
        {
            get
            {
                CheckAttributes("FriendlyName");
                return _Attributes.FriendlyName;
            }
            set
            {
                // CheckAttributes runs before the capture, so the saved value is the loaded name.
                // The name is captured only while _prevFriendlyName is empty, so later sets keep
                // the first value.
                CheckAttributes("FriendlyName");
                if (string.IsNullOrEmpty(_prevFriendlyName)) _prevFriendlyName = _Attributes.FriendlyName;
                _Attributes.FriendlyName = SetAttrribute(ref _Attributes.FriendlyName, value);
            }
        }

        /// <summary>
        /// Before any set, _prevFriendlyName is null, so this returns true whenever FriendlyName is
        /// not null.
        /// </summary>
        public bool FriendlyNameChanged
        {
            get
            {
                return FriendlyName != _prevFriendlyName;
            }
        }

        private bool _autoFriendlyNameChanged;
        public bool AutoFriendlyNameChanged
        {
            get => _autoFriendlyNameChanged;
            set => _autoFriendlyNameChanged = value;
        }

        public string AutoFriendlyName
        {
            get
            {
                CheckAttributes("AutoFriendlyName");
                return _Attributes.AutoFriendlyName;
            }
            set
            {
                _Attributes.AutoFriendlyName = SetAttrribute(ref _Attributes.AutoFriendlyName, value);
            }
        }

        public string OldUrl
        {
            get
            {
                CheckAttributes("OldUrl");
                return _Attributes.OldUrl;
            }
            set
            {
                _Attributes.OldUrl = SetAttrribute(ref _Attributes.OldUrl, value);
            }
        }

        public string Title
        {
            get
            {
                CheckAttributes("Title");
                return _Attributes.Title;
            }
            set
            {
                _Attributes.Title = SetAttrribute(ref _Attributes.Title, value);
            }
        }

        public string PageDescription
        {
            get
            {
                CheckAttributes("PageDescription");
                return _Attributes.PageDescription;
            }
            set
            {
                _Attributes.PageDescription = SetAttrribute(ref _Attributes.PageDescription, value);
            }
        }

        public string Text1
        {
            get
            {
                CheckAttributes("Text1");
                return _Attributes.Text1;
            }
            set
            {
                _Attributes.Text1 = SetAttrribute(ref _Attributes.Text1, value);
            }
        }

        public string Text2
        {
            get
            {
                CheckAttributes("Text2");
                return _Attributes.Text2;
            }
            set
            {
                _Attributes.Text2 = SetAttrribute(ref _Attributes.Text2, value);
            }
        }

        public string Text3
        {
            get
            {
                CheckAttributes("Text3");
                return _Attributes.Text3;
            }
            set
            {
                _Attributes.Text3 = SetAttrribute(ref _Attributes.Text3, value);
            }
        }

        public string Text4
        {
            get
            {
                CheckAttributes("Text4");
                return _Attributes.Text4;
            }
            set
            {
                _Attributes.Text4 = SetAttrribute(ref _Attributes.Text4, value);
            }
        }

        public string Text5
        {
            get
            {
                CheckAttributes("Text5");
                return _Attributes.Text5;
            }
            set
            {
                _Attributes.Text5 = SetAttrribute(ref _Attributes.Text5, value);
            }
        }

        public int IDLevel
        {
            get
            {
                CheckAttributes("IDLevel");
                return _Attributes.IDLevel;
            }
        }

        public int IDLanguage
        {
            get
            {
                CheckAttributes("IDLanguage");
                return _Attributes.IDLanguage;
            }
        }

        /// <summary>
        /// Read straight from the record, without the CheckAttributes call the other getters make.
        /// </summary>
        public int IDRow
        {
            get
            {
                return _Attributes.IDRow;
            }
        }

        public Level Level
        {
            get
            {
                // Resolves the Level from IDLevel through GetPropertyValue and keeps the result in
                // _Level for later reads.
                return _Level = GetPropertyValue("Level", _Level, IDLevel);
            }
            set
            {
                // A level can be assigned only while IDLevel is still Int32.MinValue; once the
                // record is bound, the set is ignored. For a null value, Int32.MinValue is passed
                // as the id.
                if (_Attributes.IDLevel == Int32.MinValue)
                    _Level = SetProperty(_Level, value, ref _Attributes.IDLevel, (value != null ? value.IDLevel : Int32.MinValue));
            }
        }

        [ExchangeAttrs(true)]
        public Language Language
        {
            get
            {
                return _Language = GetPropertyValue("Language", _Language, IDLanguage);
            }
            set
            {
                // Same rule as Level: the language is fixed once IDLanguage holds a real id.
                if (_Attributes.IDLanguage == Int32.MinValue)
                    _Language = SetProperty(_Language, value, ref _Attributes.IDLanguage, (value != null ? value.IDLanguage : Int32.MinValue));
            }
        }

        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        protected override void CreateAttributes()
        {
            // The record is created only once, so existing attributes survive repeated calls.
            if (_Attributes == null)
            {
                _Attributes = new LevelLangAttributes();
            }
        }

        /// <summary>
        /// Uses the catalogue Level module; LoadByBindObjects casts this to LevelModule to reach
        /// its level-and-language read.
        /// </summary>
        protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Levels.Level;
        }

        protected override string GetPrimaryKeyLabelLower()
        {
            // The label is computed by the base once and then reused by every instance.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        public LevelLangAttrs(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {

        }

        public LevelLangAttrs(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        internal LevelLangAttrs(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {

        }

        internal LevelLangAttrs(BusinessCore inBusinessCore, Level inLevel, Language inLanguage, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Both the level and the language are required; either one being null throws
            // ENullObject.
            if (inLevel == null || inLanguage == null) throw new ENullObject();
            // The row is looked up by intIDLanguage and intIDLevel only when both ids are real. A
            // missing row becomes a new INSERTED object if CreateNewIfNotExists is set; otherwise
            // the EdbItmNotExists error is thrown again.
            if (inLevel.IDLevel != Int32.MinValue && inLanguage.IDLanguage != Int32.MinValue)
            {
                string[] names = { "intIDLanguage", "intIDLevel" };
                object[] values = { inLanguage.IDLanguage, inLevel.IDLevel };
                try
                {
                    LoadByForeignKeys(names, values);
                }
                catch(EdbItmNotExists error)
                {
                    if (CreateNewIfNotExists) CreateNew(inLevel, inLanguage);
                    else throw error;
                }
            } else
            {
                // If either id is unset, no lookup is tried: the object is either created new or
                // EObjectNotInserted is thrown.
                if (CreateNewIfNotExists) CreateNew(inLevel, inLanguage);
                else throw new EObjectNotInserted();
            }
        }

        public LevelLangAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public LevelLangAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <summary>
        /// Checks the cache first and, on a hit, loads by that primary key. On a miss it reads
        /// through the module with the "ByBindObjects" procedure. NO_MATCH creates a new object
        /// when allowed; any other failing state throws the exception that the core maps from that
        /// state.
        /// </summary>
        private void LoadByBindObjects(Level inLevel, Language inLanguage, bool CreateNewIfNotExists)
        {
            Quaretix.InShop.MicroCore.RESULT_STATE state = 0;
            int pk = LoadPrimaryKeyForBindsFromCache(inLevel.IDLevel, inLanguage.IDLanguage);
            if (pk == Int32.MinValue)
            {
                Quaretix.InShop.MicroCore.BaseData data = AssignDataToMicroCore();
                LevelModule module = (LevelModule)Get_Module();
                SimpleProcedure procedure = GetProcedure("ByBindObjects");
                state = module.ReadLevelLangAttrsByLevelAndLanguage(inLevel.IDLevel, inLanguage.IDLanguage, procedure.SqlName, data);
                if (state == RESULT_STATE.OK)
                {
                    // Tables, prefix and primary key are taken from the returned data. The key is
                    // cached after SetPrimaryKey because SavePrimaryKeyForBindsFromCache stores
                    // Attributes.GetPrimaryKey().
                    data.Data.Tables = procedure.MappedTables;
                    _Prefix = GetDataPrefix(data);
                    SetPrimaryKey(data.Data);
                    _Language = inLanguage;
                    _Level = inLevel;
                    SavePrimaryKeyForBindsFromCache(inLevel.IDLevel, inLanguage.IDLanguage);
                    SaveDataToCache(data.Data);
                }
                else
                    if (state == RESULT_STATE.NO_MATCH && CreateNewIfNotExists)
                    {
                        CreateNew(inLevel, inLanguage);
                    }
                    else throw _BusinessCore.GetExceptionByResult(state);
            }
            else LoadByPrimaryKey(pk);
        }

        /// <summary>
        /// Binds both objects and writes their ids directly into the record, bypassing the guarded
        /// Level and Language setters, then marks the object INSERTED.
        /// </summary>
        private void CreateNew(Level inLevel, Language inLanguage)
        {
            _Language = inLanguage;
            _Level = inLevel;
            _Attributes.IDLanguage = inLanguage.IDLanguage;
            _Attributes.IDLevel = inLevel.IDLevel;
            _SaveState = EnumSaveState.INSERTED;
        }

        private int LoadPrimaryKeyForBindsFromCache(int IDLevel, int IDLanguage)
        {
            // The key is "$$__" plus the upper-cased full type name plus "_ByBinds_&_", and the
            // sub-key is "IDLevel__IDLanguage"; for example, level 12 with language 3 gives
            // "12__3". A result that is not an int counts as a miss and returns Int32.MinValue.
            string key = this.GetType().ToString().ToUpper();
            key = string.Format("$$__{0}_ByBinds_&_", key);
            object result = _BusinessCore.Cache.Get(key, IDLevel.ToString() + "__" + IDLanguage.ToString(), 0, 0, 0, 0, 0);
            if (result != null && result is int) return (int)result;
            else return Int32.MinValue;
        }

        private void SavePrimaryKeyForBindsFromCache(int IDLevel, int IDLanguage)
        {
            string key = this.GetType().ToString().ToUpper();
            key = string.Format("$$__{0}_ByBinds_&_", key);
            // Uses the same key and sub-key as the lookup and expires the entry 20 minutes from
            // now.
            _BusinessCore.Cache.Add(key, IDLevel.ToString() + "__" + IDLanguage.ToString(), Attributes.GetPrimaryKey(), 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // Friendly names are generated only for an object with pending changes, before the
            // base save. This step is skipped when no FriendlyUrlManager exists or generation is
            // disabled on the core.
            if (SaveState != EnumSaveState.UNCHANGED)
            {
                if (_BusinessCore.FriendlyUrlManager != null && !_BusinessCore.GenerateAutoFriendlyNameDisabled)
                    _BusinessCore.FriendlyUrlManager.GenerateAutoFriendlyNames(this);
            }
            base.SaveAttrs(CheckVersion);
        }

        private static EnhFieldInfo[] initAttrFieldInfos(bool onlyShortData)
        {
            // Recreates the lock if it is null, so the method can still lock when called before
            // the lock is initialized.
            if (_initLock == null) _initLock = new object();
            lock (_initLock)
            {
                List<EnhFieldInfo> attrFieldInfos = new List<EnhFieldInfo>();
                Type AttributeType1 = typeof(LevelLangAttributes);
                FieldInfo[] fields1 = AttributeType1.GetFields();
                foreach (FieldInfo fInfo in fields1)
                {
                    // In short mode, any field outside the six names listed is skipped; otherwise
                    // every public field is wrapped as an EnhFieldInfo.
                    if (onlyShortData && fInfo.Name != "Name"
                        && fInfo.Name != "IDLevel"
                        && fInfo.Name != "IDLanguage"
                        && fInfo.Name != "IDRow"
                        && fInfo.Name != "FriendlyName"
                        && fInfo.Name != "AutoFriendlyName") continue;
                        var fieldInfo = new EnhFieldInfo(fInfo);
                        attrFieldInfos.Add(fieldInfo);
                }
               
                return attrFieldInfos.ToArray();
            }
        }

        protected override IEnumerable<FieldInfo> GetAttributeFields()
        {
            // Objects loaded with only short data make the base work with the reduced field list.
            if (_ObjectData != null && _ObjectData.OnlyShortData) return _shortAttrFieldInfos;
            else return _attrFieldInfos;
        }

        public override BusinessObjectConfig GetConfig()
        {
            // The null check sits outside the lock, so two first callers may both call
            // base.GetConfig; whichever assigns last is kept.
            if (_config == null)
            {
                lock (_initLock)
                {
                    _config = base.GetConfig();
                }
            }
            return _config;
        }

        protected override void SetAttributeValue(FieldInfo fInfo, object colData)
        {
            // Non-string fields go to the base. String fields are assigned by name directly into
            // the record.
            if (fInfo.FieldType != typeof(string))
            {
                base.SetAttributeValue(fInfo, colData);
            }
            else
            {
                string value = String.Empty;
                // A column value that is not a string, including null, becomes an empty string. A
                // string field missing from the switch keeps its current value.
                if (colData is string) value = (string)colData;
                switch (fInfo.Name)
                {
                    case "Name":
                        _Attributes.Name = value;
                        break;
                    case "Description":
                        _Attributes.Description = value;
                        break;
                    case "Keywords":
                        _Attributes.Keywords = value;
                        break;
                    case "EnhancedDescription":
                        _Attributes.EnhancedDescription = value;
                        break;
                    case "Title":
                        _Attributes.Title = value;
                        break;
                    case "PageDescription":
                        _Attributes.PageDescription = value;
                        break;
                    case "FriendlyName":
                        _Attributes.FriendlyName = value;
                        break;
                    case "AutoFriendlyName":
                        _Attributes.AutoFriendlyName = value;
                        break;
                    case "Text1":
                        _Attributes.Text1 = value;
                        break;
                    case "Text2":
                        _Attributes.Text2 = value;
                        break;
                    case "Text3":
                        _Attributes.Text3 = value;
                        break;
                    case "Text4":
                        _Attributes.Text4 = value;
                        break;
                    case "Text5":
                        _Attributes.Text5 = value;
                        break;
                    case "Banner":
                        _Attributes.Banner = value;
                        break;
                    case "IDBanner":
                        _Attributes.IDBanner = value;
                        break;
                    case "OldUrl":
                        _Attributes.OldUrl = value;
                        break;
                }
            }
        }
    }
}
