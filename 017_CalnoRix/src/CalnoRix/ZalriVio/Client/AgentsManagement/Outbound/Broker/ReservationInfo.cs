/*
 * Immutable holder that pairs an object GUID and a computer name with a float weight and an
 * expiration time. All four values are set once in the constructor and exposed through read-only
 * properties, with no validation, so null strings pass through unchanged.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker
{
    public class ReservationInfo
    {
        private readonly string _objectGuid;
        private readonly string _computerName;
        private readonly float _weight;
        private readonly DateTimeOffset _expirationTimestamp;

        public ReservationInfo(
            string objectGuid,
            string computerName,
            float weight,
            DateTimeOffset expirationTimestamp)
        {
            _objectGuid = objectGuid;
            _computerName = computerName;
            _weight = weight;
            _expirationTimestamp = expirationTimestamp;
        }

        public string ObjectGuid => _objectGuid;

        public string ComputerName => _computerName;

        public float Weight => _weight;

        public DateTimeOffset ExpirationTimestamp => _expirationTimestamp;
    }
}
