namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    /// <summary>
    /// Check result of one alias address; the same members in the same order as the CAConnect
    /// service's Status, which is cast to it by value.
    /// </summary>
    public enum Status
    {
        NULL,
        OK,
        WARNING,
        ERROR,
        UNDEFINE
    }
}
