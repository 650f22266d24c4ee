using System;

namespace ZalriVio.ConfigurationModels.Models.Triggers
{
    /// <summary>
    /// How often a trigger action is sent again while its incident stays open, and how many times.
    /// </summary>
    public class TriggerActionResendBehaviorModel : IEquatable<TriggerActionResendBehaviorModel>
    {
        public TriggerActionResendBehaviorModel(TimeSpan interval, int maxRepetitions)
        {
            Interval = interval;
            MaxRepetitions = maxRepetitions;
        }

        public TimeSpan Interval { get; }

        public int MaxRepetitions { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as TriggerActionResendBehaviorModel);
        }

        public bool Equals(TriggerActionResendBehaviorModel other)
        {
            return other != null && Interval == other.Interval && MaxRepetitions == other.MaxRepetitions;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (-1670801664 * -1521134295 + Interval.GetHashCode()) * -1521134295 + MaxRepetitions;
            }
        }
    }
}
