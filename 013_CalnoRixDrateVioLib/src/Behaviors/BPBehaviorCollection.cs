/*
 * A behavior dictionary keyed by id, with a helper that lays another collection over this one and
 * a lookup by runtime type.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace CalnoRix.DrateVio.Lib.Behaviors
{
    public class BPBehaviorCollection : Dictionary<int, BPBehavior>
    {
        public void OverrideBehaviors(BPBehaviorCollection behaviors)
        {
            foreach (BPBehavior behavior in behaviors.Values)
            {
                BPBehavior overrideBehavior = null;
                // Matched by the behavior's own BehaviorId. Ids missing here are skipped rather
                // than added, and a clone of the incoming behavior is stored in place of the
                // instance itself.
                if (this.TryGetValue(behavior.BehaviorId, out overrideBehavior))
                {
                    this[behavior.BehaviorId] = behavior.Clone() as BPBehavior;
                }
            }
        }

        /// <summary>
        /// Returns null when no value is a T.
        /// </summary>
        public T FindBehavior<T>() where T : BPBehavior
        {
            foreach (BPBehavior b in Values)
            {
                if (b is T)
                {
                    return b as T;
                }
            }
            return null;
        }
    }
}
