using System;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio;

namespace ZalriVio.ConfigurationModels.Models.Triggers
{
    /// <summary>
    /// represents a trigger's, advanced, parameters
    /// </summary>
    public class AdvancedTriggerSettingsModel : IEquatable<AdvancedTriggerSettingsModel>
    {
        private eEntityType _triggerStressRecordType;
        private TimeSpan _triggerStressMdt;
        private string _fromFilter;
        private bool _includeComputers;

        private TimeUnits _timeUnits;

        public AdvancedTriggerSettingsModel(eEntityType triggerStressRecordType, TimeSpan triggerStressMdt, string fromFilter, bool includeComputers, TimeUnits timeUnits)
        {
            // Assigns through the properties rather than the fields, so construction and later
            // updates take the same path.
            TriggerStressRecordType = triggerStressRecordType;
            TriggerStressMdt = triggerStressMdt;
            FromFilter = fromFilter;
            IncludeComputers = includeComputers;
            TimeUnits = timeUnits;
        }

        /// <summary>
        /// The type of entity the trigger will apply to
        /// </summary>
        public eEntityType TriggerStressRecordType
        {
            get => _triggerStressRecordType;
            set => _triggerStressRecordType = value;
        }

        /// <summary>
        /// an object will become stressed only if its stress time will be over this length
        /// </summary>
        public TimeSpan TriggerStressMdt
        {
            get => _triggerStressMdt;
            set => _triggerStressMdt = value;
        }

        /// <summary>
        /// this filter defines from what object we count the mdt
        /// </summary>
        public string FromFilter
        {
            get => _fromFilter;
            set => _fromFilter = value;
        }

        /// <summary>
        /// if true the filter will include computers , otherwise it will exclude them.
        /// </summary>
        public bool IncludeComputers
        {
            get => _includeComputers;
            set => _includeComputers = value;
        }

        /// <summary>
        /// defines the display of the trigger after adding it
        /// </summary>
        public TimeUnits TimeUnits
        {
            get => _timeUnits;
            set => _timeUnits = value;
        }

        
        public override bool Equals(object obj)
        {
            // The is pattern rejects null and other types before any property is read, so this
            // overload never throws on a null argument.
            if (obj is AdvancedTriggerSettingsModel other &&
               this.TriggerStressRecordType == other.TriggerStressRecordType &&
               this.TriggerStressMdt.Equals(other.TriggerStressMdt) &&
               this.FromFilter == other.FromFilter &&
               this.IncludeComputers == other.IncludeComputers &&
               this.TimeUnits == other.TimeUnits)
                return true;
            return false;
        }

        public bool Equals(AdvancedTriggerSettingsModel other)
        {
            // Delegates to the object overload so that both equality paths apply one rule.
            return this.Equals(other as object);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Every hashed property has a public setter. Changing one after the model is
                // stored in a hash-based collection leaves it in the wrong bucket.
                var hashCode = 95432597;
                hashCode = hashCode * -1521134295 + TriggerStressRecordType.GetHashCode();
                hashCode = hashCode * -1521134295 + TriggerStressMdt.GetHashCode();
                // EqualityComparer<string>.Default hashes a null filter as 0 instead of throwing,
                // which agrees with the == rule in Equals.
                hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(FromFilter);
                hashCode = hashCode * -1521134295 + IncludeComputers.GetHashCode();
                hashCode = hashCode * -1521134295 + TimeUnits.GetHashCode();
                return hashCode;
            }
        }
    }
}
