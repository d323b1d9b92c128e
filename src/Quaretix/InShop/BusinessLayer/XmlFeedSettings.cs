/*
 * Reads and writes XML feed export options. They are stored as one global settings section split
 * into GENERAL, ZBOZICZ, HEUREKACZ and GOOGLE subsections. Each getter reads through getSection
 * and falls back to a fixed default when the value is missing or the lookup throws. Each setter
 * writes through setSection, which creates the section, subsection and value entry on demand.
 * Changes stay in the in-memory section until Save runs. RefreshSetting, also called by the
 * constructor, reloads the section from BusinessCore. Some flags, both delivery mapping lists and
 * the level selection method are cached in fields that RefreshSetting leaves as they are.
 */
namespace Quaretix.InShop.BusinessLayer
{
	using System;
	using System.Collections.Generic;
	using Quaretix.InShop.Misc.Exceptions;
    using Quaretix.InShop.Misc.General;
	
	// =========================================================================
	public class XmlFeedSettings
	{
		#region GlobalSett keys

		/// <summary>
		/// Every value of this class lives under these section and subsection codes. Changing a
		/// code changes where values that are already stored are looked up.
		/// </summary>
		private const string SECTION_NAME = "XMLFEEDSETTINGS";

		private const string GENERAL_SUB_SECTION = "GENERAL";
		private const string ZBOZICZ_SUB_SECTION = "ZBOZICZ";
		private const string HEUREKACZ_SUB_SECTION = "HEUREKACZ";
        private const string GOOGLE_SUB_SECTION = "GOOGLE";

		#endregion

		private BusinessCore _BusinessCore;

		/// <summary>
		/// Can be null when no section was loaded. getSection then returns null through its catch,
		/// and the first setSection call creates the section.
		/// </summary>
		private GlobalSettSection _Section;

		/// <summary>
		/// Lazy caches in which null means not yet read. Each setter updates its cache and the
		/// section together, so the two stay in step only through these setters.
		/// </summary>
		private bool? _ZboziczParametersEnabled = null;
		private bool? _ZboziczDeliveriesEnabled = null;
		private List<DeliveryMapping> _ZboziczDeliveryMapping = null;
		private bool? _HeurekaczParametersEnabled = null;
		private bool? _HeurekaczDeliveriesEnabled = null;
		private List<DeliveryMapping> _HeurekaczDeliveryMapping = null;
        private EnumLevelSelectionMethod? _levelSelectionMethod = null;

		#region Constructors

		public XmlFeedSettings(BusinessCore inBusinessCore)
		{
			_BusinessCore = inBusinessCore;
			RefreshSetting();
		}

		#endregion

		#region Public classes

		/// <summary>
		/// One pair linking an InShop delivery ID to an external ID. saveDeliveryMapping stores
		/// both sides escaped.
		/// </summary>
		public class DeliveryMapping
		{
			public string InshopID;
			public string ExternalID;

			public DeliveryMapping(string inshopID, string externalID)
			{
				InshopID = inshopID;
				ExternalID = externalID;
			}
		}
		
		#endregion

		public enum EnumLevelInclude
		{
			ALWAYS = 0,
			IFMORE,
			NEVER
		}

        /// <summary>
        /// LevelSelectionMethod stores the member names, so renaming a member would stop stored
        /// values from parsing.
        /// </summary>
        public enum EnumLevelSelectionMethod
        {
            FIRST,
            DEEPEST
        }

		#region Privates

