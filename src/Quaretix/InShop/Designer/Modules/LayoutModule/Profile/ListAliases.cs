using System;
using System.Collections.Generic;

using Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    class ListAliases
    {
        /// <summary>
        /// Raised with the shared args after the background check finishes or fails, or at once
        /// when the login is rejected; the service-error branch and the catch branches of the
        /// completion handler record Error without raising it.
        /// </summary>
        public event EventHandler<AliasesEventArgs> OnGetAliasesCompleted;
        /// <summary>
        /// One result row per bare domain: each of the four Status columns belongs to one address
        /// form, and Message collects "alias;;text\r" entries from every merge into the row.
        /// </summary>
        public class AliasStatus
        {
            private string _BareDomainName;
            private Status _StatusHTTPNoWWW;
            private Status _StatusHTTPSNoWWW;
            private Status _StatusHTTPWithWWW;
            private Status _StatusHTTPSWithWWW;
            private string _Message;

            public string BareDomainName
            {
                get { return _BareDomainName; }
                set { _BareDomainName = value; }
            }

            public Status StatusHTTPNoWWW
            {
                get { return _StatusHTTPNoWWW; }
                set { _StatusHTTPNoWWW = value; }
            }

            public Status StatusHTTPSNoWWW
            {
                get { return _StatusHTTPSNoWWW; }
                set { _StatusHTTPSNoWWW = value; }
            }

            public Status StatusHTTPWithWWW
            {
                get { return _StatusHTTPWithWWW; }
                set { _StatusHTTPWithWWW = value; }
            }

            public Status StatusHTTPSWithWWW
            {
                get { return _StatusHTTPSWithWWW; }
                set { _StatusHTTPSWithWWW = value; }
            }

            public string Message
            {
                get { return _Message; }
                set { _Message = value; }
            }

            /// <summary>
            /// True when at least one of the four address forms holds OK.
            /// </summary>
            public Boolean IsAnyOK
            {
                get { return (StatusHTTPNoWWW == Status.OK) || (StatusHTTPSNoWWW == Status.OK) || (StatusHTTPWithWWW == Status.OK) || (StatusHTTPSWithWWW == Status.OK); }
            }
        }

        /// <summary>
        /// Records a bare domain that CheckFourDomain has already examined, so each domain is
        /// checked for missing forms once per GetListAsync call.
        /// </summary>
        public class CheckedDomain
        {
            private string _CheckBareDomainName;
            public string CheckBareDomainName
            {
                get { return _CheckBareDomainName; }
                set { _CheckBareDomainName = value; }
            }
        }

        public class AllDomains
        {
            private string _DomainName;
            public string DomainName
            {
                get { return _DomainName; }
                set { _DomainName = value; }
            }
        }
        /// <summary>
        /// Rows handed out in args.List; fillList replaces this with a new list, and the background
        /// check results are merged into it.
        /// </summary>
        private List<AliasStatus> valuesAliases = new List<AliasStatus>();

        /// <summary>
        /// Set to false by any failure along the call chain, and set back to true only when a
        /// logged-in result arrives.
        /// </summary>
        public Boolean isConnectOK = true;

        private string ExchangeUser = null;
        private string ExchangePassword = null;
        /// <summary>
        /// Every alias returned by the service, deleted ones included; CheckFourDomain searches it
        /// and the background check receives it.
        /// </summary>
        private List<ReferenceCAConnect.Aliases> listAliasesValues = null;

        private List<CheckedDomain> checkedDomain = new List<CheckedDomain>();

        /// <summary>
        /// A single instance reused across calls, so Result and List from an earlier call remain
        /// until they are overwritten.
        /// </summary>
        private AliasesEventArgs args = new AliasesEventArgs();
        
        public Exception Error { get; private set; }


        /// <summary>
        /// Write-only here; it is passed unchanged to the background alias check.
        /// </summary>
        public string MainDomain { private get; set; }  
 

        /// <summary>
        /// Naplni atributy ExchangeUser a ExchangePassword.
        /// </summary>
        private void Init()
        {
            ExchangeUser = InstanceInfo.Infrastructure.ShopInfo.ExchangeUser;
            ExchangePassword = InstanceInfo.Infrastructure.ShopInfo.ExchangePassword;
        }

        #region WebService
        /// <summary>
        /// Returns as soon as the request is sent, and results arrive through
        /// service_GetAliasesCompleted. Only exceptions thrown while starting the call are caught
        /// here; they set Error without raising OnGetAliasesCompleted.
        /// </summary>
        public void GetListAsync(string urlWebService)
        {
            Init();
            // Cleared so every domain is checked for missing forms again on each call.
            checkedDomain.Clear();

            // A new proxy per call, so the completion handler added below is attached to it only
            // once.
            Service service = new Service();
            service.Url = urlWebService;

            service.Timeout = 15000; //doba spojení na WS 15 s (v milisekundách)

            try
            {
                service.GetAliasesCompleted +=new ReferenceCAConnect.GetAliasesCompletedEventHandler(service_GetAliasesCompleted);

                service.GetAliasesAsync(ExchangeUser, ExchangePassword);
            }
            catch (Exception ex)
            {
                isConnectOK = false;
                Error = ex;
            }
        }


        /// <summary>
        /// The proxy's enum is cast by its underlying number, so both Status enums must keep the
        /// same numeric values for a status to keep its name; if an exception is thrown, it is
        /// shown to the user and UNDEFINE is returned.
        /// </summary>
        private Status compareEnumWebService(ReferenceCAConnect.Status status)
        {
            Status stat;
            try
            {
                stat = (Status)status;
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                stat = Status.UNDEFINE;
            }
            return stat;
        }


        private void fillList(ReferenceCAConnect.Aliases[] resAliases)
        {
            valuesAliases = new List<AliasStatus>();

            listAliasesValues = new List<ReferenceCAConnect.Aliases>(resAliases);

            // The http patterns need ":" right after "http", so they never match an https alias.
            // The no-www patterns reject an alias with "www" anywhere after the scheme, and the
            // unescaped dot lets "www" be followed by any character.
            string reDomainHttp = @"(^http:\/\/www.*)";
            string reDomainHttps = @"(^https:\/\/www.*)";
            string reNoDomainHttp = @"(^http:\/\/)(?!.*www).*";
            string reNoDomainHttps = @"(^https:\/\/)(?!.*www).*";

            Regex searchDomainHttp = new Regex(reDomainHttp, RegexOptions.IgnoreCase);
            Regex searchDomainHttps = new Regex(reDomainHttps, RegexOptions.IgnoreCase);
            Regex searhNoDomainHttp = new Regex(reNoDomainHttp, RegexOptions.IgnoreCase);
            Regex searhNoDomainHttps = new Regex(reNoDomainHttps, RegexOptions.IgnoreCase);

            string MbareDomainName = "";
            string MmessagesReplase = "";

            foreach (ReferenceCAConnect.Aliases alias in listAliasesValues)
            {
                if (!alias.IsDeleted)
                {
                    // Reset for each alias so that a message from an earlier alias is not attached
                    // to this one; an alias without a message adds an empty string.
                    MmessagesReplase = "";
                    Match DomainHhttp = searchDomainHttp.Match(alias.AliasName);
                    Match DomainHhttps = searchDomainHttps.Match(alias.AliasName);
                    Match NoDomainHhttp = searhNoDomainHttp.Match(alias.AliasName);
                    Match NoDomainHhttps = searhNoDomainHttps.Match(alias.AliasName);
                    
                    // The four cases are exclusive, and an alias matching none of them, such as
                    // one without a scheme, adds no row here.
                    if (DomainHhttp.Success)
                    {
                        MbareDomainName = alias.AliasName.Replace("http://www.", "");
                        if(alias.Message != "")
                        { 
                            MmessagesReplase = alias.AliasName + ";;" + alias.Message + "\r";
                        }
                        addToValuesAliasesList(MbareDomainName, Status.NULL, Status.NULL,  compareEnumWebService(alias.StatusDomain), Status.NULL, MmessagesReplase);
                    }
                    else if(DomainHhttps.Success)
                    {
                        MbareDomainName = alias.AliasName.Replace("https://www.", "");
                        if (alias.Message != "")
                        {
                            MmessagesReplase = alias.AliasName + ";;" + alias.Message + "\r";
                        }
                        addToValuesAliasesList(MbareDomainName, Status.NULL, Status.NULL, Status.NULL, compareEnumWebService(alias.StatusDomain), MmessagesReplase);
                    }
                    else if (NoDomainHhttp.Success)
                    {
                        MbareDomainName = alias.AliasName.Replace("http://", "");
                        if(alias.Message != "")
                        {
                            MmessagesReplase = alias.AliasName + ";;" + alias.Message + "\r";
                        }
                        addToValuesAliasesList(MbareDomainName,  compareEnumWebService(alias.StatusDomain), Status.NULL, Status.NULL, Status.NULL, MmessagesReplase);
                    }
                    else if (NoDomainHhttps.Success)
                    {
                        MbareDomainName = alias.AliasName.Replace("https://", "");
                        if(alias.Message != "")
                        {
                            MmessagesReplase = alias.AliasName + ";;" + alias.Message + "\r";
                        }
                        addToValuesAliasesList(MbareDomainName,Status.NULL, compareEnumWebService(alias.StatusDomain), Status.NULL, Status.NULL, MmessagesReplase);
                    }
                }
                // MbareDomainName is not reset per alias, so a deleted or unmatched alias repeats
                // the previous domain, which CheckFourDomain then skips because that domain is
                // already in checkedDomain.
                if(!string.IsNullOrEmpty(MbareDomainName))
                    CheckFourDomain(listAliasesValues, MbareDomainName);
            }

            return;
        }


        /// <summary>
        /// Does nothing when no handler is subscribed to OnGetAliasesCompleted. A transport error
        /// is only stored; a rejected login raises the event at once; a logged-in result fills the
        /// rows and starts the background check, whose completion raises the event.
        /// </summary>
        void service_GetAliasesCompleted(object sender, GetAliasesCompletedEventArgs e)
        {
            if (OnGetAliasesCompleted != null)
            {
                if (e.Error != null)
                {
                    Error = e.Error;
                    isConnectOK = false;
                }
                else
                {
                    if (e.Result.IsLoggedIn)
                    {
                        try
                        {
                            if (e.Error == null && !e.Cancelled)
                            {
                                // Result is set to true before the background check starts, and
                                // only a later failure sets it back to false.
                                args.Result = true;
                                isConnectOK = true;
                                ReferenceCAConnect.Aliases[] resAliases = e.Result.ListAliases;
                                fillList(resAliases);

                                // The background check receives the full alias list, deleted
                                // aliases included, together with MainDomain; its handler merges
                                // the returned statuses into the rows built just above.
                                AuthenticityAlias taskExternalCheckAliases = new AuthenticityAlias();
                                taskExternalCheckAliases.RunWorkerCompleted += new RunWorkerCompletedEventHandler(authenticityAlias_RunWorkerCompleted);
                                taskExternalCheckAliases.AsyncRunExternalCheckAliases(listAliasesValues, MainDomain);
                            }
                        }
                        catch(BackgroundworkerIsBusy ex)
                        {
                            // A busy background worker is recorded without a message box, unlike
                            // other exceptions.
                            args.Result = false;
                            isConnectOK = false;
                            Error = ex;
                        }
                        catch(Exception ex)
                        {
                            args.Result = false;
                            isConnectOK = false;
                            Error = ex;
                            MessageBox.Show(ex.Message);
                        }
                    }
                    else
                    {
                        Exception ex = new Exception("Zkontrolujte přihlašovací údaje pro \"" + ExchangeUser + "\"");
                        args.Result = false;
                        isConnectOK = false;
                        Error = ex;
                        OnGetAliasesCompleted(this, args);
                    }
                }
            }
        }

        /// <summary>
        /// On error or cancellation the event carries only the rows built by fillList, with Result
        /// false. Otherwise e.Result must be a List&lt;TempValuesAliases&gt;: entries whose Message
        /// is the text "OK" are dropped and every other entry is merged, so a problem reported for
        /// one form can worsen that column under the merge rules.
        /// </summary>
        void authenticityAlias_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null || e.Cancelled)
            {
                args.Result = false;
                isConnectOK = false;
                Error = e.Error;
                args.List = valuesAliases;
                OnGetAliasesCompleted(this, args);
                return;
            }
            List<TempValuesAliases> returnValue = (List < TempValuesAliases >) e.Result;
            foreach(TempValuesAliases calValues in returnValue)
            {
                if(calValues.Message != Status.OK.ToString())
                {
                    addToValuesAliasesList(calValues.BareDomainName, calValues.StatusHTTPNoWWW, calValues.StatusHTTPSNoWWW, calValues.StatusHTTPWithWWW, calValues.StatusHTTPSWithWWW, calValues.Alias + ";;" + calValues.Message + "\r");
                }
            }
            args.List = valuesAliases;
            OnGetAliasesCompleted(this, args);
        }

        private void CheckFourDomain(List<ReferenceCAConnect.Aliases> listAliasesValues, string BareDomainName)
        {
            string[] BfrDomain = {"http://www.", "http://", "https://www.","https://"};

            if(!(checkedDomain.Exists(delegate(CheckedDomain d) { return d.CheckBareDomainName == BareDomainName; })))
            {
                checkedDomain.Add(new CheckedDomain { CheckBareDomainName = BareDomainName });
                for (int i = 0; i < BfrDomain.Length; i++)
                {
                    if (!(listAliasesValues.Exists(delegate(ReferenceCAConnect.Aliases x) { return x.AliasName == BfrDomain[i] + BareDomainName; })))
                    {
                        string Domain = BareDomainName;
                        if (BfrDomain[i].EndsWith("www."))
                            Domain = "www." + Domain;
                        // Indexes 0 and 1 are the http prefixes; 2 and 3 are https.
                        Boolean http = i <= 1;
                        string messagesAlias = string.Empty;
                        if (http)
                            messagesAlias = String.Format("Doména '{0}' není na serveru evidována a zřejmě nemá ani nastavené vazby", Domain);
                        else
                            messagesAlias = String.Format("Doména 'https://{0}' není na serveru evidována ani nemá nastavenou vazbu", Domain);

                        // The case numbers follow the BfrDomain order, not the parameter order of
                        // addToValuesAliasesList: 0 is HTTPWithWWW, 1 HTTPNoWWW, 2 HTTPSWithWWW, 3
                        // HTTPSNoWWW.
                        switch (i)
                        {
                            case 0:
                                addToValuesAliasesList(BareDomainName, Status.NULL, Status.NULL, Status.WARNING, Status.NULL, BfrDomain[i] + BareDomainName + ";;" + messagesAlias + "\r");
                                break;
                            case 1:
                                addToValuesAliasesList(BareDomainName, Status.WARNING, Status.NULL, Status.NULL, Status.NULL, BfrDomain[i] + BareDomainName + ";;" + messagesAlias + "\r");
                                break;
                            case 2:
                                addToValuesAliasesList(BareDomainName, Status.NULL, Status.NULL, Status.NULL, Status.WARNING, BfrDomain[i] + BareDomainName + ";;" + messagesAlias + "\r");
                                break;
                            case 3:
                                addToValuesAliasesList(BareDomainName, Status.NULL, Status.WARNING, Status.NULL, Status.NULL, BfrDomain[i] + BareDomainName + ";;" + messagesAlias + "\r");
                                break;
                        }
                    }
                }
            }
        }
        #endregion

        #region AddAndFind
        /// <summary>
        /// The comparison ignores case, so "Shop.cz" and "shop.cz" share one row; returns null when
        /// no row matches.
        /// </summary>
        private AliasStatus findAliasByDomain(string bareDomainName)
        {
            return valuesAliases.Find(delegate(AliasStatus va) { return String.Compare(va.BareDomainName, bareDomainName, true) == 0; });
        }


        /// <summary>
        /// Creates a row for a new bare domain, or merges into the existing row: Message is
        /// appended, and each column is replaced when it still holds NULL, when the new value is
        /// ERROR, or when WARNING arrives over OK. For example, existing OK with new NULL stays OK,
        /// existing WARNING with new OK stays WARNING, and existing OK with new WARNING becomes
        /// WARNING.
        /// </summary>
        private void addToValuesAliasesList(string bareDomainName, Status statHttpNoWWW, Status statHttpsNoWWW, Status statHttpWWW, Status statHttpsWWW, string Mess)
        {
            AliasStatus vals = findAliasByDomain(bareDomainName);

            if (vals != null)
            {
                vals.Message = vals.Message + Mess;
                // An existing NULL is replaced even by another NULL, so callers pass NULL for the
                // columns they do not report.
                if (vals.StatusHTTPNoWWW == Status.NULL || statHttpNoWWW == Status.ERROR || (statHttpNoWWW == Status.WARNING && vals.StatusHTTPNoWWW == Status.OK))
                {
                    vals.StatusHTTPNoWWW = statHttpNoWWW;
                }
                if (vals.StatusHTTPSNoWWW == Status.NULL || statHttpsNoWWW == Status.ERROR || (statHttpsNoWWW == Status.WARNING && vals.StatusHTTPSNoWWW == Status.OK))
                {
                    vals.StatusHTTPSNoWWW = statHttpsNoWWW;
                }
                if (vals.StatusHTTPWithWWW == Status.NULL || statHttpWWW == Status.ERROR || (statHttpWWW == Status.WARNING && vals.StatusHTTPWithWWW == Status.OK))
                {
                    vals.StatusHTTPWithWWW = statHttpWWW;
                }
                if (vals.StatusHTTPSWithWWW == Status.NULL || statHttpsWWW == Status.ERROR || (statHttpsWWW == Status.WARNING && vals.StatusHTTPSWithWWW == Status.OK))
                {
                    vals.StatusHTTPSWithWWW = statHttpsWWW;
                }
            }
            else
            {
                valuesAliases.Add(new AliasStatus
                {
                    BareDomainName = bareDomainName,
                    StatusHTTPNoWWW = statHttpNoWWW,
                    StatusHTTPSNoWWW = statHttpsNoWWW,
                    StatusHTTPWithWWW = statHttpWWW,
                    StatusHTTPSWithWWW = statHttpsWWW,
                    Message = Mess
                });
            }
        }
        #endregion
    }
}
