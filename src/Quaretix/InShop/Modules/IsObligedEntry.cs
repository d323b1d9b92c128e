/*
 * Outputs the Mark text when processing this tag's type name through DoProcessTag gives true. The
 * tag has two entry points. In the page lifecycle, CreateChildControls gets parameters lazily from
 * SM through CheckProperties. For precompilation, Precompile receives a shop manager and a
 * parameter table, syncs them with this control's public properties through AssignParams, and
 * returns Mark or null. The shopManager and parameters fields carry this state between the
 * methods, so AssignParams needs both set beforehand.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Reflection;
using System.ComponentModel;

namespace Quaretix.InShop.Modules {
    [ToolboxData("<{0}:IsObligedEntry  runat=server />")]
    public class IsObligedEntry : InShopBaseTagProvider, IInShopPrecompilableTag {
        private string _Mark;
        private string _Config;

        private IBaseShopManager shopManager = null;
        private InShopModuleParametersTable parameters = null;

        [Bindable(true)]
        [NotParseableAttribute(true)]
        [Category("Data")]
        public string Mark {
            get {
                return _Mark;
            }
            set {
                _Mark = value;
            }
        }

        [Bindable(true)]
        [NotParseableAttribute(true)]
        [Category("Data")]
        public string Config {
            get {
                return _Config;
            }
            set {
                _Config = value;
            }
        }

        /// <summary>
        /// Convert.ToBoolean treats a null result as false and throws on values it cannot convert.
        /// When the result is false, Text keeps whatever value it already had.
        /// </summary>
        protected override void CreateChildControls() {

            CheckProperties();

            Boolean _IsObligedEntry = Convert.ToBoolean(DoProcessTag(this.GetType().Name,parameters));
            if (_IsObligedEntry) Text = Mark;
        }

        /// <summary>
        /// Fetches parameters only when none are held yet. After Precompile has supplied a table,
        /// that table is kept and SM is not consulted.
        /// </summary>
        public void CheckProperties() {
            if (parameters == null) {
                shopManager = SM;
                parameters = shopManager.GetTagParams(this);
            }
        }


        /// <summary>
        /// Reconciles every public property except Controls with parameters, by name. For a name
        /// already in the table, the table's value is converted to the property type and written
        /// into the control through shopManager. Any other property is added to the table with its
        /// current value. A property whose reflected getter throws raises TargetInvocationException
        /// and is simply skipped.
        /// </summary>
        public void AssignParams() {

            object value = null;
            Type type;

            PropertyInfo[] props = this.GetType().GetProperties();
            foreach(PropertyInfo pi in props)
                try {
                    if (pi.Name != "Controls") {
                        value = pi.GetValue(this,null);
                        type = pi.PropertyType;

                        if (parameters.Contains(pi.Name)) {

                            // A zero Height or Width in the table leaves the control's own value
                            // as it is. The (int) cast expects a boxed int there; an
                            // InvalidCastException is not caught by this loop.
                            if (((pi.Name == "Height") && ((int) parameters[pi.Name] == 0)) || ((pi.Name == "Width") && ((int) parameters[pi.Name] == 0)))
                                continue;

                            shopManager.SetPropertyValue(this, pi.Name, shopManager.ConvertToSystemType(parameters[pi.Name], type));
                        }
                        else {
                            // Adding current values, defaults included, means DoProcessTag
                            // receives every property, even ones never set in markup.
                            parameters.Add(pi.Name, shopManager.ConvertToSystemType(value, type));
                        }
                    }
                }
                catch (TargetInvocationException) {}
        }

        /// <summary>
        /// Replaces shopManager and parameters, so a later CreateChildControls reuses this table.
        /// Any exception from AssignParams or from processing is swallowed, and null is returned,
        /// exactly as for a false result.
        /// </summary>
        public object Precompile(IBaseShopManager shopMan, InShopModuleParametersTable pars) {
            
            string result = null;

            shopManager = shopMan;
            parameters = pars;

            try {
                AssignParams();

                bool _IsObligedEntry = Convert.ToBoolean(DoProcessTag(this.GetType().Name, parameters));
                if (_IsObligedEntry) result = Mark;
            }catch{}

            return result;
        }
    };
}
