using System;
using System.Globalization;
using System.Threading;
using CalnoRix.ZalriVio.Client;
using Xunit;

namespace CalnoRix.Tests.CoreEngine
{
    // The ready-made incident schedules, made where the week starts on Monday: whether a moment
    // of the week falls in working hours, off hours, the weekend or all days.
    public class IncidentScheduleTests
    {
        [Fact]
        public void TheReadyMadeSchedulesSplitTheWeekIntoWorkingAndOffHours()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            IncidentSchedule weekdays, offHours, weekends;
            try { weekdays = IncidentSchedule.Weekdays; offHours = IncidentSchedule.NonWorkingHours; weekends = IncidentSchedule.Weekends; }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            DateTime friday9 = new DateTime(2026, 12, 18, 9, 0, 0), friday19 = friday9.AddHours(10), saturday9 = friday9.AddDays(1);

            Assert.True(weekdays.InSchedule(friday9));
            Assert.False(weekdays.InSchedule(friday19));
            Assert.False(weekdays.InSchedule(saturday9));
            Assert.True(offHours.InSchedule(friday19));
            Assert.True(offHours.InSchedule(saturday9));
            Assert.False(offHours.InSchedule(friday9));
            Assert.True(weekends.InSchedule(saturday9.AddDays(1).AddHours(14)));
            Assert.False(weekends.InSchedule(friday19));
            Assert.True(IncidentSchedule.AllDays.InSchedule(friday19));
            Assert.Equal("Weekdays", weekdays.ID);
        }
    }
}
