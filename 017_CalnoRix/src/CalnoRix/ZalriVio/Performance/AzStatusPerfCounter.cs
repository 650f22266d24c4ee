/*
 * Turns a numeric counter value into a SubscriptionStatus and reports a crossing by severity.
 * Disabled, Warned or PastDue cross at error level, and Suspended crosses at critical. Other
 * severities never cross, and the threshold value is ignored.
 */
using CalnoRix.Common;
using CalnoRix.ZalriVio.Azure;
using System;

namespace CalnoRix.ZalriVio.Performance
{
    public class AzStatusPerfCounter : LabeledPerfCounter
    {
        public AzStatusPerfCounter() : base()
        {
        }

        public override bool IsValueCrossedThreshold(double value, double threshold, eSeverityLevel severity)
        {
            try
            {
                // A value that cannot be converted, such as NaN, throws here and is reported as
                // not crossed by the catch.
                SubscriptionStatus state = (SubscriptionStatus)Convert.ToInt32(value);

                switch (severity)
                {
                    case eSeverityLevel.error:
                        return state == SubscriptionStatus.Disabled || state == SubscriptionStatus.Warned || state == SubscriptionStatus.PastDue;
                    case eSeverityLevel.critical:
                        return state == SubscriptionStatus.Suspended;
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
