using System;

namespace Quaretix.InShop.Designer.Modules.PropertiesSettings
{
    /// <summary>
    /// Settings control of a product property value, hosted by the product editor, which
    /// refreshes its parameter grid when the control reports a change.
    /// </summary>
    public interface IProductPropertyInterface
    {
        event EventHandler OnDataChanged;
    }
}

namespace Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings
{
    /// <summary>
    /// Settings control of a selectable product property, hosted by the product editor.
    /// </summary>
    public interface IProductSelectablePropertyInterface
    {
        event EventHandler OnDataChanged;
    }
}
