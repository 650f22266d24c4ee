/*
 * Holds a schedule identifier as a repository behavior whose string value is the identifier
 * itself. SetValue stores the text unchanged and StringValue returns it, so cloning copies the
 * identifier through that string. The in-schedule check relies on the schedule object passed in.
 */
using System;

using CalnoRix.DrateVio.Lib.Behaviors;
using CalnoRix.Core.CalnoRix.Schedule;

namespace CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes
{
    public class ScheduleBehavior : BPBehavior
    {
        private string _scheduleId;
        public ScheduleBehavior()
        {
        }

        public ScheduleBehavior(string val)
        {
            SetValue(val);
        }

        public override int BehaviorId
        {
            get { return (int) BPBehaviorConsts.Schedule; }
        }

        public string ScheduleId
        {
            get {return _scheduleId; }
            set {_scheduleId = value; }
        }

        protected override object InternalClone()
        {
            // The clone receives the identifier unchanged through StringValue and SetValue.
            return new ScheduleBehavior(StringValue);
        }

        /// <summary>
        /// Does not look at ScheduleId; the answer comes only from the passed scheduler for the
        /// given time.
        /// </summary>
        public bool IsInSchedule(ISchedule scheduler, DateTime time)
        {
            return scheduler.InSchedule(time);
        }

        public override void SetValue(string sVal)
        {
            // Stores the text as-is, with no parsing or checks.
            ScheduleId = sVal;
        }

        public override string StringValue
        {
            get
            {
                return ScheduleId.ToString();
            }
        }
    }
}
