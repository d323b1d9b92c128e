/*
 * Tells the ASP.NET page parser which type to build for each child tag of a control that uses this
 * builder. "expression" becomes an ExpressionContent literal, and "successtemplate" and
 * "alternativetemplate" become templates. Any other child tag throws, which stops the page from
 * parsing.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Quaretix.InShop.Modules
{
    public class ExpressionContent : Literal
    {
    }

    public class EvContainer : Control, INamingContainer
    {
    }

    public class EvaluateControlBuilder : ControlBuilder
    {
        public override Type GetChildControlType(string tagName, IDictionary attributes)
        {
            // String.Compare with ignoreCase true already ignores case, so matching is
            // case-insensitive whatever the casing in the markup.
            if (String.Compare(tagName.ToLower(), "expression", true) == 0)
                return typeof(ExpressionContent);
            else if (String.Compare(tagName.ToLower(), "successtemplate", true) == 0)
                return typeof(ITemplate);
            else if (String.Compare(tagName.ToLower(), "alternativetemplate", true) == 0)
                return typeof(ITemplate);
            else
                throw new Exception("Tag <Test> může obsahovat pouze tagy <Condition>, <SuccessTemplate> a <AlternateTemplate>!");
        }
    }
}
