/*
 * Holds installer options for a scheduler service, fills them from command-line arguments and
 * turns them back into /Name="value" strings. InitFromCommandLine checks each option in Arguments
 * under a fixed list of spellings. It writes some fields directly and routes DoAction and
 * ServiceStartType through their setters, which replace unknown values with defaults.
 * getListCmdAtributtes walks the public properties by reflection and emits one entry for each
 * property marked with MyArgsAtribute, using the attribute name rather than the property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Quaretix.InShop.Modules.Scheduler.Installer
{
    /// <summary>
    /// Pro argument lze dát atribut, který pak musí mít property stejný jako je nazev v atributu (nezalezi na velikosti pismen)
    /// Atribut Silent má název /Silent=true nebo /silent=true, property je v této třídě SilentMode
    /// </summary>
    public class Settings
    {
        bool _help = false;
        bool _silentMode = false;
        string _serviceName = "InShopScheduler";
        string _accountName = String.Empty;
        string _accountPassword = String.Empty;
        string _serviceStartType ="AutomaticDelayed" ;
        string _servicePath = String.Empty;
        int _serviceTimeout = 120000;
        string _doAction = "None";


        public Settings()
        {
        }
        /// <summary>
        /// Help has no MyArgsAtribute, so it is never emitted by getListCmdAtributtes and is set
        /// only by InitFromCommandLine.
        /// </summary>
        public Boolean Help => _help;
        [MyArgsAtribute("Silent")] //pouziti i jako /silent=true
        public Boolean SilentMode { get => _silentMode; set { _silentMode = value; } }
        [MyArgsAtribute("ServiceName")]
        public String ServiceName => _serviceName;
        [MyArgsAtribute("Account")]
        public String ServiceAcount => "user";
        [MyArgsAtribute("AccountName")]
        public String AccountName { get => _accountName; set { _accountName = value; } }
        [MyArgsAtribute("AccountPassword")]
        public String AccountPassword { get => _accountPassword; set { _accountPassword = value; } }
        [MyArgsAtribute("ServiceStartType")]
        public String ServiceStartType { get => _serviceStartType; set {
                // Only these four exact, case-sensitive names are kept; any other value, such as
                // "manual" or null, falls back to AutomaticDelayed.
                switch (value)
                {
                    case "Manual":
                    case "Automatic":
                    case "AutomaticDelayed":
                    case "Disabled":
                        {
                            _serviceStartType = value; break;
                        }
                    default: { _serviceStartType = "AutomaticDelayed"; break; }
                }
            } }
        [MyArgsAtribute("ServicePath")]
        public String ServicePath { get => _servicePath; set { _servicePath = value; } }
        [MyArgsAtribute("ServiceTimeout")]
        public int ServiceTimeout { get => _serviceTimeout; set { _serviceTimeout = value; } }  
        [MyArgsAtribute("DoAction")]
        public String DoAction { get => _doAction; set {
                // Matching is case-sensitive, so "install" or any unknown text resets the action
                // to "None" and does not keep the previous one.
                switch (value)
                {
             
                    case "Install":
                    case "UnInstall":
                    case "Start":
                    case "Stop":
                        {
                            _doAction=value;break;
                        }
                    default: { _doAction = "None"; break; }
                }
            } }
        /// <summary>
        /// All four flags read the one shared _doAction. Setting true goes through DoAction, while
        /// setting false does nothing, so the last true assignment wins.
        /// </summary>
        public Boolean ActionInstall { get => _doAction== "Install"; set { if (value==true) DoAction = "Install"; } }
        public Boolean ActionUnInstall { get => _doAction == "UnInstall"; set { if (value == true) DoAction = "UnInstall"; } }
        public Boolean ActionStart { get => _doAction == "Start"; set { if (value == true) DoAction = "Start"; } }
        public Boolean ActionStop { get => _doAction == "Stop"; set { if (value == true) DoAction = "Stop"; } }
        public void InitFromCommandLine()
        {
            // Passing null makes the overload build Arguments from
            // Environment.GetCommandLineArgs(), whose first element is the program path.
            InitFromCommandLine(null);
        }
        public void InitFromCommandLine(Arguments arg)
        {
            bool hlaseniParseA;
            if (arg==null) arg = new Arguments(Environment.GetCommandLineArgs());
            // Help is only ever switched on here and is never cleared.
            if (arg.Exist( "help", "Help") == true) _help = true;


            // Boolean.TryParse accepts only true/false in any letter case; anything else, such as
            // /silent=yes, turns silent mode off rather than keeping the earlier value.
            if (arg.Exist("silent", "Silent") == true) if (Boolean.TryParse(arg[new string[] { "silent", "Silent" }],out hlaseniParseA)==true) { _silentMode = hlaseniParseA; } else { _silentMode = false; }
            // ServiceName, AccountName, AccountPassword and ServicePath go straight into their
            // fields unchecked, whereas DoAction and ServiceStartType below pass through their
            // validating setters.
            if (arg.Exist("servicename", "serviceName", "Servicename", "ServiceName") == true) _serviceName = arg[new string[] { "servicename", "serviceName", "Servicename", "ServiceName" }];
            if (arg.Exist("accountname", "accountName", "Accountname", "AccountName") == true) _accountName = arg[new string[] { "accountname", "accountName", "Accountname", "AccountName" }];
            if (arg.Exist("accountpassword", "accountPassword", "Accountpassword", "AccountPassword") == true) _accountPassword = arg[new string[] { "accountpassword", "accountPassword", "Accountpassword", "AccountPassword" }];
            if (arg.Exist("doaction", "doAction", "Doaction", "DoAction") == true) DoAction = arg[new string[] { "doaction", "doAction", "Doaction", "DoAction" }];
            if (arg.Exist("servicestarttype", "servicestartType", "Servicestarttype", "ServicestartType", "serviceStarttype", "serviceStartType", "ServiceStarttype", "ServiceStartType") == true) ServiceStartType = arg[new string[] { "servicestarttype", "servicestartType", "Servicestarttype", "ServicestartType", "serviceStarttype", "serviceStartType", "ServiceStarttype", "ServiceStartType" }];
            if (arg.Exist("servicepath", "servicePath", "Servicepath", "ServicePath") == true) _servicePath = arg[new string[] { "servicepath", "servicePath", "Servicepath", "ServicePath" }];
            // Besides the ServiceTimeout spellings, the shorter timeout/Timeout alias is also
            // accepted.
            if (arg.Exist("servicetimeout", "serviceTimeout", "Servicetimeout", "ServiceTimeout", "timeout", "Timeout") == true)
            {
                var cas = arg[new string[] { "servicetimeout", "serviceTimeout", "Servicetimeout", "ServiceTimeout", "timeout", "Timeout" }];
                // Convert.ToInt32 throws on non-numeric or out-of-range text, and the empty catch
                // then keeps the earlier value, so /timeout=abc leaves 120000.
                try { _serviceTimeout = Convert.ToInt32(cas); } catch { } 
            }           

        }
        public List<string> getListCmdAtributtes()
        {
            List<string> arg = new List<string>();
            // Entries come out in GetProperties order, which the runtime does not guarantee to
            // match declaration order.
            PropertyInfo[] x = this.GetType().GetProperties();
            for (int i = 0; i < x.Length; i++)
            {
                object[] attrs = x[i].GetCustomAttributes(true);
                for (int j = 0; j < attrs.Length; j++)
                    if ((attrs[j]) is MyArgsAtribute)
                    {
                        // The value comes from ToString() and is quoted without escaping, so
                        // SilentMode false yields /Silent="False".
                        var argum = String.Format("/{0}=\"{1}\"", (attrs[j] as MyArgsAtribute).Name, x[i].GetValue(this, null).ToString());
                        arg.Add(argum);
                    } 
            }
            return arg;
        }
        public string[] getCmdAtributtes()
        {
            // Returns the same entries as an array.
            return getListCmdAtributtes().ToArray();
        }
        public string getStringCmdAtributtes()
        {
            string s = String.Empty;
            foreach (var ss in getListCmdAtributtes())
            {
                // Every entry gets a leading space, so the result starts with a space, and an
                // empty list gives an empty string.
                s = s + " " + ss;
            }
            return s;
        }
    }
}
