using System;

namespace CalnoRix.Core.CalnoRix.Schedule
{
    /// <summary>
    /// A weekly schedule: whether a moment falls within its hours.
    /// </summary>
    public interface ISchedule
    {
        bool InSchedule(DateTime time);
    }
}
