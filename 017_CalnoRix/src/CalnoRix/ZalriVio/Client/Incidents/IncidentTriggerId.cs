/*
 * Identifies an incident trigger by its id string and incident type, with value equality over
 * both.
 */
using System;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class IncidentTriggerId : IEquatable<IncidentTriggerId>
    {
        public string TriggerId { get; set; }

        public eIncidentType TriggerType { get; set; }

        public bool Equals(IncidentTriggerId other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return string.Equals(TriggerId, other.TriggerId) && Equals(TriggerType, other.TriggerType);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact runtime type, so an instance of a subclass never equals a base
            // instance.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((IncidentTriggerId)obj);
        }
        public override int GetHashCode()
        {
            // Hashes only TriggerId, times 397, so two ids that differ only in type share a hash,
            // and a null or empty id hashes to 0.
            return ((!string.IsNullOrEmpty(TriggerId) ? TriggerId.GetHashCode() : 0) * 397);
        }
    }
}
