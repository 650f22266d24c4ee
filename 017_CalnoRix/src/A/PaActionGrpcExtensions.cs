using System;
using System.Linq;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using ZalriVio.Communication.Grpc.v1;

namespace A
{
    /// <summary>
    /// Converts paAction and its property bag into the gRPC ActionData message. It is the reverse
    /// of the mapping in ActionDataGrpcExtensions. Each string field goes through ToGrpcString,
    /// enums are sent as their integer values, and the timeout becomes a protobuf Duration.
    /// AgentOperationsGrpcService uses this to return actions to agents.
    /// </summary>
    internal static class PaActionGrpcExtensions
    {
        /// <summary>
        /// Builds most fields in an initializer, then sets the properties, flags, channel UUID and
        /// source computer as separate assignments.
        /// </summary>
        public static ActionData ToGrpcModel(this paAction paAction)
        {
            var actionData = new ActionData
            {
                ActionId = paAction.ActionId.ToGrpcString(),

                InstructionId = paAction.InstructionId.ToGrpcString(),
                Path = paAction.sPath.ToGrpcString(),

                OperationDescription = paAction.sOperationDescription.ToGrpcString(),
                ExecutionStatus = (int) paAction.eExecutionStatus,

                Result = (int) paAction.eResult,
                Message = paAction.sMessage.ToGrpcString(),
                EncodedProperties = paAction.sEncodedProperties.ToGrpcString(),
                TargetObject = paAction.sTargetObject.ToGrpcString(),
                Timeout = Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan(paAction.Timeout),
                NextAction = paAction.sNextAction.ToGrpcString(),
                ChannelId = paAction.ChannelId,
                TargetAgent = paAction.sTargetAgent.ToGrpcString(),
                Progress = paAction.iProgress,
                UserIdentity = paAction.UserIdentity.ToGrpcString(),

                RecordId = paAction.RecordId,

                ShowExceptionDetails = paAction.ShowExceptionDetails,
                Title = paAction.Title.ToGrpcString(),
                Description = paAction.Description.ToGrpcString(),
                ExceptionDescription = paAction.ExceptionDescription.ToGrpcString(),
            };

            // Every value in the property bag is converted and appended to the repeated field. The
            // order follows the bag's own enumeration of Values, and an empty bag adds nothing.
            actionData.Properties.Add(paAction.PropertyBag.Values.Select(ap=> ap.ToGrpcModel()));
            // The ushort widens to the proto field without loss, so a value sent here survives the
            // narrowing cast on the receiving side.
            actionData.ActionFlags = paAction.ActionFlags;
            actionData.ChannelUUID = paAction.ChannelUUID.ToGrpcString();
            actionData.SourceComputer = paAction.SourceComputer.ToGrpcString();

            return actionData;
        }

        /// <summary>
        /// Private counterpart of the ActionPropertyData conversion; PropertyType is sent as its
        /// integer value.
        /// </summary>
        private static ActionPropertyData ToGrpcModel(this ActionProperty actionProperty)
        {
            return new ActionPropertyData
            {
                Name = actionProperty.Name.ToGrpcString(),
                PropertyType = (int)actionProperty.PropertyType,
                IsSecured = actionProperty.IsSecured,
                StringValue = actionProperty.StringValue.ToGrpcString(),
                TypeCode = actionProperty.TypeCode,
                TypeName = actionProperty.TypeName.ToGrpcString(),
                IsSetupProperty = actionProperty.IsSetupProperty
            };
        }
    }
}
