using System;

using CalnoRix.DrateVio.Lib.Behaviors;

namespace CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes
{
    /// <summary>
    /// The action timeout, in seconds.
    /// </summary>
    public class TimeoutBehavior : BPBehavior
    {
        private int _totalSeconds;

        public TimeoutBehavior()
        {
        }

        public TimeoutBehavior(string val)
        {
            SetValue(val);
        }

        public override int BehaviorId
        {
            get { return (int) BPBehaviorConsts.Timeout; }
        }

        public int TotalSeconds
        {
            get { return _totalSeconds; }
            set { _totalSeconds = value; }
        }

        protected override object InternalClone()
        {
            return new TimeoutBehavior(StringValue);
        }

        public override void SetValue(string sVal)
        {
            // Stored text is the number of seconds.
            TotalSeconds = Convert.ToInt32(sVal);
        }

        public override string StringValue
        {
            get { return TotalSeconds.ToString(); }
        }
    }
}
