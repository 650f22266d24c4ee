using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalnoRix.Controls.Schedule;
using Xunit;

namespace CalnoRix.Tests.ConsoleControls
{
    // Mono's Windows Forms and its font measuring are not safe from several threads: the tests that open controls run one at a time.
    [CollectionDefinition("Windows Forms", DisableParallelization = true)]
    public class WindowsFormsCollection { }

    [Collection("Windows Forms")]
    public class ScheduleControlTests
    {
        private static object Invoke(object target, string name, params object[] args) =>
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

        private static object Get(object target, string name) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        private static bool IsDayChecked(object control, string day) =>
            (bool)Get(control, day).GetType().GetProperty("IsDayChecked").GetValue(Get(control, day));

        [Fact]
        public void WeeklyScheduleKeepsTheDaysItLoads()
        {
            Type type = typeof(sxSchedWeekly).Assembly.GetType("Scheduling.WeeklyScheduleControl", true);
            using (var control = (System.Windows.Forms.UserControl)Activator.CreateInstance(type))
            {
                DateTime nineThirty = DateTime.Today.AddHours(9).AddMinutes(30);
                Invoke(control, "LoadSchedule", new sxSchedWeekly(2,
                    new sxDay(DayOfWeek.Monday, true, nineThirty),
                    new sxDay(DayOfWeek.Friday, false, nineThirty)));

                Assert.True(IsDayChecked(control, "ucDayMonday"));
                Assert.False(IsDayChecked(control, "ucDayFriday"));
                Assert.False(IsDayChecked(control, "ucDaySunday"));
            }
        }

        [Fact]
        public void DailyScheduleRoundsItsTimesToTheInterval()
        {
            Type type = typeof(sxSchedDaily).Assembly.GetType("Scheduling.DailyScheduleControl", true);
            using (var control = (System.Windows.Forms.UserControl)Activator.CreateInstance(type))
            {
                DateTime today = DateTime.Today;
                Invoke(control, "SetData", new sxSchedDaily(today.AddHours(9).AddMinutes(38), DateTime.MinValue, today.AddHours(17), DateTime.MinValue, 5));
                type.GetProperty("Interval", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(control, 15);
                Invoke(control, "ValidateTimes");

                var schedule = (sxSchedDaily)type.GetProperty("Schedule", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
                Assert.Equal(new[] { today.AddHours(9).AddMinutes(45), today.AddHours(17) }, schedule.lTimes);
                Assert.Equal(15, schedule.iIncrement);
            }
        }

        [Fact]
        public void ABlankTimeForAllDaysIsRefusedAndTheCheckedDaysKeepTheirTimes()
        {
            Type type = typeof(sxSchedWeekly).Assembly.GetType("Scheduling.WeeklyScheduleControl", true);
            using (var form = new Form())
            using (var control = (UserControl)Activator.CreateInstance(type))
            {
                form.Controls.Add(control);
                form.Show();
                DateTime nineThirty = DateTime.Today.AddHours(9).AddMinutes(30);
                Invoke(control, "ResetAllTimes");
                Invoke(control, "LoadSchedule", new sxSchedWeekly(1, new sxDay(DayOfWeek.Monday, true, nineThirty)));
                EventHandler closeMessage = (s, e) => Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible).ToList().ForEach(f => f.Close());
                Application.Idle += closeMessage;
                try { Invoke(control, "btnApply_Click", null, EventArgs.Empty); }
                finally { Application.Idle -= closeMessage; }
                Assert.Equal(nineThirty, ((sxSchedWeekly)type.GetProperty("Schedule", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control)).lDays.Single().oTime);
            }
        }

        [Fact]
        public void AMonthlyScheduleWhoseTimeWasClearedIsRefused()
        {
            Type type = typeof(sxSchedMonthly).Assembly.GetType("Scheduling.MonthlyScheduleControl", true);
            using (var form = new Form())
            using (var control = (UserControl)Activator.CreateInstance(type))
            {
                form.Controls.Add(control);
                form.Show();
                Invoke(control, "LoadSchedule", new sxSchedMonthly(new System.Collections.Generic.List<int> { 15 }, DateTime.Today.AddHours(9), 15));
                Invoke(control, "ClearSelection");
                var error = Assert.Throws<TargetInvocationException>(() => type.GetProperty("Schedule", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control));
                Assert.Equal("Time was not inserted.", error.InnerException.Message);
            }
        }
    }
}
