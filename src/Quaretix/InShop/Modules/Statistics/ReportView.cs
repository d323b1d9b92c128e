/*
 * Enumerations for where a report sits within a view, and whether it is shown as a table or a
 * chart.
 */
namespace Quaretix.InShop.Modules.Statistics
{
    public enum ReportInViewPositionEnum
    {
        Top = 0,
        Main1Left = 1,
        Main1Right = 2,
        Main2Left = 3,
        Main2Right = 4,
        Bottom = 5
    }

    public enum ReportViewEnum
    {
        table = 0,
        chart = 1
    }
}
