/*
 * Scheduler kinds with explicit int values 0 to 5, each carrying Description display text; None 0
 * is the default value.
 */
using System.ComponentModel;

namespace ZalriVio.Common.Enums
{
    public enum SchedulerType : int
    {
        [Description("None")]
        None = 0,
        [Description("Daily")]
        Daily = 1,
        [Description("One Time")]
        OneTime = 2,
        [Description("Per Minute")]
        Hourly = 3,
        [Description("Weekly")]
        Weekly = 4,
        [Description("Monthly")]
        Monthly = 5,
    }
}
