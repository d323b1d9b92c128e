using System;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer;
using System.IO;
using System.Net;
using System.Globalization;
using System.ComponentModel;

namespace Quaretix.InShop.ShopManager
{
    public class CNBCurrencyRateLoader : ICurrencyRateLoader
    {
        private const string FILENAME = "CNB-Rates.txt";
        private const string MAINURL = "https://www.cnb.cz/cs/financni_trhy/devizovy_trh/kurzy_devizoveho_trhu/denni_kurz.txt";
        /// <summary>
        /// A local copy older than 48 hours is refreshed in the foreground before it is read, and a
        /// failure to download then throws.
        /// </summary>
        private const int MAX_FILE_OLD_HOURS = 48;
        /// <summary>
        /// A copy older than 12 hours is still used, but a background refresh is started.
        /// </summary>
        private const int MAX_FILE_REFRESH_HOURS = 12;
        private static object _locker = new object();
        private InShopModuleInfrastructure _Infrastructure = null;

        public CNBCurrencyRateLoader(InShopModuleInfrastructure infrastructure)
        {
            _Infrastructure = infrastructure;
        }

        #region ICurrencyRateLoader Members

        public IList<Quaretix.InShop.BusinessLayer.CurrencyRateInfo> LoadCurrencies()
        {
            return LoadCurrencies(new CurrencyRateLoaderOptions());
        }

        /// <summary>
        /// The options are ignored. It always behaves like a normal load without forcing a refresh.
        /// </summary>
        public IList<Quaretix.InShop.BusinessLayer.CurrencyRateInfo> LoadCurrencies(CurrencyRateLoaderOptions options)
        {
            return LoadCurrencies(false);
        }

        private List<CurrencyRateInfo> LoadCurrencies(bool forceRefresh)
        {
            List<CurrencyRateInfo> ret = new List<CurrencyRateInfo>();
            string fileName = getFileName();

            if (forceRefresh || isImmediateDownloadRequired(fileName))
            {
                bool downloadSuccess = downloadFile(fileName);
                if (!downloadSuccess) throw new ECurrenciesListDownloadError(); //na serveru nepovedlo stahnout aktualni soubor
            }

            try
            {
                List<CurrencyRateInfo> retList = loadCurrencies(fileName);
                ret = retList;
                if (isNewDownloadRequired(fileName))
                    invokeDownloadFile(fileName);
            }
            catch (Exception exc)
            {
                // A read or parse failure forces one fresh download and a re-read. A failure on
                // that second pass is logged and rethrown, so the recursion stops after one retry.
                if (!forceRefresh)  //pouze 1x zkusit
                {   //soubor je neco vadny - vyzkouset vytvorit novy   
                    ret = LoadCurrencies(true);
                }
                else
                {
                    _Infrastructure.BaseShopManager.LogToDB(exc);
                    throw;    //aby se osetrila aplikace
                }
            }            
            return ret;
        }

        /// <summary>
        /// Načtení souboru s kurzy měn ze zadaného souboru
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private List<CurrencyRateInfo> loadCurrencies(string fileName)
        {
            List<CurrencyRateInfo> retList = new List<CurrencyRateInfo>();
            using (StreamReader reader = new StreamReader(fileName, Encoding.UTF8))
            {
                int linenum = 0;
                // The date from the first line is parsed but not stored in the results.
                DateTime validDate = DateTime.MinValue;
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    if (linenum == 0)
                    {//prvni radek hlavicka s datem
                        validDate = parseDateValid(line);
                    }
                    // Line 0 is the date header and line 1 is the table header. Rates start at
                    // line 2 and blank lines are skipped.
                    if (linenum > 1 && !string.IsNullOrEmpty(line))//hlavicka tabulky + konec bufferu ( handled by not EndOFStream) -> cti vetsinou null)
                    {
                        CurrencyRateInfo info = parseCurrencyLine(line);
                        retList.Add(info);
                    }
                    linenum++;
                }
            }
            return retList;
        }

        /// <summary>
        /// Zpracování řádku s kurzy na datum:
        ///	19.03.2010 Sb. fixing ČNB k 18. březnu 2010
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private DateTime parseDateValid(string line)
        {
            string str = line;
            int idx = str.IndexOf(' ');
            if (idx > 0)
                str = str.Substring(0, idx);
            str = str.Trim();
            DateTime ret = DateTime.MinValue;
            CultureInfo cl = CultureInfo.GetCultureInfo("cs-CZ");
            if (DateTime.TryParse(str, cl, DateTimeStyles.AssumeLocal, out ret))
                return ret;
            else
            {
                return ret;
            }
        }

        /// <summary>
        /// Zpracování řádku tabulky s kurzy na datum.
        /// |země|měna|množství|kód|kurz|
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private CurrencyRateInfo parseCurrencyLine(string line)
        {
            string[] splitted = line.Split('|');
            if (splitted.Length < 5) throw new FormatException("Soubor s kurzy měn má neplatný formát: " + line);
            // ForAmount uses the current thread culture, while the rate uses cs-CZ with a decimal
            // point allowed. So for "...|1|EUR|25,123|" the rate is 25.123 per 1 unit of EUR in
            // CZK.
            decimal forAmount = Convert.ToDecimal(splitted[2]);
            decimal rate = 0.0M;
            CultureInfo cl = CultureInfo.GetCultureInfo("cs-CZ");
            if (!decimal.TryParse(splitted[4], System.Globalization.NumberStyles.AllowDecimalPoint, cl, out rate))
                throw new FormatException("Kurz měny nebyl rozpoznán jako číslo: " + splitted[4]);
            return new CurrencyRateInfo()
            {
                CurrencyCode = splitted[3],
                RateToMainCurrency = rate,
                MainCurrencyCode = "CZK",
                ForAmount = forAmount
            };
        }

