/*
 * Contract for logging named actions with details under a visit ID.
 */
namespace Quaretix.InShop.Modules.StatLog
{
    public interface IStatLogger
    {
        int IDVisit { get; }
        void LogAction(string action, LogActionInfo info);
    }
}
