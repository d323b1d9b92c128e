/*
 * Presents either a text INI file or its DAT counterpart through the IniFileHelper section/key
 * API. If the given path exists, it is loaded as text. Otherwise the same name with a .dat
 * extension is loaded, and its rows become sections. _isDatFile and _path are set during loading.
 * They make later TrySetValue calls write straight back to the DAT file and turn Save into a
 * no-op.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Quaretix.InShop.DataConnectors;

namespace Quaretix.InShop.MoneyConnectors
{
    internal class MoneyDatIniFileHelper : IniFileHelper
    {
        public MoneyDatIniFileHelper(String iniFile)
            : this(iniFile, null)
        { }

        private Boolean _isDatFile = false;
        public MoneyDatIniFileHelper(String iniFile, Encoding encoding)
        {
            if (File.Exists(iniFile))
            {
                if (encoding != null)
                    Load(iniFile, encoding);
                else
                    Load(iniFile);
                _isDatFile = false;
            }
            else
            {
                // For example, a missing "C:\data\shop.ini" leads to loading "C:\data\shop.dat"
                // from the same directory.
                string dir = Path.GetDirectoryName(iniFile);
                string name = Path.GetFileNameWithoutExtension(iniFile) + ".dat";
                string fileName = Path.Combine(dir, name);

                LoadDat(fileName);
            }
        }

        public Boolean IsDatFile { get { return _isDatFile; } }

        public void LoadDat(String path)
        {
            if (!File.Exists(path)) throw new FileNotFoundException(string.Format("Soubor {0} nebyl nalezen.", path));
            try
            {
                // The flag and path are set before any rows are read, so they are already in place
                // if reading fails partway and the exception is rethrown.
                _isDatFile = true;
                _path = path;
                // Section lookups ignore case, matching the text loader's behaviour, and any
                // earlier contents are discarded.
                sections = new Dictionary<String, Quaretix.InShop.DataConnectors.Section>(StringComparer.CurrentCultureIgnoreCase);

                using (MoneyDatFileAccessForIni shopiniFile = new MoneyDatFileAccessForIni(path))
                {
                    List<MoneyDatRow> rows = shopiniFile.getAllRows();
                    foreach (TableRow row in rows)
                    {
                        // Brackets are added so DAT sections are stored under the same "[Name]"
                        // keys the text form uses, such as "[Directory]".
                        var sectionName = "[" + row.Section + "]";
                        var key = row.Variable;
                        var value = row.Value;
                        value = value ?? string.Empty;
                        // Values are written through base.TrySetValue rather than this class's
                        // TrySetValue, so loading does not write each value back into the DAT
                        // file.
                        base.TrySetValue(sectionName, key, value);
                    }

                }
            }
            catch (Exception ex)
            {
                ex.Data["IniFilePath"] = path;

                // A bare throw keeps the original stack trace, and the file path is added to the
                // exception's Data for callers.
                throw;
            }
        }

        /// <summary>
        /// This method hides the base method with new, so the DAT write-through only happens when
        /// the call is made through a MoneyDatIniFileHelper reference. Each call opens its own file
        /// access, writes one value, and closes it.
        /// </summary>
        public new void TrySetValue(String sectionName, String variable, String value)
        {
            base.TrySetValue(sectionName, variable, value);
            if (_isDatFile)
            {
                // The brackets are removed, turning "[imoney]" into "imoney", because the DAT
                // Section1 column holds bare section names.
                if (sectionName.StartsWith("[") && sectionName.EndsWith("]"))
                    sectionName = sectionName.Substring(1, sectionName.Length - 2);
                using (MoneyDatFileAccessForIni shopiniFile = new MoneyDatFileAccessForIni(_path))
                {
                    shopiniFile.WriteValue(sectionName, variable, value);
                }
            }
        }

        /// <summary>
        /// A DAT source needs no save step, because TrySetValue has already written each change.
        /// </summary>
        public new void Save(Encoding encoding)
        {
            if (!_isDatFile)
                base.Save(encoding);
        }
    }
}
