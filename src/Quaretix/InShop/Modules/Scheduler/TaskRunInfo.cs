namespace Quaretix.InShop.Modules.Scheduler
{
    public class TaskRunInfo
    {
        /// <summary>
        /// Flags a task handler fills in for the caller: whether it reached the run itself and
        /// whether the scheduler has to restart.
        /// </summary>
        public bool bRunTaskCalled;
        public bool bNeedSchedulerRestart;

        public TaskRunInfo()
        {
            bRunTaskCalled = false;
            bNeedSchedulerRestart = false;
        }
        
    }
}
