/*
 * Turns a numeric counter value into a ProvisioningState and reports a crossing by severity.
 * Canceled, Deleted or RolledBack cross at error level, and Failed crosses at critical. Every
 * other severity never crosses, and the threshold argument plays no part.
 */
using CalnoRix.Common;
using CalnoRix.ZalriVio.Azure;
using System;

namespace CalnoRix.ZalriVio.Performance
{
    public class AzProvisioningStatePerfCounter : LabeledPerfCounter
    {
        public AzProvisioningStatePerfCounter() : base()
        {
        }

        public override bool IsValueCrossedThreshold(double value, double threshold, eSeverityLevel severity)
        {
            try
            {
                // Convert.ToInt32 rounds the double to the nearest integer, so 1.6 becomes 2. NaN,
                // infinity or out-of-range values throw, and the catch below reports these as not
                // crossed.
                ProvisioningState state = (ProvisioningState)Convert.ToInt32(value);

                switch (severity)
                {
                    case eSeverityLevel.error:
                        return state == ProvisioningState.Canceled
                            || state == ProvisioningState.Deleted
                            || state == ProvisioningState.RolledBack;
                    case eSeverityLevel.critical:
                        return state == ProvisioningState.Failed;
                    default:
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
