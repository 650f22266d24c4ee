/*
 * Reads machines and sessions from a version 1 OData data service and turns each entity into a
 * FluentMachineDefinition or FluentSessionDefinition, collected in a MonitorDataUnit. The base
 * class supplies the service root and the context configuration, and each public call builds its
 * own context, so no context is shared between calls. TestConnection runs a machine count to probe
 * the service. GetData fetches machines and sessions separately, each controlled by a setting.
 * Machines are first reduced to one record per name, and sessions in connection state 3 are left
 * out. The two static mappers then copy the fields into builders.
 */
namespace XenDesktopMonitor.Internal
{
    using System;
    using System.Linq;
    using System.Net;

    using CommonLibrary.CommonClass;
    using CommonLibrary.ConvertedCommonClasses;

    /// <summary>
    /// Data provider for Cvad API version 1.
    /// </summary>
    internal class CvadDataProviderV1 : CvadDataProviderViaDataServiceContext
    {
        /// <summary>
        /// Logger named after the short type name, so log entries from this provider share that
        /// name.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(CvadDataProviderV1).Name);

        /// <summary>
        /// Version identifier this provider reports through the base class member.
        /// </summary>
        protected override int VersionNumber => 1;

        /// <summary>
        /// Adds nothing of its own: the address and credentials go straight to the base class,
        /// which derives ServiceRoot from them.
        /// </summary>
        public CvadDataProviderV1(string serverAddress, NetworkCredential networkCredential) : base(serverAddress, networkCredential)
        {
        }

        /// <summary>
        /// Builds a fresh DatabaseContext on every call, rooted at the base's ServiceRoot. Each
        /// call to TestConnection and GetData works with its own context and its own tracked
        /// entities.
        /// </summary>
        private global::XenDesktopMonitor.XenDesktopMonitorV1.DatabaseContext CreateDataServiceContext()
        {
            var context = new global::XenDesktopMonitor.XenDesktopMonitorV1.DatabaseContext(this.ServiceRoot);
            // Configuration is applied before the context is returned, so every query issued from
            // it already carries the base class settings.
            this.ConfigureDataServiceContext(context);

            return context;
        }

        /// <summary>
        /// Returns true only if the count query completes. Any exception, whether from the network,
        /// the service or query translation, is logged as a warning and turned into false, so
        /// callers never see a throw from here.
        /// </summary>
        public override bool TestConnection()
        {
            try
            {
                Log.Debug("Testing CVAD connection for API v1 ...");

                var context = this.CreateDataServiceContext();

                // Count executes a request against the service. A result of zero machines still
                // counts as a working connection.
                int count = context.Machines.Count();
                Log.Debug($"Test of CVAD connection for API v1 has succeeded. Number of computers: {count}");

                return true;
            }
            catch (Exception exception)
            {
                Log.Warn("Test of CVAD connection for API v1 has failed", exception);
                return false;
            }
        }

        /// <summary>
        /// Version 1 reports no support for OData instances, without checking the server.
        /// </summary>
        public override bool SupportsODataInstances()
        {
            return false;
        }

