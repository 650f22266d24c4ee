/*
 * Marks a repository behavior as verbose while keeping no value of its own. Its string form is
 * empty and SetValue ignores its input, so only BehaviorId tells it apart.
 */
using CalnoRix.DrateVio.Lib.Behaviors;

namespace CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes
{
    public class VerboseBehavior : BPBehavior
    {
        public VerboseBehavior()
        {
        }

        public VerboseBehavior(string val)
        {
            SetValue(val);
        }

        public override int BehaviorId
        {
            get { return (int) BPBehaviorConsts.Verbose; }
        }

        protected override object InternalClone()
        {
            // Cloning passes an empty string, which SetValue ignores, so the copy matches the
            // original.
            return new VerboseBehavior(StringValue);
        }

        public void Verbose(string description)
        {
        }

        public override void SetValue(string sVal)
        {
        }

        public override string StringValue
        {
            get { return string.Empty; }
        }
    }
}
