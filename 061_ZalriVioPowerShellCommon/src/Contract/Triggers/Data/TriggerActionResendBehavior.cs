using System;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    /// <summary>
    /// Resend policy. For example, an interval of 5 minutes with MaxRepetitions 3 allows up to 4
    /// sends over 15 minutes.
    /// </summary>
    [DataContract]
    public class TriggerActionResendBehavior
    {
        /// <summary>
        ///     The amount of time between consecutive resend retries.
        /// </summary>
        [DataMember(IsRequired = true)]
        public TimeSpan Interval { get; set; }

        /// <summary>
        ///     The amount of retries to attempt (after the original send).
        /// </summary>
        [DataMember(IsRequired = true)]
        public int MaxRepetitions { get; set; }
    }
}
