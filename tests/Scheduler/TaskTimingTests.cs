using System;
using System.Collections;
using Quaretix.InShop.Modules.Scheduler;
using Xunit;

namespace Tests.Scheduler
{
    public class TaskTimingTests
    {
        private static ScheduledTask TaskWith(string timing)
        {
            // Objects are only built in memory: with no BusinessCore nothing is loaded or saved.
            ScheduledTask task = new ScheduledTask(null);
            task.TaskTiming = TaskTiming.FromString(null, timing);
            return task;
        }

        // The worker runs a task when NextPlannedTime comes; after a run the next one is computed
        // from the timing text the Designer stores: a repeat adds its period, a once-only task keeps its time,
        // a daily one moves to the next chosen weekday.
        [Fact]
        public void NextRunFollowsRepeatAndFixedTimings()
        {
            DateTime baseTime = new DateTime(2026, 1, 5, 8, 0, 0);

            ScheduledTask repeat = TaskWith("type=repeat&unit=hour&periods=2&base=2026-01-05 08:00:00");
            Assert.Equal(baseTime, repeat.NextPlannedTime);
            Assert.Equal(baseTime.AddHours(2), repeat.nextRun());

            ScheduledTask daily = TaskWith("type=repeat;unit=days;periods=3;base=2026-01-05 08:00:00");
            Assert.Equal(baseTime.AddDays(3), daily.nextRun());

            ScheduledTask once = TaskWith("type=onceonly&base=2026-01-05 08:00:00");
            Assert.Equal(baseTime, once.nextRun());
            Assert.True(once.isTimeToRun(baseTime));
            Assert.False(once.isTimeToRun(baseTime.AddMinutes(-1)));

            // Once a day at the base time, on the chosen days: from Monday 5 Jan with only Friday set, Friday 9 Jan.
            ScheduledTask weekly = TaskWith("type=onceindays&base=2026-01-05 08:00:00");
            weekly.TaskTiming.setDay((int)DayOfWeek.Friday, true);
            Assert.Equal(baseTime.AddDays(4), weekly.nextRun());
        }

        // A weekday task with a period of two weeks skips a week: from Monday 5 Jan with Friday set, Friday 16 Jan.
        [Fact]
        public void WeekdayTimingKeepsItsWeekPeriod()
        {
            ScheduledTask weekly = TaskWith("type=onceindays&periods=2&base=2026-01-05 08:00:00");
            weekly.TaskTiming.setDay((int)DayOfWeek.Friday, true);
            Assert.Equal(new DateTime(2026, 1, 16, 8, 0, 0), weekly.nextRun());
        }

        // Adding a weekday keeps the days already stored: with Wednesday stored, adding Friday still runs on Wednesday 7 Jan.
        [Fact]
        public void SetDayKeepsTheStoredDays()
        {
            ScheduledTask weekly = TaskWith("type=onceindays&base=2026-01-05 08:00:00");
            BitArray days = new BitArray(7);
            days[(int)DayOfWeek.Wednesday] = true;
            weekly.TaskTiming.setDays(days);
            weekly.TaskTiming.setDay((int)DayOfWeek.Friday, true);
            Assert.Equal(new DateTime(2026, 1, 7, 8, 0, 0), weekly.nextRun());
        }
    }
}
