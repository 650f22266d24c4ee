/*
 * Defines the remote control action for a session record by describing its inputs and outputs,
 * building its default property bag, checking the record when the action is created, and moving
 * user input into that bag. WriteInputParam runs the base handler first, then parses the JSON
 * remoteControlData and optional header JSON, and passes the parsed data to the virtual
 * SetPropertyBagInputParams. The base version of that method forces the approval, elevated command
 * and wallpaper flags to fixed values, and a subclass can replace them after calling it. A failed
 * action's message is turned back into an error description and code for output.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using System;
using System.Security.Principal;
using System.CodeDom.Compiler;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The Remote control action.
    /// </summary>
    public class RemoteControlEventHandler : EngineActionEventHandler
    {
        /// <summary>
        /// Creates the Remote control action
        /// </summary>
        public RemoteControlEventHandler() : base()
        {
        }

        /// <summary>
        /// Create a Signature with all optional inputs
        /// </summary>
        /// <returns>A prototype for command execution, and a definition for parameters</returns>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            SignatureBuilder builder = new SignatureBuilder();

            // Declares three inputs and two outputs. The errorMessage and errorCode outputs line
            // up with the Message and ErrorCode that WriteOutputParam fills on failure.
            return builder
                .In(new ActionParameter()
                {
                    Name = RemoteControlProperties.needApproval,
                    ParameterType = ActionUIParameterType.Check,
                    Description = "Ask user for approval"
                })
                .In(new ActionParameter()
                {
                    Name = RemoteControlProperties.remoteControlData,
                    ParameterType = ActionUIParameterType.ODO,
                    Description = JsonConvert.SerializeObject(new RemoteControlInputParams())
                })
                .In(new ActionParameter()
                {
                    Name = RemoteControlProperties.remoteControlHeaders,
                    ParameterType = ActionUIParameterType.ODO,
                    Description = JsonConvert.SerializeObject(new[] {
                                new RemoteControlHeader()
                                {
                                    // The description holds a serialized one-element array whose
                                    // Name and Value are the literal text string, as a sample of
                                    // the header format.
                                    Name="string",
                                    Value="string"

                                }
                            }
                    )


                })
                .Out(new ActionParameter()
                {
                    Name = "errorMessage",
                    ParameterType = ActionUIParameterType.Text
                })
                .Out(new ActionParameter()
                {
                    Name = "errorCode",
                    ParameterType = ActionUIParameterType.Int32
                })
                ;
        }

        /// <summary>
        /// Creates the default property bag for the Remote control action
        /// </summary>
        /// <returns>Action property bag for the Remote control action</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag retVal = new ActionPropertyBag();
            // Any exception while building the bag is caught at the end, so the caller still gets
            // the entries added before the failure.
            try
            {
                ActionProperty act = new ActionProperty(RemoteControlProperties.key, ActionPropertyType.REG_SZ, true, "The remote control key.");
                retVal.AddOrEdit(act);
                act = new ActionProperty(RemoteControlProperties.tenant, ActionPropertyType.REG_SZ, true, "The remote control tenant.");
                retVal.AddOrEdit(act);
                act = new ActionProperty(RemoteControlProperties.viewOnly, ActionPropertyType.REG_SZ, true, "The remote control view only param.");
                retVal.AddOrEdit(act);
                act = new ActionProperty(RemoteControlProperties.fileTransferAllowed, ActionPropertyType.REG_SZ, true, "The remote control fileTransferAllowed param.");
                retVal.AddOrEdit(act);
                act = new ActionProperty(RemoteControlProperties.elevatedCommandAllowed, ActionPropertyType.REG_SZ, true, "The remote control elevatedCommandAllowed param.");
                retVal.AddOrEdit(act);
                act = new ActionProperty(RemoteControlProperties.needApproval, ActionPropertyType.REG_SZ, true, "The remote control user approval is required.");
                retVal.AddOrEdit(act);
                // Every entry above is a REG_SZ string property, though viewOnly and the other
                // flags are later given boolean values through TrySetValue.
                act = new ActionProperty(RemoteControlProperties.remoteControlHeaders, ActionPropertyType.REG_SZ, true, "The remote control headers to add to the web socket.");
                retVal.AddOrEdit(act);

                // Merges in the base handler's default entries, skipping any whose lowercased name
                // is already a key, so this handler's own definitions are kept.
                foreach (var item in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!retVal.ContainsKey(item.Name.ToLower()))
                    {
                        retVal.AddOrEdit(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged as warnings, so a broken bag is never reported to the
                // caller as an exception.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, $"Unexpected error occurred during create default property bag for remote assitance.\r\nError: {ex.Message}");
            }
            return retVal;
        }

        /// <summary>
        /// Called after the remote control action has been created.
        /// </summary>
        /// <param name="e">The action created event arguments.</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            Object record = e.Record;
            Object action = e.Action;

            // Only session records are accepted, and any other record type is rejected with an
            // ArgumentException.
            paSessionRecord remoteRecord = record as paSessionRecord;
            if (remoteRecord == null)
                throw new ArgumentException("Invalid record type was passed to create remote control action. Atomic entity must be of type Session.");
            // Allows a session whose connect state is Active or Disconnected and throws for every
            // other state, naming the session number and server.
            if (remoteRecord.oData.eConnectState != ZalriVio.e_SessionState.Active && remoteRecord.oData.eConnectState != ZalriVio.e_SessionState.Disconnected)
                throw new Exception($"Can not start a remote control session on session #{remoteRecord.oData.iSessionID} on {remoteRecord.oData.sServerName}. Session is not active.");
        }

        /// <summary>
        /// Writes the remote control data inputs to the action's input parameters.
        /// </summary>
        /// <param name="e">The user input event arguments.</param>
        public override void WriteInputParam(UserInputEventArgs e)
        {
            // The base handler writes its inputs first, so the values set below overwrite any that
            // share the same names.
            base.WriteInputParam(e);

            // remoteControlData is required; when it is missing, the exception message is just the
            // property name.
            if (!e.Parameters.TryGetValue(RemoteControlProperties.remoteControlData, out var remoteControlData))
                throw new ArgumentException($"{RemoteControlProperties.remoteControlData}");

            // The raw value is turned into text and parsed as JSON. A value that parses to null,
            // such as the JSON literal null, is rejected by the next check.
            RemoteControlInputParams inputParams =
                JsonConvert.DeserializeObject<RemoteControlInputParams>(remoteControlData.ToString());
            if (inputParams == null)
                throw new ArgumentException($"{RemoteControlProperties.remoteControlData}format error.");

            // Headers are optional and skipped when absent or null; when present they are stored
            // as a parsed array, not as the raw JSON text.
            if (e.Parameters.TryGetValue(RemoteControlProperties.remoteControlHeaders, out var remoteControlHeaders) && remoteControlHeaders != null)
            {
                var headers = JsonConvert.DeserializeObject<RemoteControlHeader[]>(remoteControlHeaders.ToString());
                e.Config.PropertyBag.TrySetValue(RemoteControlProperties.remoteControlHeaders, headers);
            }
            // Runs after the headers are stored so that overrides see a bag that already holds
            // them.
            SetPropertyBagInputParams(e, inputParams);
        }

        /// <summary>
        /// Sets the input parameters to the property bag. 
        /// </summary>
        /// <param name="e">the <see cref="UserInputEventArgs"/></param>
        /// <param name="inputParams">the input parameters of the action.</param>
        protected virtual void SetPropertyBagInputParams(UserInputEventArgs e, RemoteControlInputParams inputParams)

        {
            // Key, tenant, view only and file transfer come straight from the parsed input data.
            e.Config.PropertyBag.TrySetValue(RemoteControlProperties.key, inputParams.key);
            e.Config.PropertyBag.TrySetValue(RemoteControlProperties.tenant, inputParams.tenant);
            e.Config.PropertyBag.TrySetValue(RemoteControlProperties.viewOnly, inputParams.viewOnly);
            e.Config.PropertyBag.TrySetValue(RemoteControlProperties.fileTransferAllowed, inputParams.fileTransferAllowed);
            // These three flags ignore the user's input. Elevated commands are always off,
            // approval is always required and the wallpaper is always hidden, unless an override
            // sets them again after this call.
            e.Config.PropertyBag.TrySetValue(RemoteControlProperties.elevatedCommandAllowed, false);
            e.Config.PropertyBag.TrySetValue(RemoteControlProperties.needApproval, true);
            e.Config.PropertyBag.TrySetValue(RemoteControlProperties.hideWallPaper, true);

        }

        /// <summary>
        /// Writes the action's output parameters to the remote control action.
        /// </summary>
        /// <param name="e">The user output event arguments.</param>
        public override IActionOutputResult WriteOutputParam(UserOutputEventArgs e)
        {
            // Only a NotOK result produces output, and the failure detail is expected in the
            // action's message text.
            if (e.Action.eResult == eActionResult.NotOK)
            {
                // The message string is parsed into a description and an error code, which become
                // the Message and ErrorCode of the result.
                var errData = RemoteControlErrorData.FromString(e.Action.sMessage);
                return new RemoteControlActionOutputResult()
                {
                    Message = errData.Description,
                    ErrorCode = errData.ErrorCode,
                };
            }
            // A null result means no output values are written for any result other than NotOK.
            return null;
        }

        /// <summary>
        /// Gets whether the Remote control action has a UI component
        /// </summary>
        public override bool HasUIComponent
        {
            // Returns false, unlike the registry rename handlers, which report a UI component.
            get { return false; }
        }
    }
}
