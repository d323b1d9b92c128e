/*
 * Delegate types for category and detail events, with their argument types.
 */
namespace Quaretix.InShop.Modules.Statistics
{
    public delegate void CategoryEventHandler(object sender, CategoryEventArgs e);
    public delegate void DetailEventHandler(object sender, DetailEventArgs e);
}
