namespace ObviNex.API.Internal
{
    using System;
    using ObviNex.API;
    using ObviNex.API.Services;

    internal static class AgeLimits
    {
        /// <summary>
        /// The registry is read once, on first access, and the value is cached for the life of the
        /// process; a change to the registry takes effect only after a restart.
        /// </summary>
        private static readonly Lazy<System.TimeSpan> maxConnectionsAge = new Lazy<TimeSpan>(
            () => TimeSpan.FromMinutes(value: RegistryHelper.GetRegistryValueData<int>("MaxConnectionsAgeInMinutes", 60))
        );

        /// <summary>
        /// Lazy by the same rule as the connection limit, but this value is read in hours.
        /// </summary>
        private static readonly Lazy<System.TimeSpan> maxAgeForClosedApplications = new Lazy<TimeSpan>(
            () => TimeSpan.FromHours(value: RegistryHelper.GetRegistryValueData<int>("MaxAgeForClosedApplicationsInHours", 24))
        );

        public static TimeSpan MaxConnectionsAge => maxConnectionsAge.Value;

        public static TimeSpan MaxAgeForClosedApplications => maxAgeForClosedApplications.Value;
    }

    /// <summary>
    /// Stands in when no real accessor is wanted: every call returns a new StubCloudAccessor,
    /// whatever the version or connection info passed.
    /// </summary>
    internal class EmptyCloudAccessorFactory : CloudAccessorFactory
    {
        public EmptyCloudAccessorFactory() { }

        /// <summary>
        /// Both arguments are ignored, so null values are accepted here.
        /// </summary>
        public override IObviNexAccessor CreateCloudAccessor (string version, ConnectionInfo connectionInfo) => new Stubs.StubCloudAccessor();

        /// <summary>
        /// Lets callers tell this factory apart from one that creates working accessors.
        /// </summary>
        public override bool IsEmpty () => true;
    }
}

namespace ObviNex.API.Models
{
    using System;
    using Cloud.Obrotro.Monitor.Model;

    /// <summary>
    /// Represents an instance of an application that is launched on Session.
    /// </summary>
    public class ApplicationInstanceDescriptor
    {
        private string applicationName;
        private string applicationUUId;
        private long applicationUid;
        private int instances;
        private string machineName;
        private int machineId;
        private string sessionKey;
        private int sessionUid;
        private long uid;
        private string userName;
        private DateTime? endDate;
        private Cloud.Obrotro.Monitor.Model.Application application;
        private Cloud.Obrotro.Monitor.Model.Session session;
        private Cloud.Obrotro.Monitor.Model.Machine machine;
        private Cloud.Obrotro.Monitor.Model.User user;

        public ApplicationInstanceDescriptor() { }

        public string ApplicationName { get => applicationName; set => applicationName = value; }
        public string ApplicationUUId { get => applicationUUId; set => applicationUUId = value; }
        public long ApplicationUid { get => applicationUid; set => applicationUid = value; }
        public int Instances { get => instances; set => instances = value; }
        public string MachineName { get => machineName; set => machineName = value; }
        public int MachineId { get => machineId; set => machineId = value; }
        public string SessionKey { get => sessionKey; set => sessionKey = value; }
        public int SessionUid { get => sessionUid; set => sessionUid = value; }
        public long Uid { get => uid; set => uid = value; }
        public string UserName { get => userName; set => userName = value; }
        public DateTime? EndDate { get => endDate; set => endDate = value; }
        public Cloud.Obrotro.Monitor.Model.Application Application { get => application; set => application = value; }
        public Cloud.Obrotro.Monitor.Model.Session Session { get => session; set => session = value; }
        public Cloud.Obrotro.Monitor.Model.Machine Machine { get => machine; set => machine = value; }
        public Cloud.Obrotro.Monitor.Model.User User { get => user; set => user = value; }

        /// <summary>
        /// Converts ApplicationInstance into its legacy descriptor.
        /// </summary>
        /// <param name="i">ApplicationInstance to convert.</param>
        /// <returns><see cref="ApplicationInstanceDescriptor"/>.</returns>
        public static ApplicationInstanceDescriptor Convert(ApplicationInstance i)
        {
            // Only the fields set here are filled in; ApplicationUid, Instances, MachineId,
            // SessionUid, Machine and User keep their defaults (0 or null), so callers must not
            // rely on them after conversion.
            var descriptor = new ApplicationInstanceDescriptor
            {
                Uid = i.Id,
                Application = i.Application,
                ApplicationName = i.Application?.Name,
                ApplicationUUId = i.ApplicationId?.ToString(),
                Session = i.Session,
                SessionKey = i.SessionKey.ToString(),
                MachineName = i.Session?.Machine?.Name,
                UserName = i.Session?.User?.UserName,
                EndDate = i.EndDate?.DateTime
            };
            
            return descriptor;
        }
    }
}

