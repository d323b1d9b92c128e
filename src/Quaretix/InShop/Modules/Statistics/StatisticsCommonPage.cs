/*
 * A base page that keeps a name/value "global state" Hashtable for the statistics controls.
 * retrieveGlobalState first reads it from ShopManager.PageCache under "stats-globalstate". If it
 * is absent there, it parses the first posted form field whose name ends with "TextGlobalState"
 * and caches the result so later calls reuse it. The lookup runs after CreateChildControls and
 * again in Page_Load, just before the AfterPageLoad hook.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Collections;

namespace Quaretix.InShop.Modules.Statistics
{
    public class StatisticsCommonPage : StatisticsBasicPage
    {
        public StatisticsCommonPage() : base()
        {
 
        }

        protected override void  CreateChildControls()
        {
 	         base.CreateChildControls();
             retrieveGlobalState();
        }

        protected void fillGlobalState(string value)
        {
            // Items are "name=value" pairs split by ';'. "a=1;b;=x" gives a="1" and b="", and
            // "c=1=2" keeps only "1". A repeated name makes Hashtable.Add throw.
            if (value == null) return;
            if (_globalState == null) return;

            _globalState.Clear();
            string s = value;
            string[] p_arrs = s.Split(';');
            string pname;
            string pvalue;
            string[] nv;
            foreach (string p_item in p_arrs)
            {
                s = p_item;
                nv = s.Split('=');
                pname = nv[0];
                if (nv.Length > 1) pvalue = nv[1];
                else pvalue = "";
                if (pname != "") _globalState.Add(pname, pvalue);
            }
        }

        protected void retrieveGlobalState()
        {
            bool done = false;
            if (myPage != null)
            {
                _globalState = (Hashtable)myPage.ShopManager.PageCache["stats-globalstate"];
            }
            if (_globalState == null)
            {
                _globalState = new Hashtable();
                foreach (string key in Request.Form)
                {
                    if (key.EndsWith("TextGlobalState"))
                    {
                        fillGlobalState(Request.Form[key]);
                        done = true;
                        break;
                    }
                }
                // With no posted state the table stays empty but is still cached, so the form is
                // not searched again while the cache holds it.
                if (!done) fillGlobalState("");
                if (myPage != null) myPage.ShopManager.PageCache["stats-globalstate"] = _globalState;
            }

        }

        protected virtual void AfterPageLoad()
        {

        }

        public bool readFormBool(string name)
        {
            object o = Page.Request.Form[name];
            // Falls back to the "<name>.x" field that browsers post for a clicked image button,
            // turning a positive x coordinate into true.
            if (o == null) o = Func.asInteger(Page.Request.Form[name + ".x"])>0;

            if (o != null)
            {
                return Func.asBool(o);
            }
            else return false;
        }

        protected override void Page_Load(object sender, EventArgs e)
        {
            base.Page_Load(sender, e);
            retrieveGlobalState();
            AfterPageLoad();
        }
    }
}
