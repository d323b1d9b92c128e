/*
 * Turns the generic numeric and text slots of a scheduler task into named flags for an exchange
 * with an economic system, and back again. The constructor decodes Num1, Num2, Str1 and Str2, an
 * editor changes the public fields, and Save writes all four slots again. Agendas and options are
 * stored as ';'-separated names: they are split by a shared helper on the way in and joined in a
 * fixed order on the way out.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Parametry úlohy výměny s ES uložené v TaskBase: Num1 je směr (0 = import z ES, 1 = export
    /// do ES), Num2 rozsah (1 = vše, jinak jen změny), Str1 agendy oddělené ';' (Catalog, Store,
    /// Orders, Customers), Str2 volby oddělené ';' (Mirror, WithFiles).
    /// </summary>
    public class ESTaskData
    {
        public const int DirectionImport = 0;
        public const int DirectionExport = 1;
        /// <summary>
        /// Only the exact value 1 means all; the constructor reads every other Num2 as changes, not
        /// just ModeChanges.
        /// </summary>
        public const int ModeAll = 1;
        public const int ModeChanges = 0;

        /// <summary>
        /// These names are the stored form in Str1 and Str2, so renaming one makes existing tasks
        /// lose that flag when they are read.
        /// </summary>
        private const string AgendCatalog = "Catalog";
        private const string AgendStore = "Store";
        private const string AgendOrders = "Orders";
        private const string AgendCustomers = "Customers";
        private const string OptionMirror = "Mirror";
        private const string OptionWithFiles = "WithFiles";

        /// <summary>
        /// The constructor always sets Import as the opposite of Export, and Save derives the
        /// stored direction from Export alone.
        /// </summary>
        public bool Import;
        public bool Export;
        public bool ModeIsAll;
        public bool Catalog;
        public bool Store;
        public bool Orders;
        public bool Customers;
        public bool Mirror;
        public bool WithFiles;

        public ESTaskData(TaskBase task)
        {
            // int.MinValue (nenastaveno) se čte jako import a změny
            Export = task.Num1 == DirectionExport;
            Import = !Export;
            ModeIsAll = task.Num2 == ModeAll;
            // Names are matched exactly and case-sensitively after trimming, so " Orders ;catalog"
            // sets Orders but not Catalog.
            List<string> agends = split(task.Str1);
            Catalog = agends.Contains(AgendCatalog);
            Store = agends.Contains(AgendStore);
            Orders = agends.Contains(AgendOrders);
            Customers = agends.Contains(AgendCustomers);
            List<string> options = split(task.Str2);
            Mirror = options.Contains(OptionMirror);
            WithFiles = options.Contains(OptionWithFiles);
        }

        /// <summary>
        /// Zapíše parametry zpět do úlohy.
        /// </summary>
        public void Save(TaskBase task)
        {
            task.Num1 = Export ? DirectionExport : DirectionImport;
            task.Num2 = ModeIsAll ? ModeAll : ModeChanges;
            List<string> agends = new List<string>();
            if (Catalog) agends.Add(AgendCatalog);
            if (Store) agends.Add(AgendStore);
            if (Orders) agends.Add(AgendOrders);
            if (Customers) agends.Add(AgendCustomers);
            // The output order is always Catalog, Store, Orders, Customers; with no flags set,
            // Str1 becomes an empty string.
            task.Str1 = String.Join(";", agends.ToArray());
            List<string> options = new List<string>();
            if (Mirror) options.Add(OptionMirror);
            if (WithFiles) options.Add(OptionWithFiles);
            task.Str2 = String.Join(";", options.ToArray());
        }

        /// <summary>
        /// Null or empty input gives an empty list. Empty and blank parts are dropped and
        /// duplicates are kept, so "Store;;Store" yields two entries.
        /// </summary>
        private static List<string> split(string value)
        {
            List<string> retVal = new List<string>();
            if (String.IsNullOrEmpty(value))
                return retVal;
            foreach (string part in value.Split(';'))
                if (part.Trim().Length > 0)
                    retVal.Add(part.Trim());
            return retVal;
        }
    }
}
