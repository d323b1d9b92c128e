using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Xml;


namespace Quaretix.InShop.Designer.Languages {
    /// <summary>
    /// Base language class with almost all functionality
    /// </summary>
    public abstract class BaseLanguage {
        /// <summary>
        /// These markers are prepended to returned texts. _crosses goes on lookups by number,
        /// _stars on lookups by key and prefix, and _pluses on resource-set values.
        /// </summary>
        private string _crosses = string.Empty;
        private string _stars = string.Empty;
        private string _pluses = string.Empty;

        private Dictionary<string, String[]> _tables;
        private Dictionary<string,Dictionary<string,string>> _dictionaries;
        private Assembly _assembly;

        /// <summary>
        /// Returns the string with the speficied ID.
        /// If no string with the ID found returns empty string
        /// </summary>
        /// <param name="stringID">The ID of the string to return</param>
        public abstract string GetString(int stringID);
        public Assembly Assembly { get { return _assembly; } set { _assembly = value; } }
 

        /// <summary>
        /// Returns a formatted number. 
        /// </summary>
        /// <param name="value">Value to format</param>
        /// <param name="unit">Measurement to append to the formatted number e.g. cm</param>
        public virtual string FormatNumber(double value, string unit) {
            // Shows up to two decimals, drops trailing zeros and takes separators from the current
            // culture. 1234.567 with "cm" gives "1,234.57 cm" under an English culture.
            return string.Format("{0} {1}", value.ToString("#,##0.##"), unit);
        }


        /// <summary>
        /// Returns a formatted number. 
        /// </summary>
        /// <param name="value">Value to format</param>
        /// <param name="unit">Measurement to append to the formatted number e.g. cm</param>
        /// <param name="numOfDecimalPlaces">Number of decimal places to format</param>

        public virtual string FormatNumber(double value, string unit, int numOfDecimalPlaces) {
            string[] strarr ;

            // Clamping keeps the index into the pattern array within 0..9. With 3 places, 2.5
            // gives "2.5", rounding and dropping trailing zeros as the two-place overload does.
            if (numOfDecimalPlaces > 9) numOfDecimalPlaces = 9;
            if (numOfDecimalPlaces < 0) numOfDecimalPlaces = 0;

            strarr = new string[] { "", "#", "##", "###", "####", 
                                    "#####", "######", "#######", "########", "#########"};

            return string.Format("{0} {1}", value.ToString("#,##0." + strarr[numOfDecimalPlaces]), unit);           
        }


