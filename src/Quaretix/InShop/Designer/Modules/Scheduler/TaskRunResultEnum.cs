/*
 * Names the outcomes a scheduled task run can have.
 */
namespace Quaretix.InShop.Designer.Modules.Scheduler {
    public enum TaskRunResultEnum {
        UNKNOWN,
        SUCCESS,
        FAILED,
        FINISHEDWITHERROR,
        MISCONFIGURED,
        CANCELLED,
        /// <summary>
        /// The default value is UNKNOWN (0), not NOT_SET.
        /// </summary>
        NOT_SET = int.MinValue
    }
}
