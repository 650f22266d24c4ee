using System;
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// How a trigger action is sent again while its incident lasts: every Interval, at most
    /// MaxRepettions times after the first send.
    /// </summary>
    public class TriggerActionResendBehavior
    {
        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditName = "Resend Interval")]
        public TimeSpan Interval { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditName = "Max Repetitions")]
        public int MaxRepettions { get; set; }

        /// <summary>Copies the values of other that differ; other must not be null.</summary>
        public void Synchronize(TriggerActionResendBehavior other)
        {
            if (this.Interval != other.Interval)
            {
                this.Interval = other.Interval;
            }

            if (this.MaxRepettions != other.MaxRepettions)
            {
                this.MaxRepettions = other.MaxRepettions;
            }
        }
    }
}
