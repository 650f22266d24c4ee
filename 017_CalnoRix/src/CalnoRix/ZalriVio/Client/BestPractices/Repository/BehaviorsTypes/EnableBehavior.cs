using System;

using CalnoRix.DrateVio.Lib.Behaviors;

namespace CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes
{
    /// <summary>
    /// Whether the association is enabled, kept as 1 or 0.
    /// </summary>
    public class EnableBehavior : BPBehavior
    {
        private int _enabled;

        public EnableBehavior()
        {
        }

        public EnableBehavior(string val)
        {
            SetValue(val);
        }

        public override int BehaviorId
        {
            get { return (int) BPBehaviorConsts.Enable; }
        }

        public int Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        protected override object InternalClone()
        {
            return new EnableBehavior(StringValue);
        }

        public override void SetValue(string sVal)
        {
            // Stored text is the integer 1 or 0.
            Enabled = Convert.ToInt32(sVal);
        }

        public override string StringValue
        {
            get { return Enabled.ToString(); }
        }
    }
}
