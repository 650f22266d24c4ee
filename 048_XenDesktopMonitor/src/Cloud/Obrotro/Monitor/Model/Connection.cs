/*
 * Holds one client connection to a session: client details, the hosts it came through, reconnect
 * and protocol flags, and a nullable start and end timestamp for each logon phase. It links to its
 * session both by SessionKey and through the Session reference. Unlike the other model types it
 * defines no equality, key or snapshot members.
 */
using System;

namespace Cloud.Obrotro.Monitor.Model
{
    public class Connection
    {
        public Connection() { }

        /// <summary>
        /// Fills only the non-nullable fields. Every client string, duration and phase timestamp
        /// starts as null and stays null until assigned.
        /// </summary>
        public static Connection CreateConnection(long ID, bool isReconnect, Guid sessionKey, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            Connection connection = new Connection();
            connection.Id = ID;
            connection.IsReconnect = isReconnect;
            connection.SessionKey = sessionKey;
            connection.CreatedDate = createdDate;
            connection.ModifiedDate = modifiedDate;
            return connection;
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

        public bool? IsSecureIca { get; set; }

        public string Protocol { get; set; }

        /// <summary>
        /// Phase timings are stored as separate nullable start and end pairs rather than as
        /// durations. A phase length has to be derived from its pair and cannot be computed while
        /// either value is null.
        /// </summary>
        public System.DateTimeOffset? LogOnStartDate { get; set; }

        public System.DateTimeOffset? LogOnEndDate { get; set; }

        /// <summary>
        /// BrokeringDuration and AuthenticationDuration are the only durations stored directly, and
        /// both are nullable. This class does not fix their units.
        /// </summary>
        public long? BrokeringDuration { get; set; }

        public System.DateTimeOffset? BrokeringDate { get; set; }

        public long? DisconnectCode { get; set; }

        public DateTimeOffset? DisconnectDate { get; set; }

        public System.DateTimeOffset? VMStartStartDate { get; set; }

        public System.DateTimeOffset? VMStartEndDate { get; set; }

        public System.DateTimeOffset? ClientSessionValidateDate { get; set; }

        public System.DateTimeOffset? ServerSessionValidateDate { get; set; }

        public System.DateTimeOffset? EstablishmentDate { get; set; }

        public System.DateTimeOffset? HdxStartDate { get; set; }

        public System.DateTimeOffset? HdxEndDate { get; set; }

        public int? AuthenticationDuration { get; set; }

        public System.DateTimeOffset? GpoStartDate { get; set; }

        public System.DateTimeOffset? GpoEndDate { get; set; }

        public System.DateTimeOffset? LogOnScriptsStartDate { get; set; }

        public System.DateTimeOffset? LogOnScriptsEndDate { get; set; }

        public System.DateTimeOffset? ProfileLoadStartDate { get; set; }

        public System.DateTimeOffset? ProfileLoadEndDate { get; set; }

        public System.DateTimeOffset? InteractiveStartDate { get; set; }

        public System.DateTimeOffset? InteractiveEndDate { get; set; }

        /// <summary>
        /// The required link to the owning session, set by the factory. The Session reference
        /// itself may still be null when it has not been loaded.
        /// </summary>
        public Guid SessionKey { get; set; }

        public System.DateTimeOffset CreatedDate { get; set; }

        public System.DateTimeOffset ModifiedDate { get; set; }

        public Session Session { get; set; }
    }
}
