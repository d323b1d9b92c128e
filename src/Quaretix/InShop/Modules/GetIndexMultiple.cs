/*
 * Lets a tag mix literal text with nested InShop tags and turns both into one formatted string.
 * IndexControlBuilder admits as children only sub-builders with no control type or with a type
 * derived from InShopBaseTagProvider. During parsing, AddParsedSubObject builds Value as a
 * composite format string with one placeholder per nested tag. CreateChildControls then runs each
 * nested tag through SM.ProcessTag, passing the identity of the nearest enclosing
 * InShopBaseCollectionTagProvider when one exists. It fills the placeholders with String.Format
 * and finally sets Text by processing the control itself.
 */
using System;
using System.ComponentModel;
using System.Data.Sql;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;

namespace Quaretix.InShop.Modules {
    public class IndexControlBuilder : ControlBuilder {

        /// <summary>
        /// Any other child stops page parsing with an InvalidOperationException naming this control
        /// and the rejected child type; a Label nested inside GetIndexMultiple is refused, for
        /// example. IsSubclassOf is strict, so an InShopBaseTagProvider instance of exactly that
        /// type is also refused.
        /// </summary>
        public override void AppendSubBuilder(ControlBuilder subBuilder) {

            if (subBuilder.ControlType == null || subBuilder.ControlType.IsSubclassOf(typeof(InShopBaseTagProvider))) 
            {
                base.AppendSubBuilder(subBuilder);
            } 
            else 
            {
                throw new InvalidOperationException(String.Format("Control {0} may not contain {1}", ControlType.FullName, subBuilder.ControlType.FullName));
            }
        }

        /// <summary>
        /// Returning false drops whitespace-only text between nested tags, so it never reaches
        /// AddParsedSubObject or Value.
        /// </summary>
        public override bool AllowWhitespaceLiterals() {
            return false;
        }
    }

    /// <summary>
    /// Adds nothing to Literal except a public parameterless constructor.
    /// </summary>
    public class ValueContent : Literal 
    {
        public ValueContent() 
        {
        }
    }

    /// <summary>
    /// ParseChildren(false) makes inner content arrive as child objects through AddParsedSubObject
    /// instead of being read as properties, and IndexControlBuilder screens those children first.
    /// </summary>
    [ControlBuilder(typeof(IndexControlBuilder))]
    [DefaultProperty("Value")]
    [ToolboxData("<{0}:GetIndexMultiple runat=server></{0}:GetIndexMultiple>")]
    [ParseChildren(false)]
    public class GetIndexMultiple : InShopBaseTagProvider {
        private string _Index;
        private string _Value;

        [NotParseableAttribute(true)]
        [Category("Data")]
        [Bindable(true)]
        public string Index {
            get {
                return _Index;
            }
            set {
                _Index = value;
            }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [PersistenceMode(PersistenceMode.EncodedInnerDefaultProperty)]
        [Bindable(true)]
        [NotParseableAttribute(true)]
        public string Value {
            get {
                return _Value;
            }
            set {
                _Value = value;
            }
        }

        /// <summary>
        /// _Controls stays null until the first nested tag is parsed. AddParsedSubObject and
        /// CreateChildControls use that null to tell plain-text content from content with
        /// placeholders.
        /// </summary>
        private ControlCollection _Controls      = null  ;
        /// <summary>
        /// Set in CreateChildControls; it is an empty string when no enclosing collection tag is
        /// found.
        /// </summary>
        private String parentTagIdentity         = null  ;

        /// <summary>
        /// The next placeholder number, equal to the position of the tag just added to _Controls,
        /// so the nth nested tag fills {n}.
        /// </summary>
        private int subObjIdx = 0;

        public GetIndexMultiple () {
        }

        /// <summary>
        /// Building the children here makes the formatted Value and Text ready by load time.
        /// EnsureChildControls does not run CreateChildControls a second time once the children
        /// exist.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            EnsureChildControls();
            base.OnLoad(e);
        }

