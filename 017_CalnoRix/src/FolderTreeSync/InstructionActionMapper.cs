/*
 * Builds the outbound gRPC ActionData from a paAction, the reverse of
 * GrpcActionMapper.ToInstructionAction. Scalar fields are copied one to one, strings go through
 * ToGrpcString, enums are written as their integer values, and the Timeout TimeSpan becomes a
 * protobuf Duration. The action's property bag is then converted entry by entry with
 * ToGrpcPropertyData and appended to the message's repeated Properties field. ActionFlags,
 * ChannelUUID and SourceComputer are assigned after the initializer, so the message is complete
 * only once the method returns.
 */
using Google.Protobuf.WellKnownTypes;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal static class InstructionActionMapper
    {
        public static ZalriVio.Communication.Grpc.v1.ActionData ToGrpcActionData(this paAction action)
        {
            ZalriVio.Communication.Grpc.v1.ActionData actionData = new ZalriVio.Communication.Grpc.v1.ActionData()
            {
                ActionId = action.ActionId.ToGrpcString(),
                InstructionId = action.InstructionId.ToGrpcString(),
                Path = action.sPath.ToGrpcString(),
                OperationDescription = action.sOperationDescription.ToGrpcString(),
                ExecutionStatus = (int)action.eExecutionStatus,
                Result = (int)action.eResult,
                Message = action.sMessage.ToGrpcString(),
                EncodedProperties = action.sEncodedProperties.ToGrpcString(),
                TargetObject = action.sTargetObject.ToGrpcString(),
                Timeout = Duration.FromTimeSpan(action.Timeout),
                NextAction = action.sNextAction.ToGrpcString(),
                ChannelId = action.ChannelId,
                TargetAgent = action.sTargetAgent.ToGrpcString(),
                Progress = action.iProgress,
                UserIdentity = action.UserIdentity.ToGrpcString(),
                RecordId = action.RecordId,
                ShowExceptionDetails = action.ShowExceptionDetails,
                Title = action.Title.ToGrpcString(),
                Description = action.Description.ToGrpcString(),
                ExceptionDescription = action.ExceptionDescription.ToGrpcString()
            };
            // Protobuf repeated fields are exposed through a getter with no setter, so the
            // properties are added to the existing collection rather than assigned.
            Google.Protobuf.Collections.RepeatedField<ZalriVio.Communication.Grpc.v1.ActionPropertyData> properties = actionData.Properties;
            IEnumerable<ActionProperty> propertyValues = action.PropertyBag.Values;
            Func<ActionProperty, ZalriVio.Communication.Grpc.v1.ActionPropertyData> converter = property => ToGrpcPropertyData(property);
            // Select is lazy; RepeatedField.Add with a sequence enumerates it here, converting
            // PropertyBag.Values in that collection's enumeration order.
            properties.Add(propertyValues.Select(converter));
            // A ushort widens implicitly into the wire field, so any flag value survives the trip
            // back through the (ushort) cast on the inbound side.
            actionData.ActionFlags = action.ActionFlags;
            actionData.ChannelUUID = action.ChannelUUID.ToGrpcString();
            actionData.SourceComputer = action.SourceComputer.ToGrpcString();
            return actionData;
        }
        /// <summary>
        /// Inverse of GrpcActionMapper.ToInstructionProperty: the PropertyType enum is written as
        /// its integer, strings pass through ToGrpcString, and the flags and TypeCode are copied as
        /// they are.
        /// </summary>
        private static ZalriVio.Communication.Grpc.v1.ActionPropertyData ToGrpcPropertyData(this ActionProperty property)
        {
            return new ZalriVio.Communication.Grpc.v1.ActionPropertyData
            {
                Name = property.Name.ToGrpcString(),
                PropertyType = (int)property.PropertyType,
                IsSecured = property.IsSecured,
                StringValue = property.StringValue.ToGrpcString(),
                TypeCode = property.TypeCode,
                TypeName = property.TypeName.ToGrpcString(),
                IsSetupProperty = property.IsSetupProperty
            };
        }
    }
}
