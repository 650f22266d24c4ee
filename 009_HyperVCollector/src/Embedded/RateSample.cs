using System;

namespace Embedded
{
    /// <summary>
    /// The last value read for one key and when it was read, from which the next reading's rate
    /// is worked out.
    /// </summary>
    public class RateSample
    {
        public DateTime LastSampleTime { get; set; }

        public double LastSampledValue { get; set; }
    }
}