        /// <summary>
        /// Vrací název souboru lokalizovaný podle dodaného hosta shopu, defaultně do ~/App_Data
        /// </summary>
        /// <returns></returns>
        private string getFileName()
        {
            string fileName = "~/App_Data/" + FILENAME;
            // The path is mapped through the current page, so a loader needs a manager that has a
            // page.
            fileName = _Infrastructure.BaseShopManager.Page.MapPath(fileName);
            return fileName;
        }

        /// <summary>
        /// Vrací url stahovaného souboru
        /// </summary>
        /// <returns></returns>
        private string getUrl()
        {
            return MAINURL;
        }

        /// <summary>
        /// Zjistí, jestli okamžik potřeby je nutné prvně načíst záložní soubor z netu
        /// </summary>
        private bool isImmediateDownloadRequired(string fileName)
        {
            if (!File.Exists(fileName)) return true;
            DateTime lastRun = File.GetLastWriteTime(fileName);
            if (lastRun < DateTime.Now.AddHours(-MAX_FILE_OLD_HOURS))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Zjistí, jestli okamžik potřeby je nutné načíst záložní soubor z netu - a to i pokud se podaří načíst ze souboru.
        /// </summary>
        private bool isNewDownloadRequired(string fileName)
        {
            if (!File.Exists(fileName)) return true;
            DateTime lastRun = File.GetLastWriteTime(fileName);
            if (lastRun < DateTime.Now.AddHours(-MAX_FILE_REFRESH_HOURS))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Stáhne kurzy pro dané časové období z ČNB do tempfile a následně přesune na <paramref name="fileName"/>
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>Jestli se povedlo stáhnout soubor</returns>
        private bool downloadFile(string fileName)
        {
            try
            {
                WebClient client;
                // One static lock covers synchronous and background downloads, so two of them
                // never write the same .tmp file at once.
                lock (_locker)
                {
                    //stáhne do tempfile
                    string fileTemp = fileName + ".tmp";
                    if (File.Exists(fileTemp))
                    {
                        File.Delete(fileTemp);
                    }
                    string url = getUrl();
                    client = new WebClient();
                    client.DownloadFile(url, fileTemp);
                    //timhle se přepíše main soubor
                    if (File.Exists(fileTemp))
                    {
                        // The current copy is moved to .bak before the new file is moved in,
                        // because File.Move fails when the target already exists.
                        if (File.Exists(fileName)) backupFile(fileName);
                        File.Move(fileTemp, fileName);
                        return true;
                    }
                    else
                        return false;
                }
            }
            catch (Exception exc)
            {   //catch - nemel by se vubec projevit - pokud not-OK povedlo se nacist, pokud nepovedlo - vraci se FAIL a nyni se neprojevuje
                _Infrastructure.BaseShopManager.LogToDB(exc);
                return false;
            }
        }

        /// <summary>
        /// Provede asynchronní stáhnutí kurzů pro dané časové období z ČNB do tempfile a následně přesune na <paramref name="fileName"/>
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool invokeDownloadFile(string fileName)
        {
            try
            {
                WebClient client;
                lock (_locker)
                {
                    //stáhne do tempfile
                    string fileTemp = fileName + "." + Guid.NewGuid().ToString("N") + ".tmp";
                    if (File.Exists(fileTemp))
                    {
                        File.Delete(fileTemp);
                    }
                    string url = getUrl();
                    client = new WebClient();
                    client.DownloadFileCompleted += new AsyncCompletedEventHandler(client_DownloadFileCompleted);
                    DownloadContext ctx = new DownloadContext();
                    ctx.fileName = fileName;
                    ctx.tempFileName = fileTemp;
                    // Returns before the download finishes. The swap happens in
                    // client_DownloadFileCompleted, which takes the same lock.
                    client.DownloadFileAsync(new Uri(url), fileTemp, ctx);
                    //timhle se pak v DownloadFileCompleted přepíše main soubor
                    return true;
                }
            }
            catch (Exception exc)
            {   //catch - nemel by se vubec projevit - pokud not-OK povedlo se nacist, pokud nepovedlo - vraci se FAIL a nyni se neprojevuje
                _Infrastructure.BaseShopManager.LogToDB(exc);
                return false;
            }
        }




        void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Cancelled or failed downloads leave the current file unchanged. Errors are only
            // logged.
            if (!e.Cancelled)
            {
                if (e.Error != null)
                {
                    _Infrastructure.BaseShopManager.LogToDB(e.Error);
                    DownloadContext failedCtx = e.UserState as DownloadContext;
                    try { if (failedCtx != null && File.Exists(failedCtx.tempFileName)) File.Delete(failedCtx.tempFileName); }
                    catch (Exception) { }
                }
                else
                {
                    lock (_locker)
                    {
                        DownloadContext ctx = e.UserState as DownloadContext;
                        if (ctx != null)
                        {
                            string fileTemp = ctx.tempFileName;
                            if (File.Exists(fileTemp))
                            {
                                if (File.Exists(ctx.fileName)) backupFile(ctx.fileName);
                                File.Move(fileTemp, ctx.fileName);
                            }
                        }
                    }
                }
            }
        }


        private void backupFile(string fileName)
        {//backup aktualniho souboru na .bak pro pripad padu pri generu noveho
            string fileBack = fileName + ".bak";
            // Only one backup is kept; the previous .bak is replaced.
            if (File.Exists(fileBack)) File.Delete(fileBack);
            File.Move(fileName, fileBack);
        }

        private class DownloadContext
        {
            public string fileName;
            public string tempFileName;
        }

        #endregion
    }
}