        /// <summary>
        /// Text is appended to Value, and each nested tag is replaced by the next placeholder. For
        /// example, "Price: &lt;a/&gt; in &lt;b/&gt;" gives "Price: {0} in {1}", with a and b stored
        /// in _Controls in the same order. Once a tag is nested, braces of the text are doubled so
        /// that they stay literal in the format string.
        /// </summary>
        protected override void AddParsedSubObject(object obj) {

            if (obj is LiteralControl) 
            {
                string text = ((LiteralControl) obj).Text;
                Value += _Controls == null ? text : text.Replace("{", "{{").Replace("}", "}}");
            }
            else 
            {
                if (_Controls == null)
                {
                    _Controls = new ControlCollection(this);
                    // Text parsed before the first tag has not been escaped yet, so it is escaped
                    // here exactly once. For example, "{x}" before the first tag becomes "{{x}}",
                    // which String.Format later turns back into "{x}".
                    Value = (Value ?? String.Empty).Replace("{", "{{").Replace("}", "}}");
                }

                _Controls.Add((Control) obj);

                //nahozeni inDeXu pro formatovani
                Value = Value + "{"+subObjIdx.ToString()+"}";
                subObjIdx++;
            }
        }

        /// <summary>
        /// Climbs the naming containers to the nearest InShopBaseCollectionTagProvider subclass and
        /// returns its _TAGIDENT. At each level it checks the parent of the control's naming
        /// container first, then the control's binding container. If neither matches, it repeats
        /// from that parent. It returns an empty string once a level has no naming container or no
        /// parent.
        /// </summary>
        protected string GetParentTagIdentity( Control Ctrl ) {
            Type baseCollType = typeof(InShopBaseCollectionTagProvider);
            InShopBaseCollectionTagProvider parTag = null;

            Control tmpCtrlParent = Ctrl.NamingContainer == null ? null : Ctrl.NamingContainer.Parent;
            Control BindingC = Ctrl.BindingContainer;

            // The top of the naming chain was reached without finding a collection.
            if (tmpCtrlParent == null) return string.Empty;

            if (tmpCtrlParent.GetType().IsSubclassOf(baseCollType)) {
                parTag = (InShopBaseCollectionTagProvider)tmpCtrlParent;
                return parTag._TAGIDENT;
            }
            else if (BindingC.GetType().IsSubclassOf(baseCollType)) {
                parTag = (InShopBaseCollectionTagProvider)BindingC;
                return parTag._TAGIDENT;
            }
            else return GetParentTagIdentity(tmpCtrlParent);
        }

        /// <summary>
        /// Placeholders are filled only when nested tags were parsed. Otherwise Value keeps its
        /// parsed text, whose braces were never doubled and need no formatting.
        /// </summary>
        protected override void CreateChildControls() {
            
            ArrayList values = null;

            //pokud znam nejakou kolekci, ktera obsahuje tento control
            if (_Controls != null) {

                values = new ArrayList();
                parentTagIdentity = GetParentTagIdentity(this);

                foreach (Control c in _Controls) {

                    // An empty identity selects the two-argument ProcessTag overload; otherwise
                    // the identity goes first. The cast expects each nested control to derive from
                    // InShopBaseTagProvider, as IndexControlBuilder requires for typed children.
                    if (parentTagIdentity == String.Empty) 
                        values.Add(SM.ProcessTag(((InShopBaseTagProvider)c).Type, SM.GetTagParams(c)));
                    else
                        values.Add(SM.ProcessTag(parentTagIdentity, ((InShopBaseTagProvider)c).Type, SM.GetTagParams(c)));
                }

                // Results are added in _Controls order, so result i fills {i}. For example,
                // "Price: {0} in {1}" with results 120 and "EUR" becomes "Price: 120 in EUR".
                Value = String.Format(Value, values.ToArray());
            }

            // Runs after Value has been formatted. Convert.ToString turns a null result into an
            // empty string.
            Text = Convert.ToString(SM.ProcessTag(this.GetType().Name, SM.GetTagParams(this)));
        }
    }
}
