/*
 * A GridView that runs the normal postback handling and then, for arguments of the form
 * "level$<number>", raises CategoryChanged carrying that number.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;

namespace Quaretix.InShop.Modules.Statistics
{
    public class MyGridView : GridView, IPostBackEventHandler
    {
        public event CategoryEventHandler CategoryChanged;

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            base.RaisePostBackEvent(eventArgument);
            if (eventArgument.ToLower().StartsWith("level$"))
            {
                CategoryEventArgs e = new CategoryEventArgs();
                // Skips the six characters of the prefix, which is matched case-insensitively, so
                // "Level$42" gives 42 and a non-numeric rest gives 0.
                string categoryID_string = eventArgument.Substring(6, eventArgument.Length - 6);
                e.CategoryID = Func.asInteger(categoryID_string);
                OnCategoryChanged(e);   
            }
        }

        private void OnCategoryChanged(CategoryEventArgs e)
        {
            if (CategoryChanged != null) CategoryChanged(this, e);
        }
    }
}
