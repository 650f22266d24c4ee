using System;
using System.Globalization;
using System.Threading;
using CalnoRix.ZalriVio.Client;
using Xunit;

namespace CalnoRix.Tests.CoreEngine
{
    // The ready-made incident schedules, read where the week starts on Monday: whether a moment
    // of the week falls in working hours, off hours, the weekend or all days.
    public class IncidentScheduleTests
    {
        [Fact]
        public void TheReadyMadeSchedulesSplitTheWeekIntoWorkingAndOffHours()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            DateTime friday9 = new DateTime(2026, 12, 18, 9, 0, 0), friday19 = friday9.AddHours(10), saturday9 = friday9.AddDays(1);

            Assert.True(IncidentSchedule.Weekdays.InSchedule(friday9));
            Assert.False(IncidentSchedule.Weekdays.InSchedule(friday19));
            Assert.False(IncidentSchedule.Weekdays.InSchedule(saturday9));
            Assert.True(IncidentSchedule.NonWorkingHours.InSchedule(friday19));
            Assert.True(IncidentSchedule.NonWorkingHours.InSchedule(saturday9));
            Assert.False(IncidentSchedule.NonWorkingHours.InSchedule(friday9));
            Assert.True(IncidentSchedule.Weekends.InSchedule(saturday9.AddDays(1).AddHours(14)));
            Assert.False(IncidentSchedule.Weekends.InSchedule(friday19));
            Assert.True(IncidentSchedule.AllDays.InSchedule(friday19));
            Assert.Equal("Weekdays", IncidentSchedule.Weekdays.ID);
        }
    }
}
