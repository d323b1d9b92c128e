using System;
using Quaretix.InShop.Misc.FileLog;

namespace Quaretix.InShop.Modules.FriendlyURL.ContinuityURL
{
    /// <summary>
    /// Holds the module's settings; only the fields can be changed, while the file naming rules are
    /// constants.
    /// </summary>
    public class ContinuityURLSettings
    {
        // Enabled or disabled the module ContinuityURL
        private bool _enabled;
        private global::Quaretix.InShop.Misc.FileLog.FileLog _debugLog;
        private string _dbConnectionString;
        private int _timeContinuity;
        private string _directoryPath;

        public ContinuityURLSettings()
        {
            this.Enabled = true;
            // Null means no debug logging, so every caller must check for null before writing to
            // it.
            this.DebugLog = null;
            // The unit of this value is not fixed here; 90 is only the default that callers read.
            this.TimeContinuity = 90;
            // Resolved from the application root, so it only works where HttpRuntime has an
            // application domain path; outside ASP.NET the path is not set.
            this.DirectoryPath = System.IO.Path.Combine(System.Web.HttpRuntime.AppDomainAppPath, "ContinuityURL");
        }

        /// <summary>
        /// Hodnota určující zda je module nastaven do funkčního režimu.
        /// </summary>
        public bool Enabled
		{ 
			get { return _enabled; }
			set { _enabled = value; }
		}

        /// <summary>
        /// Logování
        /// </summary>
        public global::Quaretix.InShop.Misc.FileLog.FileLog DebugLog
        {
            get { return _debugLog; }
            set { _debugLog = value; }
        }

        /// <summary>
        /// Spojovací řetězec pro databázové připojení.
        /// </summary>
        public string DBConnectionString
		{ 
			get { return _dbConnectionString; }
			set { _dbConnectionString = value; }
		}

        /// <summary>
        /// Hodnota pro zajištění spojitosti URL.
        /// </summary>
        public int TimeContinuity
        {
            get { return _timeContinuity; }
            set { _timeContinuity = value; }
        }

        /// <summary>
        /// Adresář pro soubory modulu.
        /// </summary>
        public string DirectoryPath
        {
            get { return _directoryPath; }
            set { _directoryPath = value; }
        }
        
        public String FileNamePrefix
        {
            // The prefix, the timestamp and one status suffix together form a file name, e.g.
            // CDataTree_2024-01-31T14-05-09.waiting.
            get { return "CDataTree_"; }
        }

        public String FileNameDateFormat
        {
            // Uses dashes instead of colons so the timestamp is valid in Windows file names, e.g.
            // 2024-01-31T14-05-09.
            get { return "yyyy-MM-ddTHH-mm-ss"; }
        }

        /// <summary>
        /// Přípona souboru, který dosud nebyl zpracován.
        /// </summary>
        public String FileNameSuffixWhenNotProcessed
        {
            get { return ".waiting"; }
        }

        /// <summary>
        /// Přípona souboru, který byl úspěšně načten.
        /// </summary>
        public String FileNameSuffixWhenProcessed
        {
            get { return ".processed"; }
        }

        /// <summary>
        /// Přípona souboru, který nebyl úspěšně načten.
        /// </summary>
        public String FileNameSuffixWhenCorrupted
        {
            get { return ".corrupted"; }
        }

        /// <summary>
        /// Přípona souboru logu.
        /// </summary>
        public String FileNameSuffixLog
        {
            get { return ".log"; }
        }

        /// <summary>
        /// How many processed files are kept; the count is fixed and cannot be configured.
        /// </summary>
        public int ProcessedFileCount
        {
            get { return 5; }
        }

        public int CorruptedFileCount
        {
            get { return 5; }
        }
    }
}
