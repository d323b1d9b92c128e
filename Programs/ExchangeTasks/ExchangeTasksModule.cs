/*
 * Implements the scheduler's task module for e-shop data-exchange jobs. It keeps a template list
 * of supported tasks and builds localized copies of it, turns stored task settings and action
 * names into display text, opens the protocol of a finished run, and checks whether a task's
 * connector can connect. Text comes from the language manager in the infrastructure passed to
 * Init, with built-in Czech defaults when a lookup gives nothing. Init must run before any
 * instance member that reads Infrastructure, otherwise those members throw on a null reference.
 * The static getTaskDescription overload works without an instance and takes its language manager
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.Money;
using Quaretix.InShop.DataExchange.DataConnectors.MoneyS5;
using Quaretix.InShop.DataExchange.DataConnectors.MoneySx;
using Quaretix.InShop.DataExchange.DataConnectors.Pohoda;
using Quaretix.InShop.DataExchange.DataConnectors.UniversalXML;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Modules.Scheduler;
using Quaretix.InShop.MoneyConnectors;
using Quaretix.InShop.MoneyS5Connectors;
using Quaretix.InShop.MoneySxConnectors;
using Quaretix.InShop.PohodaConnectors;
using Quaretix.InShop.UniversalXMLConnectors;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Each task ident (for example "MoneyExchange" or "ESReport") is compared as an exact string
    /// in the description methods. ShowTaskRunResult and TaskIsPrepared compare it in lower case,
    /// so any new task must be added consistently in all of these places.
    /// </summary>
    public class ExchangeTasksModule:ITaskModule
    {
        /// <summary>
        /// Infrastruktura modulu
        /// </summary>
        private TaskInfrastructure Infrastructure;
        /// <summary>
        /// Looks up the key under the "ExchangeTasks." prefix in the "ScheduledTasks" section.
        /// Without an infrastructure or language manager the key itself comes back unchanged.
        /// Otherwise the manager's result is returned as is, which may be null or empty, so callers
        /// must supply their own fallback.
        /// </summary>
        private string getText(string key) {
            if (Infrastructure != null && Infrastructure.LanguageManager!=null) 
                return Infrastructure.LanguageManager.GetString("ScheduledTasks", "ExchangeTasks." + key);
            else return key;
        }
        /// <summary>
        /// Static variant used where no instance exists. Unlike the instance overload, it replaces
        /// both a missing manager and a null or empty lookup result with the caller's default text,
        /// so the result is never empty unless def is.
        /// </summary>
        private static string getText(Quaretix.InShop.Designer.Languages.LanguageManager languageManager,string key,string def)
        {
            // A null manager goes straight to the default, with no lookup at all.
            if (languageManager == null) return def;
            string retVal = languageManager.GetString("ScheduledTasks", "ExchangeTasks." + key);
            if (string.IsNullOrEmpty(retVal)) return def;
            return retVal;
        }
        /// <summary>
        /// Vraci popis operace pro danou akci v editoru - zobrazi se v ProgressInfoBoxu
        /// </summary>
        /// <param name="actionName">Jmeno akce</param>
        /// <returns>Popis operace, pokud akce neni definovana, vraci actionName</returns>
        private string getActionTitle(string actionName)
        {
            // A null action gives an empty string. translateTaskAction treats that as "no title"
            // and returns the raw action.
            if (actionName == null) return string.Empty;
            // A localized title under "ActionTitle.<action>" wins. The built-in Czech texts below
            // are used only when that lookup yields null or empty.
            string retVal = getText("ActionTitle." + actionName);
            if (!string.IsNullOrEmpty(retVal)) return retVal;
            // Matching ignores case because the action is upper-cased first, so "login" and
            // "Login" both hit "LOGIN". Some entries are step names of an exchange and others are
            // data areas (catalogue, prices, orders); two cases share the same text.
            switch (actionName.ToUpper())
            {
                case "UPLOADTOSERVERFROMDB": return "Export a odeslání dat (Manager -> server)";
                case "DOWNLOADFROMSERVERTODB": return "Stažení dat (server -> Manager)";
                case "UPLOADDATAACTION": return "Odeslání dat na server";
                case "DATATRANSFORMATION": return "Transformace dat";
                case "IMPORTFROMESTOINSHOP": return "Import dat z ES do Manageru";
                case "ONLYIMPORT": return "Import dat z ES do Manageru";
                case "DATACHECKACTION": return "Kontrola dat";
                case "LOCALEXPORTACTION": return "Export dat z Manageru do souboru";
                case "REMOTEEXPORTACTION": return "Export dat na serveru";
                case "DBFILEEXPORTACTION": return "Export souborů z databáze (obrázky)";
                case "EXPORTPICTURESFROMDB": return "Export obrázků z DB";
                case "DATAPACKING": return "Komprese dat";
                case "UPLOADDATA": return "Upload dat na server";
                case "REMOTEMAKEDIRECTORY": return "Vytvoření adresáře na serveru";
                case "CSVTRANSFORM": return "Převod z CSV souboru";
                case "UPLOADDBFILESACTION": return "Upload souborů";
                case "UPLOADFILESTODB": return "Nahrát obrázky do serverové DB";
                case "DELETEUNREFERENCEDFILES": return "Smazat nadbytečné soubory (obrázky)";
                case "FINISHDOWNLOADACTION": return "Dokončovací operace";
                case "LOGIN": return "Přihlášení k datové výměně";
                case "UNPACKING": return "Rozbalení dat";
                case "DOWNLOADDATAACTION": return "Stažení dat ze serveru";
                case "LOCALIMPORTACTION": return "Import dat do DB";
                case "REMOTEIMPORTACTION": return "Import dat na serveru";
                case "REMOTEUNPACKING": return "Rozbalování dat na serveru";
                case "XSLTRANSFORMACTION": return "Transformace podle šablony";
                case "SENDMAILABOUTORDERSTATECHANGE": return "Odeslání emailů o změně stavu objednávek";
                case "REMOTEPREGENERATEACTION": return "Dokončení";
                case "GENERATEFRIENDLYURL": return "Vytvoření přátelských odkazů";
                case "CLEARCACHE": return "Smazání keše";
                case "STORESTATE": return "Stav skladu";
                case "CATALOGUE": return "Katalog";
                case "PRODUCT": return "Zboží";
                case "PRODUCTTEXTS": return "Texty zboží";
                case "PRICES": return "Ceny";
                case "INLEVELS": return "Zařazení do kategorií";
                case "PROPERTY": return "Vlastnosti";
                case "PROPERTYTEXTVALUE": return "Hodnoty vlastností";
                case "PRODUCTPROPERTYREFINEMENT": return "Přiřazení vlastností ke zboží";
                case "ORDER": return "Objednávky";
                case "ORDEREDPRODUCT": return "Objednané zboží";
                case "CUSTOMER": return "Zákazníci";
                case "LANGUAGE": return "Jazyky";
                case "PRICELIST": return "Ceníky";
                case "LEVEL": return "Kategorie";
            }
            // Unknown actions are shown under their own name rather than as blank.
            return actionName;
        }
        /// <summary>
        /// Zobrazitelny popis jednotlive polozky seznamu uloh
        /// </summary>
        public static string getTaskDescription(Quaretix.InShop.Modules.Scheduler.TaskBase task,Quaretix.InShop.Designer.Languages.LanguageManager languageManager)
        {
            // Wraps the generic task so its stored settings can be read as named flags (Catalog,
            // Store, Import, Export, Orders, Customers, ModeIsAll). The flags drive every exchange
            // branch below.
            var esTask = new ESTaskData(task);
            // The identifiers are tested one by one in this order, and the first match returns. An
            // identifier matched by none of them falls through to the raw TaskIdent at the end.
            if (task.TaskIdent == "Test")
            {
                return "Testovací úloha";
            }
            // The description of a report task has three parts: a period label taken from Num1, an
            // optional connector prefix taken from Str1, and a trailing list of refreshed areas,
            // also taken from Str1.
            if (task.TaskIdent == "ESReport")
            {
                string retVal = string.Empty;
                // Num1 holds the report period for ESReport tasks. Values outside the enum fall
                // back to the generic "regular report" label.
                switch ((ESReportTaskSetting.PeriodEnum)task.Num1)
                {
                    // Each period label is localized under its own key, with a Czech default. Any
                    // other Num1 value falls to the regular-report default.
                    case ESReportTaskSetting.PeriodEnum.Day: retVal = getText(languageManager, "DailyReport", "Denní report"); break;
                    case ESReportTaskSetting.PeriodEnum.Week: retVal = getText(languageManager, "WeeklyReport", "Týdenní report"); break;
                    case ESReportTaskSetting.PeriodEnum.Month: retVal = getText(languageManager, "MonthlyReport", "Měsíční report"); break;
                    default: retVal = getText(languageManager, "RegularReport", "Pravidelný report"); break;
                }
                string txt2 = string.Empty;
                // Any non-empty Str1 first sets the generic "aktualizace" word. A matching
                // "catalog" substring replaces it outright, while orders and customers are
                // appended after it.
                if (!string.IsNullOrEmpty(task.Str1)) txt2 = getText(languageManager, "AgendRefresh", "aktualizace");
                // Catalog, orders and customers are matched as lower-case substrings and appended
                // in this fixed order. Each later part is joined with the localized "and". A null
                // Str1 matches none of them.
                string areas = (task.Str1 ?? string.Empty).ToLower();
                if (areas.Contains("catalog"))
                {
                    // This is an assignment, not an append, so a catalogue match drops the generic
                    // word set just above.
                    txt2 = getText(languageManager, "CatalogRefresh", "katalogu");
                }
                if (areas.Contains("order"))
                {
                    if (!string.IsNullOrEmpty(txt2)) txt2 = txt2 + " " + getText(languageManager, "and", "a");
                    txt2 += getText(languageManager, "OrdersRefresh", "objednávek");
                }
                if (areas.Contains("customer"))
                {
                    if (!string.IsNullOrEmpty(txt2)) txt2 = txt2 + " " + getText(languageManager, "and", "a");
                    txt2 += getText(languageManager, "CustomersRefresh", "zákazníků");
                }
                // The leading space separates the area text from the period label when the two are
                // concatenated at the end.
                if (!string.IsNullOrEmpty(txt2)) txt2 = " " + txt2;
                // Exact, case-sensitive match on the four connector identifiers only. Any other
                // Str1 leaves the period label without a prefix. Worked trace: Num1 = Week and
                // Str1 = "MoneyExchange" give "Týdenní report", then " aktualizace" (no area
                // substring matches "moneyexchange"), so the result is "Money S3:Týdenní report
                // aktualizace".
                switch (task.Str1)
                {
                    case "MoneyS5Exchange": retVal = "Money S5:" + retVal; break;
                    case "MoneySxExchange": retVal = "Money Sx (S4/S5):" + retVal; break;
                    case "MoneyExchange": retVal = "Money S3:" + retVal; ; break;
                    case "PohodaExchange": retVal = "Pohoda:" + retVal; ; break;
                }
                // The prefix already carries its colon, and txt2 is either empty or starts with a
                // space, so the parts join without extra separators.
                return retVal + txt2;
            }
            // Fixed Czech text, with no localization lookup for this task.
            if (task.TaskIdent == "ClearExchangeData")
            {
                return "Smazání dat z logovacích složek";
            }
            // The two newer Money connectors share one description builder and differ only in the
            // key prefix ("MS5" or "MSX") and in the name used in the default texts.
            if (task.TaskIdent == "MoneyS5Exchange")
            {
                return getMoneySxS5TaskDescription(languageManager, esTask,"MS5", "Money S5");
            }
            if (task.TaskIdent == "MoneySxExchange")
            {
                return getMoneySxS5TaskDescription(languageManager, esTask, "MSX", "Money Sx (S4/S5)");
            }
            // Checked in a fixed order: a catalogue import first, then a stock-state import, then
            // a key assembled from the remaining flags.
            if (task.TaskIdent == "MoneyExchange")
            {
                if (esTask.Catalog)
                {
                    if (esTask.ModeIsAll)
                        return getText(languageManager, "Money.ImportCatalogAll", "Money: Import celého katalogu");
                    else return getText(languageManager, "Money.ImportCatalogChange", "Money: Import celého katalogu");
                }
                else
                    if (esTask.Store)
                    {
                        // Reached only when Catalog is false and Store is true.
                        return getText(languageManager, "Money.ImportStoreState", "Money: Import stavu skladu");
                    }
                    else
                    {
                        // The key concatenates the set flags in a fixed order and ends with All or
                        // Change. For example, Export and Orders with ModeIsAll false give
                        // "Money.ExportOrdersChange".
                        var key = "Money.";
                        if (esTask.Import) key += "Import";
                        if (esTask.Export) key += "Export";
                        if (esTask.Orders) key += "Orders";
                        if (esTask.Customers) key += "Customers";
                        if (esTask.Catalog) key += "Catalog";
                        if (esTask.ModeIsAll) key += "All";
                        else key += "Change";
                        // The assembled key doubles as the default text, so a missing translation
                        // shows the raw key instead of an empty label.
                        return getText(languageManager, key, key);
                    }
            }
            // The same branching as the MoneyExchange case, but with the "Pohoda." key prefix and
            // Pohoda default texts.
            if (task.TaskIdent == "PohodaExchange")
            {
                if (esTask.Catalog)
                {
                    if (esTask.ModeIsAll)
                        return getText(languageManager, "Pohoda.ImportCatalogAll", "Pohoda: Import celého katalogu z Pohody");
                    else return getText(languageManager, "Pohoda.ImportCatalogChange", "Pohoda: Import celého katalogu z Pohody");
                }
                else
                    if (esTask.Store)
                    {
                        return getText(languageManager, "Pohoda.ImportStoreState", "Pohoda: Import stavu skladu");
                    }
                    else
                    {
                        // The key is built as for Money. For example, Import and Customers with
                        // ModeIsAll true give "Pohoda.ImportCustomersAll".
                        var key = "Pohoda.";
                        if (esTask.Import) key += "Import";
                        if (esTask.Export) key += "Export";
                        if (esTask.Orders) key += "Orders";
                        if (esTask.Customers) key += "Customers";
                        if (esTask.Catalog) key += "Catalog";
                        if (esTask.ModeIsAll) key += "All";
                        else key += "Change";
                        // A missing translation again shows the key itself.
                        return getText(languageManager, key, key);
                    }
            }
            // Tasks without a special description (for example RefreshOrders, UpdateCatalogue,
            // UniversalXMLExchange, GenerateAvailabilityFeed) are shown by their identifier.
            return task.TaskIdent;
            
        }
        /// <summary>
        /// Shared by MoneyS5Exchange and MoneySxExchange. txtKey prefixes every localization key,
        /// and defName starts every default text. For example, txtKey "MS5" with Store set looks up
        /// "MS5.ImportStoreState" and falls back to "Money S5: Import stavu skladu".
        /// </summary>
        private static string getMoneySxS5TaskDescription(Quaretix.InShop.Designer.Languages.LanguageManager languageManager, ESTaskData esTask, string txtKey, string defName)
        {
            // Same precedence as the other exchange branches: Catalog, then Store, then the
            // assembled key.
            if (esTask.Catalog)
            {
                if (esTask.ModeIsAll)
                    return getText(languageManager, txtKey + ".ImportCatalogAll",defName+ ": Import celého katalogu" );
                else return getText(languageManager, txtKey + ".ImportCatalogChange",defName+ ": Import celého katalogu");
            }
            else
                if (esTask.Store)
                {
                    return getText(languageManager, txtKey + ".ImportStoreState", defName + ": Import stavu skladu");
                }
                else
                {
                    // With Import set and ModeIsAll false, this builds "MSX.ImportChange" for the
                    // Sx connector.
                    var key = txtKey + ".";
                    if (esTask.Import) key += "Import";
                    if (esTask.Export) key += "Export";
                    if (esTask.Orders) key += "Orders";
                    if (esTask.Customers) key += "Customers";
                    if (esTask.Catalog) key += "Catalog";
                    if (esTask.ModeIsAll) key += "All";
                    else key += "Change";
                    // The key serves as its own default, so an untranslated combination is still
                    // visible.
                    return getText(languageManager, key, key);
                }
        }
        /// <summary>
        /// Vraci seznam podporovanych uloh
        /// </summary>
        public List<TaskInfo> getTasks(string LangCode)
        {
            // The language is switched only when none is selected yet, or when a non-empty
            // LangCode differs from the current one. An empty or null LangCode keeps any language
            // already selected.
            if (Infrastructure != null && Infrastructure.LanguageManager != null)
            {
                // When no language is selected at all, SelectLanguage is called even if LangCode
                // is null or empty.
                if (Infrastructure.LanguageManager.SelectedLanguage == null ||
                    (!string.IsNullOrEmpty(LangCode) && Infrastructure.LanguageManager.SelectedLanguage.LanguageCode != LangCode)
                    )
                    Infrastructure.LanguageManager.SelectLanguage(LangCode);
            }
            // A new list of new TaskInfo objects is returned on every call, so callers can change
            // labels without touching the shared myTasks templates.
            List<TaskInfo> retVal = new List<TaskInfo>();
            foreach (TaskInfo aInfo in myTasks)
            {
                // The label and description are looked up as "<ident>.name" and
                // "<ident>.description" under the ExchangeTasks prefix.
                TaskInfo newInfo = new TaskInfo(aInfo.TaskIdent);
                newInfo.Label = getText(aInfo.TaskIdent + ".name");
                // A null or empty translation falls back to the identifier, so the list never
                // shows a blank label. Descriptions get no such fallback.
                if (string.IsNullOrEmpty(newInfo.Label)) newInfo.Label = aInfo.TaskIdent;
                newInfo.Description = getText(aInfo.TaskIdent + ".description");
                                        
                // Exactly these five connector-backed tasks are marked as exchange tasks. The same
                // five identifiers have connector managers in TaskIsPrepared and protocol folders
                // in ShowTaskRunResult.
                if(aInfo.TaskIdent=="MoneyExchange" || aInfo.TaskIdent=="PohodaExchange" || 
                    aInfo.TaskIdent== "MoneyS5Exchange" || aInfo.TaskIdent== "MoneySxExchange" 
                    || aInfo.TaskIdent== "UniversalXMLExchange")
                    newInfo.IsESExchangeTask=true;
                // The editor type comes from the template, so a task registered with a null editor
                // (Test) keeps null here.
                newInfo.EditControlType = aInfo.EditControlType;
                retVal.Add(newInfo);
            }
            return retVal;

        }

        /// <summary>
        /// Inicializace modulu
        /// </summary>
        /// <param name="infrastructure">Infrastruktura modulu</param>
        public void Init(Quaretix.InShop.Modules.Scheduler.TaskInfrastructure infrastructure)
        {
            // Stores the shared infrastructure. Every instance member that reads
            // Infrastructure.LanguageManager or creates a designer infrastructure depends on this
            // call having run.
            Infrastructure = infrastructure;

        }
        /// <summary>
        /// Zobrazitelny popis jednotlive polozky seznamu uloh
        /// </summary>
        public string getTaskDescription(TaskBase task)
        {
            // Reads Infrastructure directly, so calling this before Init throws.
            return getTaskDescription(task,Infrastructure.LanguageManager);
        }
        /// <summary>
        /// The task argument is not consulted; the title depends only on the action name.
        /// </summary>
        public string translateTaskAction(TaskBase task, string action)
        {
            string retVal = getActionTitle(action);
            // An empty title arises only for a null or empty action, so a null action is returned
            // as null.
            if (string.IsNullOrEmpty(retVal)) return action;
            return retVal;
        }
        /// <summary>
        /// Prelozi parametr ulohy na popis pro prihlasovaci dialog
        /// </summary>
        public string translateTaskAction(string taskIdent, string action)
        {
            // Same result as the TaskBase overload. Only the action name matters, not the task
            // identifier.
            string retVal = getActionTitle(action);
            if (string.IsNullOrEmpty(retVal)) return action;
            return retVal;
        }
        /// <summary>
        /// Převede log dir ve formátu dd-MM-yyyy-Hh-mm-ss na datum..
        /// </summary>
        private static DateTime splitLogDirName(string logDirName)
        {
            // Preset to MinValue; a failed parse also leaves MinValue in the out value.
            DateTime retVal = DateTime.MinValue;
            // Needs the exact pattern day-month-year-hour-minute-second, with dashes and two-digit
            // fields. A folder or file name in any other form yields year 1 and month 1. The
            // boolean result is ignored.
            DateTime.TryParseExact(logDirName, "dd-MM-yyyy-HH-mm-ss", null, System.Globalization.DateTimeStyles.AssumeLocal, out retVal);
            return retVal;
        }
        /// <summary>
        /// Vrati nazev zlozky ve formatu mm-yyyy
        /// </summary>
        private static string getMonthYearDirName(int loadYear, int loadMonth)
        {
            // Only the month is padded to two digits; the year is written as is. The MinValue
            // fallback (year 1, month 1) therefore becomes "01-1".
            string monthStr = loadMonth.ToString();
            // Month 3 becomes "03", and month 11 stays "11".
            if (monthStr.Length == 1) monthStr = "0" + monthStr;
            return monthStr + "-" + loadYear.ToString();
        }
        /// <summary>
        /// Zobrazi vysledek spusteni datove vymeny
        /// </summary>
        /// <param name="ResultContext">Jmeno logovaci slozky nebo jmeno souboru kde je ulozeno protokolu datove vymeny</param>
        public void ShowTaskRunResult(ScheduledTask task, int IDRunTask, string ResultContext)
        {
            // For every connector-based task, ResultContext is a log folder name. Up to four
            // places are tried in order: the log folder itself, the old-log folder, then the month
            // subfolder "MM-yyyy" of each. The first that exists is opened in the result form.
            if (task.TaskIdent.ToLower()=="moneys5exchange")
            {
                // Deploy supplies the connector's setup object, whose LogFolder and OldLogFolder
                // are the roots searched below.
                string dirMoneyS5Connector = DataConnectorDeployer.GetConfigPath(typeof(MoneyS5Connector));
                MoneyS5Setuper setuper = DataConnectorDeployer.Deploy<MoneyS5Setuper>(typeof(MoneyS5Connector));
                // Primary candidate: the run's folder directly under the current log root.
                string LogFolder = System.IO.Path.Combine(setuper.LogFolder, ResultContext);
                string OldLogFolder = System.IO.Path.Combine(setuper.OldLogFolder, ResultContext);
                // The month subfolder is derived from the run's folder name. A name that does not
                // parse gives the "01-1" subfolder, which normally matches nothing.
                DateTime dtDirName = splitLogDirName(ResultContext);
                string monthName = getMonthYearDirName(dtDirName.Year, dtDirName.Month);
                //q a jeste tam nekde mohou byt stare protokoly
                string LogFolder2 = System.IO.Path.Combine(System.IO.Path.Combine(setuper.LogFolder, monthName), ResultContext);
                // Fourth candidate: the same month subfolder under the old-log root.
                string OldLogFolder2 = System.IO.Path.Combine(System.IO.Path.Combine(setuper.OldLogFolder, monthName), ResultContext);

                // The old-log root is tried only when the primary path is missing.
                if (!System.IO.Directory.Exists(LogFolder) && System.IO.Directory.Exists(OldLogFolder))
                {
                    
                    LogFolder = OldLogFolder;
                }
                // The month subfolders are searched only after both direct paths fail, the current
                // root before the old one.
                if (!System.IO.Directory.Exists(LogFolder))
                {
                    if (System.IO.Directory.Exists(LogFolder2))
                        LogFolder = LogFolder2;
                    else if (System.IO.Directory.Exists(OldLogFolder2))
                        LogFolder = OldLogFolder2;
                }
                // If nothing exists, LogFolder still holds the primary path, and the error message
                // reports that path.
                if (System.IO.Directory.Exists(LogFolder))
                {
                    FormDCExchangeResult f = new FormDCExchangeResult(Infrastructure.LanguageManager);
                    f.ProtocolPath = LogFolder;
                    f.ShowDialog();
                }
                else
                {
                    // The "{0}" placeholder in the default text receives the path, so a localized
                    // version of this message must keep a {0} as well.
                    string msg = string.Format(getText(Infrastructure.LanguageManager, "msgLogDirectoryNotFound", "Lituji, logovací složka \"{0}\" nebyla nalezena!"), LogFolder);
                    string caption = getText(Infrastructure.LanguageManager, "captionLogNotFound", "Informace nejsou k dispozici");
                    MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // This is a separate if, not part of an else-if chain with the S5 block above. After
            // the S5 branch runs, the chain starting here is still evaluated, but none of its
            // identifiers equals "moneysxexchange"'s neighbours, so no second branch runs for an
            // S5 task.
            if (task.TaskIdent.ToLower() == "moneysxexchange")
            {
                string dirMoneySxConnector = DataConnectorDeployer.GetConfigPath(typeof(MoneySxConnector));
                MoneySxSetuper setuper = DataConnectorDeployer.Deploy<MoneySxSetuper>(typeof(MoneySxConnector));
                string LogFolder = System.IO.Path.Combine(setuper.LogFolder, ResultContext);
                string OldLogFolder = System.IO.Path.Combine(setuper.OldLogFolder, ResultContext);
                DateTime dtDirName = splitLogDirName(ResultContext);
                string monthName = getMonthYearDirName(dtDirName.Year, dtDirName.Month);
                //q a jeste tam nekde mohou byt stare protokoly
                string LogFolder2 = System.IO.Path.Combine(System.IO.Path.Combine(setuper.LogFolder, monthName), ResultContext);
                string OldLogFolder2 = System.IO.Path.Combine(System.IO.Path.Combine(setuper.OldLogFolder, monthName), ResultContext);
                if (!System.IO.Directory.Exists(LogFolder) && System.IO.Directory.Exists(OldLogFolder))
                {
                    
                    LogFolder = OldLogFolder;
                }
                if (!System.IO.Directory.Exists(LogFolder))
                {
                    if (System.IO.Directory.Exists(LogFolder2))
                        LogFolder = LogFolder2;
                    else if (System.IO.Directory.Exists(OldLogFolder2))
                        LogFolder = OldLogFolder2;
                }
                if (System.IO.Directory.Exists(LogFolder))
                {
                    FormDCExchangeResult f = new FormDCExchangeResult(Infrastructure.LanguageManager);
                    f.ProtocolPath = LogFolder;
                    f.ShowDialog();
                }
                else
                {
                    string msg = string.Format(getText(Infrastructure.LanguageManager, "msgLogDirectoryNotFound", "Lituji, logovací složka \"{0}\" nebyla nalezena!"), LogFolder);
                    string caption = getText(Infrastructure.LanguageManager, "captionLogNotFound", "Informace nejsou k dispozici");
                    MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (task.TaskIdent.ToLower() == "moneyexchange")
            {
                // The same four-step folder search as above, against the Money S3 connector's
                // roots.
                string dirMoneyConnector = DataConnectorDeployer.GetConfigPath(typeof(MoneyConnector));
                MoneySetuper setuper = DataConnectorDeployer.Deploy<MoneySetuper>(typeof(MoneyConnector));
                string LogFolder = System.IO.Path.Combine(setuper.LogFolder, ResultContext);
                string OldLogFolder = System.IO.Path.Combine(setuper.OldLogFolder, ResultContext);
                DateTime dtDirName = splitLogDirName(ResultContext);
                string monthName = getMonthYearDirName(dtDirName.Year, dtDirName.Month);
                //q a jeste tam nekde mohou byt stare protokoly
                string LogFolder2 = System.IO.Path.Combine(System.IO.Path.Combine(setuper.LogFolder, monthName), ResultContext);
                string OldLogFolder2 = System.IO.Path.Combine(System.IO.Path.Combine(setuper.OldLogFolder, monthName), ResultContext);
                if (!System.IO.Directory.Exists(LogFolder) && System.IO.Directory.Exists(OldLogFolder))
                {
                    
                    LogFolder = OldLogFolder;
                }
                if (!System.IO.Directory.Exists(LogFolder))
                {
                    if (System.IO.Directory.Exists(LogFolder2))
                        LogFolder = LogFolder2;
                    else if (System.IO.Directory.Exists(OldLogFolder2))
                        LogFolder = OldLogFolder2;
                }
                if (System.IO.Directory.Exists(LogFolder))
                {
                    FormDCExchangeResult f = new FormDCExchangeResult(Infrastructure.LanguageManager);
                    f.ProtocolPath = LogFolder;
                    f.ShowDialog();
                }
                else
                {
                    string msg = string.Format(getText(Infrastructure.LanguageManager, "msgLogDirectoryNotFound", "Lituji, logovací složka \"{0}\" nebyla nalezena!"), LogFolder);
                    string caption = getText(Infrastructure.LanguageManager, "captionLogNotFound", "Informace nejsou k dispozici");
                    MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (task.TaskIdent.ToLower() == "pohodaexchange")
            {
                // The same folder search, against the Pohoda connector's roots.
                string dirPohodaConnector = DataConnectorDeployer.GetConfigPath(typeof(PohodaConnector));
                PohodaSetuper setuper = DataConnectorDeployer.Deploy<PohodaSetuper>(typeof(PohodaConnector));
                string LogFolder = System.IO.Path.Combine(setuper.LogFolder, ResultContext);
                string OldLogFolder = System.IO.Path.Combine(setuper.OldLogFolder, ResultContext);
                DateTime dtDirName = splitLogDirName(ResultContext);
                string monthName = getMonthYearDirName(dtDirName.Year, dtDirName.Month);
                //q a jeste tam nekde mohou byt stare protokoly
                string LogFolder2 = System.IO.Path.Combine(System.IO.Path.Combine(setuper.LogFolder, monthName), ResultContext);
                string OldLogFolder2 = System.IO.Path.Combine(System.IO.Path.Combine(setuper.OldLogFolder, monthName), ResultContext);
                if (!System.IO.Directory.Exists(LogFolder) && System.IO.Directory.Exists(OldLogFolder))
                {
                    
                    LogFolder = OldLogFolder;
                }
                if (!System.IO.Directory.Exists(LogFolder))
                {
                    if (System.IO.Directory.Exists(LogFolder2))
                        LogFolder = LogFolder2;
                    else if (System.IO.Directory.Exists(OldLogFolder2))
                        LogFolder = OldLogFolder2;
                }
                if (System.IO.Directory.Exists(LogFolder))
                {
                    FormDCExchangeResult f = new FormDCExchangeResult(Infrastructure.LanguageManager);
                    f.ProtocolPath = LogFolder;
                    f.ShowDialog();
                }
                else
                {
                    string msg = string.Format(getText(Infrastructure.LanguageManager, "msgLogDirectoryNotFound", "Lituji, logovací složka \"{0}\" nebyla nalezena!"), LogFolder);
                    string caption = getText(Infrastructure.LanguageManager, "captionLogNotFound", "Informace nejsou k dispozici");
                    MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            } else if (task.TaskIdent.ToLower() == "universalxmlexchange")
            {
                // The same folder search, against the universal XML connector's roots.
                string dirUniversalXMLConnector = DataConnectorDeployer.GetConfigPath(typeof(UniversalXMLConnector));
                UniversalXMLSetuper setuper = DataConnectorDeployer.Deploy<UniversalXMLSetuper>(typeof(UniversalXMLConnector));
                string LogFolder = System.IO.Path.Combine(setuper.LogFolder, ResultContext);
                string OldLogFolder = System.IO.Path.Combine(setuper.OldLogFolder, ResultContext);
                DateTime dtDirName = splitLogDirName(ResultContext);
                string monthName = getMonthYearDirName(dtDirName.Year, dtDirName.Month);
                //q a jeste tam nekde mohou byt stare protokoly
                string LogFolder2 = System.IO.Path.Combine(System.IO.Path.Combine(setuper.LogFolder, monthName), ResultContext);
                string OldLogFolder2 = System.IO.Path.Combine(System.IO.Path.Combine(setuper.OldLogFolder, monthName), ResultContext);

                if (!System.IO.Directory.Exists(LogFolder) && System.IO.Directory.Exists(OldLogFolder)) {
                    
                    LogFolder = OldLogFolder;
                }
                if (!System.IO.Directory.Exists(LogFolder))
                {
                    if (System.IO.Directory.Exists(LogFolder2))
                        LogFolder = LogFolder2;
                    else if (System.IO.Directory.Exists(OldLogFolder2))
                        LogFolder = OldLogFolder2;
                }
                if (System.IO.Directory.Exists(LogFolder))
                {
                    FormDCExchangeResult f = new FormDCExchangeResult(Infrastructure.LanguageManager);
                    f.ProtocolPath = LogFolder;
                    f.ShowDialog();
                }
                else
                {
                    string msg = string.Format(getText(Infrastructure.LanguageManager, "msgLogDirectoryNotFound", "Lituji, logovací složka \"{0}\" nebyla nalezena!"), LogFolder);
                    string caption = getText(Infrastructure.LanguageManager, "captionLogNotFound", "Informace nejsou k dispozici");
                    MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (task.TaskIdent.ToLower() == "refreshorders" || task.TaskIdent.ToLower() == "updatecatalogue")
            {
                // For these two tasks, ResultContext is a protocol file name inside a fixed folder
                // under the user's Documents, not a folder name.
                string retVal = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "InShop4\\Datové výměny");
                string LogFolder = System.IO.Path.Combine(retVal, ResultContext);
                // Checked with File.Exists, because this path must be a file. A directory with
                // that name does not count as found.
                if (System.IO.File.Exists(LogFolder))
                {
                    Quaretix.InShop.DataExchange.ProtocolForm f = new Quaretix.InShop.DataExchange.ProtocolForm(Infrastructure.LanguageManager);
                    f.ProtocolFile = LogFolder;
                    f.ShowDialog();
                }
                else
                {
                    // This branch uses the same localization key as the folder case, so a
                    // translation replaces this file-specific default text too.
                    string msg = string.Format(getText(Infrastructure.LanguageManager, "msgLogDirectoryNotFound", "Lituji, protokol datové výměny \"{0}\" nebyl nalezen!"), LogFolder);
                    string caption = getText(Infrastructure.LanguageManager, "captionLogNotFound", "Informace nejsou k dispozici");
                    MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (task.TaskIdent.ToLower() == "esreport")
            {
            }
        }

        /// <summary>
        /// Pole seznamu podporovanych uloh..
        /// </summary>
        private TaskInfo[] myTasks ={
                                    new TaskInfo("Test",null),
                                    new TaskInfo("RefreshOrders",typeof(RefreshOrdersTaskEdit)),
                                    new TaskInfo("UpdateCatalogue",typeof(UpdateCatalogueTaskEdit)),
                                    new TaskInfo("MoneyS5Exchange",typeof(MoneyS5TaskEdit)),
                                    new TaskInfo("MoneyExchange",typeof(BaseESTaskEdit)),
                                    new TaskInfo("PohodaExchange",typeof(BaseESTaskEdit)),
                                    new TaskInfo("MoneySxExchange",typeof(MoneySxTaskEdit)),
                                    new TaskInfo("UniversalXMLExchange",typeof(BaseESTaskEdit)),
                                    new TaskInfo("ClearExchangeData",typeof(ClearExchangeDataTaskEdit)),
                                    new TaskInfo("ESReport",typeof(ESReportTaskEdit)),
                                    new TaskInfo("GenerateAvailabilityFeed",typeof(GenerateAvailabilityFeedTaskEdit))
                                                };

        /// <summary>
        /// Vraci informaci o tom, zda je mozno zadanou ulohu spust (napr. u money se zkusi poznat zda je pristupne spojeni k money..)
        /// </summary>
        public bool TaskIsPrepared(string taskIdent)
        {
            // The designer infrastructure is created outside the try block, so an exception thrown
            // while creating it reaches the caller instead of turning into false.
            Quaretix.InShop.Designer.Modules.DesignerInfrastructure di = Infrastructure.createDesignerInfrastructure();
            // Any exception from choosing the connector manager or from the connection check,
            // including a null taskIdent failing on ToLower, turns into false.
            try
            {
                DataConnectorManager dcm=null;
                // The identifier is lower-cased, so "MoneyExchange" and "moneyexchange" select the
                // same manager.
                switch (taskIdent.ToLower())
                {
                    case "moneys5exchange":
                        dcm = new MoneyS5ConnectorManager(di);
                        break;
                    case "moneysxexchange":
                        dcm = new MoneySxConnectorManager(di);
                        break;
                    case "moneyexchange":
                        dcm = new MoneyConnectorManager(di);
                        break;
                    case "pohodaexchange":
                        dcm = new PohodaConnectorManager(di);
                        break;
                    case "universalxmlexchange":
                        dcm = new UniversalXMLConnectorManager(di);
                        break;
                }
                // Tasks without a connector manager (Test, RefreshOrders, ESReport and the others)
                // count as always ready. Only the five exchange tasks depend on a live connection
                // check.
                if (dcm != null)
                    return dcm.IsConnected();
                else return true;
            }
            catch (Exception) { return false; }
        }


    }


}
