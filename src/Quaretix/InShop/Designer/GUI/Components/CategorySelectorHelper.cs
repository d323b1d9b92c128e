using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Lets the user pick a category of one of the given level types with the Categories module's
    /// selector; null when cancelled or when the picked category is of another type.
    /// </summary>
    public static class CategorySelectorHelper
    {
        public static Level ShowDialog(List<EnumLevelType> levelTypes)
        {
            ICategorySelector selector = (ICategorySelector)InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Categories", "GetCategorySelect");
            Level level = selector.ShowDialog(null, null, null);
            if (level == null || !levelTypes.Contains((EnumLevelType)level.Type))
                return null;
            return level;
        }
    }
}