        /// <summary>
        /// Gets a format string with placeholders and inserts parameters to it. If some placeholder has 
        /// a suffix with a conditional text for pluralisation, it will be replaced with the right part
        /// according to the parameter numerical value.
        /// The suffix can have either three or four parts, see the example of the format string:
        /// 
        ///     "Vybráno objektů: {0:přesně jeden,2-4 objekty,5 a více objektů}"
        /// 
        /// With three parts, the first part is used for the value equal to one, the second part
        /// for values greater than one and less than five and the third part for all other values.
        /// With four parts, an additional first part is used for the value equal to zero.
        /// Suffixes with any other count of parts are removed without replacement.
        /// </summary>
        /// <param name="format">
        /// The format string with placeholders, e.g.
        /// "Vybráno objektů: {0:přesně jeden,2-4 objekty,5 a více objektů}"
        /// </param>
        /// <param name="parameters">The parameters to insert</param>
        /// <returns>formatted string</returns>
        public virtual string FormatCountString(string format, params object[] parameters) {
            string str = format;

            // Each parameter must be non-null, because ToString is called outside the try. With no
            // parameters the format comes back unchanged.
            for (int i = 0; i <= parameters.Length - 1; i++) {
                // Inset parameter without formatting with placeholder skeleton =  {0}, {1}, etc.
                str = str.Replace("{" + i.ToString() + "}", parameters[i].ToString());
                string ss = "{" + i.ToString() + ":";
                // Only the first "{i:" occurrence per parameter is pluralised, and later ones for
                // the same index stay in the text. Replacements work on the growing string, so a
                // parameter text or chosen part containing "{j}" for a later j is replaced in
                // turn.
                int ix = str.IndexOf(ss);
                if (ix > -1) {
                    ix += ss.Length;
                    // The suffix must be closed by "}" and cannot itself contain "}". Without a
                    // closing brace, len is negative and Substring throws. The whole "{i:...}"
                    // text is then removed, from the opening brace through the closing one. For
                    // "{0:a,b,c}" that is 3 + 5 + 1 = 9 characters.
                    int len = str.IndexOf("}", ix) - ix;
                    string ss2 = str.Substring(ix, len);
                    // Remove the placeholder suffix
                    str = str.Remove(ix - ss.Length, len + 1 + ss.Length);
                    // Both ',' and ';' separate parts and empty entries are dropped. So "a,,b,c"
                    // counts as three parts, and a part text cannot contain either character.
                    string[] ss3 = ss2.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

                    // The placeholder is already gone here. So when conversion fails, or the part
                    // count is not 3 or 4, nothing takes its place. The chosen part replaces the
                    // placeholder entirely, and the number appears only if the part text holds it.
                    // For example, "{0:one,few,many}" with 3 gives "few".
                    try {
                        // Strings such as "3" are parsed with the current culture. Values that
                        // cannot convert to double throw and end in the catch.
                        double dParameter = (double)Convert.ChangeType(parameters[i], typeof(double));
                        if (ss3.Length == 4) {
                            // In the suffix, there are 4 parts. 0-part is for the value equal to zero,
                            // 1-part is for the lowest limit, 
                            // the 2-part is for the value between the lowest limit and the upper limit,
                            // the 3-part is for all other values
                            if (dParameter == 0) {
                                // In the zero case
                                str = str.Insert(ix - ss.Length, ss3[0]);
                                continue; // process next parameter
                            }
                            if (dParameter == 1) {
                                // In the lowest limit case
                                str = str.Insert(ix - ss.Length, ss3[1]);
                                continue; // process next parameter
                            }
                            // The range is exclusive, so 1.5 takes this part, while 5 and above
                            // and negative values take the last one.
                            if (dParameter > 1 && dParameter < 5) {
                                // In the between limit case
                                str = str.Insert(ix - ss.Length, ss3[2]);
                                continue; // process next parameter
                            }
                            // In all other cases
                            str = str.Insert(ix - ss.Length, ss3[3]);
                        } else if (ss3.Length == 3) {
                            // In the suffix, there are 3 parts. 0-part is for the lowest limit, 
                            // the 1-part is for the value between the lowest limit and the upper limit,
                            // the 2-part is for all other values

                            if (dParameter == 1) {
                                // In the lowest limit case
                                str = str.Insert(ix - ss.Length, ss3[0]);
                                continue; // process next parameter
                            }
                            // Without a zero part, 0 and negative values fall through to the last
                            // part.
                            if (dParameter > 1 && dParameter < 5) {
                                // In the between limit case
                                str = str.Insert(ix - ss.Length, ss3[1]);
                                continue; // process next parameter
                            }
                            // In all other cases
                            str = str.Insert(ix - ss.Length, ss3[2]);
                        } // else -- invalid suffix with conditional elements 
                        // -- i.e. if the count of the parts is not 3 or 4
                    } catch {
                        // the parameter can't be converted to double -- ignore pluralisation
                    }
                }
            }
            return str;
        }
        
        
        /// <summary>
        /// Writes TABLES with one TABLE per name, sorted case-insensitively. Each TABLE holds TEXT
        /// elements with textId and both languages' texts. Save overwrites an existing file.
        /// </summary>
        public void ExportAllTables(Assembly assembly, string fileName, string lang, IInShopLanguage secondLanguage, string secondName) {
            LoadAllTables(assembly);
            List<string> sortedNames = new List<string>(_tables.Keys);
            sortedNames.Sort(StringComparer.CurrentCultureIgnoreCase);
            XmlDocument document = new XmlDocument();
            XmlElement tablesNode = document.CreateElement("TABLES");
            document.AppendChild(tablesNode);
            foreach (string name in sortedNames) {
                if (!_dictionaries.ContainsKey(name))
                    continue;
                XmlElement tableNode = document.CreateElement("TABLE");
                tablesNode.AppendChild(tableNode);
                tableNode.SetAttribute("tableName", name);
                exportTable(tableNode, name, _dictionaries[name], lang, secondLanguage, secondName);
            }
            document.Save(fileName);
        }

