/*
 * Converts monitoring data, read either from REST API models or from PowerShell-sourced objects,
 * into the common definitions the rest of the monitor consumes: machines, published applications,
 * application instances, sessions, connections and connection failure logs. The methods are
 * stateless extension methods; context they cannot get from the source object arrives as
 * caller-built dictionaries keyed by machine id or delivery group id. Session conversion takes an
 * already built machine definition, so a caller converts the machine first and passes the result
 * in. REST date offsets are flattened through the private ToDateTime helper at the bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLibrary;
using CommonLibrary.CommonClass;
using CommonLibrary.ConvertedCommonClasses;
using XenDesktopMonitor.Model;
using Connection = XenDesktopMonitor.Model.Connection;

namespace XenDesktopMonitor.Internal.RestApi
{
    /// <summary>
    /// Every member is a static extension or helper with no fields, so results depend only on the
    /// arguments; the same input always yields an equivalent output.
    /// </summary>
    internal static class ConversionExtensions
    {
        /// <summary>
        /// Flattens a REST machine and its nested Catalog, DesktopGroup and CurrentLoadIndex into a
        /// builder chain. A missing nested object turns its numeric fields into 0 (for example a
        /// machine with no Catalog gets allocation, provisioning, persistent-changes and
        /// session-support values of 0), while the two boolean flags IsMachinePhysical and
        /// IsRemotePC, and the catalog and group names and group id, stay null. Associated user
        /// names are passed only when IsAssigned is exactly true; false or null yields an empty
        /// string. Dates pass through ToDateTime, which drops the offset.
        /// </summary>
        public static FluentMachineDefinition ToFluentMachineDefinition(this Machine machine,
            ConnectionStatistics connectionStatistics) =>
            new FluentMachineDefinition.FluentMachineBuilder()
                .WithId(machine.Id.ToString())
                .WithSid(machine.Sid)
                .WithHostedMachineId(machine.HostedMachineId)
                .WithName(machine.Name)
                .WithMachineRole(machine.MachineRole)
                .WithDnsName(machine.DnsName)
                .WithIPAddress(machine.IPAddress)
                .WithHostedMachineName(machine.HostedMachineName)
                .WithHostedServerName(machine.HostingServerName)
                .WithLastDeregisteredDate(machine.LastDeregisteredDate?.ToDateTime())
                .WithIsInMaintenanceMode(machine.IsInMaintenanceMode)
                .WithIsPendingUpdate(machine.IsPendingUpdate)
                .WithAgentVersion(machine.AgentVersion)
                .WithCurrentRegistrationState(machine.CurrentRegistrationState)
                .WithRegistrationStateChangeDate(machine.RegistrationStateChangeDate?.ToDateTime())
                .WithLastDeregisteredCode(machine.LastDeregisteredCode)
                .WithLastDeregisteredDate(machine.LastDeregisteredDate?.ToDateTime())
                .WithCurrentPowerState(machine.CurrentPowerState)
                .WithCurrentSessionCount(machine.CurrentSessionCount)
                .WithControllerDnsName(machine.ControllerDnsName)
                .WithFaultState(machine.FaultState)
                .WithFailureDate(machine.FailureDate?.ToDateTime())
                .WithWindowsConnectionSetting(machine.WindowsConnectionSetting)
                .WithOSType(machine.OSType)
                .WithFunctionalLevel(machine.FunctionalLevel)
                .WithCurrentLoadIndexEffectiveLoadIndex(machine.CurrentLoadIndex?.EffectiveLoadIndex ?? 0)
                .WithCatalogName(machine.Catalog?.Name)
                .WithDesktopGroupName(machine.DesktopGroup?.Name)
                .WithDesktopGroupID(machine.DesktopGroup?.Id.ToString())
                .WithIsAssigned(machine.IsAssigned)
                .WithAssociatedUserFullNames(machine.AssociatedUserFullNames)
                .WithIsPreparing(machine.IsPreparing)
                .WithCatalogAllocationType(machine.Catalog?.AllocationType ?? 0)
                .WithCatalogProvisioningType(machine.Catalog?.ProvisioningType ?? 0)
                .WithDesktopGroupDeliveryType(machine.DesktopGroup?.DeliveryType ?? 0)
                .WithCatalogIsMachinePhysical(machine.Catalog?.IsMachinePhysical)
                .WithCatalogPersistentUserChanges(machine.Catalog?.PersistentUserChanges ?? 0)
                .WithCatalogSessionSupport(machine.Catalog?.SessionSupport ?? 0)
                .WithDesktopGroupDesktopKind(machine.DesktopGroup?.DesktopKind ?? 0)
                .WithDesktopGroupIsRemotePC(machine.DesktopGroup?.IsRemotePC)
                .WithAssociatedUserNames(machine.IsAssigned is true ? machine.AssociatedUserNames : string.Empty)
                .WithConnectionStatistics(connectionStatistics)
                .Build();

        /// <summary>
        /// Maps a REST application, casting its numeric type into the ApplicationType enum and
        /// converting dates through ToDateTime. Its delivery group ids are turned into strings so
        /// they can be matched against the string-keyed machinesByDeliveryGroup, and
        /// GetDesktopGroupInfo keeps only groups that have machine data there.
        /// </summary>
        public static CommonApplication ToCommonApplication(this Application application,
            IReadOnlyDictionary<string, DeliveryGroupData> machinesByDeliveryGroup) =>
            new()
            {
                AdminFolder = application.AdminFolder,
                ApplicationType = (ApplicationType)application.ApplicationType,
                CreatedDate = application.CreatedDate.ToDateTime(),
                Enabled = application.Enabled,
                Id = application.Id,
                ModifiedDate = application.ModifiedDate.ToDateTime(),
                Name = application.Name,
                PublishedName = application.PublishedName,
                DesktopGroups = GetDesktopGroupInfo(application.DesktopGroups?.Select(x => x.Id.ToString()).ToList(),
                    machinesByDeliveryGroup)
            };

        /// <summary>
        /// PowerShell counterpart of the REST overload: the source already carries string group
        /// ids, an enum application type and DateTime values, so everything is copied unchanged
        /// except DesktopGroups, which is resolved through the same GetDesktopGroupInfo lookup.
        /// </summary>
        public static CommonApplication ToCommonApplication(this PSApplication application,
            IReadOnlyDictionary<string, DeliveryGroupData> machinesByDeliveryGroup) =>
            new()
            {
                AdminFolder = application.AdminFolder,
                ApplicationType = application.ApplicationType,
                CreatedDate = application.CreatedDate,
                DesktopGroups = GetDesktopGroupInfo(application.DesktopGroups, machinesByDeliveryGroup),
                Enabled = application.Enabled,
                Id = application.ApplicationId,
                ModifiedDate = application.ModifiedDate,
                Name = application.Name,
                PublishedName = application.PublishedName,
            };

        /// <summary>
        /// Builds a map from delivery group id to that group's machine list. Ids are de-duplicated
        /// first because ToDictionary throws on a repeated key. Ids with no entry in the lookup, or
        /// whose entry has a null Machines list, are dropped rather than mapped to null. Example:
        /// ids a, a, b, c with a holding [m1], b holding a null list and c absent produce one
        /// entry, a to [m1]. The id sequence is enumerated directly, so it has to be non-null.
        /// </summary>
        private static Dictionary<string, List<CommonMachine>> GetDesktopGroupInfo(
            IEnumerable<string> desktopGroups,
            IReadOnlyDictionary<string, DeliveryGroupData> machinesByDeliveryGroup) => desktopGroups
            .Distinct()
            .Select(x => new
            {
                DesktopGroupId = x,
                Data = machinesByDeliveryGroup.TryGetValue(x, out var result) ? result : null
            })
            .Where(x => x.Data?.Machines != null)
            .ToDictionary(x => x.DesktopGroupId, x => x.Data.Machines);

        /// <summary>
        /// Maps a REST application instance, using two caller-built lookups: machines resolves the
        /// session's machine to get its hosted name, and machineToDeliveryGroup, keyed by the
        /// machine id string, supplies the delivery group id and name. ApplicationId is read
        /// through .Value, so an instance whose ApplicationId is null throws
        /// InvalidOperationException here.
        /// </summary>
        public static CommonApplicationInstance ToCommonApplicationInstance(this ApplicationInstance applicationInstance,
            IReadOnlyDictionary<string, DeliveryGroupShortData> machineToDeliveryGroup,
            IReadOnlyDictionary<Guid, Machine> machines)
        {
            // With no session the lookup key becomes Guid.Empty, which normally finds nothing;
            // machineData then stays null and MachineName ends up null instead of throwing.
            machines.TryGetValue(applicationInstance.Session?.MachineId ?? Guid.Empty, out var machineData);
            // Delivery group fields start as empty strings so they are never null when no group is
            // found; instances is fixed at 1 because each REST record describes a single running
            // instance.
            var item = new CommonApplicationInstance
            {
                ApplicationId = applicationInstance.ApplicationId!.Value,
                ConnectionState = applicationInstance.Session?.ConnectionState,
                CreatedDate = applicationInstance.CreatedDate.ToDateTime(),
                EndDate = applicationInstance.EndDate?.ToDateTime(),
                Id = applicationInstance.Id,
                LogOnDuration = applicationInstance.Session?.LogOnDuration,
                MachineId = applicationInstance.Session?.MachineId.ToString(),
                MachineName = machineData?.HostedMachineName,
                ModifiedDate = applicationInstance.ModifiedDate.ToDateTime(),
                Name = applicationInstance.Application?.Name,
                PublishedName = applicationInstance.Application?.PublishedName,
                SessionKey = applicationInstance.SessionKey,
                SID = applicationInstance.Session?.User?.Sid,
                UPN = HelperFunctions.buildUserName(applicationInstance.Session?.User?.UserName, applicationInstance.Session?.User?.Domain),
                StartDate = applicationInstance.StartDate.ToDateTime(),
                UserId = applicationInstance.Session?.UserId,
                SessionType = applicationInstance.Session?.SessionType,
                DesktopGroup = string.Empty,
                DeliveryGroupName = string.Empty,
                ApplicationPath = applicationInstance.Application?.Path,
                instances = 1
            };
            // The guard skips the lookup when there is no session and therefore no machine id
            // string, leaving both group fields empty.
            if (!string.IsNullOrEmpty(item.MachineId) && machineToDeliveryGroup.TryGetValue(item.MachineId, out var dgInfo))
            {
                // Id and Name come from the same entry, so the group id and display name always
                // refer to the same delivery group.
                item.DesktopGroup = dgInfo.Id;
                item.DeliveryGroupName = dgInfo.Name;
            }
            // The result holds either a fully resolved group (both fields set) or the empty
            // defaults, never just one of them.
            return item;
        }

        /// <summary>
        /// PowerShell counterpart: the source already carries machine name, UPN and instance count,
        /// so only the delivery group needs resolving. It then attaches that group's full machine
        /// list through the second lookup.
        /// </summary>
        public static CommonApplicationInstance ToCommonApplicationInstance(this PSApplicationInstance psApplicationInstance,
            IReadOnlyDictionary<string, DeliveryGroupShortData> machinesToDeliveryGroups,
            IReadOnlyDictionary<string, DeliveryGroupData> machinesByDeliveryGroups)
        {
            // Unlike the REST overload, no dates are copied and instances comes from the source,
            // so one record here can stand for several instances.
            var item = new CommonApplicationInstance
            {
                ApplicationId = psApplicationInstance.ApplicationId,
                ConnectionState = psApplicationInstance.ConnectionState,
                Id = psApplicationInstance.InstanceId,
                LogOnDuration = psApplicationInstance.LogOnDuration,
                MachineId = psApplicationInstance.MachineId,
                MachineName = psApplicationInstance.MachineName,
                Name = psApplicationInstance.Name,
                PublishedName = psApplicationInstance.PublishedName,
                SessionKey = psApplicationInstance.SessionKey,
                SID = psApplicationInstance.Sid,
                UPN = psApplicationInstance.Upn,
                UserId = psApplicationInstance.UserId,
                SessionType = psApplicationInstance.SessionType,
                instances = psApplicationInstance.Instances,
                DesktopGroup = string.Empty,
                DeliveryGroupName = string.Empty,
                ApplicationPath = psApplicationInstance.ApplicationPath
            };

            // Same resolution rule as the REST overload: an empty or unknown machine id leaves
            // both group fields as empty strings.
            if (!string.IsNullOrEmpty(psApplicationInstance.MachineId) && machinesToDeliveryGroups.TryGetValue(psApplicationInstance.MachineId, out var dgShortData))
            {
                // The id set here is the key for the machine list lookup that follows.
                item.DesktopGroup = dgShortData.Id;
                // Name is taken from the same entry as the id, keeping the two consistent.
                item.DeliveryGroupName = dgShortData.Name;
            }

            // Must run after the group id is resolved, because it reads item.DesktopGroup. With no
            // group, or a group missing from machinesByDeliveryGroups, MachinesFromDG becomes an
            // empty collection rather than null, so callers can enumerate it without a null check.
            item.MachinesFromDG = !string.IsNullOrEmpty(item.DesktopGroup) && machinesByDeliveryGroups.TryGetValue(item.DesktopGroup, out var dgData) ? dgData.Machines : [];

            // MachinesFromDG is always assigned at this point, to the group's list or to an empty
            // collection.
            return item;
        }

        /// <summary>
        /// Builds a session definition from a REST session plus the already converted definition of
        /// its machine, which supplies the machine name, delivery group name and group id.
        /// Connection, failure and user values are first collected into locals that stay null when
        /// the related object is absent, and are then fed into one builder chain.
        /// </summary>
        public static FluentSessionDefinition ToFluentSessionDefinition(this Session session, FluentMachineDefinition machineDefinition)
        {
            // Each local keeps null when there is no current connection, so consumers can tell "no
            // connection" apart from "connection with an empty field".
            string? currentConnectionClientName = null;
            string? currentConnectionClientAddress = null;
            string? currentConnectionClientVersion = null;
            string? currentConnectionConnectedViaHostName = null;
            string? currentConnectionConnectedViaIpAddress = null;
            string? currentConnectionLaunchedViaHostName = null;
            string? currentConnectionLaunchedViaIpAddress = null;
            string? currentConnectionProtocol = null;
            DateTime? currentConnectionLogOnStartDate = null;
            DateTime? currentConnectionLogOnEndDate = null;
            DateTime? currentConnectionBrokeringDate = null;
            DateTime? currentConnectionVmStartStartDate = null;
            DateTime? currentConnectionVmStartEndDate = null;
            DateTime? currentConnectionClientSessionValidateDate = null;
            DateTime? currentConnectionServerSessionValidateDate = null;
            DateTime? currentConnectionEstablishmentDate = null;
            DateTime? currentConnectionHdxStartDate = null;
            DateTime? currentConnectionHdxEndDate = null;
            DateTime? currentConnectionGpoStartDate = null;
            DateTime? currentConnectionGpoEndDate = null;
            DateTime? currentConnectionLogOnScriptsStartDate = null;
            DateTime? currentConnectionLogOnScriptsEndDate = null;
            DateTime? currentConnectionProfileLoadStartDate = null;
            DateTime? currentConnectionProfileLoadEndDate = null;
            DateTime? currentConnectionInteractiveStartDate = null;
            DateTime? currentConnectionInteractiveEndDate = null;
            DateTime? currentConnectionDisconnectDate = null;
            bool? currentConnectionIsSecureIca = null;
            // Non-nullable, so a session without a current connection reports false, not unknown.
            bool currentConnectionIsReconnect = false;
            // Unlike the neighbouring durations, this one does not stay null once a connection
            // exists; see the brokering duration assignment below.
            long? currentConnectionBrokeringDuration = null;
            long? currentConnectionDisconnectCode = null;
            int? currentConnectionAuthenticationDuration = null;
            // The failure category and reason remain null unless the session carries a Failure
            // object.
            int? failureCategory = null;
            int? failureReason = null;

            // When a connection exists, every string field falls back to an empty string, so for
            // example a connection with no client name yields an empty name while a missing
            // connection yields null.
            if (session?.CurrentConnection is not null)
            {
                currentConnectionClientName = session.CurrentConnection.ClientName ?? string.Empty;
                currentConnectionClientAddress = session.CurrentConnection.ClientAddress ?? string.Empty;
                currentConnectionClientVersion = session.CurrentConnection.ClientVersion ?? string.Empty;
                currentConnectionConnectedViaHostName = session.CurrentConnection.ConnectedViaHostName ?? string.Empty;
                currentConnectionConnectedViaIpAddress = session.CurrentConnection.ConnectedViaIPAddress ?? string.Empty;
                currentConnectionLaunchedViaHostName = session.CurrentConnection.LaunchedViaHostName ?? string.Empty;
                currentConnectionLaunchedViaIpAddress = session.CurrentConnection.LaunchedViaIPAddress ?? string.Empty;
                currentConnectionProtocol = session.CurrentConnection.Protocol ?? string.Empty;
                // The trailing null fallbacks on this and the following date and number lines
                // leave a missing value null.
                currentConnectionIsSecureIca = session.CurrentConnection.IsSecureIca ?? null;
                currentConnectionLogOnStartDate = session.CurrentConnection.LogOnStartDate?.ToDateTime() ?? null;
                currentConnectionLogOnEndDate = session.CurrentConnection.LogOnEndDate?.ToDateTime() ?? null;
                // Here the fallback is default. Against a nullable number, `?? default` resolves
                // to the underlying type's zero, so a connection with no brokering duration
                // records 0 rather than null.
                currentConnectionBrokeringDuration = session.CurrentConnection.BrokeringDuration ?? default;
                currentConnectionBrokeringDate = session.CurrentConnection.BrokeringDate?.ToDateTime() ?? null;
                currentConnectionVmStartStartDate = session.CurrentConnection.VMStartStartDate?.ToDateTime() ?? null;
                currentConnectionVmStartEndDate = session.CurrentConnection.VMStartEndDate?.ToDateTime() ?? null;
                currentConnectionClientSessionValidateDate = session.CurrentConnection.ClientSessionValidateDate?.ToDateTime() ?? null;
                currentConnectionServerSessionValidateDate = session.CurrentConnection.ServerSessionValidateDate?.ToDateTime() ?? null;
                currentConnectionEstablishmentDate = session.CurrentConnection.EstablishmentDate?.ToDateTime() ?? null;
                currentConnectionHdxStartDate = session.CurrentConnection.HdxStartDate?.ToDateTime() ?? null;
                currentConnectionHdxEndDate = session.CurrentConnection.HdxEndDate?.ToDateTime() ?? null;
                currentConnectionAuthenticationDuration = session.CurrentConnection.AuthenticationDuration ?? null;
                currentConnectionGpoStartDate = session.CurrentConnection.GpoStartDate?.ToDateTime() ?? null;
                currentConnectionGpoEndDate = session.CurrentConnection.GpoEndDate?.ToDateTime() ?? null;
                currentConnectionLogOnScriptsStartDate = session.CurrentConnection.LogOnScriptsStartDate?.ToDateTime() ?? null;
                currentConnectionLogOnScriptsEndDate = session.CurrentConnection.LogOnScriptsEndDate?.ToDateTime() ?? null;
                currentConnectionProfileLoadStartDate = session.CurrentConnection.ProfileLoadStartDate?.ToDateTime() ?? null;
                currentConnectionProfileLoadEndDate = session.CurrentConnection.ProfileLoadEndDate?.ToDateTime() ?? null;
                currentConnectionInteractiveStartDate = session.CurrentConnection.InteractiveStartDate?.ToDateTime() ?? null;
                currentConnectionInteractiveEndDate = session.CurrentConnection.InteractiveEndDate?.ToDateTime() ?? null;
                currentConnectionDisconnectDate = session.CurrentConnection.DisconnectDate?.ToDateTime() ?? null;
                currentConnectionDisconnectCode = session.CurrentConnection.DisconnectCode ?? null;
                // Copied directly with no fallback, because this property is used as a plain bool.
                currentConnectionIsReconnect = session.CurrentConnection.IsReconnect;
            }

            // Category and the connection failure enum value come from the same Failure object, so
            // they are either both set or both null.
            if (session?.Failure is not null)
            {
                failureCategory = session.Failure.Category;
                failureReason = session.Failure.ConnectionFailureEnumValue;
            }

            // These locals follow the same rule as the connection fields: null when there is no
            // user, and an empty string for each missing field when there is one.
            string? userSid = null;
            string? userUpn = null;
            string? userUserName = null;
            string? userFullName = null;
            string? userDomain = null;

            // This check uses plain member access on session, unlike the `?.` checks above.
            if (session.User is not null)
            {
                userSid = session.User.Sid ?? string.Empty;
                userUpn = session.User.Upn ?? string.Empty;
                userUserName = session.User.UserName ?? string.Empty;
                userFullName = session.User.FullName ?? string.Empty;
                userDomain = session.User.Domain ?? string.Empty;
            }

            // Start date and failure date may be absent and are converted only when present; the
            // state change date is always converted. Machine name and delivery group come from
            // machineDefinition rather than the session, so passing another machine's definition
            // would mislabel the session.
            return new FluentSessionDefinition.FluentSessionBuilder()
                .WithSessionKey(session.SessionKey)
                .WithMachineId(session.MachineId)
                .WithMachineName(machineDefinition.Name)
                .WithStartDate(session.StartDate?.ToDateTime())
                .WithLogOnDuration(session.LogOnDuration)
                .WithConnectionState(session.ConnectionState)
                .WithConnectionStateChangeDate(session.ConnectionStateChangeDate.ToDateTime())
                .WithCurrentConnectionId(session.CurrentConnectionId)
                .WithFailureCatagory(failureCategory)
                .WithFailureDate(session.FailureDate?.ToDateTime())
                .WithFailureReason(failureReason)

                // Current connection
                .WithCurrentConnectionClientName(currentConnectionClientName)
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
                // User.
                .WithUserSid(userSid)
                .WithUserUpn(userUpn)
                .WithUserUserName(userUserName)
                .WithUserFullName(userFullName)
                .WithUserDomain(userDomain)
                .WithSessionType(session.SessionType)
                .WithDeliveryGroup(machineDefinition.DesktopGroupName)
                .WithDeliveryGroupID(machineDefinition.DesktopGroupID)
                .WithIsAnonymous(session.IsAnonymous)
                .Build();
        }

        /// <summary>
        /// Flattens a connection failure log with its related session, that session's current
        /// connection, the user and the machine into one flat record. Each related object may be
        /// missing, and then all fields taken from it are null. Values, dates included, are copied
        /// as they are, without the ToDateTime conversion used above.
        /// </summary>
        public static FluentConnectionFailureLogDefinition ToFluentConnectionFailureLogDefinition(
    this ConnectionFailureLog connectionFailureLog)
        {
            // Related objects are read once into locals so the long initializer below can use
            // short null-conditional paths.
            var session = connectionFailureLog.Session;
            var machine = connectionFailureLog.Machine;
            var user = connectionFailureLog.User;
            // The connection is reached through the session, so a missing session also leaves
            // every connection field null.
            var currentConnection = session?.CurrentConnection;

            // Log-level fields are copied unconditionally; the grouped sections below each depend
            // on their own related object.
            return new FluentConnectionFailureLogDefinition
            {
                Id = connectionFailureLog.Id,
                SessionKey = connectionFailureLog.SessionKey,
                FailureDate = connectionFailureLog.FailureDate,
                UserId = connectionFailureLog.UserId,
                MachineId = connectionFailureLog.MachineId,
                ConnectionFailureEnumValue = connectionFailureLog.ConnectionFailureEnumValue,
                CreatedDate = connectionFailureLog.CreatedDate,
                ModifiedDate = connectionFailureLog.ModifiedDate,

                // From Session
                SessionStartDate = session?.StartDate,
                SessionEndDate = session?.EndDate,
                SessionFailureId = session?.FailureId,
                SessionConnectionState = session?.ConnectionState,
                SessionLifecycleState = session?.LifecycleState,
                SessionCurrentConnectionId = session?.CurrentConnectionId,
                SessionPublishedDesktopId = session?.PublishedDesktopId,

                // From Connection
                ConnectionClientName = currentConnection?.ClientName,
                ConnectionClientAddress = currentConnection?.ClientAddress,
                ConnectionClientVersion = currentConnection?.ClientVersion,
                ConnectionClientPlatform = currentConnection?.ClientPlatform,
                ConnectionConnectedViaHostName = currentConnection?.ConnectedViaHostName,
                ConnectionConnectedViaIPAddress = currentConnection?.ConnectedViaIPAddress,
                ConnectionIsReconnect = currentConnection?.IsReconnect,
                ConnectionLaunchedViaIPAddress = currentConnection?.LaunchedViaIPAddress,
                ConnectionLaunchedViaHostName = currentConnection?.LaunchedViaHostName,
                ConnectionProtocol = currentConnection?.Protocol,
                ConnectionIsSecureIca = currentConnection?.IsSecureIca,
                ConnectionBrokeringDate = currentConnection?.BrokeringDate,
                ConnectionBrokeringDuration = currentConnection?.BrokeringDuration,
                ConnectionVMStartStartDate = currentConnection?.VMStartStartDate,
                ConnectionVMStartEndDate = currentConnection?.VMStartEndDate,
                ConnectionLogOnStartDate = currentConnection?.LogOnStartDate,
                ConnectionServerSessionValidateDate = currentConnection?.ServerSessionValidateDate,
                ConnectionClientSessionValidateDate = currentConnection?.ClientSessionValidateDate,
                ConnectionEstablishmentDate = currentConnection?.EstablishmentDate,
                ConnectionProfileLoadStartDate = currentConnection?.ProfileLoadStartDate,
                ConnectionProfileLoadEndDate = currentConnection?.ProfileLoadEndDate,
                ConnectionGpoStartDate = currentConnection?.GpoStartDate,
                ConnectionGpoEndDate = currentConnection?.GpoEndDate,
                ConnectionLogOnScriptsStartDate = currentConnection?.LogOnScriptsStartDate,
                ConnectionLogOnScriptsEndDate = currentConnection?.LogOnScriptsEndDate,
                ConnectionHdxStartDate = currentConnection?.HdxStartDate,
                ConnectionHdxEndDate = currentConnection?.HdxEndDate,

                // From User
                UserUpn = user?.Upn,
                UserName = user?.UserName,
                UserFullName = user?.FullName,
                UserDomain = user?.Domain,
                UserSid = user?.Sid,

                // From Machine
                MachineIPAddress = machine?.IPAddress,
                MachineName = machine?.Name,
                MachineDnsName = machine?.DnsName,
                MachineCurrentRegistrationState = machine?.CurrentRegistrationState,
                MachineIsInMaintenanceMode = machine?.IsInMaintenanceMode,
                SessionDeliveryGroupId = machine?.DesktopGroupId.HasValue == true
                    ? machine.DesktopGroupId.Value.ToString("D") // Converts Guid to string
                    : null,
                MachineHostingServerName = machine?.HostingServerName,
                MachineHostedMachineName = machine?.HostedMachineName,
                MachineCurrentPowerState = machine?.CurrentPowerState,
                MachineFaultState = machine?.FaultState,
                MachineAgentVersion = machine?.AgentVersion,
                MachineLifecycleState = machine?.LifecycleState,
                MachineFailureDate = machine?.FailureDate,
                MachineOSType = machine?.OSType,
                MachineCurrentSessionCount = machine?.CurrentSessionCount,
                MachineControllerDnsName = machine?.ControllerDnsName
            };
        }

        /// <summary>
        /// Flattens a REST connection into a definition, pulling user and machine details through
        /// the connection's session. A missing session leaves the machine id, user and machine
        /// fields and the session dates null. A missing failure log leaves only the two failure
        /// fields null.
        /// </summary>
        public static FluentConnectionDefinition ToFluentConnectionDefinition(this Connection connection)
        {
            // The machine and user are reached only through the session, not through the
            // connection itself.
            var session = connection.Session;
            var machine = session?.Machine;
            var user = session?.User;
            // Supplies only the failure date and enum value at the end of the initializer.
            var connectionFailureLog = connection.ConnectionFailureLog;

            // Key is the connection id in "D" form, 32 hex digits in hyphen-separated groups of
            // 8-4-4-4-12. It gives a string key alongside the raw Id. DesktopGroupId is copied as
            // the raw value, unlike the failure log mapping, which formats it as a string.
            return new FluentConnectionDefinition
            {
                Key = connection.Id.ToString("D"),
                Id = connection.Id,
                SessionKey = connection.SessionKey,
                UserUpn = user?.Upn,
                UserName = user?.UserName,
                ClientName = connection.ClientName,
                ClientAddress = connection.ClientAddress,
                ClientVersion = connection.ClientVersion,
                ClientPlatform = connection.ClientPlatform,
                MachineId = session?.MachineId,
                MachineName = machine?.Name,
                MachineDnsName = machine?.DnsName,
                DesktopGroupId = machine?.DesktopGroupId,
                MachineIsInMaintenanceMode = machine?.IsInMaintenanceMode,
                ConnectedViaHostName = connection.ConnectedViaHostName,
                ConnectedViaIPAddress = connection.ConnectedViaIPAddress,
                LaunchedViaHostName = connection.LaunchedViaHostName,
                LaunchedViaIPAddress = connection.LaunchedViaIPAddress,
                IsReconnect = connection.IsReconnect,
                IsSecureIca = connection.IsSecureIca,
                Protocol = connection.Protocol,
                LogOnStartDate = connection.LogOnStartDate,
                LogOnEndDate = connection.LogOnEndDate,
                BrokeringDuration = connection.BrokeringDuration,
                BrokeringDate = connection.BrokeringDate,
                DisconnectCode = connection.DisconnectCode,
                DisconnectDate = connection.DisconnectDate,
                VMStartStartDate = connection.VMStartStartDate,
                VMPoweredOnDate = connection.VMPoweredOnDate,
                VMStartEndDate = connection.VMStartEndDate,
                ClientSessionValidateDate = connection.ClientSessionValidateDate,
                ServerSessionValidateDate = connection.ServerSessionValidateDate,
                EstablishmentDate = connection.EstablishmentDate,
                HdxStartDate = connection.HdxStartDate,
                HdxEndDate = connection.HdxEndDate,
                AuthenticationDuration = connection.AuthenticationDuration,
                GpoStartDate = connection.GpoStartDate,
                GpoEndDate = connection.GpoEndDate,
                LogOnScriptsStartDate = connection.LogOnScriptsStartDate,
                LogOnScriptsEndDate = connection.LogOnScriptsEndDate,
                ProfileLoadStartDate = connection.ProfileLoadStartDate,
                ProfileLoadEndDate = connection.ProfileLoadEndDate,
                InteractiveStartDate = connection.InteractiveStartDate,
                InteractiveEndDate = connection.InteractiveEndDate,
                CreatedDate = connection.CreatedDate,
                ModifiedDate = connection.ModifiedDate,

                // Session-related properties
                SessionStartDate = session?.StartDate,
                SessionFailureDate = session?.FailureDate,

                // From ConnectionFailureLog
                ConnectionFailureDate = connectionFailureLog?.FailureDate,
                ConnectionFailureEnumValue = connectionFailureLog?.ConnectionFailureEnumValue
            };
        }

        /// <summary>
        /// Returns the clock time of the offset value with the offset discarded, and the result is
        /// of Unspecified kind. For example 14:30 at offset +02:00 becomes 14:30, not the 12:30 UTC
        /// instant. It is applied only in the machine, application, application instance and
        /// session conversions.
        /// </summary>
        private static DateTime ToDateTime(this DateTimeOffset dt) => dt.DateTime;
    }
}
