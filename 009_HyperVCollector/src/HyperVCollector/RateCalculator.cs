/*
 * Turns successive readings per key into a per-second rate by storing each key's last value and
 * time; the first reading for a key returns null.
 */
using System;
using System.Collections.Generic;
using Embedded;

namespace HyperVCollector
{
    public class RateCalculator
    {
        private Dictionary<object, RateSample> sampleStore = new Dictionary<object, RateSample>();

        public double? GetRate(object key, double latestValue)
        {
            lock (key)
            {
                double? result = null;

                var now = DateTime.Now;
                RateSample lastSample;
                if (sampleStore.TryGetValue(key, out lastSample))
                {
                    // E.g. 100, then 160 thirty seconds later, gives 60 / 30 = 2.0; equal
                    // timestamps divide by zero, giving infinity or NaN.
                    var delta = latestValue - lastSample.LastSampledValue;

                    var time = now - lastSample.LastSampleTime;
                    result = delta / time.TotalSeconds;
                }

                sampleStore[key] = new RateSample() { LastSampleTime = now, LastSampledValue = latestValue };

                return result;
            }
        }
    }
}
