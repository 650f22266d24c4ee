/*
 * Defines the remote-control action on one session record and the JSON-bound input type it reads.
 * The signature advertises an approval flag and two JSON inputs, using serialized sample objects
 * as their descriptions so callers see the expected shape. WriteInputParam deserializes the
 * remoteControlData JSON into RemoteControlInputParams, plus an optional headers array.
 * SetPropertyBagInputParams then copies those values into the action's property bag. On error,
 * WriteOutputParam parses the action's message into a description and error code.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions.Abstractions;
using CalnoRix.ZalriVio.Instructions.Events;
using CalnoRix.General;
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RemoteControlEventHandler : EngineActionEventHandler
    {
        public RemoteControlEventHandler()
        {
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            SignatureBuilder builder = new SignatureBuilder();
            // The remoteControlData description is a serialized default RemoteControlInputParams:
            // key and tenant null, viewOnly false, and fileTransferAllowed, elevatedCommandAllowed
            // and hideWallPaper true. The headers description is a one-element array with
            // placeholder name and value.
            return builder
                .In(new ActionParameter { Name = RemoteControlProperties.needApproval, ParameterType = ActionUIParameterType.Boolean, Description = "Ask user for approval"})
                .In(new ActionParameter { Name = RemoteControlProperties.remoteControlData, ParameterType = ActionUIParameterType.Object, Description = Newtonsoft.Json.JsonConvert.SerializeObject(new RemoteControlInputParams())})
                .In(new ActionParameter { Name = RemoteControlProperties.remoteControlHeaders, ParameterType = ActionUIParameterType.Object, Description = Newtonsoft.Json.JsonConvert.SerializeObject(new RemoteControlHeader[]{ new RemoteControlHeader {  Name = "string",  Value = "string"} }) })
                .Out(new ActionParameter { Name = RemoteAssistanceProperties.errorMessage, ParameterType = ActionUIParameterType.String })
                .Out(new ActionParameter { Name = "errorCode", ParameterType = ActionUIParameterType.Int });
        }

        /// <summary>
        /// All seven properties here pass true as the third argument. Base defaults are added only
        /// for lowercased names not already present, and any error is logged with the partial bag
        /// returned.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty property = new ActionProperty(RemoteControlProperties.key, ActionPropertyType.String, true, "The remote control key.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteControlProperties.tenant, ActionPropertyType.String, true, "The remote control tenant.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteControlProperties.viewOnly, ActionPropertyType.String, true, "The remote control view only param.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteControlProperties.fileTransferAllowed, ActionPropertyType.String, true, "The remote control fileTransferAllowed param.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteControlProperties.elevatedCommandAllowed, ActionPropertyType.String, true, "The remote control elevatedCommandAllowed param.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteControlProperties.needApproval, ActionPropertyType.String, true, "The remote control user approval is required.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteControlProperties.remoteControlHeaders, ActionPropertyType.String, true, "The remote control headers to add to the web socket.");
                propertyBag.AddOrEdit(property);
                foreach (ActionProperty actionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!propertyBag.ContainsKey(actionProperty.Name.ToLower()))
                    {
                        propertyBag.AddOrEdit(actionProperty);
                    }
                }
            }
            catch (Exception exception)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for remote assitance.\r\nError: {0}", exception.Message), new object[0]);
            }
            return propertyBag;
        }

        /// <summary>
        /// Applies the same checks as the remote assistance handler: a non-session record throws
        /// ArgumentException, and a session that is neither Active nor Connected throws. No
        /// properties are set here.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            object record = e.Record;
            paAction action = e.Action;
            paSessionRecord sessionRecord = record as paSessionRecord;
            if (sessionRecord == null)
            {
                throw new ArgumentException("Invalid record type was passed to create remote control action. Atomic entity must be of type Session.");
            }
            if ((sessionRecord.oData.eConnectState != CalnoRix.ZalriVio.e_SessionState.Active) && (sessionRecord.oData.eConnectState != CalnoRix.ZalriVio.e_SessionState.Connected))
            {
                throw new Exception(string.Format("Can not start a remote control session on session #{0} on {1}. Session is not active.", sessionRecord.oData.iSessionID, sessionRecord.oData.sServerName));
            }
        }

        public override void WriteInputParam(UserInputEventArgs e)
        {
            // Base processing runs first. remoteControlData is required, while headers are
            // optional and stored only when present and non-null.
            base.WriteInputParam(e);

            if (!e.Parameters.TryGetValue(RemoteControlProperties.remoteControlData, out object remoteControlData))
                throw new ArgumentException(RemoteControlProperties.remoteControlData);

            // The value must be JSON text. The text null deserializes to null and triggers the
            // format error below, and malformed JSON throws from the serializer.
            RemoteControlInputParams inputParams = Newtonsoft.Json.JsonConvert.DeserializeObject<RemoteControlInputParams>(remoteControlData.ToString());
            if (inputParams == null)
            {
                throw new ArgumentException(RemoteControlProperties.remoteControlData + "format error.");
            }

            if (e.Parameters.TryGetValue(RemoteControlProperties.remoteControlHeaders, out var remoteControlHeaders) && remoteControlHeaders != null)
            {
                // Headers are stored in the bag as the deserialized array, not as the raw JSON
                // text.
                RemoteControlHeader[] headers = Newtonsoft.Json.JsonConvert.DeserializeObject<RemoteControlHeader[]>(remoteControlHeaders.ToString());
                e.Config.PropertyBag.TrySetValue(RemoteControlProperties.remoteControlHeaders, headers);
            }

            SetPropertyBagInputParams(e, inputParams);
        }

        /// <summary>
        /// Only key, tenant, viewOnly and fileTransferAllowed come from the input.
        /// elevatedCommandAllowed, needApproval and hideWallPaper are always written as false, true
        /// and true, whatever the input says. The method is virtual, so a subclass can replace this
        /// mapping.
        /// </summary>
        protected virtual void SetPropertyBagInputParams(UserInputEventArgs e, RemoteControlInputParams inputParams)
        {
            bool keyParamSet = e.Config.PropertyBag.TrySetValue(RemoteControlProperties.key, inputParams.key);
            bool tenantParamSet = e.Config.PropertyBag.TrySetValue(RemoteControlProperties.tenant, inputParams.tenant);
            bool viewOnlyParamSet = e.Config.PropertyBag.TrySetValue(RemoteControlProperties.viewOnly, inputParams.viewOnly);
            bool fileTransferAllowedSet = e.Config.PropertyBag.TrySetValue(RemoteControlProperties.fileTransferAllowed, inputParams.fileTransferAllowed);
            bool elevatedCommandAllowedSet = e.Config.PropertyBag.TrySetValue(RemoteControlProperties.elevatedCommandAllowed, false);
            bool needApprovalSet = e.Config.PropertyBag.TrySetValue(RemoteControlProperties.needApproval, true);
            bool hideWallPaperSet = e.Config.PropertyBag.TrySetValue(RemoteControlProperties.hideWallPaper, true);
        }

        /// <summary>
        /// Only errors produce output. RemoteControlErrorData.FromString parses the action message
        /// into a description and error code, which fill the errorMessage and errorCode outputs
        /// declared in the signature. Success and any other result return null.
        /// </summary>
        public override IActionOutputResult WriteOutputParam(UserOutputEventArgs e)
        {
            switch (e.Action.eResult)
            {
                case eActionResult.Error:
                    {
                        RemoteControlErrorData remoteControlData = RemoteControlErrorData.FromString(e.Action.sMessage);
                        return new RemoteControlActionOutputResult
                        {
                            Message = remoteControlData.Description,
                            ErrorCode = remoteControlData.ErrorCode
                        };
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Binding target for the remoteControlData JSON. Newtonsoft matches property names
    /// case-insensitively by default when reading.
    /// </summary>
    public class RemoteControlInputParams
    {
        public RemoteControlInputParams()
        {
        }

        public string key { get; set; }
        public string tenant { get; set; }
        /// <summary>
        /// Initializer values survive when a key is absent from the input JSON, so omitted flags
        /// deserialize to viewOnly false and the others true.
        /// </summary>
        public bool viewOnly { get; set; } = false;
        public bool fileTransferAllowed { get; set; } = true;
        public bool elevatedCommandAllowed { get; set; } = true;
        public bool hideWallPaper { get; set; } = true;
    }
}