        /// <summary>
        /// Fills _tables and _dictionaries from every suitable type in the given assembly. Entries
        /// already present are never replaced.
        /// </summary>
        public void LoadAllTables(Assembly assembly) {
            if (_tables == null)
                _tables = new Dictionary<string, string[]>();
            lock (_tables) {
                Assembly assemb = assembly;
                Type[] assembTypes = assemb.GetTypes();
 
                if (_dictionaries == null)
                    _dictionaries = new Dictionary<string, Dictionary<string, string>>(StringComparer.CurrentCultureIgnoreCase);

                foreach (Type type in assembTypes) {
                    if(type.IsInterface)
                        continue;
                    string lowerTypeName = type.Name.ToLower();
                    // Every type named LegacyStringTable or implementing IInShopTextArray feeds
                    // the single "legacy" entry. Only the first one found with a string array is
                    // kept.
                    if(lowerTypeName == "legacystringtable" || 
                        type.GetInterface("Quaretix.InShop.Designer.Languages.IInShopTextArray") != null )
                    {
                        string exportedName = "legacy";
                        if (!_tables.ContainsKey(exportedName)) {
                            // Register the textarray
                            FieldInfo fi = type.GetField("strings");
                            if (fi != null) {
                                object value = fi.GetValue(null);
                                if (value != null && value is string[]) {
                                    string[] texts = value as string[];
                                    _tables.Add(exportedName, texts);

                                    Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
                                    fillLegacyDictionary(dict, texts);
                                    _dictionaries.Add(exportedName, dict);                                    
                                }
                            }


                        }
                    }
                    else if (lowerTypeName.EndsWith("table")) {

                        // Get value in the 'strings' field that should be a string array
                        FieldInfo fi = type.GetField("strings");
                        if (fi != null) {
                            object value = fi.GetValue(null);
                            if (value != null && value is string[]) {
                                string[] texts = value as string[];

                                // Register the textarray
                                // If this is NormalTextTable, register as 'normal'
                                // If this is SysTable, register as 'sys'
                                string name = lowerTypeName;
                                // "NormalTextTable" lowercased has 15 characters, and dropping 9
                                // gives "normal". "SysTable" minus 5 gives "sys", and
                                // "CzechStringTable" gives "czechstring".
                                if (name.EndsWith("texttable")) {
                                    // The pattern is postfix
                                    name = name.Substring(0, name.Length - 9);
                                } else if (name.EndsWith("table"))
                                    name = name.Substring(0, name.Length - 5);
                                   
                                // The first type with a given name wins. Tables and dictionaries
                                // are checked separately, so a table already cached by a name
                                // lookup still gets its dictionary.
                                if (!_tables.ContainsKey(name)) {
                                    _tables.Add(name, texts);
                                }
                                if (!_dictionaries.ContainsKey(name)) {
                                    Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
                                    fillDictionary(dict, texts);
                                    _dictionaries.Add(name, dict);
                                }
                            }
                        }
                    }
               

                }
            }
        }

        private void exportTable(XmlElement tableNode, string tableName, Dictionary<string,string> dict, string langName, IInShopLanguage secondLanguage, string secondName) {
            foreach (string s in dict.Keys) {
                XmlElement elem = tableNode.OwnerDocument.CreateElement("TEXT");
                elem.SetAttribute("textId", s);
                // Attribute names are the lowercased language names. If both lowercase to the same
                // name, the second value overwrites the first. TEXT elements follow dictionary
                // enumeration, not sorted order.
                elem.SetAttribute(langName.ToLower(), dict[s]);
                string str = string.Empty;
                if (secondLanguage != null) {
                    // We have a second language specified, so we're trying to set the value from
                    // this language with the filter
                    try {
                        // An empty key can come from a line like "[]=text". GetString rejects
                        // empty keys, so such a key is not looked up and its second text stays
                        // empty.
                        if (!string.IsNullOrEmpty(s)) {
                            // Only an unknown table is caught, and other exceptions from the
                            // second language end the export. This instance's non-empty _stars
                            // marker is stripped from the start of the second text.
                            str = secondLanguage.GetString(tableName, s);
                            if (!string.IsNullOrEmpty(_stars) && str.StartsWith(_stars))
                                str = str.Substring(_stars.Length);
                        }
                        
                    } catch (EUnknownTextTableException) {
                        // There is not this special language table in the second language
                    }
                }
                elem.SetAttribute(secondName.ToLower(), str);
                tableNode.AppendChild(elem);
            }
        }
        
