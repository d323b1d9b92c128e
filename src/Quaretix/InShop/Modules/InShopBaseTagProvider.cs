/*
 * Renders a tag's processed result as raw text, using a Label but writing none of its wrapper
 * markup. OnInit forces CreateChildControls to run. That step first lets a subclass read its
 * Config string through ReadConfig. It then takes the tag parameters from the shop manager unless
 * Parameters was already assigned, and stores the DoProcessTag result in Text. Render writes Text
 * when it is not empty. Helpers walk the control tree up or down, and a static per-type cache
 * holds the property lists built by getProperties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Web.UI.WebControls;
using System.Web.UI;
using Quaretix.InShop.ShopManager;
using System.Reflection;

namespace Quaretix.InShop.Modules
{
    public class InShopBaseTagProvider : System.Web.UI.WebControls.Label
    {
        public InShopBaseTagProvider()
        {
            
        }

	    /// <summary>
	    /// Resolved on first access and kept in _SM; when GetFromCurrentHttpHandler yields null a
	    /// new ShopManager is created, so the getter does not return null.
	    /// </summary>
	    public ShopManager.ShopManager SM 
        {
            get
            {
                if (_SM == null)
                {
                    _SM = ShopManager.ShopManager.GetFromCurrentHttpHandler();
					if (_SM == null)
						_SM = new ShopManager.ShopManager();
                }
                return _SM;
            }
	    }
	    private ShopManager.ShopManager _SM;

        /// <summary>
        /// A table assigned here before CreateChildControls runs is used as-is, and GetTagParams is
        /// then skipped.
        /// </summary>
        public InShopModuleParametersTable Parameters
        {
            get
            {
                return _Parameters;
            }
            set
            {
                _Parameters = value;
            }
        }
        private InShopModuleParametersTable _Parameters = null;

        [NotParseable(true)]
        [Category("Data")]
        [Bindable(false)]
        public string Type
        {
            get
            {
                // Gives the runtime class name, so a subclass named X reports "X";
                // CreateChildControls passes the same name to DoProcessTag as the tag name.
                return this.GetType().Name;
            }
        }

        private string _property;
        [ParsingType(ParseType.Inner)]
        [Category("Data")]
        [Bindable(true)]
        public string Property
        {
            get { return _property; }
            set { _property = value; }
        }

        [NotParseable(true)]
        [Bindable(true)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        private string _Config = string.Empty;
        [Bindable(true)]
        public string Config
        {
            get { return _Config; }
            set { _Config = value; }
        }

        private bool _autoPostBack = false;

        [Bindable(true)]
        public virtual bool AutoPostBack
        {
            get { return _autoPostBack; }
            set { _autoPostBack = value; }
        }





        /// <summary>
        /// ReadConfig runs before the parameters are fetched so a subclass can act on Config first;
        /// any failure goes to SetLastError and Text keeps its earlier value.
        /// </summary>
        protected override void CreateChildControls()
        {
            try
            {
                ReadConfig();
                if (_Parameters == null)
                    _Parameters =  SM.GetTagParams(this);

                object obj =  DoProcessTag(this.GetType().Name, _Parameters);
                Text = Convert.ToString(obj);
            }
            catch (Exception e) { this.SM.SetLastError(e); }
        }

        /// <summary>
        /// Left empty together with RenderEndTag so the Label's own tags are not written and only
        /// Text appears in the output.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // Pozn: by default i tohle se vypisuje jako html
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {

        }

	    protected override void OnInit(EventArgs e)
	    {
		    // Calling EnsureChildControls here processes the tag during Init, before base.OnInit
		    // runs.
		    EnsureChildControls();
		    base.OnInit (e);
	    }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

	    protected override void Render(HtmlTextWriter output)
	    {
			EnsureChildControls();
			// A null or empty result writes nothing at all.
			if (Text == null || Text == string.Empty)
				return;
			output.Write(Text);
	    }

        /// <summary>
        /// default func for processing modules after ProcessRequest
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected virtual object DoProcessTag(string tagName, InShopModuleParametersTable parameters)
        {
            return SM.ProcessTag(tagName, parameters);
        }

        /// <summary>
        /// redefine by getting this.Config to Property, during processing DoProcessTag
        /// and stop there to deal with this.Config
        /// </summary>
        protected virtual void ReadConfig()
        {

        }

        /// <summary>
        /// Returns the stored value only when its runtime type equals Type exactly; a stored int
        /// requested as typeof(long), or a subclass instance, yields DefaultValue.
        /// </summary>
        protected object GetConfigValue(string Property, Type Type, object DefaultValue)
        {
            object obj = this.SM.GetConfigValue(this._Config, Property);
            if (obj != null && obj.GetType() == Type)
                return obj;

            return DefaultValue;

        }



        /// <summary>
        /// Checks ctrl itself first and then each Parent in turn; returns null once the top of the
        /// chain is passed without an ID match.
        /// </summary>
        protected Control FindControlRecursiveUp(Control ctrl, string id)
        {
            Control foundControl = null;
            if (ctrl == null)
                return null;
            if (ctrl.ID == id)
                return ctrl;
            else
            {
                foundControl = FindControlRecursiveUp(ctrl.Parent, id);
                return foundControl;
            }
        }

        protected Control FindControlRecursiveUp(Control ctrl, Type RequestedBaseType)
        {
            Control foundControl = null;
            if (ctrl == null)
                return null;
            // IsSubclassOf is false when the type equals RequestedBaseType, so a control of
            // exactly that type is passed over and the search continues upward.
            if (ctrl.GetType().IsSubclassOf(RequestedBaseType))
                return ctrl;
            else
            {
                foundControl = FindControlRecursiveUp(ctrl.Parent, RequestedBaseType);
                return foundControl;
            }
        }

        /// <summary>
        /// Depth-first search that assumes container is not null; it checks the container, then
        /// each child, descending into any child that has controls of its own.
        /// </summary>
        protected Control FindControlRecursiveDown(Control container, string id)
        {
            if (container.ID == id)
                return container;
            else
            {
                foreach (Control cntl in container.Controls)
                {
                    if (cntl.ID == id)
                        return cntl;
                    if (cntl.HasControls())
                    {
                        Control c = this.FindControlRecursiveDown(cntl, id);
                        if (c != null && c.ID == id)
                            return c;
                    }
                }
                return null;
            }
        }

        
        /// <summary>
        /// Static cache shared by all instances and threads, keyed by concrete type; every read and
        /// write locks on the dictionary itself.
        /// </summary>
        protected static Dictionary<Type, PropertyInfo[]> _propertiesList = new Dictionary<Type, PropertyInfo[]>();
        /// <summary>
        /// A name already in table is skipped; getProperties visits the most derived type first, so
        /// a derived declaration wins over a base one with the same name.
        /// </summary>
        static void appendProperties(Dictionary<string, PropertyInfo> table, List<PropertyInfo> list, PropertyInfo[] arr)
        {
            foreach (PropertyInfo pi in arr)
            {
                if (!table.ContainsKey(pi.Name))
                {
                    table.Add(pi.Name, pi);
                    list.Add(pi);
                }
            }
        }
        /// <summary>
        /// Returns null when this concrete type has not been cached yet.
        /// </summary>
        private PropertyInfo[] getPropertyInfoList()
        {
            Type myType = this.GetType();
            lock (_propertiesList)
            {
                if (_propertiesList.ContainsKey(myType))
                    return _propertiesList[myType];
                else
                    return null;
            }
        }

        /// <summary>
        /// Gathers the DeclaredOnly public instance properties of each type from the concrete class
        /// up to and including InShopBaseTagProvider, so Label's and its bases' properties are left
        /// out. The loop ends because this instance's type always derives from that class. Two
        /// threads may build the array at once, and the later write replaces the earlier entry.
        /// </summary>
        public virtual PropertyInfo[] getProperties()
        {
            PropertyInfo[] infos = getPropertyInfoList();
            if (infos != null)
                return infos;

            Dictionary<string, PropertyInfo> table = new Dictionary<string, PropertyInfo>();
            List<PropertyInfo> list = new List<PropertyInfo>();

            PropertyInfo[] pi = null;
            Type type = this.GetType(), type2 = type;
            while (true)
            {
                pi = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                appendProperties(table, list, pi);
                if (type == typeof(InShopBaseTagProvider))
                    break;
                Type t = type.BaseType;
                type = t;
            }


            PropertyInfo[] arr = list.ToArray();
            lock (_propertiesList)
            {
                if (!_propertiesList.ContainsKey(type2))
                    _propertiesList.Add(type2, arr);
                else
                    _propertiesList[type2] = arr;
            }
            return arr;
        }
        

    }
}
