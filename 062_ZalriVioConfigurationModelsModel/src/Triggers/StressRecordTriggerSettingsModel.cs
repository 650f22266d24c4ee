/*
 * Holds the settings for a trigger tied to stress records: a severity level, a TimeSpan value and
 * a record entity type. The constructor copies each argument straight into a settable property
 * without validating it. Equals compares the three values, and GetHashCode mixes them from a fixed
 * seed with a repeated multiply-and-add. Because all three members are value types, neither method
 * needs null handling inside the comparison.
 */
using System;
using CalnoRix.Common;
using CalnoRix.ZalriVio;

namespace ZalriVio.ConfigurationModels.Models.Triggers
{
    /// <summary>
    /// Contains a stress record trigger settings.
    /// </summary>
    public class StressRecordTriggerSettingsModel : IEquatable<StressRecordTriggerSettingsModel>
    {
        public StressRecordTriggerSettingsModel(eRecordSeverityLevel triggerStressLevel, TimeSpan triggerStressMdt, eEntityType triggerStressRecordType)
        {
            TriggerStressLevel = triggerStressLevel;
            TriggerStressMdt = triggerStressMdt;
            TriggerStressRecordType = triggerStressRecordType;
        }
        
        public eRecordSeverityLevel TriggerStressLevel { get; set; }
        
        public TimeSpan TriggerStressMdt { get; set; }
        
        public eEntityType TriggerStressRecordType { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is StressRecordTriggerSettingsModel objStressRecordTriggerSettingsModel)
            {
                // The two enum members are compared with ==, and the TimeSpan is compared with
                // Equals, which checks tick counts.
                return TriggerStressLevel == objStressRecordTriggerSettingsModel.TriggerStressLevel
                       && TriggerStressMdt.Equals(objStressRecordTriggerSettingsModel.TriggerStressMdt)
                       && TriggerStressRecordType == objStressRecordTriggerSettingsModel.TriggerStressRecordType;
            }
            
            return false;
        }

        public bool Equals(StressRecordTriggerSettingsModel other)
        {
            // Passing through the object overload means a null argument fails the pattern match
            // and returns false.
            return Equals((object)other);
        }

        public override int GetHashCode()
        {
            // Unchecked lets overflow wrap instead of throwing. Fields are combined in the same
            // order Equals checks them, so objects that Equals treats as equal produce the same
            // hash.
            unchecked
            {
                int hashCode = 1460995351;
                hashCode = hashCode * -1521134295 + TriggerStressLevel.GetHashCode();
                hashCode = hashCode * -1521134295 + TriggerStressMdt.GetHashCode();
                hashCode = hashCode * -1521134295 + TriggerStressRecordType.GetHashCode();
                return hashCode;
            }
        }
    }
}
