/*
 * Specialised performance counters that change how a value is shown, how the counter's tag is
 * parsed, or when a value counts as crossing a severity threshold. The Azure counters turn the
 * numeric value into an enum state and map fixed sets of states to Warning or Critical without
 * using the threshold. The GPU power counter compares the value as a percentage of the record's
 * GpuPowerLimit. The labeled counters split their tag at '@' into a label and an optional maximum
 * scale. The memory counters show the current value as a memory size, and the AWS price counter
 * shows it divided by 100 with a dollar sign.
 */
using System;
using System.Windows.Forms;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Core;

namespace CalnoRix.ZalriVio.Performance
{
    public class AzProvisioningStatePerfCounter : LabeledPerfCounter
    {

        public AzProvisioningStatePerfCounter()
        {

        }

        public override bool IsValueCrossedThreshold(double value, double threshold, eSeverityLevel severity)
        {
            try
            {
                // Convert.ToInt32 rounds to the nearest integer (2.6 becomes 3), and NaN or
                // out-of-range values throw. An integer with no matching enum member matches no
                // case below and gives false.
                var status = (Azure.ProvisioningState)Convert.ToInt32(value);
                switch (severity)
                {
                    case eSeverityLevel.Warning:
                        return status == Azure.ProvisioningState.Cancelled ||
                            status == Azure.ProvisioningState.Failed ||
                            status == Azure.ProvisioningState.Deleting;
                    case eSeverityLevel.Critical:
                        // The threshold argument is ignored: only the severity chosen and the
                        // state decide the result.
                        return status == Azure.ProvisioningState.Creating;
                    default:
                        return false;
                }
            }
            catch
            {
                // Any conversion failure is reported as not crossed rather than thrown to the
                // caller.
                return false;
            }
        }
    }

    public class AzStatusPerfCounter : LabeledPerfCounter
    {
        public AzStatusPerfCounter()
        {

        }