        /// <summary>
        /// Builds one MonitorDataUnit from up to two queries. Machines are fetched only when
        /// GetMachines is set and sessions only when GetSessions is set; with both off, only the
        /// timing is filled in. The psClasses and getPublishedApps arguments are not read here.
        /// </summary>
        public override MonitorDataUnit GetData(XDCollectingSettings dataSettings, PSClasses psClasses, bool getPublishedApps)
        {
            Log.Debug("Starting GetMachineData v1 45");
            var context = this.CreateDataServiceContext();
            var res = new MonitorDataUnit();
            // Start of the timing measured in LastRetrievalTime. It covers the queries and all
            // mapping work.
            DateTime timer = DateTime.Now;
            // Machine retrieval. It queries, keeps one record per name, then maps each record.
            if (dataSettings.GetMachines)
            {
                // Keyed by machine Name with the default string comparer. Names that differ only
                // in case stay as separate entries.
                var machines = new System.Collections.Generic.Dictionary<string, global::XenDesktopMonitor.XenDesktopMonitorV1.Machine>();
                // Expand loads Catalog, DesktopGroup, CurrentLoadIndex and Hypervisor in the same
                // request, so CreateMachine can read them without further loads. The filter keeps
                // lifecycle state 0 and requires a non-null Name (needed as the dictionary key), a
                // DnsName that differs from the empty string, and a non-null CatalogId.
                var lMachines = context.Machines.Expand("CurrentLoadIndex, Catalog, DesktopGroup, Hypervisor")
                        .Where(x => x.LifecycleState == 0 && x.Name != null && x.DnsName != string.Empty && x.CatalogId != null)
                        .ToList();
                foreach (global::XenDesktopMonitor.XenDesktopMonitorV1.Machine m in lMachines)
                {
                    // When several records share a name, the one with the later CreatedDate wins,
                    // whatever the order they arrive in. For example, records for the same name
                    // created at T1 and then T2 leave only the T2 record. With equal dates the
                    // strict comparison keeps the first one seen.
                    if (machines.ContainsKey(m.Name))
                    {
                        if (machines[m.Name].CreatedDate.CompareTo(m.CreatedDate) < 0)
                        {
                            machines[m.Name] = m;
                        }
                    }
                    else
                    {
                        machines.Add(m.Name, m);
                    }
                }

                // Replaces the query result with the deduplicated records, so the mapping below
                // sees exactly one machine per name.
                lMachines = new System.Collections.Generic.List<global::XenDesktopMonitor.XenDesktopMonitorV1.Machine>();
                foreach (System.Collections.Generic.KeyValuePair<string, global::XenDesktopMonitor.XenDesktopMonitorV1.Machine> kvp in machines)
                {
                    lMachines.Add(kvp.Value);
                }

                // Each record is turned into a FluentMachineDefinition by CreateMachine and stored
                // under the Key that the definition itself exposes.
                foreach (FluentMachineDefinition item in lMachines.Select(CreateMachine))
                {
                    res.Machines.Add(item.Key, item);
                }
            }

            // Session retrieval, independent of the machine step. Sessions are not linked to the
            // machines gathered above.
            if (dataSettings.GetSessions)
            {
                // Expand brings in CurrentConnection, Machine and User, which CreateSession reads.
                // Machine.Name in particular is read without a null check. The filter leaves out
                // sessions whose ConnectionState is 3.
                var gSession = context.Sessions.Expand("CurrentConnection, Machine, User").Where(x => x.ConnectionState != 3).ToList();
                foreach (FluentSessionDefinition item in gSession.Select(CreateSession))
                {
                    res.Sessions.Add(item.Key, item);
                }
            }

            // Elapsed wall-clock seconds from DateTime.Now, so a change to the local clock during
            // retrieval shifts the value.
            res.LastRetrievalTime = DateTime.Now.Subtract(timer).TotalSeconds;
            Log.Debug("finished fetching data v1 45");
            return res;
        }

