/*
 * Checks a shop's alias domains on a background thread by running CheckerDomainShop.exe once per
 * unchecked alias, and turns each answer into a TempValuesAliases entry.
 * AsyncRunExternalCheckAliases stores the alias list and the main domain in fields and starts the
 * worker, and DoWork reads those fields. For every answer other than OK, DoWork records which
 * protocol and www prefix the returned URL uses. The finished list is the worker's result and is
 * forwarded through this class's own RunWorkerCompleted event. Errors are shown in message boxes
 * instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    /// <summary>
    /// Thrown when a returned URL starts with none of the four known http/https prefixes; the Czech
    /// message says the protocol cannot be determined and includes the URL.
    /// </summary>
    class EUnknownDomainProtocol : Exception
    {
        public EUnknownDomainProtocol(string domain) : base("Nelze určit protokol: " + domain) { }
    }

    class AuthenticityAlias
    {

        /// <summary>
        /// Raised with the worker's completion arguments, whose Result holds the TempValuesAliases
        /// list built by the run.
        /// </summary>
        public event RunWorkerCompletedEventHandler RunWorkerCompleted;

        /// <summary>
        /// Filled on the worker thread and replaced with a new list at the start of each run, so
        /// only the current run's entries are in the result.
        /// </summary>
        private List<Quaretix.InShop.Designer.Modules.LayoutModule.Profile.TempValuesAliases> tempValuesAliases = new List<TempValuesAliases>();
        /// <summary>
        /// The alias list and the main domain for the current run are set by
        /// AsyncRunExternalCheckAliases and read from the worker thread; mainDomain is the second
        /// argument of every checker call.
        /// </summary>
        private List<Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect.Aliases> listAliasesValues = new List<Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect.Aliases>();
        private BackgroundWorker backgroundWorker1 = new BackgroundWorker();
        


        /// <summary>
        /// The handlers are hooked once, so every run reuses the same worker and wiring.
        /// </summary>
        public AuthenticityAlias(){
            backgroundWorker1.DoWork += new DoWorkEventHandler(backgroundWorker1_DoWork);
            backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker1_RunWorkerCompleted);
        }

        private String mainDomain;

        public void AsyncRunExternalCheckAliases(List<Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect.Aliases> listAliasesValues, String mainDomain)
        {
            // Both fields are assigned before the worker starts because DoWork and the checker
            // call read them instead of receiving arguments.
            this.mainDomain = mainDomain;
            this.listAliasesValues = listAliasesValues;
                try
                {

                    //fce spusti asynchronní vlákno, zjistí zda je backgroundWorker spuštěný, pokud ano, metoda spušťena není!
                    if (!this.backgroundWorker1.IsBusy) this.backgroundWorker1.RunWorkerAsync();
                    else throw new BackgroundworkerIsBusy("BackgroundWorker je zaneprázněn");
                }
                catch (Exception e)
                {
                    // The busy exception is caught right here, so a call made during a run only
                    // shows a message box and starts nothing.
                    System.Windows.Forms.MessageBox.Show(e.Message);
                }
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            String returnValue;
            String[] messages;
            this.tempValuesAliases = new List<TempValuesAliases>();

            foreach (Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect.Aliases alias in listAliasesValues)
            {
                // Only aliases not yet checked (status NULL) and not marked deleted go to the
                // checker; the rest add nothing to the result.
                if (alias.StatusDomain == ReferenceCAConnect.Status.NULL && !alias.IsDeleted)
                {
                    returnValue = RunExternalCheckAliases(alias.AliasName);
                    try
                    {
                        // The checker's first output line is read as <message>&&<url>. The default
                        // "-" returned when nothing was read has no separator, so messages[1]
                        // throws and the catch below reports it.
                        messages = returnValue.Split(new string[] { "&&" }, StringSplitOptions.None);
                        this.Completion(messages[0], messages[1]);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from Completion, including EUnknownDomainProtocol, land here
                        // too, so one bad alias does not stop the loop.
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }
                }

            }
                     
            e.Result = this.tempValuesAliases;
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker raises completion on the context that called RunWorkerAsync, so
            // when a run starts on a Windows Forms UI thread, subscribers run on that thread.
            this.RunWorkerCompleted(this, e);
        }
        //hladaní aliasu pomocí aplikace CheckerDomainShop.exe                  
        private String RunExternalCheckAliases(String alias)
        {
            // Stays "-" when the process fails to start or prints nothing.
            String lines = "-";
            try
            {

                System.Diagnostics.Process pProcess = new System.Diagnostics.Process();
                // Both arguments are quoted for the Windows command line, and output is redirected
                // and decoded with code page 852 so it can be read here without a console window.
                pProcess.StartInfo = new System.Diagnostics.ProcessStartInfo
                          {
                              FileName = "CheckerDomainShop.exe",
                              Arguments = QuoteArgument(alias) + " " + QuoteArgument(this.mainDomain),
                              UseShellExecute = false,
                              RedirectStandardOutput = true,
                              StandardOutputEncoding = System.Text.Encoding.GetEncoding(852),
                              CreateNoWindow = true
                          };
                pProcess.Start();

                // The loop body runs at most once, so only the first output line becomes the
                // result.
                while (!pProcess.StandardOutput.EndOfStream)
                {
                    lines = pProcess.StandardOutput.ReadLine();
                    break;
                }
            }
            catch (Exception ex)
            {
               System.Windows.Forms.MessageBox.Show(ex.Message);

            }

            return lines;
        }

        /// <summary>
        /// Quotes one argument by the Windows command-line rules. Backslashes are counted and
        /// written only once the next character is known. Before a quote they are doubled and one
        /// more escapes the quote, and at the end they are doubled so the closing quote stays
        /// unescaped. A null value yields "", x\ becomes "x\\" and a"b becomes "a\"b".
        /// </summary>
        private static String QuoteArgument(String value)
        {
            if (value == null) value = "";
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"') sb.Append('\\', backslashes * 2 + 1);
                else sb.Append('\\', backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// An OK message means the alias needs no entry; any other message is recorded with the
        /// returned URL.
        /// </summary>
        private void Completion(string message, string url)
        {
            if (message != "OK")
                this.AddToTempValuesAliases(message, url);
        }

        private enum EnumDomainProtocol
        {
            HTTP,
            HTTPS
        }
        private enum EnumDomainWWW
        {
            NOWWW,
            WWW
        }

        private Tuple<EnumDomainProtocol,EnumDomainWWW> getDomainPrefixType(String alias)
        {
            String[] existingPrefixes = new string[]{"http://www.","http://","https://www.","https://"};
            Tuple<EnumDomainProtocol, EnumDomainWWW>[] tupleArray = new Tuple<EnumDomainProtocol, EnumDomainWWW>[4] { 
                                                                            new Tuple<EnumDomainProtocol, EnumDomainWWW>(EnumDomainProtocol.HTTP, EnumDomainWWW.WWW), 
                                                                            new Tuple<EnumDomainProtocol, EnumDomainWWW>(EnumDomainProtocol.HTTP, EnumDomainWWW.NOWWW),
                                                                            new Tuple<EnumDomainProtocol, EnumDomainWWW>(EnumDomainProtocol.HTTPS, EnumDomainWWW.WWW), 
                                                                            new Tuple<EnumDomainProtocol, EnumDomainWWW>(EnumDomainProtocol.HTTPS, EnumDomainWWW.NOWWW) 
            };
            //vrati se rozlisí prefix, vrátí se status odpovídající bloku prefixu HTTP, HTTPS, WWW
            for (int i = 0; i < existingPrefixes.Length; i++)
            {
                if (alias.ToLower().StartsWith(existingPrefixes[i]))
                {
                    return tupleArray[i];
                }
            }
            throw new EUnknownDomainProtocol(alias);
        }

        private  void AddToTempValuesAliases(string message, string alias)
        {
            String bareDomain = "";
            Status httpAliasStatus = Status.NULL;
            Status httpsAliasStatus = Status.NULL;
            Status httpAliasStatusWWW = Status.NULL;
            Status httpsAliasStatusWWW = Status.NULL;

            // Throws EUnknownDomainProtocol for a URL with no known prefix, before anything is
            // added to the list.
            var domainOut = getDomainPrefixType(alias);


            var returnedTuple = getBareDomainAndStates(alias, domainOut.Item1, domainOut.Item2);
            bareDomain = returnedTuple.Item1;            
            httpAliasStatus = returnedTuple.Item2;
            httpsAliasStatus = returnedTuple.Item3;
            httpAliasStatusWWW = returnedTuple.Item4;
            httpsAliasStatusWWW = returnedTuple.Item5;
            
            // The tuple order (bare, http, https, http www, https www) maps Item2 to Item5 onto
            // the no-www and www status properties.
            this.tempValuesAliases.Add(new TempValuesAliases { Alias = alias, BareDomainName = bareDomain, StatusHTTPNoWWW = httpAliasStatus, StatusHTTPSNoWWW = httpsAliasStatus, StatusHTTPWithWWW = httpAliasStatusWWW, StatusHTTPSWithWWW = httpsAliasStatusWWW, Message = message });

        }

        private static Tuple<string, Status, Status, Status, Status> getBareDomainAndStates(string alias, EnumDomainProtocol protocol, EnumDomainWWW www)
        {
            Status httpAliasStatus = Status.NULL;
            Status httpsAliasStatus = Status.NULL;
            Status httpAliasStatusWWW = Status.NULL;
            Status httpsAliasStatusWWW = Status.NULL;


            string bareDomain = alias;

            if (protocol == EnumDomainProtocol.HTTP)
            {
                if (www == EnumDomainWWW.NOWWW)
                {
                    bareDomain = alias.Replace("http://", "");
                    httpAliasStatus = Status.WARNING;
                }
                else if (www == EnumDomainWWW.WWW)
                {
                    bareDomain = alias.Replace("http://www.", "");
                    httpAliasStatusWWW = Status.WARNING;
                }
            }
            else if (protocol == EnumDomainProtocol.HTTPS)
            {
                if (www == EnumDomainWWW.NOWWW)
                {
                    bareDomain = alias.Replace("https://", "");
                    httpsAliasStatus = Status.WARNING;
                }
                else
                {
                    bareDomain = alias.Replace("https://www.", "");
                    httpsAliasStatusWWW = Status.WARNING;
                }

            }

            return new Tuple<string, Status, Status, Status, Status>(bareDomain, httpAliasStatus, httpsAliasStatus, httpAliasStatusWWW, httpsAliasStatusWWW);
        }


    }
}