namespace ObviNex.API.Settings
{
    /// <summary>
    /// Specifies settings for a connection breakdown.
    /// </summary>
    public class ConnectionBreakdownSettings
    {
        /// <summary>
        /// Each filter below may be left null; the settings class itself does not check or combine
        /// them.
        /// </summary>
        private string connectionId;

        private BreakdownFilterSettings inclusionFilter;
        private BreakdownFilterSettings exclusionFilter;
        private BreakdownFilterSettings cloudConnectorsInclusionFilter;

        private bool includeUnassignedMachines;

        /// <summary>
        /// Constructs a new instance of the ConnectionBreakdownSettings class.
        /// </summary>
        public ConnectionBreakdownSettings()
        {
        }

        /// <summary>
        /// Gets or sets the Id of the connection.
        /// </summary>
        public string ConnectionId { get => connectionId; set => connectionId = value; }

        /// <summary>
        /// Gets or sets the inclusion filter for the connection breakdown. This will apply a broad filter, including resources (applications, machines, etc.) matching the inclusion.
        /// This allows you to use the broader class of Regex tags such as (.*) to capture multiple objects.
        /// However you may reefine those results by further specifying an exclusion filter. If you set both exclusion and inclusion, the results will exclude any results that match the exclusion filter.
        /// </summary>
        public BreakdownFilterSettings InclusionFilter { get => inclusionFilter; set => inclusionFilter = value; }

        /// <summary>
        /// Gets or sets the exclusion filter for the connection breakdown. This will apply a remove filter, excluding resources (applications, machines, etc.) which match this pattern.
        /// This allows you to use the broader class of Regex tags such as (.*) to exclude multiple objects.
        /// However you may want to specify an inclusion filter in addition to exclusion, for example to only include machines that match a given pattern but not machines that contain specific words.
        /// If you set both exclusion and inclusion, the results will exclude any results that match the exclusion filter.
        /// </summary>
        public BreakdownFilterSettings ExclusionFilter { get => exclusionFilter; set => exclusionFilter = value; }

        /// <summary>
        /// Gets or sets the Cloud Connectors inclusion filter for the connection breakdown. This will apply a filter, including Cloud Connectors matching the inclusion.
        /// This property should be used to explicitly filter Cloud Connectors.
        /// </summary>
        public BreakdownFilterSettings CloudConnectorsInclusionFilter { get => cloudConnectorsInclusionFilter; set => cloudConnectorsInclusionFilter = value; }

        /// <summary>
        /// Specifies whether or not unassigned machines should be included in the results.
        /// </summary>
        public bool IncludeUnassignedMachines { get => includeUnassignedMachines; set => includeUnassignedMachines = value; }
    }
}

namespace ObviNex.API.Model
{
    using System;

    /// <summary>
    /// Represents an error that has occurred while collecting data from Monitor 2.0 APIs.
    /// </summary>
    public class DataCollectionError
    {
        /// <summary>
        /// All fields are read-only, so an error record cannot change once it has been created.
        /// </summary>
        private readonly DateTimeOffset timestamp;
        private readonly string url;
        private readonly int errorCode;
        private readonly string errorMessage;

        /// <summary>
        /// Initializes a new instance of the DataCollectionError class.
        /// </summary>
        /// <param name="timestamp">Timestamp.</param>
        /// <param name="url">Url.</param>
        /// <param name="errorCode">Error code.</param>
        /// <param name="errorMessage">Error message.</param>
        public DataCollectionError(DateTimeOffset timestamp, string url, int errorCode, string errorMessage)
        {
            this.timestamp = timestamp;
            this.url = url;
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
        }

        /// <summary>
        /// Gets the timestamp of the error.
        /// </summary>
        public DateTimeOffset Timestamp => this.timestamp;

        /// <summary>
        /// Gets the Url for which the error occurred.
        /// </summary>
        public string Url => this.url;

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public int ErrorCode => this.errorCode;

        /// <summary>
        /// Gets the description of the error.
        /// </summary>
        public string ErrorMessage => this.errorMessage;
    }
}
