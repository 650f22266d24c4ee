/*
 * Collects machine, session and published-application state from a CVAD OData monitoring endpoint
 * and returns it as one MonitorDataUnit per GetData call. GetData opens a fresh non-tracking
 * DatabaseContext and runs the session and application queries, in parallel tasks when published
 * apps are requested. It then builds machines first, because the machine map and the
 * delivery-group map built alongside it are what every later step filters and groups by.
 * Application data comes either from OData or, when a PSClasses object is passed, from its
 * PSApplicationInstance and PSApplication lists enriched with OData session fields. Between calls
 * the instance keeps the last set of application instances and a timestamp, which it uses to find
 * instances that disappeared since the previous pass.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Data.Services.Client;
using XenDesktopMonitor.XenDesktopMonitorV3;
using CommonLibrary;
using CommonLibrary.CommonClass;
using CommonLibrary.ConvertedCommonClasses;
using System.Text;
using log4net;

namespace XenDesktopMonitor.Internal
{
    /// <summary>
    /// Abstract base that adds the V2/V3 query and conversion logic on top of
    /// CvadDataProviderViaDataServiceContext, whose ServiceRoot, ConfigureDataServiceContext and
    /// VersionNumber it uses. An instance is stateful: the two properties below carry data from one
    /// GetData call to the next, so removed-instance detection only works when the same instance is
    /// reused across polling passes.
    /// </summary>
    internal abstract class CvadDataProviderV2OrV3 : CvadDataProviderViaDataServiceContext
    {
        /// <summary>
        /// Named logger shared by all instances of this class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("CvadDataProviderV2OrV3");
        /// <summary>
        /// Fallback bucket key used by PopulateSessionsFailuresCount when a failing machine has no
        /// delivery group ID; the constructor guarantees it is non-empty.
        /// </summary>
        private readonly string _unassignedDeliveryGroupId;
        /// <summary>
        /// Set to DateTime.UtcNow at the start of every GetData call, before FindRemovedInstances
        /// reads it, so that call always receives the current pass's start time rather than the
        /// previous pass's.
        /// </summary>
        private DateTime LastIterationTimeStamp { get; set; }
        /// <summary>
        /// Snapshot of the application instances from the previous PS-path GetData call. It is null
        /// until the first such call, which is why no removed instances are reported on the first
        /// pass. Only the path where psClasses is not null reads or writes it.
        /// </summary>
        private Dictionary<string, FluentApplicationInstancesDefinition> LastCollection { get; set; }

        /// <summary>
        /// Rejects a null or empty fallback ID up front so failure counts always have a non-empty
        /// group key; the address and credentials go unchanged to the base constructor.
        /// </summary>
        protected CvadDataProviderV2OrV3(string serverAddress, NetworkCredential networkCredential, string unassignedDeliveryGroupId)
            : base(serverAddress, networkCredential)
        {
            if (string.IsNullOrEmpty(unassignedDeliveryGroupId))
            {
                throw new ArgumentException("Unassigned delivery group ID cannot be null or empty.", "unassignedDeliveryGroupId");
            }
            this._unassignedDeliveryGroupId = unassignedDeliveryGroupId;
        }

        /// <summary>
        /// Counts connection failures from the last hour per delivery group of the failing machine.
        /// Failures with no MachineId, or whose machine is not in retMonitorData.Machines, are
        /// dropped, so Machines must already be filled. Example: failures on M1 (group G1), M1
        /// again and M2 (no group) give {G1: 2, fallback ID: 1}. The result replaces
        /// SessionsFailuresCount outright.
        /// </summary>
        protected void PopulateSessionsFailuresCount(DatabaseContext db, MonitorDataUnit retMonitorData)
        {
            // The one-hour window is computed in UTC, and only a FailureDate strictly later than
            // the threshold counts.
            var threshold = DateTime.Now.ToUniversalTime().Subtract(TimeSpan.FromHours(1));
            var connectionFailures = db.ConnectionFailureLogs.Where(x => x.FailureDate > threshold).ToList();
            // Keyed by each machine's Id so a failure's MachineId, converted to string, can be
            // matched; a duplicate Id among the values would make ToDictionary throw.
            var machinesById = retMonitorData.Machines.ToDictionary(m => m.Value.Id, m => m.Value);

            retMonitorData.SessionsFailuresCount = connectionFailures
                .Where(f => f.MachineId.HasValue)
                .Select(f => new { MachineId = f.MachineId.Value.ToString(), f.FailureDate })
                .Select(f => new { Machine = machinesById.TryGetValue(f.MachineId, out var m) ? m : null })
                .Where(x => x.Machine != null)
                .Select(x => x.Machine?.DesktopGroupID ?? _unassignedDeliveryGroupId)
                .GroupBy(g => g)
                .ToDictionary(g => g.Key, g => g.Count());
        }


        /// <summary>
        /// Creates a new context on every call. With NoTracking the context does not track returned
        /// entities, so repeated queries materialise new objects rather than reusing cached ones.
        /// ConfigureDataServiceContext from the base class is applied before the context is
        /// returned, so callers never receive an unconfigured context.
        /// </summary>
        private DatabaseContext CreateDataServiceContext()
        {
            var retContext = new DatabaseContext(this.ServiceRoot) { MergeOption = MergeOption.NoTracking };

            this.ConfigureDataServiceContext(retContext);
            return retContext;
        }


        /// <summary>
        /// Tests if the connection to CVAD V2/V3 is valid
        /// </summary>
        /// <returns>returns true if the test succeeded.</returns>
        public override bool TestConnection()
        {
            // Any exception, whether from the network, authentication or the query itself, is
            // caught and turned into false with a warning, so callers only ever get a boolean.
            try
            {
                Log.Debug($"Testing CVAD connection for API v{this.VersionNumber} ...");
                var datatestContext = this.CreateDataServiceContext();
                // Count() sends a real query to the Machines set, so success shows that the
                // service root, credentials and context settings all work together.
                int count = datatestContext.Machines.Count();
                Log.Debug($"Test of CVAD connection for API v{this.VersionNumber} has succeeded. Number of computers: {count}");
                return true;
            }
            catch (Exception ex)
            {
                Log.Warn($"Test of CVAD connection for API v{this.VersionNumber} has failed", ex);
                return false;
            }
        }


        /// <summary>
        /// Gets whether OData exposes application instances.
        /// </summary>
        /// <returns>Returns true if OData exposes application instances, otherwise returns false.</returns>
        public override bool SupportsODataInstances()
        {
            // Builds a new context and delegates the check to HasData on the ApplicationInstances
            // set; unlike TestConnection, any exception here propagates to the caller.
            return this.CreateDataServiceContext().ApplicationInstances.HasData();
        }


        /// <summary>
        /// Produces one full snapshot in a fixed order: queries first, then machines, then
        /// application instances and published apps keyed by those machines, then failure counts
        /// and sessions, both filtered against the machine map, and finally per-session application
        /// names. With getPublishedApps false all application work is skipped; a non-null psClasses
        /// replaces the OData application queries with the lists it carries.
        /// </summary>
        public override MonitorDataUnit GetData(XDCollectingSettings dataSettings, PSClasses psClasses,
            bool getPublishedApps)
        {
            Log.Debug("Starting GetMachineData v2 45");

            // One context serves every query in this call, including the ones run in the parallel
            // tasks below.
            var db = this.CreateDataServiceContext();
            try
            {
                this.LastIterationTimeStamp = DateTime.UtcNow;

                var retMonitorData = new MonitorDataUnit();
                var retApplicationInstancesDictionaries = new ApplicationInstancesDictionaries();
                // Local-time start, used only for LastRetrievalTime.
                var startTimestamp = DateTime.Now;

                var tasks = new List<Task>();

                // Stays null when getPublishedApps is false; FillSessions treats null as no
                // instances.
                List<CommonApplicationInstance> tmpApplicationInstancesCommon = null;

                Log.Debug("Starting to getMachineData");

                // Initialised to an empty list rather than null, so a failed sessions query in the
                // task below still lets later steps enumerate it; applications and
                // tmpApplicationInstances stay null on failure.
                List<Session> tmpSessions = new List<Session>();
                List<ApplicationInstance> tmpApplicationInstances = null;
                List<Application> applications = null;
                // With published apps requested, the independent queries run concurrently and each
                // task catches and logs its own exception, so Task.WaitAll below does not throw
                // when a query fails.
                if (getPublishedApps)
                {
                    tasks.Add(Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            // Machine/DesktopGroup is expanded here so CreateSession can fill the
                            // delivery group name and ID; sessions whose ConnectionState is 3 are
                            // left out.
                            tmpSessions = db.Sessions.Expand("CurrentConnection, Machine/DesktopGroup, User").Where(x => x.ConnectionState != 3).ToList();
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Error at tmpSessions", ex);
                        }
                    }));
                    // Application instances and applications are queried through OData only when
                    // no PSClasses data is supplied; otherwise those lists stay null and only
                    // sessions are fetched.
                    if (psClasses == null)
                    {
                        tasks.Add(Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                // The same ConnectionState filter is applied through the related
                                // Session, keeping instances aligned with the sessions query.
                                tmpApplicationInstances = db.ApplicationInstances.Expand("Session/Machine, Application ,Session/User").Where(x => x.Session.ConnectionState != 3).ToList();
                            }
                            catch (Exception ex)
                            {
                                Log.Error("Error at application Instances", ex);
                            }
                        }));
                        tasks.Add(Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                Log.Debug("New application query");
                                // Only applications with LifecycleState 0 are kept, and their
                                // DesktopGroups are expanded so ConvertApplicationsToCommon can
                                // read the group IDs.
                                applications = db.Applications.Expand("DesktopGroups").Where(x => x.LifecycleState == 0).ToList();
                            }
                            catch (Exception ex)
                            {
                                Log.Error("error at Application", ex);
                            }
                        }));
                    }
                }
                else
                {
                    // Without published apps the queries run synchronously on this thread, leaving
                    // the task list empty, and the expand leaves out Machine/DesktopGroup.
                    tmpSessions = db.Sessions.Expand("CurrentConnection, Machine, User").Where(x => x.ConnectionState != 3).ToList();
                    tmpApplicationInstances = db.ApplicationInstances.Expand("Session, Application").ToList();
                }

                Log.Debug("Starting to wait");
                // Blocks until every started task ends, and returns at once for an empty array;
                // the locals assigned inside the tasks are read only after this point.
                Task.WaitAll(tasks.ToArray());
                Log.Debug("After completed tasks.");

                Dictionary<string, DeliveryGroupData> machinesByDeliveryGroup;
                // Machines are built after the wait and before any application work, because the
                // out map of delivery group to machines feeds every conversion below.
                retMonitorData.Machines = FillMachineData(db, out machinesByDeliveryGroup);
                if (getPublishedApps)
                {
                    // Inverts the group-to-machines map into a machine-to-group lookup, used to
                    // stamp DesktopGroup and DeliveryGroupName on each instance.
                    var machinesToDgShortMapping = PublishedApplications.CreateMachineToDGMapping(machinesByDeliveryGroup);

                    List<CommonApplication> applicationsCommon;
                    if (psClasses == null)
                    {
                        applicationsCommon = ConvertApplicationsToCommon(applications, machinesByDeliveryGroup);
                        // The OData path needs only the machine-to-group lookup; the PS path below
                        // also passes the group-to-machines map so each instance can carry its
                        // group's machines.
                        tmpApplicationInstancesCommon = ConvertAppInstanceToCommon(tmpApplicationInstances, machinesToDgShortMapping);
                    }
                    else
                    {
                        // PS instances are enriched in place from the OData sessions before
                        // conversion, so their machine, user and state fields come from OData
                        // wherever a session key matches.
                        FillApplicationInstancesWithSessionData(psClasses.ApplicationInstances, tmpSessions);
                        tmpApplicationInstancesCommon = ConvertPsAppInstances(psClasses.ApplicationInstances, machinesToDgShortMapping, machinesByDeliveryGroup);
                        applicationsCommon = ConvertPsApplicationsToCommon(psClasses.Applications, machinesByDeliveryGroup);
                    }

                    // Aggregates the common instances into the returned dictionary;
                    // retApplicationInstancesDictionaries is passed by ref, and its usersApps,
                    // machinesDict, sessionsApps and appinstanceDictionary are read by the steps
                    // below.
                    retMonitorData.ApplicationInstances = ApplicationInstances.CreateApplicationInstances(tmpApplicationInstancesCommon, ref retApplicationInstancesDictionaries);

                    // Removed-instance tracking runs only on the PS path.
                    if (psClasses != null)
                    {
                        var dangelingInstances = new Dictionary<string, FluentApplicationInstancesDefinition>();
                        if (LastCollection != null)
                        {
                            // Compares this pass's instances with the previous snapshot; the
                            // result is merged into the returned dictionary so instances that
                            // disappeared are still reported for this pass.
                            dangelingInstances = ApplicationInstances.FindRemovedInstances(retMonitorData.ApplicationInstances, LastCollection, LastIterationTimeStamp);
                        }

                        // The snapshot is copied before the removed instances are merged in, so
                        // the next pass compares only against freshly collected instances and a
                        // removed instance does not come back from this copy.
                        LastCollection = new Dictionary<string, FluentApplicationInstancesDefinition>(retMonitorData.ApplicationInstances);

                        foreach (var dangelingInstance in dangelingInstances)
                        {
                            // Indexer assignment overwrites any entry with the same key instead of
                            // throwing.
                            retMonitorData.ApplicationInstances[dangelingInstance.Key] = dangelingInstance.Value;
                        }
                    }

                    // Accounts are derived from the per-user application usage collected by
                    // CreateApplicationInstances.
                    retMonitorData.Accounts = HelperFunctions.CreateUsers(retApplicationInstancesDictionaries.usersApps);
                    // Passed in empty; whatever CreatePublishedApps adds, keyed by machine with
                    // application names as values, is read in the region below.
                    var applicationsOnMachines = new Dictionary<string, List<string>>();
                    retMonitorData.PublishedApps = PublishedApplications.CreatePublishedApps(applicationsCommon, applicationsOnMachines,
                        retApplicationInstancesDictionaries.appinstanceDictionary);

                    #region Fill Machine Specific Data
                    // Per machine, duplicate application names are collapsed. Example: [Word,
                    // Word, Excel] gives PublishedApplicationsCount 2 and names [Word, Excel].
                    // Keys not found in Machines are skipped, and an error only skips that one
                    // machine.
                    foreach (var appsOnMachines in applicationsOnMachines)
                    {
                        try
                        {
                            if (retMonitorData.Machines.TryGetValue(appsOnMachines.Key, out var currMachine))
                            {
                                if (appsOnMachines.Value != null)
                                {
                                    var groupedApplicationsOnMachines = appsOnMachines.Value.GroupBy(x => x).ToList();
                                    currMachine.PublishedApplicationsCount = groupedApplicationsOnMachines.Count;
                                    var publishedAppInfoList = new List<string>();
                                    foreach (var group in groupedApplicationsOnMachines)
                                    {
                                        publishedAppInfoList.Add(group.Key);
                                    }

                                    currMachine.NamesOfPublishedApplicationCount = publishedAppInfoList;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Error($"In appsOnMachines, Failed to gather data for machine: {appsOnMachines.Key}", e);
                        }

                    }

                    // Sets usage counters per machine. Example: Applications [Word, Word, Excel]
                    // gives PublishedApplicationsInstancesInUse 3 (every entry) and
                    // PublishedApplicationsInUse 2 (distinct names). The instance and desktop
                    // counts are copied even when Applications is null.
                    foreach (var machinesInfo in retApplicationInstancesDictionaries.machinesDict)
                    {
                        try
                        {
                            if (retMonitorData.Machines.TryGetValue(machinesInfo.Key, out var currMachine))
                            {
                                if (machinesInfo.Value != null)
                                {
                                    var machineApplications = machinesInfo.Value.Applications;
                                    if (machineApplications != null)
                                    {
                                        currMachine.PublishedApplicationsInstancesInUse = machineApplications.Count;
                                        var publishedAppInUseInfoList =
                                            machineApplications.GroupBy(x => x).ToList();
                                        currMachine.PublishedApplicationsInUse = publishedAppInUseInfoList.Count;
                                        var newList = new List<string>();
                                        foreach (var group in publishedAppInUseInfoList)
                                        {
                                            newList.Add(group.Key);
                                        }

                                        currMachine.NamesOfPublishedApplicationInUse = newList;
                                    }

                                    currMachine.PublishedApplicationInstancesCount =
                                        machinesInfo.Value.NumOfApplicationInstances;
                                    currMachine.PublishedDesktopInstancesCount =
                                        machinesInfo.Value.NumOfDesktopInstance;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Error($"In appInstancesDictionaries, Failed to gather data for machine: {machinesInfo.Key}", e);
                        }
                    }
                    #endregion

                }



                // Failure counts are computed only when GetSessionsWithoutFailures is false, and
                // they must come after Machines is filled because failures are matched to known
                // machines.
                if (!dataSettings.GetSessionsWithoutFailures)
                {
                    this.PopulateSessionsFailuresCount(db, retMonitorData);
                }

                // Seconds since the start of this call, taken before FillSessions, so the time
                // spent building sessions is not included.
                retMonitorData.LastRetrievalTime = DateTime.Now.Subtract(startTimestamp).TotalSeconds;
                // Sessions are built after machines so only sessions on a collected machine are
                // kept.
                retMonitorData.Sessions = FillSessions(retMonitorData.Machines, tmpSessions, tmpApplicationInstancesCommon);

                if (getPublishedApps)
                {
                    #region Fill Session Specific Data
                    // Distinct application names per session are concatenated with no separator
                    // into ApplicationsInUse. Example: [Word, Excel, Word] gives "WordExcel".
                    // Session keys missing from Sessions are ignored, and an error only skips that
                    // session.
                    foreach (var sessionsApps in retApplicationInstancesDictionaries.sessionsApps)
                    {
                        try
                        {
                            if (sessionsApps.Value != null)
                            {
                                var groupedApplicationsOnMachines =
                                    sessionsApps.Value.GroupBy(x => x);

                                var appsInUse = new StringBuilder();
                                foreach (var group in groupedApplicationsOnMachines)
                                {
                                    appsInUse.Append(group.Key);
                                }

                                if (retMonitorData.Sessions.TryGetValue(sessionsApps.Key, out var session))
                                {
                                    session.ApplicationsInUse = appsInUse.ToString();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Error($"In sessionsApps, Failed to gather data for session: {sessionsApps.Key}", e);
                        }
                    }
                    #endregion
                }

                Log.Debug("finished fetching data v2 45");

                return retMonitorData;

            }
            catch (Exception e)
            {
                // Logs the method names on the current call stack with the exception, then
                // rethrows with the original stack trace so callers still see the failure.
                Log.Error("Error on GetMachineData.\r\n" + GetStackTrace(), e);
                throw;
            }
        }

        /// <summary>
        /// Indexes the OData sessions by SessionKey and copies connection state, logon duration,
        /// machine ID, session type, user SID, UPN and user ID onto each PS instance with a
        /// matching key; instances without a match keep their values. ToDictionary throws if two
        /// sessions share a SessionKey.
        /// </summary>
        private static void FillApplicationInstancesWithSessionData(List<PSApplicationInstance> applicationInstances, List<Session> tmpSessions)
        {
            var sessionBySessionKey = tmpSessions.ToDictionary(p => p.SessionKey);

            foreach (var applicationInstance in applicationInstances)
            {
                if (sessionBySessionKey.TryGetValue(applicationInstance.SessionKey, out var session))
                {

                    applicationInstance.ConnectionState = session.ConnectionState;
                    applicationInstance.LogOnDuration = session.LogOnDuration;
                    // Machine and User can be null, so these become null rather than throwing.
                    applicationInstance.MachineId = session.Machine?.Id.ToString();
                    applicationInstance.SessionType = session.SessionType;
                    applicationInstance.Sid = session.User?.Sid;
                    applicationInstance.Upn = session.User?.Upn;
                    applicationInstance.UserId = session.UserId;
                }
            }
        }

        /// <summary>
        /// Flattens an OData Session, with its CurrentConnection, Failure, User and Machine, into a
        /// FluentSessionDefinition. Every connection and user field starts null; when the related
        /// object exists, string fields are coalesced to empty strings, so null means there was no
        /// related object and empty means it had no value. The delivery group fields need
        /// Machine/DesktopGroup to have been expanded.
        /// </summary>
        private static FluentSessionDefinition CreateSession(Session currSession)
        {
            string clientName = null;
            string currentConnectionClientAddress = null;
            string currentConnectionClientVersion = null;
            string currentConnectionConnectedViaHostName = null;
            string currentConnectionConnectedViaIpAddress = null;
            string currentConnectionLaunchedViaHostName = null;
            string currentConnectionLaunchedViaIpAddress = null;
            string currentConnectionProtocol = null;
            bool? currentConnectionIsSecureIca = null;
            DateTime? currentConnectionLogOnStartDate = null as DateTime?;
            DateTime? currentConnectionLogOnEndDate = null as DateTime?;
            long? currentConnectionBrokeringDuration = null as long?;
            DateTime? currentConnectionBrokeringDate = null as DateTime?;
            DateTime? currentConnectionVmStartStartDate = null as DateTime?;
            DateTime? currentConnectionVmStartEndDate = null as DateTime?;
            DateTime? currentConnectionClientSessionValidateDate = null as DateTime?;
            DateTime? currentConnectionServerSessionValidateDate = null as DateTime?;
            DateTime? currentConnectionEstablishmentDate = null as DateTime?;
            DateTime? currentConnectionHdxStartDate = null as DateTime?;
            DateTime? currentConnectionHdxEndDate = null as DateTime?;
            int? currentConnectionAuthenticationDuration = null as int?;
            DateTime? currentConnectionGpoStartDate = null as DateTime?;
            DateTime? currentConnectionGpoEndDate = null as DateTime?;
            DateTime? currentConnectionLogOnScriptsStartDate = null as DateTime?;
            DateTime? currentConnectionLogOnScriptsEndDate = null as DateTime?;
            DateTime? currentConnectionProfileLoadStartDate = null as DateTime?;
            DateTime? currentConnectionProfileLoadEndDate = null as DateTime?;
            DateTime? currentConnectionInteractiveStartDate = null as DateTime?;
            DateTime? currentConnectionInteractiveEndDate = null as DateTime?;
            DateTime? currentConnectionDisconnectDate = null as DateTime?;
            long? currentConnectionDisconnectCode = null as long?;
            // Defaults to false, not null, when there is no current connection.
            bool currentConnectionIsReconnect = false;
            int? failureCategory = null;
            int? failureReason = null;
            string userSid = null;
            string userUpn = null;
            string userUserName = null;
            string userFullName = null;
            string userDomain = null;

            if (currSession?.CurrentConnection != null)
            {
                clientName = currSession.CurrentConnection.ClientName ?? string.Empty;
                currentConnectionClientAddress = currSession.CurrentConnection.ClientAddress ?? string.Empty;
                currentConnectionClientVersion = currSession.CurrentConnection.ClientVersion ?? string.Empty;
                currentConnectionConnectedViaHostName = currSession.CurrentConnection.ConnectedViaHostName ?? string.Empty;
                currentConnectionConnectedViaIpAddress = currSession.CurrentConnection.ConnectedViaIPAddress ?? string.Empty;
                currentConnectionLaunchedViaHostName = currSession.CurrentConnection.LaunchedViaHostName ?? string.Empty;
                currentConnectionLaunchedViaIpAddress = currSession.CurrentConnection.LaunchedViaIPAddress ?? string.Empty;
                currentConnectionProtocol = currSession.CurrentConnection.Protocol ?? string.Empty;

                currentConnectionIsSecureIca = currSession.CurrentConnection.IsSecureIca ?? null as bool?;
                currentConnectionLogOnStartDate = currSession.CurrentConnection.LogOnStartDate ?? null as DateTime?;
                currentConnectionLogOnEndDate = currSession.CurrentConnection.LogOnEndDate ?? null as DateTime?;
                // Unlike the other nullable values, a missing brokering duration becomes 0 when a
                // connection exists; with no connection it stays null.
                currentConnectionBrokeringDuration = currSession.CurrentConnection.BrokeringDuration ?? 0;
                currentConnectionBrokeringDate = currSession.CurrentConnection.BrokeringDate ?? null as DateTime?;
                currentConnectionVmStartStartDate = currSession.CurrentConnection.VMStartStartDate ?? null as DateTime?;
                currentConnectionVmStartEndDate = currSession.CurrentConnection.VMStartEndDate ?? null as DateTime?;
                currentConnectionClientSessionValidateDate = currSession.CurrentConnection.ClientSessionValidateDate ?? null as DateTime?;
                currentConnectionServerSessionValidateDate = currSession.CurrentConnection.ServerSessionValidateDate ?? null as DateTime?;
                currentConnectionEstablishmentDate = currSession.CurrentConnection.EstablishmentDate ?? null as DateTime?;
                currentConnectionHdxStartDate = currSession.CurrentConnection.HdxStartDate ?? null as DateTime?;
                currentConnectionHdxEndDate = currSession.CurrentConnection.HdxEndDate ?? null as DateTime?;
                currentConnectionAuthenticationDuration = currSession.CurrentConnection.AuthenticationDuration ?? null as int?;
                currentConnectionGpoStartDate = currSession.CurrentConnection.GpoStartDate ?? null as DateTime?;
                currentConnectionGpoEndDate = currSession.CurrentConnection.GpoEndDate ?? null as DateTime?;
                currentConnectionLogOnScriptsStartDate = currSession.CurrentConnection.LogOnScriptsStartDate ?? null as DateTime?;
                currentConnectionLogOnScriptsEndDate = currSession.CurrentConnection.LogOnScriptsEndDate ?? null as DateTime?;
                currentConnectionProfileLoadStartDate = currSession.CurrentConnection.ProfileLoadStartDate ?? null as DateTime?;
                currentConnectionProfileLoadEndDate = currSession.CurrentConnection.ProfileLoadEndDate ?? null as DateTime?;
                currentConnectionInteractiveStartDate = currSession.CurrentConnection.InteractiveStartDate ?? null as DateTime?;
                currentConnectionInteractiveEndDate = currSession.CurrentConnection.InteractiveEndDate ?? null as DateTime?;
                currentConnectionDisconnectDate = currSession.CurrentConnection.DisconnectDate ?? null as DateTime?;
                currentConnectionDisconnectCode = currSession.CurrentConnection.DisconnectCode ?? null as long?;
                currentConnectionIsReconnect = currSession.CurrentConnection.IsReconnect;

            }

            // Failure category and reason stay null unless a Failure object is attached.
            if (currSession?.Failure != null)
            {
                failureCategory = currSession.Failure.Category;
                failureReason = currSession.Failure.ConnectionFailureEnumValue;
            }

            if (currSession.User != null)
            {
                userSid = currSession.User.Sid ?? string.Empty;
                userUpn = currSession.User.Upn ?? string.Empty;
                userUserName = currSession.User.UserName ?? string.Empty;
                userFullName = currSession.User.FullName ?? string.Empty;
                userDomain = currSession.User.Domain ?? string.Empty;
            }

            return new FluentSessionDefinition.FluentSessionBuilder()
            .WithSessionKey(currSession.SessionKey)
            .WithMachineId(currSession.MachineId)
            .WithMachineName(currSession.Machine?.Name)
            .WithStartDate(currSession.StartDate)
            .WithLogOnDuration(currSession.LogOnDuration)
            .WithConnectionState(currSession.ConnectionState)
            .WithConnectionStateChangeDate(currSession.ConnectionStateChangeDate)
            .WithCurrentConnectionId(currSession.CurrentConnectionId)
            .WithFailureCatagory(failureCategory)
            .WithFailureDate(currSession.FailureDate)
            .WithFailureReason(failureReason)
            .WithCurrentConnectionClientName(clientName)
            .WithCurrentConnectionClientAddress(currentConnectionClientAddress)
            .WithCurrentConnectionClientVersion(currentConnectionClientVersion)
            .WithCurrentConnectionConnectedViaHostName(currentConnectionConnectedViaHostName)
            .WithCurrentConnectionConnectedViaIPAddress(currentConnectionConnectedViaIpAddress)
            .WithCurrentConnectionLaunchedViaHostName(currentConnectionLaunchedViaHostName)
            .WithCurrentConnectionLaunchedViaIPAddress(currentConnectionLaunchedViaIpAddress)
            .WithCurrentConnectionIsReconnect(currentConnectionIsReconnect)
            .WithCurrentConnectionIsSecureIca(currentConnectionIsSecureIca)
            .WithCurrentConnectionProtocol(currentConnectionProtocol)
            .WithCurrentConnectionLogOnStartDate(currentConnectionLogOnStartDate)
            .WithCurrentConnectionLogOnEndDate(currentConnectionLogOnEndDate)
            .WithCurrentConnectionBrokeringDuration(currentConnectionBrokeringDuration)
            .WithCurrentConnectionBrokeringDate(currentConnectionBrokeringDate)
            .WithCurrentConnectionVmStartStartDate(currentConnectionVmStartStartDate)
            .WithCurrentConnectionVmStartEndDate(currentConnectionVmStartEndDate)
            .WithCurrentConnectionClientSessionValidateDate(currentConnectionClientSessionValidateDate)
            .WithCurrentConnectionServerSessionValidateDate(currentConnectionServerSessionValidateDate)
            .WithCurrentConnectionEstablishmentDate(currentConnectionEstablishmentDate)
            .WithCurrentConnectionHdxStartDate(currentConnectionHdxStartDate)
            .WithCurrentConnectionHdxEndDate(currentConnectionHdxEndDate)
            .WithCurrentConnectionAuthenticationDuration(currentConnectionAuthenticationDuration)
            .WithCurrentConnectionGpoStartDate(currentConnectionGpoStartDate)
            .WithCurrentConnectionGpoEndDate(currentConnectionGpoEndDate)
            .WithCurrentConnectionLogOnScriptsStartDate(currentConnectionLogOnScriptsStartDate)
            .WithCurrentConnectionLogOnScriptsEndDate(currentConnectionLogOnScriptsEndDate)
            .WithCurrentConnectionProfileLoadStartDate(currentConnectionProfileLoadStartDate)
            .WithCurrentConnectionProfileLoadEndDate(currentConnectionProfileLoadEndDate)
            .WithCurrentConnectionInteractiveStartDate(currentConnectionInteractiveStartDate)
            .WithCurrentConnectionInteractiveEndDate(currentConnectionInteractiveEndDate)
            .WithCurrentConnectionDisconnectCode(currentConnectionDisconnectCode)
            .WithCurrentConnectionDisconnectDate(currentConnectionDisconnectDate)
            .WithUserSid(userSid)
            .WithUserUpn(userUpn)
            .WithUserUserName(userUserName)
            .WithUserFullName(userFullName)
            .WithUserDomain(userDomain)
            .WithSessionType(currSession.SessionType)
            .WithDeliveryGroup(currSession.Machine?.DesktopGroup?.Name)
            .WithDeliveryGroupID(currSession.Machine?.DesktopGroup?.Id.ToString())
            .WithIsAnonymous(currSession.IsAnonymous)
            .Build();
        }

        /// <summary>
        /// Flattens an OData Machine and its expanded Catalog, DesktopGroup and CurrentLoadIndex
        /// into a FluentMachineDefinition. Missing related objects leave numeric fields at 0 and
        /// string or nullable fields at null, so a 0 here can mean either a real 0 or an absent
        /// relation.
        /// </summary>
        private static FluentMachineDefinition CreateMachine(Machine currMachine)
        {
            Catalog catalog = currMachine.Catalog;
            DesktopGroup desktopGroup = currMachine.DesktopGroup;
            LoadIndex loadIndexInfo = currMachine.CurrentLoadIndex;

            int catalogProvisioningType = 0;
            string catalogName = null;
            int catalogAllocationType = 0;
            int currentPersistentUserChanges = 0;
            int sessionSupport = 0;
            bool? isCatalogPhysical = null;
            string deliveryGroupName = null;
            string deliveryGroupIdFromMachine = null;
            int deliveryGroupType = 0;
            int deliveryGroupKind = 0;
            bool? isRemotePC = null;
            int currentLoadIndex = 0;
            // Empty string, not null, is the default for AssociatedUserNames.
            string inConnectionToUser = string.Empty;

            if (catalog != null)
            {
                catalogProvisioningType = catalog.ProvisioningType;
                catalogName = catalog.Name;
                catalogAllocationType = catalog.AllocationType;
                currentPersistentUserChanges = catalog.PersistentUserChanges;
                sessionSupport = catalog.SessionSupport;
                isCatalogPhysical = catalog.IsMachinePhysical;
            }

            if (desktopGroup != null)
            {
                deliveryGroupName = desktopGroup.Name;
                deliveryGroupIdFromMachine = desktopGroup.Id.ToString();
                deliveryGroupType = desktopGroup.DeliveryType;
                deliveryGroupKind = desktopGroup.DesktopKind;
                isRemotePC = desktopGroup.IsRemotePC;
            }

            if (loadIndexInfo != null)
            {
                currentLoadIndex = loadIndexInfo.EffectiveLoadIndex;
            }

            // Associated user names are passed through only when IsAssigned is true; false or null
            // leaves the empty string, while AssociatedUserFullNames below is always passed.
            if (currMachine.IsAssigned.HasValue)
            {
                if (currMachine.IsAssigned.Value)
                {
                    inConnectionToUser = currMachine.AssociatedUserNames;
                }
            }

            return new FluentMachineDefinition.FluentMachineBuilder()
                .WithId(currMachine.Id.ToString())
                .WithSid(currMachine.Sid)
                .WithHostedMachineId(currMachine.HostedMachineId)
                .WithName(currMachine.Name)
                .WithMachineRole(currMachine.MachineRole)
                .WithDnsName(currMachine.DnsName)
                .WithIPAddress(currMachine.IPAddress)
                .WithHostedMachineName(currMachine.HostedMachineName)
                .WithHostedServerName(currMachine.HostingServerName)
                .WithLastDeregisteredDate(currMachine.LastDeregisteredDate)
                .WithIsInMaintenanceMode(currMachine.IsInMaintenanceMode)
                .WithIsPendingUpdate(currMachine.IsPendingUpdate)
                .WithAgentVersion(currMachine.AgentVersion)
                .WithCurrentRegistrationState(currMachine.CurrentRegistrationState)
                .WithRegistrationStateChangeDate(currMachine.RegistrationStateChangeDate)
                .WithLastDeregisteredCode(currMachine.LastDeregisteredCode)
                .WithLastDeregisteredDate(currMachine.LastDeregisteredDate)
                .WithCurrentPowerState(currMachine.CurrentPowerState)
                .WithCurrentSessionCount(currMachine.CurrentSessionCount)
                .WithControllerDnsName(currMachine.ControllerDnsName)
                .WithFaultState(currMachine.FaultState)
                .WithFailureDate(currMachine.FailureDate)
                .WithWindowsConnectionSetting(currMachine.WindowsConnectionSetting)
                .WithOSType(currMachine.OSType)
                .WithFunctionalLevel(currMachine.FunctionalLevel)
                .WithCurrentLoadIndexEffectiveLoadIndex(currentLoadIndex)
                .WithCatalogName(catalogName)
                .WithDesktopGroupName(deliveryGroupName)
                .WithDesktopGroupID(deliveryGroupIdFromMachine)
                .WithIsAssigned(currMachine.IsAssigned)
                .WithAssociatedUserFullNames(currMachine.AssociatedUserFullNames)
                .WithIsPreparing(currMachine.IsPreparing)
                .WithCatalogAllocationType(catalogAllocationType)
                .WithCatalogProvisioningType(catalogProvisioningType)
                .WithDesktopGroupDeliveryType(deliveryGroupType)
                .WithCatalogIsMachinePhysical(isCatalogPhysical)
                .WithCatalogPersistentUserChanges(currentPersistentUserChanges)
                .WithCatalogSessionSupport(sessionSupport)
                .WithDesktopGroupDesktopKind(deliveryGroupKind)
                .WithDesktopGroupIsRemotePC(isRemotePC)
                .WithAssociatedUserNames(inConnectionToUser)
                .Build();
        }

        /// <summary>
        /// Builds the session map, attaching open application instances to their session and
        /// keeping only sessions whose machine ID, converted to string, is a key of machines. An
        /// exception for one session is logged and that session is skipped; a duplicate session key
        /// makes Add throw inside the try and is skipped the same way.
        /// </summary>
        private static Dictionary<string, FluentSessionDefinition> FillSessions(Dictionary<string, FluentMachineDefinition> machines,
            List<Session> tmpSessions, List<CommonApplicationInstance> tmpApplicationInstances)
        {
            var allSessions = new Dictionary<string, FluentSessionDefinition>();
            // Groups instances with no EndDate by session key once so each session lookup is a
            // dictionary hit; a null list gives an empty map.
            var appInstanceTypeHash = (tmpApplicationInstances ?? new List<CommonApplicationInstance>()).Where(a => !a.EndDate.HasValue).GroupBy(a => a.SessionKey).ToDictionary(g => g.Key,
                g => g);
            foreach (var newSession in tmpSessions.Select(CreateSession))
            {
                try
                {
                    if (appInstanceTypeHash.TryGetValue(newSession.SessionKey, out var appInstances))
                    {
                        // The grouped instances are materialised into a list before
                        // FillSessionPublishedAppData is called on the session.
                        newSession.InstancesRunningOnSession = appInstances.ToList();
                        newSession.FillSessionPublishedAppData();
                    }

                    if (machines.ContainsKey(Convert.ToString(newSession.MachineId)))
                    {
                        allSessions.Add(newSession.Key, newSession);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Failed in FillSessions loop.", e);
                    Trace.Write(e.Message);
                }
            }
            return allSessions;
        }

        /// <summary>
        /// Groups machines by DesktopGroupId into DeliveryGroupData records keyed by the ID string,
        /// each listing its machines' Id and Name; machines with no group ID are left out. The
        /// group name is the first non-empty DesktopGroup name among its machines, or an empty
        /// string if there is none.
        /// </summary>
        private static Dictionary<string, DeliveryGroupData> CreateMachineByDeliveryGroupDictionary(List<Machine> machines)
        {
            var dgDict = new Dictionary<string, DeliveryGroupData>();

            var dgMachinesGroups = machines.Where(x => x.DesktopGroupId.HasValue).GroupBy(x => x.DesktopGroupId).
                ToDictionary(p => p.Key);
            foreach (var machinesGroup in dgMachinesGroups)
            {
                if (machinesGroup.Value != null)
                {
                    var uid = machinesGroup.Key.ToString();
                    var currListOfMachines = new List<CommonMachine>();
                    foreach (var mc in machinesGroup.Value)
                    {
                        var newMachineNode = new CommonMachine { Id = mc.Id, Name = mc.Name };
                        currListOfMachines.Add(newMachineNode);
                    }

                    dgDict[uid] = new DeliveryGroupData
                    {
                        Id = uid,
                        Name = machinesGroup.Value.Select(x => x.DesktopGroup?.Name).FirstOrDefault(x => !string.IsNullOrEmpty(x)) ?? string.Empty,
                        Machines = currListOfMachines
                    };
                }
            }

            return dgDict;
        }

        /// <summary>
        /// Queries the machines, builds the delivery group map from the full filtered list, then
        /// keeps one machine per Name and converts each to a FluentMachineDefinition. Because the
        /// group map is built before deduplication, a machine dropped here can still appear in a
        /// group's machine list.
        /// </summary>
        private static Dictionary<string, FluentMachineDefinition> FillMachineData(DatabaseContext db, out Dictionary<string, DeliveryGroupData> machinesByDeliveryGroup)
        {
            var machines = new Dictionary<string, FluentMachineDefinition>();

            var tmpDictOfMachines = new Dictionary<string, Machine>();

            // Keeps only machines with LifecycleState 0, a non-null Name, a DnsName that is not
            // empty, a CatalogId and MachineRole 0; Catalog, DesktopGroup and CurrentLoadIndex are
            // expanded for CreateMachine.
            var tmpMachines = db.Machines.Expand("CurrentLoadIndex, Catalog, DesktopGroup, Hypervisor")
                .Where(x =>
                x.LifecycleState == 0 &&
                x.Name != null &&
                x.DnsName != "" &&
                x.CatalogId != null &&
                x.MachineRole == 0
                )
                .ToList();
            
            machinesByDeliveryGroup = CreateMachineByDeliveryGroupDictionary(tmpMachines);

            foreach (var mc in tmpMachines)
            {
                // For duplicate names the most recently created machine wins. Example: two
                // machines named PC1 created on day 1 and day 5 leave the day 5 one; with equal
                // dates the first one seen is kept.
                if (tmpDictOfMachines.ContainsKey(mc.Name))
                {
                    if (tmpDictOfMachines[mc.Name].CreatedDate.CompareTo(mc.CreatedDate) < 0)
                    {
                        tmpDictOfMachines[mc.Name] = mc;
                    }
                    continue;
                }
                tmpDictOfMachines.Add(mc.Name, mc);
            }
            tmpMachines = tmpDictOfMachines.Values.ToList();

            foreach (var currMachine in tmpMachines.Select(CreateMachine))
            {
                try
                {
                    // Add throws on a duplicate key; the message is written to Trace and that
                    // machine is skipped.
                    machines.Add(currMachine.Key, currMachine);
                }
                catch (Exception e)
                {
                    Trace.Write(e.Message);
                }
            }

            return machines;
        }

        /// <summary>
        /// Converts OData instances into CommonApplicationInstance, reading session, machine, user
        /// and application data through links that may be null. Each conversion counts as exactly
        /// one instance. A null input list gives an empty list, and a failing item is logged and
        /// skipped.
        /// </summary>
        private static List<CommonApplicationInstance> ConvertAppInstanceToCommon(List<ApplicationInstance> appInstances,
            Dictionary<string, DeliveryGroupShortData> machineToDeliveryGroup)
        {
            var tmpApplicationInstances = new List<CommonApplicationInstance>();

            if (appInstances != null)
            {
                foreach (var appInstance in appInstances)
                {
                    try
                    {
                        var appInstanceDefinition = new CommonApplicationInstance
                        {
                            ApplicationId = appInstance.ApplicationId,
                            ConnectionState = appInstance.Session?.ConnectionState ?? null,
                            CreatedDate = appInstance.CreatedDate,
                            EndDate = appInstance.EndDate,
                            Id = appInstance.Id,
                            LogOnDuration = appInstance.Session?.LogOnDuration ?? null,
                            MachineId = appInstance.Session?.Machine?.Id.ToString(),
                            MachineName = appInstance.Session?.Machine?.HostedMachineName,
                            ModifiedDate = appInstance.ModifiedDate,
                            Name = appInstance.Application?.Name,
                            PublishedName = appInstance.Application?.PublishedName,
                            SessionKey = appInstance.SessionKey,
                            SID = appInstance.Session?.User?.Sid,
                            UPN = HelperFunctions.buildUserName(appInstance.Session?.User?.UserName, appInstance.Session?.User?.Domain),
                            StartDate = appInstance.StartDate,
                            UserId = appInstance.Session?.UserId,
                            SessionType = appInstance.Session?.SessionType,
                            DesktopGroup = string.Empty,
                            DeliveryGroupName = string.Empty,
                            ApplicationPath = appInstance.Application?.Path,
                            instances = 1
                        };


                        // A missing machine ID only produces a warning; the instance is still
                        // added, with empty delivery group fields.
                        if (appInstanceDefinition.MachineId == null)
                        {
                            Log.WarnFormat("In ConvertAppInstanceToCommon - MachineId is null for ApplicationId {0}", appInstanceDefinition.ApplicationId);
                        }
                        DeliveryGroupShortData deliveryGroup;
                        // Delivery group fields are set only when the machine ID is non-empty and
                        // found in the mapping; otherwise they stay empty strings.
                        if (!string.IsNullOrEmpty(appInstanceDefinition.MachineId) &&
                            machineToDeliveryGroup != null && machineToDeliveryGroup.TryGetValue(
                                appInstanceDefinition.MachineId,
                                out deliveryGroup))
                        {
                            appInstanceDefinition.DesktopGroup = deliveryGroup.Id;
                            appInstanceDefinition.DeliveryGroupName = deliveryGroup.Name;
                        }

                        tmpApplicationInstances.Add(appInstanceDefinition);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Failed to convert app to common.", e);
                    }
                }
            }
            return tmpApplicationInstances;
        }


        /// <summary>
        /// Converts OData applications to CommonApplication, casting the numeric ApplicationType to
        /// the enum and mapping each linked desktop group ID to its machine list. A null
        /// DesktopGroups link gives a null ID list and so an empty group dictionary. The
        /// applications list itself must not be null.
        /// </summary>
        private static List<CommonApplication> ConvertApplicationsToCommon(List<Application> applications, Dictionary<string, DeliveryGroupData> machinesByDeliveryGroup)
        {
            var tmpApplications = new List<CommonApplication>();
            foreach (var currApp in applications)
            {
                var commonApp = new CommonApplication
                {
                    AdminFolder = currApp.AdminFolder,
                    ApplicationType = (ApplicationType)currApp.ApplicationType,
                    CreatedDate = currApp.CreatedDate,
                    Enabled = currApp.Enabled,
                    Id = currApp.Id,
                    ModifiedDate = currApp.ModifiedDate,
                    Name = currApp.Name,
                    PublishedName = currApp.PublishedName,
                };

                var dgList = currApp.DesktopGroups?.Select(p => p.Id.ToString()).ToList();

                commonApp.DesktopGroups = GetDesktopGroupInfo(dgList, machinesByDeliveryGroup);

                tmpApplications.Add(commonApp);
            }

            return tmpApplications;
        }

        /// <summary>
        /// Converts enriched PS instances to CommonApplicationInstance. Unlike the OData path, the
        /// instance count comes from the PS record, and MachinesFromDG carries the machine list of
        /// the instance's delivery group. A null input gives an empty list, and a failing item is
        /// logged and skipped.
        /// </summary>
        private static List<CommonApplicationInstance> ConvertPsAppInstances(List<PSApplicationInstance> instances, Dictionary<string, DeliveryGroupShortData> machinesToDeliveryGroup, Dictionary<string, DeliveryGroupData> machinesByDg)
        {
            var tmpApplicationInstances = new List<CommonApplicationInstance>();
            if (instances != null)
            {




                foreach (var appInstance in instances)
                {
                    try
                    {
                        var appInstanceDefinition = new CommonApplicationInstance
                        {
                            ApplicationId = appInstance.ApplicationId,
                            ConnectionState = appInstance.ConnectionState,
                            Id = appInstance.InstanceId,
                            LogOnDuration = appInstance.LogOnDuration,
                            MachineId = appInstance.MachineId,
                            MachineName = appInstance.MachineName,
                            Name = appInstance.Name,
                            PublishedName = appInstance.PublishedName,
                            SessionKey = appInstance.SessionKey,
                            SID = appInstance.Sid,
                            UPN = appInstance.Upn,
                            UserId = appInstance.UserId,
                            SessionType = appInstance.SessionType,
                            DesktopGroup = string.Empty,
                            DeliveryGroupName = string.Empty,
                            ApplicationPath = appInstance.ApplicationPath,

                        };

                        DeliveryGroupShortData deliveryGroup = null;
                        // The null-conditional TryGetValue yields null when the mapping is null,
                        // so comparing with true treats a missing map like a failed lookup.
                        if (!string.IsNullOrEmpty(appInstance.MachineId) && machinesToDeliveryGroup?.TryGetValue(appInstance.MachineId, out deliveryGroup) == true)
                        {
                            appInstanceDefinition.DesktopGroup = deliveryGroup.Id;
                            appInstanceDefinition.DeliveryGroupName = deliveryGroup.Name;
                        }

                        // MachinesFromDG is an empty list when no delivery group was found, and
                        // null when the group was found but has no entry in machinesByDg.
                        List<CommonMachine> machinesFromDG = new List<CommonMachine>();
                        if (machinesByDg != null && deliveryGroup != null)
                        {
                            machinesByDg.TryGetValue(deliveryGroup.Id, out DeliveryGroupData deliveryGroupData);
                            machinesFromDG = deliveryGroupData?.Machines;
                        }
                        
                        appInstanceDefinition.MachinesFromDG = machinesFromDG;

                        appInstanceDefinition.instances = appInstance.Instances;
                        tmpApplicationInstances.Add(appInstanceDefinition);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Failed on Convert PS App instance.", e);
                    }
                }
            }

            return tmpApplicationInstances;

        }

        /// <summary>
        /// Converts PS applications to CommonApplication; ApplicationId becomes Id, and the group
        /// ID list is resolved to machine lists the same way as on the OData path. The applications
        /// list must not be null.
        /// </summary>
        private static List<CommonApplication> ConvertPsApplicationsToCommon(List<PSApplication> applications, Dictionary<string, DeliveryGroupData> machinesByDeliveryGroup)
        {
            var tmpApplications = new List<CommonApplication>();
            foreach (var currApp in applications)
            {
                var currentConvertedApp = new CommonApplication
                {
                    AdminFolder = currApp.AdminFolder,
                    ApplicationType = currApp.ApplicationType,
                    CreatedDate = currApp.CreatedDate,
                    DesktopGroups = GetDesktopGroupInfo(currApp.DesktopGroups, machinesByDeliveryGroup),
                    Enabled = currApp.Enabled,
                    Id = currApp.ApplicationId,
                    ModifiedDate = currApp.ModifiedDate,
                    Name = currApp.Name,
                    PublishedName = currApp.PublishedName
                };
                tmpApplications.Add(currentConvertedApp);
            }

            return tmpApplications;
        }


        /// <summary>
        /// Maps each delivery group ID to its machine list from machinesByDeliveryGroup. IDs with
        /// no entry are omitted and duplicates overwrite the same key, so [G1, G9, G1] with only G1
        /// known gives {G1}. A null list gives an empty dictionary; machinesByDeliveryGroup must be
        /// non-null whenever the list has items.
        /// </summary>
        private static Dictionary<string, List<CommonMachine>> GetDesktopGroupInfo(List<string> desktopGroups, Dictionary<string, DeliveryGroupData> machinesByDeliveryGroup)
        {
            var desktopGroupDictionary = new Dictionary<string, List<CommonMachine>>();
            if (desktopGroups != null)
            {
                foreach (var dg in desktopGroups)
                {
                    if (machinesByDeliveryGroup.TryGetValue(dg, out var machineForDG))
                    {
                        desktopGroupDictionary[dg] = machineForDG.Machines;
                    }

                }
            }

            return desktopGroupDictionary;
        }


        /// <summary>
        /// Returns the method of every frame on the current stack, one per line; when GetFrames
        /// returns null the result is an empty string.
        /// </summary>
        static string GetStackTrace()
        {
            var log = string.Empty;
            var frames = new StackTrace().GetFrames();
            foreach (var frame in frames ?? Enumerable.Empty<StackFrame>())
                log += frame.GetMethod() + "\n";

            return log;
        }
    }
}
