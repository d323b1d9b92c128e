/*
 * Collects small helpers for the universal XML connector: case-insensitive parsing of tab-mapping
 * types and import/export object names, typed access to three connector preferences through
 * PreferenceWraper, and a holder for a provider run's outcome.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors;

namespace Quaretix.InShop.UniversalXMLConnectors
{
    public class UniversalXMLTabMapping
    {
        public static eTabMappingType StringToTabMappingType(String s)
        {
            eTabMappingType value;
            // Parsing ignores case, and null, empty or unmatched text falls back to Unknown.
            // Numeric strings also parse, even to values that have no named member.
            if (Enum.TryParse(s, true, out value))
            {
                return value;
            }
            else
                return eTabMappingType.Unknown;
        }
    }

    public class UniversalXMLImportExportObject
    {
        /// <summary>
        /// Follows the same rule as StringToTabMappingType, here applied to
        /// eImportExportObjectNames.
        /// </summary>
        public static eImportExportObjectNames StringToImportExportObjectNames(String s)
        {
            eImportExportObjectNames value;
            if (Enum.TryParse(s, true, out value))
            {
                return value;
            }
            else
                return eImportExportObjectNames.Unknown;
        }
    }

    public class UniversalXMLPreferenceWraper : PreferenceWraper
    {
        public UniversalXMLPreferenceWraper(List<Preference> preferenceCollection)
            : base(preferenceCollection)
        {
        }

        /// <summary>
        /// The getter and setter share one key literal, so both must change together or a saved
        /// value stops being read back; an unset key reads as false.
        /// </summary>
        public bool ImportWithSelectedLanguague
        {
            get { return this.GetAsBoolean("ImportWithSelectedLanguague", false); }
            set { this.SavePreference("ImportWithSelectedLanguague", value); }
        }

        public int ImportWithSelectedLanguagueID
        {
            // Converts the stored value with Convert.ToInt32; unlike the boolean properties, no
            // default is supplied here.
            get { return Convert.ToInt32(this.GetSavePreference("ImportWithSelectedLanguagueID").Value); }
            set { this.SavePreference("ImportWithSelectedLanguagueID", value); }
        }

        public bool UseTreeAsDepartment
        {
            get { return this.GetAsBoolean("UseTreeAsDepartment", false); }
            set { this.SavePreference("UseTreeAsDepartment", value); }
        }
    }

    /// <summary>
    /// A new result starts with Result false, no exception and an empty, non-null file list, so
    /// callers can add output paths without a null check.
    /// </summary>
    public class UniversalXMLDataProviderResult
    {
        public bool Result;
        public Exception Exception;
        public List<String> PathOutputFiles;

        public UniversalXMLDataProviderResult()
        {
            this.Result = false;
            this.Exception = null;
            this.PathOutputFiles = new List<string>();
        }

        public UniversalXMLDataProviderResult(bool result)
        {
            this.Result = result;
            this.Exception = null;
            this.PathOutputFiles = new List<string>();
        }
    }
}
