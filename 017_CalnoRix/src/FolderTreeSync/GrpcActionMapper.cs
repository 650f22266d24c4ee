/*
 * Turns a gRPC ActionData message into the instruction layer's paAction, mirroring
 * InstructionActionMapper field for field. ToInstructionAction copies each scalar across, passes
 * every string through FromGrpcString, and casts the integer status, result and property-type
 * codes back to their enums. It then fills a new, empty ActionPropertyBag from the repeated
 * Properties field, converting each entry with the private ToInstructionProperty helper.
 */
using Google.Protobuf.WellKnownTypes;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace FolderTreeSync
{
    internal static class GrpcActionMapper
    {
        public static paAction ToInstructionAction(this ZalriVio.Communication.Grpc.v1.ActionData actionData)
        {
            paAction action = new paAction()
            {
                ActionId = actionData.ActionId.FromGrpcString(),
                InstructionId = actionData.InstructionId.FromGrpcString(),
                sPath = actionData.Path.FromGrpcString(),
                sOperationDescription = actionData.OperationDescription.FromGrpcString(),
                eExecutionStatus = (eActionState)actionData.ExecutionStatus,
                eResult = (eActionResult)actionData.Result,
                sMessage = actionData.Message.FromGrpcString(),
                sEncodedProperties = actionData.EncodedProperties.FromGrpcString(),
                sTargetObject = actionData.TargetObject.FromGrpcString(),
                Timeout = actionData.Timeout.ToTimeSpan(),
                sNextAction = actionData.NextAction.FromGrpcString(),
                ChannelId = actionData.ChannelId,
                sTargetAgent = actionData.TargetAgent.FromGrpcString(),
                iProgress = actionData.Progress,
                UserIdentity = actionData.UserIdentity.FromGrpcString(),
                RecordId = actionData.RecordId,
                ShowExceptionDetails = actionData.ShowExceptionDetails,
                Title = actionData.Title.FromGrpcString(),
                Description = actionData.Description.FromGrpcString(),
                ExceptionDescription = actionData.ExceptionDescription.FromGrpcString(),
                PropertyBag = new ActionPropertyBag(),
                ActionFlags = (ushort)actionData.ActionFlags,
                ChannelUUID = actionData.ChannelUUID.FromGrpcString(),
                SourceComputer = actionData.SourceComputer.FromGrpcString()
            };
            // Entries are handed to AddOrEdit in wire order, one call per Properties element.
            foreach (var propertyData in actionData.Properties)
            {
                action.PropertyBag.AddOrEdit(ToInstructionProperty(propertyData));
            }
            return action;
        }
        private static ActionProperty ToInstructionProperty(this ZalriVio.Communication.Grpc.v1.ActionPropertyData propertyData)
        {
            return new ActionProperty
            {
                Name = propertyData.Name.FromGrpcString(),
                PropertyType = (ActionPropertyType)propertyData.PropertyType,
                IsSecured = propertyData.IsSecured,
                StringValue = propertyData.StringValue.FromGrpcString(),
                TypeCode = propertyData.TypeCode,
                TypeName = propertyData.TypeName.FromGrpcString(),
                IsSetupProperty = propertyData.IsSetupProperty
            };
        }
    }
}