        /// <summary>
        /// Copies the session's connection, failure and user data into locals, then into a single
        /// builder chain. Locals stay null when their source object is missing. A present
        /// connection or user turns missing string values into empty strings. Callers can therefore
        /// tell "no connection" (null) apart from "connection without that value" ("").
        /// </summary>
        private static FluentSessionDefinition CreateSession(global::XenDesktopMonitor.XenDesktopMonitorV1.Session currSession)
        {
            string clientName = null;
            string clientIpAddress = null;
            string clientVersion = null;
            string connectedViaName = null;
            string connectedViaIpAddress = null;
            string launchedViaName = null;
            string launchedViaIpAddress = null;
            string protocol = null;
            string userSid = null;
            string userUpn = null;
            string userUserName = null;
            string userFullName = null;
            string userDomain = null;

            DateTime? logOnStartDate = null;
            DateTime? logOnEndDate = null;
            DateTime? brokeringDate = null;
            DateTime? vmStartStartDate = null;
            DateTime? vmStartEndDate = null;
            DateTime? hdxEndDate = null;
            DateTime? gpoStartDate = null;
            DateTime? gpoEndDate = null;
            DateTime? clientSessionValidateDate = null;
            DateTime? serverSessionValidateDate = null;
            DateTime? establishmentDate = null;
            DateTime? hdxDate2 = null;
            DateTime? logOnScriptsStartDate = null;
            DateTime? logOnScriptsEndDate = null;
            DateTime? profileLoadStartDate = null;
            DateTime? profileLoadEndDate = null;
            DateTime? interactiveStartDate = null;
            DateTime? interactiveEndDate = null;
            DateTime? disconnectDate = null;
            bool? currentConnectionIsSecureIca = null;
            bool currentConnectionIsReconnect = false;
            long? brokeringDuration = null;
            long? disconnectCode = null;
            int? authenticationDuration = null;
            int? failureCategory = null;
            int? failureReason = null;

            // Without a current connection, every connection field stays null and IsReconnect
            // stays false.
            if (currSession?.CurrentConnection != null)
            {
                clientName = currSession.CurrentConnection.ClientName ?? string.Empty;
                clientIpAddress = currSession.CurrentConnection.ClientAddress ?? string.Empty;
                clientVersion = currSession.CurrentConnection.ClientVersion ?? string.Empty;
                connectedViaName = currSession.CurrentConnection.ConnectedViaHostName ?? string.Empty;
                connectedViaIpAddress = currSession.CurrentConnection.ConnectedViaIPAddress ?? string.Empty;
                launchedViaName = currSession.CurrentConnection.LaunchedViaHostName ?? string.Empty;
                launchedViaIpAddress = currSession.CurrentConnection.LaunchedViaIPAddress ?? string.Empty;
                protocol = currSession.CurrentConnection.Protocol ?? string.Empty;
                // Nullable values are passed through as they are: a null on the connection stays
                // null in the definition.
                currentConnectionIsSecureIca = currSession.CurrentConnection.IsSecureIca ?? null;
                logOnStartDate = currSession.CurrentConnection.LogOnStartDate ?? null;
                logOnEndDate = currSession.CurrentConnection.LogOnEndDate ?? null;
                // Unlike the other nullable values, a missing brokering duration becomes 0 when a
                // connection exists. For example, a connection with BrokeringDuration null yields
                // 0, while a session with no connection yields null.
                brokeringDuration = currSession.CurrentConnection.BrokeringDuration ?? 0;
                brokeringDate = currSession.CurrentConnection.BrokeringDate ?? null;
                vmStartStartDate = currSession.CurrentConnection.VMStartStartDate ?? null;
                vmStartEndDate = currSession.CurrentConnection.VMStartEndDate ?? null;
                clientSessionValidateDate = currSession.CurrentConnection.ClientSessionValidateDate ?? null;
                serverSessionValidateDate = currSession.CurrentConnection.ServerSessionValidateDate ?? null;
                establishmentDate = currSession.CurrentConnection.EstablishmentDate ?? null;
                hdxDate2 = currSession.CurrentConnection.HdxStartDate ?? null;
                hdxEndDate = currSession.CurrentConnection.HdxEndDate ?? null;
                authenticationDuration = currSession.CurrentConnection.AuthenticationDuration ?? null;
                gpoStartDate = currSession.CurrentConnection.GpoStartDate ?? null;
                gpoEndDate = currSession.CurrentConnection.GpoEndDate ?? null;
                logOnScriptsStartDate = currSession.CurrentConnection.LogOnScriptsStartDate ?? null;
                logOnScriptsEndDate = currSession.CurrentConnection.LogOnScriptsEndDate ?? null;
                profileLoadStartDate = currSession.CurrentConnection.ProfileLoadStartDate ?? null;
                profileLoadEndDate = currSession.CurrentConnection.ProfileLoadEndDate ?? null;
                interactiveStartDate = currSession.CurrentConnection.InteractiveStartDate ?? null;
                interactiveEndDate = currSession.CurrentConnection.InteractiveEndDate ?? null;
                disconnectDate = currSession.CurrentConnection.DisconnectDate ?? null;
                disconnectCode = currSession.CurrentConnection.DisconnectCode ?? null;
                // IsReconnect is read as a plain bool, with no null fallback.
                currentConnectionIsReconnect = currSession.CurrentConnection.IsReconnect;
            }

            // Failure category and reason are set only when a Failure object is present; otherwise
            // both stay null.
            if (currSession?.Failure != null)
            {
                failureCategory = currSession.Failure.Category;
                failureReason = currSession.Failure.ConnectionFailureEnumValue;
            }

            // User strings become empty when the user exists but a property is null, and stay null
            // when there is no user.
            if (currSession.User != null)
            {
                userSid = currSession.User.Sid ?? string.Empty;
                userUpn = currSession.User.Upn ?? string.Empty;
                userUserName = currSession.User.UserName ?? string.Empty;
                userFullName = currSession.User.FullName ?? string.Empty;
                userDomain = currSession.User.Domain ?? string.Empty;
            }

            // Values read directly from the session go in unchanged, and prepared locals fill the
            // connection, failure and user parts. Build produces the immutable definition.
            FluentSessionDefinition.FluentSessionBuilder builder = new FluentSessionDefinition.FluentSessionBuilder()
                .WithSessionKey(currSession.SessionKey)
                .WithMachineId(currSession.MachineId)
                .WithMachineName(currSession.Machine.Name)
                .WithStartDate(currSession.StartDate)
                .WithLogOnDuration(currSession.LogOnDuration)
                .WithConnectionState(currSession.ConnectionState)
                .WithConnectionStateChangeDate(currSession.ConnectionStateChangeDate)
                .WithCurrentConnectionId(currSession.CurrentConnectionId)
                .WithFailureCatagory(failureCategory)
                .WithFailureDate(currSession.FailureDate)
                .WithFailureReason(failureReason)
                .WithCurrentConnectionClientName(clientName)
                .WithCurrentConnectionClientAddress(clientIpAddress)
                .WithCurrentConnectionClientVersion(clientVersion)
                .WithCurrentConnectionConnectedViaHostName(connectedViaName)
                .WithCurrentConnectionConnectedViaIPAddress(connectedViaIpAddress)
                .WithCurrentConnectionLaunchedViaHostName(launchedViaName)
                .WithCurrentConnectionLaunchedViaIPAddress(launchedViaIpAddress)
                .WithCurrentConnectionIsReconnect(currentConnectionIsReconnect)
                .WithCurrentConnectionIsSecureIca(currentConnectionIsSecureIca)
                .WithCurrentConnectionProtocol(protocol)
                .WithCurrentConnectionLogOnStartDate(logOnStartDate)
                .WithCurrentConnectionLogOnEndDate(logOnEndDate)
                .WithCurrentConnectionBrokeringDuration(brokeringDuration)
                .WithCurrentConnectionBrokeringDate(brokeringDate)
                .WithCurrentConnectionVmStartStartDate(vmStartStartDate)
                .WithCurrentConnectionVmStartEndDate(vmStartEndDate)
                .WithCurrentConnectionClientSessionValidateDate(clientSessionValidateDate)
                .WithCurrentConnectionServerSessionValidateDate(serverSessionValidateDate)
                .WithCurrentConnectionEstablishmentDate(establishmentDate)
                .WithCurrentConnectionHdxStartDate(hdxDate2)
                .WithCurrentConnectionHdxEndDate(hdxEndDate)
                .WithCurrentConnectionAuthenticationDuration(authenticationDuration)
                .WithCurrentConnectionGpoStartDate(gpoStartDate)
                .WithCurrentConnectionGpoEndDate(gpoEndDate)
                .WithCurrentConnectionLogOnScriptsStartDate(logOnScriptsStartDate)
                .WithCurrentConnectionLogOnScriptsEndDate(logOnScriptsEndDate)
                .WithCurrentConnectionProfileLoadStartDate(profileLoadStartDate)
                .WithCurrentConnectionProfileLoadEndDate(profileLoadEndDate)
                .WithCurrentConnectionInteractiveStartDate(interactiveStartDate)
                .WithCurrentConnectionInteractiveEndDate(interactiveEndDate)
                .WithCurrentConnectionDisconnectCode(disconnectCode)
                .WithCurrentConnectionDisconnectDate(disconnectDate)
                .WithUserSid(userSid)
                .WithUserUpn(userUpn)
                .WithUserUserName(userUserName)
                .WithUserFullName(userFullName)
                .WithUserDomain(userDomain);
            return builder.Build();
        }