        public override bool IsValueCrossedThreshold(double value, double threshold, eSeverityLevel severity)
        {
            try
            {
                // This uses the same rounding and the same rule for unknown values as the
                // provisioning-state counter, applied to subscription states.
                var status = (Azure.SubscriptionStatus)Convert.ToInt32(value);
                switch (severity)
                {
                    case eSeverityLevel.Warning:
                        return status == Azure.SubscriptionStatus.Disabled ||
                            status == Azure.SubscriptionStatus.PastDue ||
                            status == Azure.SubscriptionStatus.Warned;
                    case eSeverityLevel.Critical:
                        // Only Suspended is Critical; the Warning states do not also count here.
                        return status == Azure.SubscriptionStatus.Suspended;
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

    /// <summary>
    /// counter, which shows memory sizes.
    /// </summary>
    internal class MemoryPerfCounter : PerfCounter
    {
        public MemoryPerfCounter()
        {

        }

        public override string ToString()
        {
            // The raw current value is shown through the shared memory-size formatting.
            return MemorySize.ToMemoryFormat(base.fCurrentValue);
        }
    }

    public class StatusCheckCounter : ReverseSeverityPerfCounter
    {

        public StatusCheckCounter()
        {

        }

        public override int CompareThrsholdValue(double value, double threshold)
        {
            // This adds no logic; it only calls the base comparison.
            return base.CompareThrsholdValue(value, threshold);
        }

    }

    public class DaysCounter : PerfCounter
    {

        public DaysCounter()
        {

        }

        public override int CompareThrsholdValue(double value, double threshold)
        {
            return base.CompareThrsholdValue(value, threshold);
        }
    }
    
    public class GpuPowerDrawPerfCounter : PerfCounter
    {
        public GpuPowerDrawPerfCounter()
        {
        }

        public override bool IsValueCrossedThreshold(double value, double threshold, eSeverityLevel severity)
        {
            // With no record attached there is no power limit to compare against, so the check
            // reports no crossing.
            var record = Record;
            if (record == null) return false;

            var perfGpuMaxPowerLimit = record.GetPerfData("GpuPowerLimit") as PerfData;
            // A missing limit or a limit of 0 gives false before the division runs. Example: a
            // draw of 150 with a limit of 250 is 60%, which crosses a threshold of 50. Severity is
            // not used.
            return perfGpuMaxPowerLimit != null &&
                perfGpuMaxPowerLimit.fCurrentValue > 0 &&
                ((value/perfGpuMaxPowerLimit.fCurrentValue)*100) >= threshold;
        }

    }

    /// <summary>
    /// counter, which shows memory sizes and has values, changing in reversed manner:
    /// lower value = more severity.
    /// </summary>
    public class MemoryReverseSeverityPerfCounter : ReverseSeverityPerfCounter
    {
        public MemoryReverseSeverityPerfCounter()
        {

        }
        
        public override string ToString()
        {
            return MemorySize.ToMemoryFormat(base.fCurrentValue);
        }
    }
    
    /// <summary>
    /// counter, showes number of DNS addresses configured. The more is TAG value in record, the worse is this counter.
    /// </summary>
    public class DNSAddressesPerfCounter : ReverseSeverityPerfCounter
    {
        public DNSAddressesPerfCounter()
        {
            MaxScale = 1; // we want only yellow and red on this indicator
        }
        
        public float Ratio
        {
            get
            {
                float fCurrentValu = this.fCurrentValue;
                int iMaxDns;
                // An unparsable or zero Tag makes Ratio return the raw value. Example: a value of
                // 3 with Tag "2" gives 1.5.
                if (!int.TryParse(this.Tag, out iMaxDns) || iMaxDns == 0) 
                    return fCurrentValu;
                else
                    return fCurrentValu/iMaxDns;       
            }
        }

    }

    public partial class DriveSpacePerfCounter : ReverseSeverityPerfCounter
    {
        public DriveSpacePerfCounter()
        {
            mLabel = "";
        }
        public string Label
        {
            get
            {
                return mLabel;
            }
        }
        
        protected override bool UpdateTag(PerfData oPerf)
        {
            bool boResult = base.UpdateTag(oPerf);
            if (boResult && (oPerf.Tag != null))
            {
                // The tag is split only when the base update succeeded. Example: "C:@500000" sets
                // the label to "C:" and MaxScale to 500000. A tag with no '@' or an unparsable
                // total keeps the previous MaxScale.
                string[] TagData = oPerf.Tag.Split('@');
                mLabel = TagData[0];
                long lDrivexTotal;
                if ((TagData.Length > 1) && (long.TryParse(TagData[1], out lDrivexTotal)))
                    MaxScale = lDrivexTotal;
            }
            return boResult;
        }
    }

    public partial class LabeledPerfCounter : PerfCounter
    {
        public LabeledPerfCounter()
        {
            mLabel = string.Empty;
        }

        public string Label
        {
            get { return mLabel; }
            private set { mLabel = value; }
        }

        /// <summary>
        /// UpdateTagPart parses this counter's Tag property, not the argument, and runs only after
        /// the base call has reported success.
        /// </summary>
        public override bool UpdateTag(string str)
        {
            var result = base.UpdateTag(str);
            if (result && str != null)
                UpdateTagPart();
            return result;
        }

        protected override bool UpdateTag(PerfData oPerf)
        {
            var result = base.UpdateTag(oPerf);
            if (result && oPerf.Tag != null)
                UpdateTagPart();
            return result;
        }

        private void UpdateTagPart()
        {
            var parts = Tag.Split('@');
            Label = parts[0];
            float maxScale;
            if (parts.Length > 1 && float.TryParse(parts[1], out maxScale))
                MaxScale = maxScale;
        }
    }

    public class AWSPriceLabeledPerfCounter : LabeledPerfCounter
    {
        public AWSPriceLabeledPerfCounter()
        {
        }

        public override string ToString()
        {
            // The value is read as cents: 1234 is shown as "$ 12.34".
            return String.Format("$ {0}", ((float)base.fCurrentValue)/100.0f);
        }
    }

    public partial class ReversedLabeledPerfCounter : ReverseSeverityPerfCounter
    {
        public ReversedLabeledPerfCounter()
        {
            mLabel = "";
        }
        public string Label
        {
            get
            {
                return mLabel;
            }
        }
        
        protected override bool UpdateTag(PerfData oPerf)
        {
            bool boResult = base.UpdateTag(oPerf);
            if (boResult && (oPerf.Tag != null))
            {
                // This follows the drive-space parsing, but the scale after '@' is read as a
                // float, so fractional maxima are accepted.
                string[] TagData = oPerf.Tag.Split('@');
                mLabel = TagData[0];
                float lDrivexTotal;
                if ((TagData.Length > 1) && (float.TryParse(TagData[1], out lDrivexTotal)))
                    MaxScale = lDrivexTotal;
            }
            return boResult;
        }
    }
}
