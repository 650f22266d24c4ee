using System;

using CalnoRix.DrateVio.Lib.Behaviors;

namespace CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes
{
    /// <summary>
    /// How long a result stays valid, in minutes.
    /// </summary>
    public class ValidityBehavior : BPBehavior
    {
        private int _totalMinutes;

        public ValidityBehavior()
        {
        }

        public ValidityBehavior(string val)
        {
            SetValue(val);
        }

        public override int BehaviorId
        {
            get { return (int) BPBehaviorConsts.Validity; }
        }

        public int TotalMinutes
        {
            get { return _totalMinutes; }
            set { _totalMinutes = value; }
        }

        protected override object InternalClone()
        {
            return new ValidityBehavior(StringValue);
        }

        public override void SetValue(string sVal)
        {
            // Stored text is the number of minutes.
            TotalMinutes = Convert.ToInt32(sVal);
        }

        public override string StringValue
        {
            get { return TotalMinutes.ToString(); }
        }
    }
}
