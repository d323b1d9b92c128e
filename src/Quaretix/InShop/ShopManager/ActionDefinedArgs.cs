/*
 * Event data pairing an action name with a flag for whether it is defined; the parameterless
 * constructor leaves them empty and false.
 */
using System;

namespace Quaretix.InShop.ShopManager
{
    public class ActionDefinedArgs : EventArgs
    {
        public string ActionName = string.Empty;
        public bool IsDefined = false;
        public ActionDefinedArgs(string actName, bool isDef)
        {
            this.ActionName = actName;
            this.IsDefined = isDef;
        }

        public ActionDefinedArgs()
        {
        }
    }
}
