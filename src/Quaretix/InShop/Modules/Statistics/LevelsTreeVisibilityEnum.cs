namespace Quaretix.InShop.Modules.Statistics
{
    /// <summary>
    /// Vŷčet jednotlivŷch stupñŮ zobrazenł v levle
    /// </summary>
    public enum LevelsTreeVisibilityEnum
    {
        None = 0,
        Departments = 1,
        Categorizations = 2,
        OnlyCategories = 3,
        Full = 4 // celý strom
    }
}