		/// <summary>
		/// Returns null for a missing value and for any exception alike, so callers cannot tell the
		/// two apart. Every getter turns null into its own default.
		/// </summary>
		private object getSection(string subSection, string key)
		{
			try
			{
				return _Section.FindValue(subSection, key);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Stores the value's ToString text together with its runtime type name. A null value
		/// becomes an empty string typed as System.String.
		/// </summary>
		private void setSection(string subSectionName, string key, object value)
		{
			if (_Section == null)
			{ /* vytvoření nové sekce pokud neexistuje */
				_Section = _BusinessCore.CreateGlobalSettSection();
				_Section.SectionCode = SECTION_NAME;
			}

			GlobalSettSubSection subSection = _Section.FindSubSection(subSectionName);
			if (subSection == null)
			{
				subSection = _Section.AddNewSubSection();
				subSection.SubSectionCode = subSectionName;
			}

			GlobalSettValue valObj = _Section.FindSettValueObject(subSectionName, key);
			string valueType = value != null ? value.GetType().FullName : typeof(string).FullName;
			string valueString = string.Empty;
			if (value != null)
				valueString = value.ToString();

			if (valObj == null)
			{
				// The new value object is looked up again after it is added, so the one assignment
				// below serves both new and existing entries.
				subSection.AddGlobalSettValue(key, valueString, valueType);
				valObj = _Section.FindSettValueObject(subSectionName, key);
			}
			valObj.Value = valueString;
		}

		#endregion

		#region properties

		public string TitleProperty
		{
			get
			{
				object section = getSection(GENERAL_SUB_SECTION, "TitleProperty");
				// The cast runs outside getSection's try, so a stored value of another type throws
				// here instead of falling back to the default.
				return section != null ? (string)section : "Name";
			}
			set
			{
				setSection(GENERAL_SUB_SECTION, "TitleProperty", value);
			}
		}

		public string DescriptionProperty
		{
			get
			{
				object section = getSection(GENERAL_SUB_SECTION, "DescriptionProperty");
				return section != null ? (string)section : "Description_PlainText512";
			}
			set
			{
				setSection(GENERAL_SUB_SECTION, "DescriptionProperty", value);
			}
		}

		public string TitleCategoryProperty
		{
			get
			{
				object section = getSection(GENERAL_SUB_SECTION, "TitleCategoryProperty");
				return section != null ? (string)section : "Name";
			}
			set
			{
				setSection(GENERAL_SUB_SECTION, "TitleCategoryProperty", value);
			}
		}

		public bool IncludeHidden
		{
			get
			{
				// The stored key is IncludeHiden, which differs from the property name. Both
				// accessors must use the same key string.
				object section = getSection(GENERAL_SUB_SECTION, "IncludeHiden");
				return section != null ? (bool)section : false;
			}
			set
			{
				setSection(GENERAL_SUB_SECTION, "IncludeHiden", value);
			}
		}

		public bool IncludeSaleForbidden
		{
			get
			{
				object section = getSection(GENERAL_SUB_SECTION, "IncludeSaleForbidden");
				return section != null ? (bool)section : false;
			}
			set
			{
				setSection(GENERAL_SUB_SECTION, "IncludeSaleForbidden", value);
			}
		}

		public bool IncludePreparing
		{
			get
			{
				object section = getSection(GENERAL_SUB_SECTION, "IncludePreparing");
				// Unlike the other Include flags, this one defaults to true when nothing is
				// stored.
				return section != null ? (bool)section : true;
			}
			set
			{
				setSection(GENERAL_SUB_SECTION, "IncludePreparing", value);
			}
		}

        /// <summary>
        /// Not backed by the settings section: it holds only what the private setter assigns and
        /// starts as null.
        /// </summary>
        string _RootLevelTextID = null;
        public string RootLevelTextID
        {
            get
            {
                return _RootLevelTextID;
            }
            private set
            {
                _RootLevelTextID = value;
            }
        }

		public bool IncludeNullPrice
		{
			get
			{
				object section = getSection(GENERAL_SUB_SECTION, "IncludeNullPrice");
				return section != null ? (bool)section : false;
			}
			set
			{
				setSection(GENERAL_SUB_SECTION, "IncludeNullPrice", value);
			}
		}

		public string CategoryPathSeparator
		{
			get
			{
				object section = getSection(GENERAL_SUB_SECTION, "CategoryPathSeparator");
				return section != null ? (string)section : "|";
			}
			set
			{
				setSection(GENERAL_SUB_SECTION, "CategoryPathSeparator", value);
			}
		}

		public string IncludeDepartmentCategory
		{
			get
			{
				// The stored key carries a Text suffix that the property name lacks. The default
				// is the string "IfMore".
				object section = getSection(GENERAL_SUB_SECTION, "IncludeDepartmentCategoryText");
				return section != null ? (string)section : "IfMore";
			}
			set
			{
				setSection(GENERAL_SUB_SECTION, "IncludeDepartmentCategoryText", value);
			}
		}

		public string IncludeCategorization
		{
			get
			{
				object section = getSection(GENERAL_SUB_SECTION, "IncludeCategorization");
				return section != null ? (string)section : "IfMore";
			}
			set
			{
                setSection(GENERAL_SUB_SECTION, "IncludeCategorization", value);
			}
		}

		public bool IncludeRootCategoryText
		{
			get
			{
				object section = getSection(GENERAL_SUB_SECTION, "IncludeRootCategoryText");
				return section != null ? (bool)section : false;
			}
			set
			{
				setSection(GENERAL_SUB_SECTION, "IncludeRootCategoryText", value);
			}
		}

		public string ZboziczPayClickEnabled
		{
			get
			{
				object section = getSection(ZBOZICZ_SUB_SECTION, "PayClickEnabled");
				return section != null ? (string)section : string.Empty;
			}
			set
			{
				setSection(ZBOZICZ_SUB_SECTION, "PayClickEnabled", value);
			}
		}

		public string ZboziczShowOnFirmyCz
		{
			get
			{
				object section = getSection(ZBOZICZ_SUB_SECTION, "ShowOnFirmyCz");
				return section != null ? (string)section : string.Empty;
			}
			set
			{
				setSection(ZBOZICZ_SUB_SECTION, "ShowOnFirmyCz", value);
			}
		}

		public string ZboziczPayClickValue
		{
			get
			{
				object section = getSection(ZBOZICZ_SUB_SECTION, "PayClickValue");
				return section != null ? (string)section : string.Empty;
			}
			set
			{
				setSection(ZBOZICZ_SUB_SECTION, "PayClickValue", value);
			}
		}

		public bool ZboziczParametersEnabled
		{
			get
			{
				// Read once and then cached, so a value changed in the section by any other path,
				// including RefreshSetting, is not seen afterwards.
				if (!_ZboziczParametersEnabled.HasValue)
				{
					object section = getSection(ZBOZICZ_SUB_SECTION, "ParametersEnabled");
					_ZboziczParametersEnabled = section != null ? (bool)section : false;
				}
				
				return _ZboziczParametersEnabled.Value;
			}
			set
			{
				_ZboziczParametersEnabled = value;
				setSection(ZBOZICZ_SUB_SECTION, "ParametersEnabled", value);
			}
		}

		public bool ZboziczDeliveriesEnabled
		{
			get
			{
				if (!_ZboziczDeliveriesEnabled.HasValue)
				{
					object section = getSection(ZBOZICZ_SUB_SECTION, "DeliveriesEnabled");
					_ZboziczDeliveriesEnabled = section != null ? (bool)section : false;
				}

				return _ZboziczDeliveriesEnabled.Value;
			}
			set
			{
				_ZboziczDeliveriesEnabled = value;
				setSection(ZBOZICZ_SUB_SECTION, "DeliveriesEnabled", value);
			}
		}

		public List<DeliveryMapping> ZboziczDeliveryMapping
		{
			get
			{
				// The cached list is returned by reference. Editing it in place changes the cache
				// but not the section; only assigning the property writes it back.
				if (_ZboziczDeliveryMapping == null)
				{
                    _ZboziczDeliveryMapping = loadDeliveryMapping(ZBOZICZ_SUB_SECTION);
				}
				return _ZboziczDeliveryMapping;
			}
			set
			{
				_ZboziczDeliveryMapping = value;
                saveDeliveryMapping(ZBOZICZ_SUB_SECTION, _ZboziczDeliveryMapping);
			}
		}

        /// <summary>
        /// Reverses saveDeliveryMapping: the stored string is split by
        /// StaticFunctions.SplitLineToDictionary on ';', and each key and value is unescaped. A
        /// missing or non-string value yields an empty list.
        /// </summary>
        private List<DeliveryMapping> loadDeliveryMapping(string subSectionCode)
		{
			List<DeliveryMapping> mappings = new List<DeliveryMapping>();
			
			object section = getSection(subSectionCode, "DeliveryMapping");
			if (section != null && (section is string))
			{
				Dictionary<string, string> deliveries = StaticFunctions.SplitLineToDictionary(section.ToString(), ';');
				foreach (string key in deliveries.Keys)
				{
					mappings.Add(new DeliveryMapping(System.Uri.UnescapeDataString(key), System.Uri.UnescapeDataString(deliveries[key])));
				}
			}

			return mappings;
		}

        /// <summary>
        /// Example: ("1", "A B") and ("2", "C") become "1=A%20B;2=C". Escaping each side keeps '='
        /// and ';' inside an ID from breaking the format. An empty list stores an empty string.
        /// </summary>
        private void saveDeliveryMapping(string subSectionCode, List<DeliveryMapping> mappings)
		{
			string val = string.Empty;
			string key;
			foreach (DeliveryMapping mapping in mappings)
			{
				key = System.Uri.EscapeDataString(mapping.InshopID) + "=" + System.Uri.EscapeDataString(mapping.ExternalID);

				// The separator goes only between entries, never before the first one.
				if (val != string.Empty)
					val += ";";

				val += key;
			}

            setSection(subSectionCode, "DeliveryMapping", val);
		}

		public bool HeurekaczParametersEnabled
		{
			get
			{
				if (!_HeurekaczParametersEnabled.HasValue)
				{
					object section = getSection(HEUREKACZ_SUB_SECTION, "ParametersEnabled");
					_HeurekaczParametersEnabled = section != null ? (bool)section : false;
				}

				return _HeurekaczParametersEnabled.Value;
			}
			set
			{
				_HeurekaczParametersEnabled = value;
				setSection(HEUREKACZ_SUB_SECTION, "ParametersEnabled", value);
			}
		}

		public bool HeurekaczDeliveriesEnabled
		{
			get
			{
				if (!_HeurekaczDeliveriesEnabled.HasValue)
				{
					object section = getSection(HEUREKACZ_SUB_SECTION, "DeliveriesEnabled");
					_HeurekaczDeliveriesEnabled = section != null ? (bool)section : false;
				}

				return _HeurekaczDeliveriesEnabled.Value;
			}
			set
			{
				_HeurekaczDeliveriesEnabled = value;
				setSection(HEUREKACZ_SUB_SECTION, "DeliveriesEnabled", value);
			}
		}

		public List<DeliveryMapping> HeurekaczDeliveryMapping
		{
			get
			{
				if (_HeurekaczDeliveryMapping == null)
				{
                    _HeurekaczDeliveryMapping = loadDeliveryMapping(HEUREKACZ_SUB_SECTION);
				}
				return _HeurekaczDeliveryMapping;
			}
			set
			{
				_HeurekaczDeliveryMapping = value;
                saveDeliveryMapping(HEUREKACZ_SUB_SECTION, _HeurekaczDeliveryMapping);
			}
		}

		public string HeurekaczPayClickValue
		{
			get
			{
				object section = getSection(HEUREKACZ_SUB_SECTION, "PayClickValue");
				return section != null ? (string)section : string.Empty;
			}
			set
			{
				setSection(HEUREKACZ_SUB_SECTION, "PayClickValue", value);
			}
		}

        /// <summary>
        /// Stored under the GOOGLE subsection, not HEUREKACZ.
        /// </summary>
        public string HeurekaczVideoURL
        {
            get
            {
                object section = getSection(GOOGLE_SUB_SECTION, "VideoURL");
                return section != null ? (string)section : string.Empty;
            }
            set
            {
                setSection(GOOGLE_SUB_SECTION, "VideoURL", value);
            }
        }

        public string GoogleAdwordsEnabled
        {
            get
            {
                object section = getSection(GOOGLE_SUB_SECTION, "AdwordsEnabled");
                return section != null ? (string)section : string.Empty;
            }
            set
            {
                setSection(GOOGLE_SUB_SECTION, "AdwordsEnabled", value);
            }
        }

        public string GoogleAdwordsGrouping
        {
            get
            {
                object section = getSection(GOOGLE_SUB_SECTION, "AdwordsGrouping");
                return section != null ? (string)section : string.Empty;
            }
            set
            {
                setSection(GOOGLE_SUB_SECTION, "AdwordsGrouping", value);
            }
        }

        public string GoogleAdwordsLabels
        {
            get
            {
                object section = getSection(GOOGLE_SUB_SECTION, "AdwordsLabels");
                return section != null ? (string)section : string.Empty;
            }
            set
            {
                setSection(GOOGLE_SUB_SECTION, "AdwordsLabels", value);
            }
        }
		#endregion

		#region Public functions

        /// <summary>
        /// re-načte stávající hodnoty GlobalSettings z databáze
        /// </summary>
		public void RefreshSetting()
		{
			// Replaces only _Section. The cached fields keep their values, so the cached
			// properties still return what they held before.
			_Section = _BusinessCore.GetGlobalSettSection(SECTION_NAME);
		}

		/// <summary>
		/// Persists the in-memory section, including any section, subsection or value that
		/// setSection created. CheckVersion is passed through unchanged.
		/// </summary>
		public void Save(bool CheckVersion)
		{
			_Section.Save(CheckVersion);
		}

        /// <summary>
        /// Uvádět v kanálu položky parametrů - automaticky nastaveno podle toho, že bylo zaškrtnuto některé ze zbozi.cz nebo heureka.cz
        /// </summary>
        public bool ParametersEnabled
        {
            get
            {
                // Derived only: true if either feed's cached flag is on. There is no stored value
                // or setter of its own.
                return HeurekaczParametersEnabled || ZboziczParametersEnabled;
            }
        }

        /// <summary>
        /// Uvádět v kanálu informace o dodacích možnostech - automaticky nastaveno podle toho, že bylo zaškrtnuto některé ze zbozi.cz nebo heureka.cz
        /// </summary>
        public bool DeliveriesEnabled
        {
            get
            {
                return HeurekaczDeliveriesEnabled || ZboziczDeliveriesEnabled;
            }
        }

        public int? ParametersMinPriority
        {
            get
            {
                // int.MinValue is the stored marker for no minimum. The setter writes it for null
                // and the getter maps it back to null: setting 3 reads back 3, and setting null
                // reads back null. A stored value that is not an int makes the cast throw.
                object val = getSection(GENERAL_SUB_SECTION, "ParametersMinPriority");
                if (val != null)
                {
                    int parametersMinPriority = (int)val;
                    if (parametersMinPriority == int.MinValue)
                        return null;
                    else
                        return parametersMinPriority;
                }
				return null;
            }
            set
            {
                if (value == null)
                    setSection(GENERAL_SUB_SECTION, "ParametersMinPriority", int.MinValue);
                else
                    setSection(GENERAL_SUB_SECTION, "ParametersMinPriority", value.Value);
            }
        }

        public EnumLevelSelectionMethod LevelSelectionMethod
        {
            get
            {
                // Resolution order: a stored string that Enum.TryParse accepts, then a stored int
                // that is a defined member, otherwise the BusinessCore default. The result is
                // cached in every case. For example, a stored "DEEPEST" or 1 gives DEEPEST, and a
                // stored int 7 falls back to the default.
                if (_levelSelectionMethod == null)
                {
                    EnumLevelSelectionMethod levelSelectionMethod = EnumLevelSelectionMethod.FIRST;
                    object val = getSection(GENERAL_SUB_SECTION, "LevelSelectionMethod");
                    if (val != null)
                    {
                        if (val is string)
                        {
                            if (Enum.TryParse<EnumLevelSelectionMethod>(val.ToString(), out levelSelectionMethod))
                            {
                                _levelSelectionMethod = levelSelectionMethod;
                                return levelSelectionMethod;
                            }
                        }
                        if (val is int)
                        {
                            int intValue = (int)val;
                            if (Enum.IsDefined(typeof(EnumLevelSelectionMethod), intValue))
                            {
                                levelSelectionMethod = (EnumLevelSelectionMethod)intValue;
                                _levelSelectionMethod = levelSelectionMethod;
                                return levelSelectionMethod;
                            }
                        }
                    }
                    levelSelectionMethod = _BusinessCore.getDefaultFeedLevelSelectionMethod();
                    _levelSelectionMethod = levelSelectionMethod;
                    return levelSelectionMethod;
                }
                else
                    return _levelSelectionMethod.Value;
            }
            set
            {
                _levelSelectionMethod = value;
                // Stored as the member name, which the getter's string branch parses back.
                setSection(GENERAL_SUB_SECTION, "LevelSelectionMethod", value.ToString());
            }
        }
		#endregion
	}
}
