/*
 * Reads a SQL script, splits it into batches at lines that hold only the separator word, and runs
 * each batch as a non-query on SQL Server. Text replacements come from key=value lines in a
 * sibling ".rep" file. Before execution they are applied to every batch. Fill the batches with
 * LoadCommandsFromFile, set ConnectionString or pass an open connection, then call
 * ExecuteCommands. Progress fires after each batch, and ActualCommand keeps the text of the batch
 * most recently sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data.SqlClient;
using System.Text;
using System.Linq;

namespace Quaretix.InShop.Designer
{
    public class CommandExecutor
    {
        /// <summary>
        /// The trimmed line is compared to this without regard to case, so "GO" and "Go" split
        /// batches but "go 5" stays inside the batch.
        /// </summary>
        private const string COMMAND_SEPARATOR = "go";

        private string connectionString;
        private Hashtable replaceTable = new Hashtable();
        private List<string> commands = new List<string>();

        private object tag;

        public event OnProgress Progress;

        public delegate void OnProgress(object sender, int index, int max);

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public Hashtable ReplaceTable
        {
            get { return replaceTable; }
        }

        public List<string> Commands
        {
            get { return commands; }
        }

        /// <summary>
        /// Splits each line at its first '=' and trims both sides, so " $DB$ = Shop=1 " gives key
        /// "$DB$" and value "Shop=1". Lines with no '=' and lines with an empty key are skipped. A
        /// repeated key makes Hashtable.Add throw. A missing file gives an empty table.
        /// </summary>
        public static Hashtable GetReplTable(string FileName)
        {
            Hashtable replTable = new Hashtable();
            if (File.Exists(FileName))
            {
                using (StreamReader sr = new StreamReader(FileName))
                {
                    replTable.Clear();
                    while (!sr.EndOfStream)
                    {
                        string actLine = sr.ReadLine();
                        int equalMarkPos = actLine.IndexOf('=');
                        if (equalMarkPos >= 0)
                        {
                            string key = actLine.Substring(0, equalMarkPos).Trim();
                            string value = actLine.Substring(equalMarkPos + 1, actLine.Length - equalMarkPos - 1).Trim();
                            if (key != string.Empty)
                                replTable.Add(key, value);
                        }
                    }
                }
            }
            return replTable;
        }

        public void LoadCommandsFromFile(string fileName)
        {
            // Batches are reset on every call. The replacement table is cleared only when a ".rep"
            // file exists, so older replacements stay in place otherwise.
            commands.Clear();

            // For "setup.sql" the replacements are read from "setup.sql.rep", using the same
            // key=value parsing as GetReplTable.
            string replacementsFileName = fileName + ".rep";
            if (File.Exists(replacementsFileName))
            {
                using (StreamReader sr = new StreamReader(replacementsFileName))
                {
                    replaceTable.Clear();
                    while (!sr.EndOfStream)
                    {
                        string actLine = sr.ReadLine();
                        int equalMarkPos = actLine.IndexOf('=');
                        if (equalMarkPos >= 0)
                        {
                            string key = actLine.Substring(0, equalMarkPos).Trim();
                            string value = actLine.Substring(equalMarkPos + 1, actLine.Length - equalMarkPos - 1).Trim();
                            if (key != string.Empty)
                                replaceTable.Add(key, value);
                        }
                    }
                }                
            }
            if (File.Exists(fileName))
            {
                StringBuilder sb = new StringBuilder();
                string sLine = string.Empty;
                using (StreamReader sr = new StreamReader(fileName))
                {
                    while (!sr.EndOfStream)
                    {
                        // Lines are trimmed before they are stored, so indentation is lost. Two
                        // separator lines in a row add an empty batch.
                        sLine = sr.ReadLine().Trim();
                        if (string.Compare(COMMAND_SEPARATOR, sLine, true) == 0)
                        {
                            commands.Add(sb.ToString());
                            sb.Length = 0;
                        }
                        else
                            sb.AppendLine(sLine);
                        sLine = string.Empty;
                    }

                    // Text after the last separator becomes a final batch. sLine is empty here, so
                    // one extra newline is appended.
                    if (sb.Length > 0)
                    {
                        sb.AppendLine(sLine);
                        commands.Add(sb.ToString());
                        sb.Length = 0;
                    }
                }
            }
            
        }

        public string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        /// <summary>
        /// Opens its own connection from ConnectionString and disposes it even when a batch throws.
        /// </summary>
        public void ExecuteCommands()
        {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    ExecuteCommands(conn);
                    conn.Close();
                }
        }

        /// <summary>
        /// The connection must already be open. An exception from any batch stops the loop, so
        /// later batches are not run.
        /// </summary>
        public void ExecuteCommands(SqlConnection connection)
        {
            for (int i = 0; i <= commands.Count - 1; i++)
            {
                StringBuilder sb = new StringBuilder(commands[i]);
                if (replaceTable.Count > 0)
                {
                    // Keys are applied in Hashtable enumeration order, which is not defined, so
                    // keys that overlap each other can give different results.
                    foreach (string key in replaceTable.Keys)
                        sb = sb.Replace(key, (string) replaceTable[key]);
                }

                using (SqlCommand cmd = new SqlCommand(sb.ToString(), connection))
                {
                    // This is set before execution, so after a failure ActualCommand holds the
                    // batch that failed.
                    actualCommand = sb.ToString();
                    cmd.ExecuteNonQuery();
                }

                // With three batches the handler gets (1,3), (2,3), then (3,3).
                if (Progress != null)
                    Progress(this, i + 1, commands.Count);
            }
        }

        private string actualCommand;
        public string ActualCommand
        {
            get { return actualCommand; }
        }
    }
}
