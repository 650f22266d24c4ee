/*
 * Converts gRPC ActionData messages, including their nested property list, into the paAction and
 * ActionProperty types. The mapping mirrors ToGrpcModel in PaActionGrpcExtensions, so the two
 * together form a round trip. AgentOperationsGrpcService calls this when an agent submits action
 * status or action messages. Every string field goes through FromGrpcString, and numeric status
 * fields are cast straight to their enums.
 */
using ZalriVio.Communication.Grpc.v1;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace A
{
    internal static class ActionDataGrpcExtensions
    {
        /// <summary>
        /// Builds the paAction with an initializer and a fresh, empty property bag, then fills that
        /// bag from the repeated Properties field.
        /// </summary>
        public static paAction FromGrpcModel(this ActionData actionData)
        {
            var paAction = new paAction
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
                ActionFlags = (ushort) actionData.ActionFlags,
                ChannelUUID = actionData.ChannelUUID.FromGrpcString(),
                SourceComputer = actionData.SourceComputer.FromGrpcString()
            };

            // Properties are added after construction because the bag is created empty in the
            // initializer. Each one is converted and passed to AddOrEdit in arrival order.
            foreach (var protoProperty in actionData.Properties)
            {
                paAction.PropertyBag.AddOrEdit(protoProperty.FromGrpcModel());
            }

            return paAction;

        }

        /// <summary>
        /// Private companion to the paAction overload. It converts one proto property field by
        /// field, casting PropertyType numerically in the same way as the enums above.
        /// </summary>
        private static ActionProperty FromGrpcModel(this ActionPropertyData actionPropertyData)
        {
            return new ActionProperty()
            {
                Name = actionPropertyData.Name.FromGrpcString(),
                PropertyType = (ActionPropertyType) actionPropertyData.PropertyType,
                IsSecured = actionPropertyData.IsSecured,
                StringValue = actionPropertyData.StringValue.FromGrpcString(),
                TypeCode = actionPropertyData.TypeCode,
                TypeName = actionPropertyData.TypeName.FromGrpcString(),
                IsSetupProperty = actionPropertyData.IsSetupProperty
            };
        }
    }
}
