namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Editor úlohy výměny s Money S5 (texty "MoneyS5TaskEdit.*").
    /// </summary>
    public class MoneyS5TaskEdit : BaseESTaskEdit
    {
    }
}
