using System;

using CalnoRix.DrateVio.Lib.Behaviors;

namespace CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes
{
    /// <summary>
    /// The execution context of the action, kept as the numeric code of ExecutionContext.
    /// </summary>
    public class ExecutionContextBehavior : BPBehavior
    {
        private int _executionContextCode;

        public ExecutionContextBehavior()
        {
        }

        public ExecutionContextBehavior(string val)
        {
            SetValue(val);
        }

        public override int BehaviorId
        {
            get { return (int) BPBehaviorConsts.ExecutionContext; }
        }

        public int ExecutionContextCode
        {
            get { return _executionContextCode; }
            set { _executionContextCode = value; }
        }

        protected override object InternalClone()
        {
            return new ExecutionContextBehavior(StringValue);
        }

        public override void SetValue(string sVal)
        {
            // Stored text is the integer code of the execution context.
            ExecutionContextCode = Convert.ToInt32(sVal);
        }

        public override string StringValue
        {
            get { return ExecutionContextCode.ToString(); }
        }
    }
}