        /// <summary>
        /// Returns a string array with the specified textual table
        /// </summary>
        /// <param name="table">The table to return</param>
        /// <returns>Array of strings as specified by the table</returns>
        /// <exception cref="EUnknownTextTableException">The specifed table is unknown</exception>
        private string[] getTextTable(string table) {
            if (_tables == null)
                _tables = new Dictionary<string, string[]>();
            lock (_tables) {
                string tbl = table.ToLower();
                if (_tables.ContainsKey(tbl)) {
                    string[] o = _tables[tbl];
                    if (o == null)
                        throw new EUnknownTextTableException(table);
                    else
                        return o;
                }

               
          
                // Find the array with strings in the language assembly
                Assembly assemb = Assembly;
                // Assembly must be set before any lookup by table name.
                Type[] assembTypes = assemb.GetTypes();

                foreach (Type type in assembTypes) {
                    // Several conditions must be satisfied:
                    // 1) The type name must match the 'table' string. IT can be:
                    //    - exactly the same as 'table' string
                    //    - a combination: 'table' + 'StringTable', 'table' + 'Table', 
                    //     'table' + 'TextTable'
                    //    - not a CzechStringTable (this is always ignored)
                    // 2) It must have a field called 'strings', which is a string array
                    string lowerTypeName = type.Name.ToLower();
                    if (lowerTypeName == "czechstringtable")
                        continue; // We are not interested in this type

                    // For table "Normal" the types Normal, NormalStringTable, NormalTable and
                    // NormalTextTable match, compared in lowercase. The first matching type in
                    // GetTypes order that holds the array wins.
                    if (lowerTypeName == table.ToLower() || lowerTypeName == table.ToLower() + "stringtable" ||
                        lowerTypeName == table.ToLower() + "table" || lowerTypeName == table.ToLower() + "texttable") {

                        // Get value in the 'strings' field that should be a string array
                        FieldInfo fi = type.GetField("strings");
                        // The field must be public and static. GetField without binding flags
                        // finds only public fields, and GetValue(null) throws for an instance
                        // field.
                        if (fi != null) {
                            object value = fi.GetValue(null);
                            if (value != null && value is string[]) {
                                string[] arrayValue = value as string[];
                                _tables.Add(tbl, arrayValue);
                                return arrayValue;
                            }

                        }
                        // No proper table found in this type -- continue with the next type in the loop
                        continue;
                    }
                }

                // A null entry marks a name that was searched and not found, so later lookups
                // throw at once without rescanning the assembly. Throwing here also releases the
                // lock.
                _tables.Add(tbl, null); // Register table as invalid before throwing the exception
                throw new EUnknownTextTableException(table);
            }
        }

        private Dictionary<string, string> getDictionary(string table) {
            Dictionary<string, string> dictionary;
            string keyName;
            
            if (_dictionaries == null)
                _dictionaries = new Dictionary<string, Dictionary<string, string>>();
            keyName = table.ToLower();
            
            // Locks are taken in the order _dictionaries then _tables, since getTextTable locks
            // _tables inside this block.
            lock (_dictionaries) {
                // First check whether the dictionary for this language already exists
                if (_dictionaries.ContainsKey(keyName)) {
                    dictionary = _dictionaries[keyName];
                } else {
                    string[] texts = getTextTable(table);
                    if (texts != null) {
                        
                        dictionary = new Dictionary<string, string>();
                        fillDictionary(dictionary, texts);
                        _dictionaries.Add(keyName, dictionary);
                    } else {
                        // The text table with the specified name doesn't exist!
                        throw new EUnknownTextTableException(table);
                    }
                }
            }
            return dictionary;

        }

        private void fillDictionary(Dictionary<string, string> dict, string[] texts) {
            string line;
            int n;
            string key, value;
            lock (dict) {
                foreach (string s in texts) {
                    line = s;
                    // Lines look like "[Menu.Open]=Open file". The key is trimmed and lowercased
                    // to "menu.open", and the value is everything after the first "]=", kept
                    // verbatim. Lines not starting with "[" or lacking "]=" are skipped, and the
                    // first of duplicate keys wins. Entries must be non-null.
                    if (line.StartsWith("[")) {
                        n = line.IndexOf("]=");
                        if (n > 0) {
                            key = line.Substring(1, n - 1).Trim().ToLower();
                            value = line.Substring(n + 2);
                            if (!dict.ContainsKey(key))
                                dict.Add(key, value);
                        }
                    }
                }
            }
        }


        private void fillLegacyDictionary(Dictionary<string, string> dict, string[] texts) {
            lock (dict) {
                for (int i = 0; i < texts.Length; i++) {
                    string value = texts[i];
                    // The key is the array index padded to five digits, so index 42 becomes
                    // "00042". Indices from 100000 up have six digits.
                    string key = i.ToString().PadLeft(5, '0');
                    if (!dict.ContainsKey(key))
                        dict.Add(key, value);
                }
            }
        }

        /// <summary>
        /// Returns a string specified by the table and the string ID
        /// </summary>
        /// <param name="table">The textual table to load from</param>
        /// <param name="stringID">The ID of the string to return</param>
        /// <returns></returns>
        public string GetString(string table, int stringID) {
            string[] strs;


            // Negative IDs and IDs past the table end return an empty string, but an unknown table
            // still throws from getTextTable. An empty table name defers to the numeric lookup of
            // the derived class.
            if (stringID < 0)
                return string.Empty;

            if (string.IsNullOrEmpty(table))
                return GetString(stringID);

            strs = getTextTable(table);

            if (stringID < strs.Length)
                return _crosses + strs[stringID];
            return string.Empty;
        }

