/*
 * Loads MonS3.ini from the directory of the given application path and exposes the DATAROOT entry
 * of its [Directory] section. An empty path raises DataConnectorConfigurationException. A missing
 * INI file raises FileNotFoundException.
 */
using System;
using System.IO;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Exceptions;

namespace Quaretix.InShop.MoneyConnectors
{
    internal class MoneyIniFileHelper : IniFileHelper
    {
        private String _dataRoot;
        /// <summary>
        /// Obsahuje cestu k Money S3.
        /// </summary>
        /// <exception cref="System.IO.FileNotFoundException">Thrown when the application doesn't exists (is not installed).</exception>
        public MoneyIniFileHelper(string appPath)
        {
            if (!string.IsNullOrEmpty(appPath))
            {
                // For example, an appPath of "C:\App\app.exe" gives "C:\App\MonS3.ini".
                string dir = Path.GetDirectoryName(appPath);
                string path = Path.Combine(dir, "MonS3.ini");
                if (!File.Exists(path)) throw new FileNotFoundException(string.Format("Ini soubor Money nebyl na cestě {0} nalezen.", path));
                base.Load(path);
            }
            else throw new DataConnectorConfigurationException("Není nastavena cesta k Money S3!");
        }

        #region Method(s)

        public string DataRoot
        {
            get
            {
                // The value is cached after the first read. A null result is not cached, so it is
                // looked up again on every access.
                if (_dataRoot == null)
                    _dataRoot = this["[Directory]"]["DATAROOT"];
                return _dataRoot;
            }
        }
        #endregion
    }
}