        /// <summary>
        /// Copies machine fields and selected values from its catalog, desktop group and load index
        /// into a FluentMachineBuilder. Numeric values from a missing related entity default to 0,
        /// and text or nullable values to null.
        /// </summary>
        private static FluentMachineDefinition CreateMachine(global::XenDesktopMonitor.XenDesktopMonitorV1.Machine currMachine)
        {
#pragma warning disable SA1132 // Do not combine fields
            // Defaults used when the machine has no Catalog.
            int provisioningType = 0;
            string catalogName = null;
            int catalogAllocationType = 0;
            int persistentUserChanges = 0;
            int sessionSupport = 0;
            bool? isMachinePhysical = null;

            // Defaults used when the machine has no DesktopGroup.
            string desktopGroupName = null;
            string desktopGroupId = null;

            int desktopGroupDeliveryType = 0;
            int desktopGroupDesktopKind = 0;
            bool? desktopGroupIsRemotePC = null;
#pragma warning restore SA1132 // Do not combine fields

            var catalog = currMachine.Catalog;
            var dg = currMachine.DesktopGroup;
            var loadIndex = currMachine.CurrentLoadIndex;
            // The effective load index stays 0 when no CurrentLoadIndex was loaded.
            int idle = 0;

            if (catalog != null)
            {
                provisioningType = catalog.ProvisioningType;
                catalogName = catalog.Name;
                catalogAllocationType = catalog.AllocationType;
                persistentUserChanges = catalog.PersistentUserChanges;
                sessionSupport = catalog.SessionSupport;
                isMachinePhysical = catalog.IsMachinePhysical ?? null;
            }

            if (dg != null)
            {
                desktopGroupName = dg.Name;
                // The group Id is stored as its string form, matching how the machine Id is passed
                // to the builder below.
                desktopGroupId = dg.Id.ToString();
                desktopGroupDesktopKind = dg.DesktopKind;
                desktopGroupIsRemotePC = dg.IsRemotePC ?? null;
            }

            if (loadIndex != null)
            {
                idle = loadIndex.EffectiveLoadIndex;
            }

            // Associated user names are passed only when IsAssigned is true. A null or false
            // IsAssigned leaves an empty string. AssociatedUserFullNames is passed whatever the
            // assignment state.
            var associatedUsers = string.Empty;
            if (currMachine.IsAssigned.HasValue)
            {
                if (currMachine.IsAssigned.Value)
                {
                    associatedUsers = currMachine.AssociatedUserNames;
                }
            }

            // The builder receives raw machine properties plus the prepared locals, including the
            // effective load index under the local named idle.
            return new FluentMachineDefinition.FluentMachineBuilder()
            .WithId(currMachine.Id.ToString())
            .WithSid(currMachine.Sid)
            .WithHostedMachineId(currMachine.HostedMachineId)
            .WithName(currMachine.Name)
            .WithDnsName(currMachine.DnsName)
            .WithIPAddress(currMachine.IPAddress)
            .WithHostedMachineName(currMachine.HostedMachineName)
            .WithLastDeregisteredDate(currMachine.LastDeregisteredDate)
            .WithHostedServerName(currMachine.HostingServerName)
            .WithIsInMaintenanceMode(currMachine.IsInMaintenanceMode)
            .WithIsPendingUpdate(currMachine.IsPendingUpdate)
            .WithAgentVersion(currMachine.AgentVersion)
            .WithCurrentRegistrationState(currMachine.CurrentRegistrationState)
            .WithRegistrationStateChangeDate(currMachine.RegistrationStateChangeDate)
            .WithLastDeregisteredCode(currMachine.LastDeregisteredCode)
            .WithCurrentPowerState(currMachine.CurrentPowerState)
            .WithCurrentSessionCount(currMachine.CurrentSessionCount)
            .WithControllerDnsName(currMachine.ControllerDnsName)
            .WithFaultState(currMachine.FaultState)
            .WithFailureDate(currMachine.FailureDate)
            .WithWindowsConnectionSetting(currMachine.WindowsConnectionSetting)
            .WithOSType(currMachine.OSType)
            .WithFunctionalLevel(currMachine.FunctionalLevel)
            .WithCurrentLoadIndexEffectiveLoadIndex(idle)
            .WithCatalogName(catalogName)
            .WithDesktopGroupName(desktopGroupName)
            .WithDesktopGroupID(desktopGroupId)
            .WithIsAssigned(currMachine.IsAssigned)
            .WithAssociatedUserFullNames(currMachine.AssociatedUserFullNames)
            .WithIsPreparing(currMachine.IsPreparing)
            .WithCatalogAllocationType(catalogAllocationType)
            .WithCatalogProvisioningType(provisioningType)
            .WithDesktopGroupDeliveryType(desktopGroupDeliveryType)
            .WithCatalogIsMachinePhysical(isMachinePhysical)
            .WithCatalogPersistentUserChanges(persistentUserChanges)
            .WithCatalogSessionSupport(sessionSupport)
            .WithDesktopGroupDesktopKind(desktopGroupDesktopKind)
            .WithDesktopGroupIsRemotePC(desktopGroupIsRemotePC)
            .WithAssociatedUserNames(associatedUsers)
            .Build();
        }
    }
}
