/*
 * Carries the data of one client connection to a session: where the client came from, which hosts
 * it connected and launched through, its protocol and security flags, and a series of nullable
 * timestamps for each stage of brokering, VM start and logon. CreateConnection sets only the five
 * values that cannot be null. Every string and Nullable member stays null until assigned, so
 * readers must treat null as a stage that was not recorded. A connection carries its session's
 * SessionKey, links to that Session, and may link to one ConnectionFailureLog.
 */
using System;

namespace XenDesktopMonitor.Model
{
    public class Connection
    {
        /// <summary>
        /// Id, IsReconnect, SessionKey and both record dates are the only values set here, and
        /// everything else keeps its default of null.
        /// </summary>
        public static Connection CreateConnection(long ID, bool isReconnect, Guid sessionKey, DateTimeOffset createdDate, DateTimeOffset modifiedDate)
        {
            Connection connection = new Connection()
            {
                Id = ID,
                IsReconnect = isReconnect,
                SessionKey = sessionKey,
                CreatedDate = createdDate,
                ModifiedDate = modifiedDate
            };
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

        public Nullable<bool> IsSecureIca { get; set; }

        public string Protocol { get; set; }

        /// <summary>
        /// Start and end dates come in pairs (logon, HDX, GPO, logon scripts, profile load,
        /// interactive); subtracting two nullable dates gives null when either one is unset, so a
        /// stage length exists only when both halves are recorded.
        /// </summary>
        public Nullable<DateTimeOffset> LogOnStartDate { get; set; }

        public Nullable<DateTimeOffset> LogOnEndDate { get; set; }

        public Nullable<long> BrokeringDuration { get; set; }

        public Nullable<DateTimeOffset> BrokeringDate { get; set; }

        public Nullable<long> DisconnectCode { get; set; }

        public Nullable<DateTimeOffset> DisconnectDate { get; set; }

        public Nullable<DateTimeOffset> VMStartStartDate { get; set; }

        public Nullable<DateTimeOffset> VMPoweredOnDate { get; set; }

        public Nullable<DateTimeOffset> VMStartEndDate { get; set; }

        public Nullable<DateTimeOffset> ClientSessionValidateDate { get; set; }

        public Nullable<DateTimeOffset> ServerSessionValidateDate { get; set; }

        public Nullable<DateTimeOffset> EstablishmentDate { get; set; }

        public Nullable<DateTimeOffset> HdxStartDate { get; set; }

        public Nullable<DateTimeOffset> HdxEndDate { get; set; }

        public Nullable<int> AuthenticationDuration { get; set; }

        public Nullable<DateTimeOffset> GpoStartDate { get; set; }

        public Nullable<DateTimeOffset> GpoEndDate { get; set; }

        public Nullable<DateTimeOffset> LogOnScriptsStartDate { get; set; }

        public Nullable<DateTimeOffset> LogOnScriptsEndDate { get; set; }

        public Nullable<DateTimeOffset> ProfileLoadStartDate { get; set; }

        public Nullable<DateTimeOffset> ProfileLoadEndDate { get; set; }

        public Nullable<DateTimeOffset> InteractiveStartDate { get; set; }

        public Nullable<DateTimeOffset> InteractiveEndDate { get; set; }

        public Guid SessionKey { get; set; }

        /// <summary>
        /// Session.LastUpdateDate includes these two dates from the session's CurrentConnection, so
        /// changing a connection's dates can move that session's last update time.
        /// </summary>
        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset ModifiedDate { get; set; }

        public Session Session { get; set; }

        public ConnectionFailureLog ConnectionFailureLog { get; set; }

    }
}
