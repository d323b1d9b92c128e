using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Lets the user pick one product property of the given types; null when nothing is chosen.
    /// </summary>
    public interface IPropertySelector
    {
        Property ShowDialog(DesignerInfrastructure infrastructure, Form parent, Property initialProperty, EnumPropertyType[] types);
    }
}
