/*
 * Lets the user pick a property by opening the properties codebook for selection, filtered through
 * the "OnlyTypes" parameter to the given property types, and hands back the first selected item.
 */
using System.Collections.Generic;
using Quaretix.InShop.Designer.Modules;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks.Properties_
{
    public class PropertySelector : IPropertySelector
    {
        // Pomocí Codebooku pro vlastnosti jednoduše zařídíme výběr dle parametru
        public Property ShowDialog(DesignerInfrastructure infrastructure, Form parent, Property initialProperty, EnumPropertyType[] types)
        {
            bool asDialog = false;
            PropertiesCodebook codebook = new PropertiesCodebook();
            DesignerInfrastructure infr = infrastructure;
            InterModuleMethodInvoker imMethodInvoker = infrastructure.InterModuleMethodInvoker;

            List<BaseBusinessObject> lp = CodebookHelper.ShowCodebookForSelection(
                asDialog, codebook, infr, imMethodInvoker, new CodebookParameter("OnlyTypes", types));

            // Only the first selected item counts; a null or empty selection, or a first item that
            // is not a Property, yields null.
            if (lp != null && lp.Count > 0 && lp[0] is Property) return lp[0] as Property;
            else return null;
        }
    }
}