        /// <summary>
        /// Returns a string specified by the text key from the Normal table
        /// </summary>
        /// <param name="textKey">The ID of the string to return</param>
        /// <exception cref="EInvalidStringIdentifier">Empty string is specified</exception>
        public string GetString(string textKey) {
            return GetString("Normal", textKey);
        }

        /// <summary>
        /// Returns a string specified by the table and textKey
        /// </summary>
        /// <param name="table">The textual table to load from</param>
        /// <param name="textKey">The ID of the string to return</param>
        /// <exception cref="EInvalidStringIdentifier">Empty text key or table is specified</exception>
        /// <exception cref="EUnknownTextTableException">Table is not recognized</exception>
        public string GetString(string table, string textKey) {
            Dictionary<string, string> dictionary;
            string result = string.Empty;

            if (string.IsNullOrEmpty(textKey))
                throw new EInvalidStringIdentifier();

            if (string.IsNullOrEmpty(table))
                throw new EInvalidStringIdentifier();

            dictionary = getDictionary(table);

            // Keys are matched lowercased. A missing key gives an empty string, not an exception.
            if (dictionary != null && dictionary.ContainsKey(textKey.ToLower()))
                return _stars + dictionary[textKey.ToLower()];

            return string.Empty;
        }

        /// <summary>
        /// Gets the strings with the specified prefix from the Normal table
        /// </summary>
        /// <param name="prefix">The prefix to look for</param>
        public Dictionary<string, string> GetStrings(string prefix) {
            return GetStrings("Normal", prefix);
        }

        /// <summary>
        /// Gets the strings with the specified prefix from the specified table
        /// </summary>
        /// <param name="table">The table name</param>
        /// <param name="prefix">The prefix to look for</param>
        public Dictionary<string, string> GetStrings(string table, string prefix) {
            Dictionary<string, string> resourceStrings;
            string searchPrefix;
            Dictionary<string, string> dictionary;

            if (string.IsNullOrEmpty(prefix))
                throw new EInvalidStringIdentifier();

            if (string.IsNullOrEmpty(table))
                throw new EInvalidStringIdentifier();

            resourceStrings = null;

            // Only keys that start with the prefix and a dot match. Returned keys have that prefix
            // removed and stay lowercase as stored, so prefix "Menu" and key "menu.file.open" give
            // "file.open".
            searchPrefix = prefix.ToLower() + ".";
            dictionary = getDictionary(table);

            Dictionary<string, string> dictResult = new Dictionary<string, string>();

            if (resourceStrings != null) {
                foreach (string textKey in resourceStrings.Keys) {
                    if (textKey.ToLower().StartsWith(searchPrefix)) {
                        string key = removePrefix(textKey, prefix);
                        dictResult.Add(key, _stars + resourceStrings[textKey]);
                    }
                }
            }

            if (dictionary != null) {
                foreach (string textKey in dictionary.Keys) {
                    if (textKey.ToLower().StartsWith(searchPrefix)) {
                        string key = removePrefix(textKey, prefix);
                        dictResult.Add(key, _stars + dictionary[textKey]);
                    }
                }
            }

            return dictResult;
        }

        private static string removePrefix(string value, string prefix) {
            if (value.ToLower().StartsWith(prefix.ToLower() + ".")) {
                // Only one prefix level is removed. Values without "prefix." come back unchanged.
                return value.Substring(prefix.Length + 1);
            } else
                return value;
        }

        private Dictionary<string, string> getStringsFromResourceSet(ResourceSet rs, string prefix) {
            string prefixLower = prefix.ToLower() + "_";
            Dictionary<string, string> dictResult = new Dictionary<string, string>();

            // Go through the resource set and find the resource keys in required form
            foreach (DictionaryEntry entry in rs) {
                string key = entry.Key.ToString();
                if (key.ToLower().StartsWith(prefixLower)) {
                    // A particular resource key found -- get it and remove the prefix
                    string textKey = key.Replace('_', '.');
                    textKey = removePrefix(textKey, prefix);
                    // Resource keys use '_' for '.', so "Menu_File_Open" with prefix "Menu"
                    // becomes "File.Open". Keys that differ only by '_' versus '.' after the
                    // prefix map to the same text key and make Add throw.
                    dictResult.Add(textKey, _pluses + entry.Value.ToString());
                }
            }
            return dictResult;
        }

    }
}
