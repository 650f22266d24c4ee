/*
 * Holds a computer-down trigger's reason flag and duration as a mutable value object whose
 * equality and hash code are built from exactly those two values. The constructor goes through the
 * property setters, and the typed Equals hands off to Equals(object), so both overloads share one
 * comparison.
 */
using System;
using CalnoRix.ZalriVio.Incidents;

namespace ZalriVio.ConfigurationModels.Models.Triggers
{
    /// <summary>
    /// represents a trigger's, computer down, parameters
    /// </summary>
    public class ComputerDownSettingsModel : IEquatable<ComputerDownSettingsModel>
    {
        private eComputerDownFlags _reason;

        private TimeSpan _triggerMdt;

        public ComputerDownSettingsModel(eComputerDownFlags reason, TimeSpan triggerMdt)
        {
            this.Reason = reason;
            this.TriggerMdt = triggerMdt;
        }

        /// <summary>
        /// The active computer down reason configured for the trigger
        /// </summary>
        public eComputerDownFlags Reason
        {
            get => _reason;
            set => _reason = value;
        }

        /// <summary>
        /// how long should the computer stay down to notify this trigger 
        /// </summary>
        public TimeSpan TriggerMdt
        {
            get => _triggerMdt;
            set => _triggerMdt = value;
        }

        /// <summary>
        /// The pattern match fails for null or any other type, giving false; TriggerMdt is compared
        /// by ticks, so TimeSpan.FromMinutes(1) equals TimeSpan.FromSeconds(60).
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ComputerDownSettingsModel other &&
                this.Reason == other.Reason &&
                this.TriggerMdt.Equals(other.TriggerMdt))
                return true;

            return false;
        }

        /// <summary>
        /// Casting to object sends a null argument into the pattern match, which rejects it.
        /// </summary>
        public bool Equals(ComputerDownSettingsModel other)
        {
            return this.Equals(other as object);
        }

        /// <summary>
        /// Both settings feed the hash, so changing Reason or TriggerMdt after storing the instance
        /// in a hash-based collection changes its hash; unchecked lets the multiply wrap instead of
        /// throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = -403373637;
                hashCode = hashCode * -1521134295 + Reason.GetHashCode();
                hashCode = hashCode * -1521134295 + TriggerMdt.GetHashCode();
                return hashCode;
            }
        }
    }
}
