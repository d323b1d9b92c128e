/*
 * Collects log items and prefixes each message with a stack of labels: AddPrefix pushes a label,
 * RemovePrefix pops the newest one, and Add writes the current chain into the item's message
 * before storing it.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    public class CalcLog : List<LogItem>
    {
        public CalcLog()
        {
        }

        public void Add(LogItem item)
        {
            item.Message = Prefix + item.Message;
            base.Add(item);
        }

        string Prefix = string.Empty;
        private List<string> prefixes;

        internal void AddPrefix(string p)
        {
            if(prefixes==null)
                prefixes = new List<string>();
            prefixes.Add(p);
            Prefix = Prefix + p + ": ";
        }

        internal void RemovePrefix()
        {
            if(prefixes!=null)
            {
                if(prefixes.Count>0)
                {
                    string toRemove = prefixes[prefixes.Count-1];
                    prefixes.RemoveAt(prefixes.Count-1);
                    // Each label was appended with ": ", so cutting Length+2 characters removes
                    // it; for example, "A: B: " minus label "B" leaves "A: ".
                    Prefix = Prefix.Substring(0, Prefix.Length - (toRemove.Length+2));
                }
            }
        }
    }
}
