/*
 * Provides two server-control tags that build their children on demand and render only those
 * children. IncludeTagProvider resolves TemplatePath through SM into a virtual path, makes it the
 * current template and pushes it on SM.TemplateChain while loading, then restores both. A .ascx
 * file is instantiated as a template, .html, .htm and .txt text is parsed into controls, and any
 * other extension adds nothing. EvaluateTagProvider sends its tag parameters plus the Expression
 * text to DoProcessTag under its own type name. It then instantiates one of its two templates in
 * an EvContainer, chosen by the result.
 */
using System;
using System.IO;
using System.Text;
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Includes a template (.ascx, or .html/.htm/.txt markup) found by TemplatePath in the
    /// directory of TemplatePosition of the active template set.
    /// </summary>
    public class IncludeTagProvider : InShopBaseTagProvider
    {
        private string _TemplatePath = string.Empty;
        private Quaretix.InShop.Misc.GlobalConstants.TemplatePosition _TemplatePosition = Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.TemplateUserControl;
        private string _UsedTemplatePath = string.Empty;

        [ParsingType(ParseType.ShopTag)]
        public string TemplatePath
        {
            get { return _TemplatePath; }
            set { _TemplatePath = value; }
        }

        public virtual Quaretix.InShop.Misc.GlobalConstants.TemplatePosition TemplatePosition
        {
            get { return _TemplatePosition; }
            set { _TemplatePosition = value; }
        }

        /// <summary>
        /// Path of the template that was included; empty when none.
        /// </summary>
        public string UsedTemplatePath
        {
            get { return _UsedTemplatePath; }
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            // With no path there are no children, and UsedTemplatePath keeps its earlier value.
            if (string.IsNullOrEmpty(TemplatePath))
                return;

            // Saved so the outer finally can restore it after an error or an early return.
            string prevTemplate = SM.CurrentTemplate;
            try
            {
                _UsedTemplatePath = SM.GetTemplatePath(TemplatePath, TemplatePosition, SM.ActualTemplateSetDirectory);
                // An unresolved path includes nothing; the finally still restores the current
                // template.
                if (string.IsNullOrEmpty(_UsedTemplatePath))
                    return;
                SM.CurrentTemplate = _UsedTemplatePath;
                // Push and Pop are paired by the inner finally, so the chain stays balanced even
                // when the file is missing or loading throws.
                SM.TemplateChain.Push(_UsedTemplatePath);
                try
                {
                    string actualPath = Page.Server.MapPath(_UsedTemplatePath);
                    // A resolved path with no file behind it adds no children and reports no
                    // error.
                    if (!File.Exists(actualPath))
                        return;
                    // Lower-cased, so ".ASCX" or ".Html" match too.
                    switch (Path.GetExtension(actualPath).ToLower())
                    {
                        case ".ascx":
                            ITemplate template = Page.LoadTemplate(_UsedTemplatePath);
                            if (template != null)
                                template.InstantiateIn(this);
                            break;
                        case ".html":
                        case ".htm":
                        case ".txt":
                            // The file is read as UTF-8, trimmed, and parsed in one ParseControl
                            // call into a single child control.
                            Controls.Add(Page.ParseControl(File.ReadAllText(actualPath, Encoding.UTF8).Trim()));
                            break;
                    }
                }
                finally
                {
                    SM.TemplateChain.Pop();
                }
            }
            catch (Exception ex)
            {
                // Errors are handed to SM.SetLastError instead of thrown, so the rest of the page
                // still renders.
                SM.SetLastError(ex);
            }
            finally
            {
                SM.CurrentTemplate = prevTemplate;
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            // Builds the children first if ASP.NET has not yet done so, so Render works however it
            // is reached.
            EnsureChildControls();
            RenderChildren(output);
        }
    }

    /// <summary>
    /// Evaluates the condition in &lt;Expression&gt; through the shop tag of the same name and shows
    /// SuccessTemplate when it holds, AlternativeTemplate otherwise.
    /// </summary>
    [ControlBuilder(typeof(EvaluateControlBuilder))]
    [ParseChildren(true)]
    public class EvaluateTagProvider : InShopBaseTagProvider
    {
        /// <summary>
        /// Protected so subclasses that override ProcessTagResult can set the outcome read in
        /// CreateChildControls.
        /// </summary>
        protected bool _boolResult;

        private ExpressionContent _Expression;
        private ITemplate _SuccessTemplate;
        private ITemplate _AlternativeTemplate;
        private string _Params = string.Empty;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ExpressionContent Expression
        {
            get { return _Expression; }
            set { _Expression = value; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(EvContainer))]
        public ITemplate SuccessTemplate
        {
            get { return _SuccessTemplate; }
            set { _SuccessTemplate = value; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(EvContainer))]
        public ITemplate AlternativeTemplate
        {
            get { return _AlternativeTemplate; }
            set { _AlternativeTemplate = value; }
        }

        /// <summary>
        /// Parameters as "name=value" pairs separated by ';'.
        /// </summary>
        public string Params
        {
            get { return _Params; }
            set { _Params = value; }
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            try
            {
                InShopModuleParametersTable parameters = SM.GetTagParams(this);
                // A missing table is replaced by an empty one so Expression can still be added.
                if (parameters == null)
                    parameters = new InShopModuleParametersTable();
                if (_Expression != null)
                    parameters["Expression"] = _Expression.Text;
                // The type name is used as the tag name, so a subclass is dispatched under its own
                // name.
                ProcessTagResult(DoProcessTag(GetType().Name, parameters));
            }
            catch (Exception e)
            {
                SM.SetLastError(e);
                // Any error counts as false, so AlternativeTemplate is shown.
                _boolResult = false;
            }

            // When the chosen template is not set, the tag produces no output.
            ITemplate template = _boolResult ? _SuccessTemplate : _AlternativeTemplate;
            if (template != null)
            {
                EvContainer container = new EvContainer();
                template.InstantiateIn(container);
                Controls.Add(container);
            }
        }

        /// <summary>
        /// The tag result is true for bool true, "true" or "1".
        /// </summary>
        protected virtual void ProcessTagResult(object tagResult)
        {
            if (tagResult is bool)
                _boolResult = (bool)tagResult;
            else
            {
                string s = Convert.ToString(tagResult);
                // Examples: "TRUE" is true, "1" is true, the int 2 gives "2" and is false, and
                // null becomes an empty string and is false.
                _boolResult = s == "1" || string.Compare(s, "true", true) == 0;
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            EnsureChildControls();
            RenderChildren(output);
        }
    }
}
