using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.PropertiesSettings
{
    /// <summary>
    /// Settings control of a product property value, hosted by the product editor, which
    /// refreshes its parameter grid when the control reports a change. Shown for the parameter
    /// (CodebookEdit.ActualObjectProperty) of its PropertyType.
    /// </summary>
    public interface IProductPropertyInterface
    {
        event EventHandler OnDataChanged;
        ProductsCodebookEdit CodebookEdit { get; set; }
        EnumPropertyType PropertyType { get; }
        void ShowData();
    }
}

namespace Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings
{
    using Quaretix.InShop.BusinessLayer;

    /// <summary>
    /// Settings control of a selectable product property, hosted by the product editor.
    /// </summary>
    public interface IProductSelectablePropertyInterface
    {
        event EventHandler OnDataChanged;
        ProductsCodebookEdit CodebookEdit { get; set; }
        EnumPropertyType PropertyType { get; }
        void ShowData();
    }
}
