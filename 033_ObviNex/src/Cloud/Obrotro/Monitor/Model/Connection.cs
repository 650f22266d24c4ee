/*
 * Models one client connection: who connected, through which hosts, by what protocol, and nullable
 * timestamps and durations for each phase of logging on and setting up the session. It plugs into
 * a snapshot contract. GetKey gives Id as the key, SatisfySnapshotCriteria decides whether the
 * record belongs in a snapshot, and LastUpdateDate and FieldsForDeltaFilter both point at
 * ModifiedDate for picking up changes. Equals compares the record's own scalar values and leaves
 * the linked Session and ConnectionFailureLog objects out.
 */
using System;
using System.Collections.Generic;

namespace Cloud.Obrotro.Monitor.Model {
    /// <summary>
    /// The long type argument of the snapshot interface matches the Id that GetKey returns.
    /// </summary>
    public class Connection : IEquatable<Connection>, WelteRel.API.ISnapshotEntity<long> {

        /// <summary>
        /// Sets nothing, so strings and nullable values start as null and the other value types
        /// start at their defaults until a caller fills them in.
        /// </summary>
        public Connection() {
        }

        public long Id { get; set; }
        public string ClientName { get; set; }
        public string ClientAddress { get; set; }
        public string ClientVersion { get; set; }
        public string ClientPlatform { get; set; }
        public string ConnectedViaHostName { get; set; }
        public string ConnectedViaIPAddress { get; set; }
        public string LaunchedViaHostName { get; set; }
        public string LaunchedViaIPAddress { get; set; }
        public bool IsReconnect { get; set; }
        /// <summary>
        /// Three states: null means not known, which is not the same as false; Equals treats two
        /// nulls as equal.
        /// </summary>
        public bool? IsSecureIca { get; set; }
        public string Protocol { get; set; }
        public DateTimeOffset? LogOnStartDate { get; set; }
        public DateTimeOffset? LogOnEndDate { get; set; }
        public long? BrokeringDuration { get; set; }
        public DateTimeOffset? BrokeringDate { get; set; }
        public long? DisconnectCode { get; set; }
        public DateTimeOffset? DisconnectDate { get; set; }
        public DateTimeOffset? VMStartStartDate { get; set; }
        public DateTimeOffset? VMPoweredOnDate { get; set; }
        public DateTimeOffset? VMStartEndDate { get; set; }
        public DateTimeOffset? ClientSessionValidateDate { get; set; }
        public DateTimeOffset? ServerSessionValidateDate { get; set; }
        public DateTimeOffset? EstablishmentDate { get; set; }
        public DateTimeOffset? HdxStartDate { get; set; }
        public DateTimeOffset? HdxEndDate { get; set; }
        public int? AuthenticationDuration { get; set; }
        public DateTimeOffset? GpoStartDate { get; set; }
        public DateTimeOffset? GpoEndDate { get; set; }
        public DateTimeOffset? LogOnScriptsStartDate { get; set; }
        public DateTimeOffset? LogOnScriptsEndDate { get; set; }
        public DateTimeOffset? ProfileLoadStartDate { get; set; }
        public DateTimeOffset? ProfileLoadEndDate { get; set; }
        public DateTimeOffset? InteractiveStartDate { get; set; }
        public DateTimeOffset? InteractiveEndDate { get; set; }
        public Guid SessionKey { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public DateTimeOffset ModifiedDate { get; set; }
        /// <summary>
        /// This navigation property gates SatisfySnapshotCriteria, but Equals never compares it.
        /// </summary>
        public Session Session { get; set; }
        /// <summary>
        /// Equals does not compare this either, so two connections with different failure logs can
        /// still be equal.
        /// </summary>
        public ConnectionFailureLog ConnectionFailureLog { get; set; }
        /// <summary>
        /// The window comes from the shared age limits, so every Connection uses the same value.
        /// </summary>
        public static TimeSpan MaxConnectionAge => ObviNex.API.Internal.AgeLimits.MaxConnectionsAge;

        /// <summary>
        /// Worked out again on every read, so the same object can drop out of snapshots as time
        /// passes. DateTime.UtcNow minus the age gives a UTC DateTime, which becomes a zero-offset
        /// DateTimeOffset, and the comparison is by instant. With a seven-day limit, a connection
        /// created eight days ago fails, and so does one created exactly seven days ago, because
        /// the test is strict.
        /// </summary>
        public bool SatisfySnapshotCriteria => this.Session != null && CreatedDate > DateTime.UtcNow - MaxConnectionAge;

        /// <summary>
        /// A static iterator that yields one name, ModifiedDate. Each enumeration starts over from
        /// the beginning.
        /// </summary>
        public static IEnumerable<string> FieldsForDeltaFilter {
            get {
                yield return nameof(ModifiedDate);
            }
        }

        /// <summary>
        /// Never null in practice, because ModifiedDate is not nullable; the nullable type only
        /// satisfies the shape of the contract.
        /// </summary>
        public DateTimeOffset? LastUpdateDate => ModifiedDate;

        /// <summary>
        /// The snapshot key is just Id; no other field takes part in identity here.
        /// </summary>
        public long GetKey() {
            return this.Id;
        }

        /// <summary>
        /// The nested ifs stop at the first field that differs and return true only if all of them
        /// match. Strings compare by ordinal value, nullable fields compare with lifted equality,
        /// and DateTimeOffset equality compares instants, so the same moment recorded with
        /// different offsets counts as equal. A new property is ignored until a level is added
        /// here.
        /// </summary>
        public bool Equals(Connection other) {
            // Id is checked first, so records with different keys are rejected without comparing
            // the remaining fields.
            if (this.Id == other.Id)
                if (this.ClientName == other.ClientName)
                    if (this.ClientAddress == other.ClientAddress)
                        if (this.ClientVersion == other.ClientVersion)
                            if (this.ClientPlatform == other.ClientPlatform)
                                if (this.ConnectedViaHostName == other.ConnectedViaHostName)
                                    if (this.ConnectedViaIPAddress == other.ConnectedViaIPAddress)
                                        if (this.LaunchedViaHostName == other.LaunchedViaHostName)
                                            if (this.LaunchedViaIPAddress == other.LaunchedViaIPAddress)
                                                if (this.IsReconnect == other.IsReconnect)
                                                    if (this.IsSecureIca == other.IsSecureIca)
                                                        if (this.Protocol == other.Protocol)
                                                            if (this.LogOnStartDate == other.LogOnStartDate)
                                                                if (this.LogOnEndDate == other.LogOnEndDate)
                                                                    if (this.BrokeringDuration == other.BrokeringDuration)
                                                                        if (this.BrokeringDate == other.BrokeringDate)
                                                                            if (this.DisconnectCode == other.DisconnectCode)
                                                                                if (this.DisconnectDate == other.DisconnectDate)
                                                                                    if (this.VMStartStartDate == other.VMStartStartDate)
                                                                                        if (this.VMPoweredOnDate == other.VMPoweredOnDate)
                                                                                            if (this.VMStartEndDate == other.VMStartEndDate)
                                                                                                if (this.ClientSessionValidateDate == other.ClientSessionValidateDate)
                                                                                                    if (this.ServerSessionValidateDate == other.ServerSessionValidateDate)
                                                                                                        if (this.EstablishmentDate == other.EstablishmentDate)
                                                                                                            if (this.HdxStartDate == other.HdxStartDate)
                                                                                                                if (this.HdxEndDate == other.HdxEndDate)
                                                                                                                    if (this.AuthenticationDuration == other.AuthenticationDuration)
                                                                                                                        if (this.GpoStartDate == other.GpoStartDate)
                                                                                                                            if (this.GpoEndDate == other.GpoEndDate)
                                                                                                                                if (this.LogOnScriptsStartDate == other.LogOnScriptsStartDate)
                                                                                                                                    if (this.LogOnScriptsEndDate == other.LogOnScriptsEndDate)
                                                                                                                                        if (this.ProfileLoadStartDate == other.ProfileLoadStartDate)
                                                                                                                                            if (this.ProfileLoadEndDate == other.ProfileLoadEndDate)
                                                                                                                                                if (this.InteractiveStartDate == other.InteractiveStartDate)
                                                                                                                                                    if (this.InteractiveEndDate == other.InteractiveEndDate)
                                                                                                                                                        if (this.SessionKey == other.SessionKey)
                                                                                                                                                            if (this.CreatedDate == other.CreatedDate)
                                                                                                                                                                if (this.ModifiedDate == other.ModifiedDate)
                                                                                                                                                                    return true;
            // Reached whenever any single comparison in the chain fails.
            return false;
        }
    }
}
