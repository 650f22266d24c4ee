/*
 * Translates between gRPC contract types and the program's internal data types using stateless
 * extension methods, so they can be called in any order. AgentMessageMappings turns gRPC agent
 * descriptions and response messages into internal objects. Nested values are handed to
 * GuidMappings, SnapshotMappingExtensions, RecordEventMapper and the string helpers.
 * InstructionMappings goes the other way: it fills a gRPC instruction message from an internal
 * InstructionInfo and nests a component message for each handler present.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.AgentsManagement;
using ZalriVio.Communication.Grpc.v1;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace FolderTreeSync
{
    internal static class AgentMessageMappings
    {
        /// <summary>
        /// new Version(string) throws when the version text is null or not in
        /// major.minor[.build[.revision]] form. FromProtoGuid dereferences its argument. So an
        /// AgentInfo lacking a version or either ID makes the whole mapping throw instead of
        /// yielding a partial result.
        /// </summary>
        public static cuAgentInfo ToCommonAgentInfo(this AgentInfo agentInfo)
        {
            // Framework is narrowed to short by an explicit cast, so its value must fit in a short
            // to arrive intact. The other numeric and boolean fields are copied unchanged.
            return new cuAgentInfo
            {
                Version = new Version(agentInfo.Version),
                AgentID = GuidMappings.FromProtoGuid(agentInfo.AgentId),
                InstallMode = agentInfo.InstallMode,
                MachineName = StringExtensions.FromGrpcString(agentInfo.MachineName),
                SystemTime = StringExtensions.FromGrpcString(agentInfo.SystemTime),
                OrganizationId = GuidMappings.FromProtoGuid(agentInfo.OrganizationId),
                OrganizationName = StringExtensions.FromGrpcString(agentInfo.OrganizationName),
                ListeningPort = agentInfo.ListeningPort,
                FrameWork = (short)agentInfo.Framework,
                ServicePack = StringExtensions.FromGrpcString(agentInfo.ServicePack),
                RuntimeVersion = agentInfo.RuntimeVersion,
                ClientCertificateMode = StringExtensions.FromGrpcString(agentInfo.ClientCertificateMode),
                EncryptedChannel = agentInfo.EncryptedChannel,
                VersionCode = agentInfo.VersionCode,
                CoreVersionCode = agentInfo.CoreVersionCode,
                ReleaseNumber = agentInfo.ReleaseNumber
            };
        }

        public static ExchangeKeyResponse ToExchangeKeyResponse(this ExchangeKeyResponseData response)
        {
            return new ExchangeKeyResponse
            {
                SessionId = StringExtensions.FromGrpcString(response.SessionId),
                Blob = StringExtensions.FromGrpcString(response.Blob),
                Success = response.Success,
                ErrorMessage = StringExtensions.FromGrpcString(response.ErrorMessage)
            };
        }

        public static RegisterResponse ToRegisterResponse(this RegisterResponseData response)
        {
            return new RegisterResponse
            {
                RoleInfo = StringExtensions.FromGrpcString(response.RoleInfo),
                SendNewBranchNameConfig = response.SendNewBranchNameConfig
            };
        }

        /// <summary>
        /// Snapshots and events are converted as whole collections by their own mappers, and
        /// nothing here catches their exceptions. The error code is copied as is, while the two
        /// error texts go through the string helper.
        /// </summary>
        public static CalnoRix.ZalriVio.Communication.Data.GetBufferedEventsResponse ToBufferedEventsResponse(this PRINENOR.Package.GetBufferedEventsResponse response)
        {
            return new CalnoRix.ZalriVio.Communication.Data.GetBufferedEventsResponse
            {
                IsFirstEvent = response.IsFirstEvent,
                Snapshots = SnapshotMappingExtensions.ToSnapshots(response.Snapshots),
                Events = RecordEventMapper.ToInformationSourceEvents(response.Events),
                ErrorCode = response.ErrorCode,
                ErrorDescription = StringExtensions.FromGrpcString(response.ErrorDescription),
                ErrorDetails = StringExtensions.FromGrpcString(response.ErrorDetails)
            };
        }

        /// <summary>
        /// Builds a default response and reads nothing from its input, so whatever the data carries
        /// is not transferred.
        /// </summary>
        public static AgentConnectionOptionsResponse ToAgentConnectionOptionsResponse(this AgentConnectionOptionsResponseData response)
        {
            return new AgentConnectionOptionsResponse();
        }

        public static NotifyOnNewBranchNameVersionResponse ToNotifyOnNewBranchNameVersionResponse(this NotifyOnNewBranchNameVersionResponseData response)
        {
            return new NotifyOnNewBranchNameVersionResponse
            {
                SendNewConfig = response.SendNewConfig
            };
        }
    }

    /// <summary>
    /// Maps in the opposite direction from AgentMessageMappings: internal instruction descriptions
    /// become gRPC messages.
    /// </summary>
    internal static class InstructionMappings
    {
        public static InstructionInfoData ToGrpcInstructionInfo(this InstructionInfo info)
        {
            var data = new InstructionInfoData
            {
                Id = StringExtensions.ToGrpcString(info.ID),
                AllowedEntities = info.AllowedEntities
            };
            // AllowedEntityTypes is a repeated field that is appended to, so the source list is
            // added in one call. A null list is replaced by an empty sequence, which leaves the
            // field empty instead of passing null.
            data.AllowedEntityTypes.Add(info.AllowedEntityTypes ?? Enumerable.Empty<ulong>());
            data.AtomicEntity = info.AtomicEntity;
            // Enum values such as ExecutionContext and SecurityActionType travel as their
            // underlying integers, so the receiving side must use the same numbering.
            data.ExecutionContext = (int)info.ExecutionContext;
            data.EncryptedData = info.EncrypteData;
            data.Title = StringExtensions.ToGrpcString(info.Title);
            data.Description = StringExtensions.ToGrpcString(info.Description);
            data.DefaultTimeoutInSec = info.DefaultTimeoutInSec;
            data.Browsable = info.Browsable;
            data.Category = StringExtensions.ToGrpcString(info.Category);
            data.ActionCategory = StringExtensions.ToGrpcString(info.ActionCategory);
            data.SecurityCategory = StringExtensions.ToGrpcString(info.SecurityCategory);
            data.SecurityDescription = StringExtensions.ToGrpcString(info.SecurityDescription);
            data.SecurityActionType = (int)info.SecurityActionType;
            data.SecurityPolicyTitle = StringExtensions.ToGrpcString(info.SecurityPlicyTitle);
            data.IsPermission = info.IsPemission;
            data.IsAuditable = info.IsAuditable;
            data.IsEvaluatable = info.IsEvaluatable;
            data.IsPersistentConnection = info.IsPersistentConnection;
            data.IsSba = info.IsSBA;
            data.RegDisplayName = StringExtensions.ToGrpcString(info.RegDisplayName);
            data.RunAllRecordsInOneAction = info.RunAllRecordsInOneAction;
            data.MaxSelectedRows = info.MaxSelectedRows;
            data.MaxIdleTime = info.MaxIdleTime;
            // Handlers are optional: the null-conditional call skips the component mapping when a
            // handler is absent and assigns null.
            data.ActionHandler = info.ActionHandler?.ToGrpcComponentInfo();
            data.EventHandler = info.EventHandler?.ToGrpcComponentInfo();
            return data;
        }

        /// <summary>
        /// Used only for the two handler fields above; the assembly path and the assembly content
        /// are both sent as strings.
        /// </summary>
        private static ComponentInfoData ToGrpcComponentInfo(this ComponentInfo component)
        {
            return new ComponentInfoData
            {
                ClassName = StringExtensions.ToGrpcString(component.ClassName),
                AssemblyPath = StringExtensions.ToGrpcString(component.AssemblyPath),
                AssemblyContent = StringExtensions.ToGrpcString(component.AssemblyContent)
            };
        }
    }
}
