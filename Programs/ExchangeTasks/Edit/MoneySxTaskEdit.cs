namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Editor úlohy výměny s Money Sx (texty "MoneySxTaskEdit.*").
    /// </summary>
    public class MoneySxTaskEdit : BaseESTaskEdit
    {
    }
}
