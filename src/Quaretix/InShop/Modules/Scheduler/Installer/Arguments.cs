using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.Scheduler.Installer
{
    /// <summary>
    /// Atribut property třídy Settings: název přepínače příkazové řádky (/Nazev=hodnota).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MyArgsAtribute : Attribute
    {
        private string _name;

        public MyArgsAtribute(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }
    }

    /// <summary>
    /// Přepínače příkazové řádky ve tvaru /nazev=hodnota nebo -nazev=hodnota; přepínač bez
    /// hodnoty (/silent) má hodnotu "true". Názvy se porovnávají přesně, tak jak je volající vypíše.
    /// </summary>
    public class Arguments
    {
        private Dictionary<string, string> _values = new Dictionary<string, string>();

        public Arguments(string[] args)
        {
            foreach (string arg in args)
            {
                if (arg.Length < 2 || (arg[0] != '/' && arg[0] != '-'))
                    continue;
                string text = arg.Substring(1);
                int pos = text.IndexOf('=');
                if (pos < 0)
                    _values[text] = "true";
                else
                    _values[text.Substring(0, pos)] = text.Substring(pos + 1).Trim('"');
            }
        }

        public bool Exist(params string[] names)
        {
            foreach (string name in names)
                if (_values.ContainsKey(name))
                    return true;
            return false;
        }

        /// <summary>
        /// Hodnota prvního z uvedených názvů, který na řádce je; jinak null.
        /// </summary>
        public string this[string[] names]
        {
            get
            {
                foreach (string name in names)
                    if (_values.ContainsKey(name))
                        return _values[name];
                return null;
            }
        }
    }
}
