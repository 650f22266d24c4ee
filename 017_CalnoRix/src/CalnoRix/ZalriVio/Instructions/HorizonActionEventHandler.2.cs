/*
 * Builds and dispatches Horizon instructions for selected records. It defines the property bag the
 * instructions accept, asks the user to confirm before an invocation proceeds, and fills an
 * action's entity ids, connection id and target agent from the record it was created for. On
 * invocation, OnActionInvokedOnSelectedRecords checks the selection and GetUserValidation maps the
 * instruction id to a question and prompts; a declined prompt throws, so the base invocation never
 * runs. Derived handlers call GetActionProperties from OnActionCreated, then set Command and call
 * the base; when no connection record is found they return early. GetEntityConnectionRecord writes
 * entity ids into the action as a side effect while it locates the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.ZalriVio.Store;

using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Instructions {
    /// <summary>
    /// The base action event handler for all Horizon instructions.
    /// It has some basic functionality that is valid for all Horizon instructions. Derived classes need to implement 
    /// some specific functionality for specific instructions. 
    /// </summary>
    public class HorizonActionEventHandler : ActionEventHandler {
        /// <summary>
        /// Shared by all instances and derived handlers; the logger is named after
        /// HorizonActionEventHandler itself, because the declaring type is resolved in this class,
        /// not in the derived one.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// C'tor.
        /// </summary>
        public HorizonActionEventHandler() {
        }

        #region IActionEventHandler members
        /// <summary>
        /// Constructs the information (properties) required by the Horizon instruction exposed by the event handler.
        /// </summary>
        /// <returns>The action property bag containing the information (properties).</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag() {
            // A new bag is built on every call, so each caller gets its own instance to edit.
            ActionPropertyBag actionPropertyBag = new ActionPropertyBag();

            // Any exception is logged and swallowed, so a caller can receive a bag holding only
            // the properties added before the failure.
            try {
                #region Add action properties
                // All nine Horizon properties are strings; the action handlers later fill only the
                // ones matching the selected entity, e.g. MachineId and RdsServerId for a desktop
                // VM, SessionId for a session.
                ActionProperty actionProperty = new ActionProperty("Command", ActionPropertyType.String, 
                    false, "The command to run.");
                actionPropertyBag.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty("ConnectionId", ActionPropertyType.String, false, 
                    "The connection to run the command with.");
                actionPropertyBag.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty("MachineId", ActionPropertyType.String, false, 
                    "The machine id to run the command with.");
                actionPropertyBag.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty("DesktopId", ActionPropertyType.String, false, 
                    "The desktop id to run the command with.");
                actionPropertyBag.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty("SessionId", ActionPropertyType.String, false, 
                    "The session id to run the command with.");
                actionPropertyBag.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty("ConnectionServerId", ActionPropertyType.String, false, 
                    "The connection server id to run the command with.");
                actionPropertyBag.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty("RdsServerId", ActionPropertyType.String, false, 
                    "The RDS server id to run the command with.");
                actionPropertyBag.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty("FarmId", ActionPropertyType.String, false, 
                    "The farm id to run the command with.");
                actionPropertyBag.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty("ApplicationId", ActionPropertyType.String, false, 
                    "The application id to run the command with.");
                actionPropertyBag.AddOrEdit(actionProperty);

                // Base defaults are merged after the Horizon ones; a base property is skipped when
                // a key equal to its lower-cased name is already present, so the Horizon
                // definitions above are kept on a name clash.
                foreach (ActionProperty property in base.CreateDefaultActionPropertyBag().Values) {
                    if (!actionPropertyBag.ContainsKey(property.Name.ToLower())) {
                        actionPropertyBag.AddOrEdit(property);
                    }
                }
                #endregion
            } catch (Exception e) {
                Log.Error("Unexpected error occurred during create property bag for Horizon due to " + e.Message);
            }

            return actionPropertyBag;
        }

        /// <summary>
        /// The handler for action invoked on selected records event.
        /// </summary>
        /// <param name="e">The event args.</param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e) {
            // The selection must be a paRecord collection; any other collection type, or an empty
            // one, ends the invocation silently, before the prompt and before the base handler.
            ICollection<paRecord> records = e.SelectedRecords as ICollection<paRecord>;
            if (records == null || records.Count <= 0) {
                return;
            }
        
            // Only the first record is checked; a null first record also ends the invocation
            // without a prompt.
            paRecord record = records.First();
            if (record == null) {
                return;
            }
        
            // A declined prompt throws ActionAbortedException, which escapes this method, so the
            // base invocation below is reached only after Yes or for an instruction id the switch
            // does not recognize; the returned flag itself is not consulted.
            bool isInvokeAccepted = GetUserValidation(e, record);
            base.OnActionInvokedOnSelectedRecords(e);
        }
        #endregion

        /// <summary>
        /// Get the user confirmation on the action that needs to occur on the Horizon farm, pool, machine or session.
        /// </summary>
        /// <param name="e">The event args.</param>
        /// <param name="record">The Horizon farm, pool, machine or session to apply the action for.</param>
        /// <returns>True if the user confirmed.</returns>
        protected virtual bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record) {
            string agentActionName = "Are you sure you want to";
            
            // isMany is true only when exactly one record is selected, and true selects the
            // singular wording: one selected session gives "Are you sure you want to disconnect
            // this session?", two give "Are you sure you want to disconnect these sessions?".
            bool isMany = e.SelectedRecords.Cast<object>().Count() == 1;
            
            string applicationPoolsEntitiesName = (isMany ? " this" : " these") + " Horizon Application Pool" + (isMany ? "?" : "s?");
            string poolEntitiesName = (isMany ? " this" : " these") + " Horizon Pool" + (isMany ? "?" : "s?");
            string farmEntitiesName = (isMany ? " this" : " these") + " Horizon Farm" + (isMany ? "?" : "s?");
            // The provisioning and maintenance phrases put a prefix before the noun; with three
            // records selected, farmMachinesEntitiesName reads " provisioning on these Horizon
            // Farms?", so an enable id produces "Are you sure you want to enable provisioning on
            // these Horizon Farms?".
            string farmPoolsEntitiesName = " provisioning on" + (isMany ? " this" : " these") + " Horizon Pool" + (isMany ? "?" : "s?");
            string farmMachinesEntitiesName = " provisioning on" + (isMany ? " this" : " these") + " Horizon Farm" + (isMany ? "?" : "s?");
            string maintenanceMachineEntitiesName = " maintenance mode on" + (isMany ? " this" : " these") + " machine" + (isMany ? "?" : "s?");
            string machineEntitiesName = (isMany ? " this" : " these") + " machine" + (isMany ? "?" : "s?");
            string sessionEntitiesName = (isMany ? " this" : " these") + " session" + (isMany ? "?" : "s?");
            string connectionServerEntitiesName = (isMany ? " this" : " these") + " Horizon Connection Server" + (isMany ? "?" : "s?");
            
            // determine the current action
            string actionId = e.Operation.InstructionId;
                
            // Each recognized instruction id appends a verb and one of the phrases above; two ids
            // share the pool enable text and two share the pool disable text.
            switch (actionId) {
                case "5F13E9F8-0928-4FE9-B658-A8336E27484F":
                    agentActionName += " enable" + applicationPoolsEntitiesName;
                    break;
                case "A035D2ED-0C72-4C16-A8A2-829C210564D3":
                    agentActionName += " disable" + applicationPoolsEntitiesName;
                    break;
                case "57CFF320-DAEB-44BC-BAE4-95330FEC2409":
                    agentActionName += " enable" + farmEntitiesName;
                    break;
                case "5CBC2D52-A355-4A8C-909C-835E44F6A8D9":
                    agentActionName += " disable" + farmEntitiesName;
                    break;
                case "076AFD0D-4211-4525-B25A-2D4CB14D95BD":
                    agentActionName += " enable" + farmMachinesEntitiesName;
                    break;
                case "4DC35A5E-141E-4134-905B-B8D32BCF70D7":
                    agentActionName += " disable" + farmMachinesEntitiesName;
                    break;
                case "755A57D2-BC49-415B-81FD-E59AFA48E685":
                    agentActionName += " enable" + machineEntitiesName;
                    break;
                case "938C3DA1-E811-4222-8788-70BAFD29F872":
                    agentActionName += " disable" + machineEntitiesName;
                    break;
                case "7E019046-F707-40C4-9EEF-BE135D2FD71B":
                case "AF37B9C2-027F-4C66-887E-28089E0B3984":
                    agentActionName += " enable" + poolEntitiesName;
                    break;
                case "8F6565FD-DE88-432C-B5E0-D4F234660E78":
                case "423B60B4-BE32-4070-9D92-D78EC3B3DF90":
                    agentActionName += " disable" + poolEntitiesName;
                    break;
                case "4677EE89-7E5E-415D-9F6F-68A5FC08AD9B":
                    agentActionName += " enable" + farmPoolsEntitiesName;
                    break;
                case "0C4EF60F-C72C-409E-B215-7E327F32DC36":
                    agentActionName += " disable" + farmPoolsEntitiesName;
                    break;
                case "7040E4CA-4C80-44F1-9388-E784613CE1EB":
                    agentActionName += " enable" + maintenanceMachineEntitiesName;
                    break;
                case "8699918E-954F-486C-B28C-BAB134945F96":
                    agentActionName += " disable" + maintenanceMachineEntitiesName;
                    break;
                case "44191BD1-3636-42AA-803F-2E42EAC3EB8F":
                    agentActionName += " restart" + machineEntitiesName;
                    break;
                case "487512C5-89AE-4196-ACD2-015F95789C78":
                    agentActionName += " recover" + machineEntitiesName;
                    break;
                case "FCD8A597-8B31-408B-A88F-21792ECDE503":
                    agentActionName += " disconnect" + sessionEntitiesName;
                    break;
                case "99C9F20A-5E21-48CA-99A0-398A23819255":
                    agentActionName += " log off" + sessionEntitiesName;
                    break;
                case "328CCC31-A1F9-43B0-89BF-5B7849D4085A":
                    agentActionName += " forcibly log off" + sessionEntitiesName;
                    break;
                case "6585FA18-D204-4705-99F2-54872378F454":
                    agentActionName += " enable" + connectionServerEntitiesName;
                    break;
                case "E97C88AB-F801-4DB0-B91F-F80D2E48C5D2":
                    agentActionName += " disable" + connectionServerEntitiesName;
                    break;
                default:
                    // An unrecognized id skips the prompt, flags the operation for removal from
                    // the progress bar and returns false; the caller still goes on to the base
                    // invocation.
                    e.Operation.DismissFromActionProgressBar = true;
                    return false;
            }
            
            // The question is shown with Yes and No options; any response other than Yes aborts
            // the operation.
            PromptLevel promptLevel = PromptLevel.Question;
            // Show confirmation prompt
            UserOptions response = e.Prompt(agentActionName, "ZalriVio", promptLevel, UserOptions.YesNo, null);
            // Check the response
            if (response != UserOptions.Yes) {
                // The operation is flagged for removal from the progress bar before the abort
                // exception propagates to the caller.
                e.Operation.DismissFromActionProgressBar = true;
                throw new ActionAbortedException("Operation aborted");
            }
            
            return true;
        }

        /// <summary>
        /// Get the action specific properties packing them into the action parameters to invoke the instruction. 
        /// </summary>
        /// <param name="e">The event args.</param>
        /// <returns>True if the action parameters were retrieved succesfully.</returns>
        protected virtual bool GetActionProperties(ActionCreatedEventArgs e) {
            // Get the connection record
            paRecord record = GetEntityConnectionRecord(e);
            // Returns false for a record type GetEntityConnectionRecord does not recognize or for
            // a null connection; derived handlers then return without setting Command or calling
            // base.OnActionCreated, although entity ids may already have been written to the
            // action.
            if (record == null) {
                return false;
            }

            // Set connection id property in action bag
            e.Action.SetProperty("ConnectionId", record.ID);
            
            // set target agent id to invoke the instruction on
            Guid dataCollectorId = record.GetDataCollectorId();
            // The target agent comes from the connection record, so every entity under one
            // connection is sent to the same data collector.
            e.Action.sTargetAgent = dataCollectorId.ToString();
            
            return true;
        }

        /// <summary>
        /// Get the entity specific connection record.
        /// </summary>
        /// <param name="e">The event args.</param>
        /// <returns>The entity specific connection record.</returns>
        private paRecord GetEntityConnectionRecord(ActionCreatedEventArgs e) {
            // Type tests run in the order broker, folder, resource; the first match decides both
            // which ids are written into the action and where the connection comes from (the
            // Connection property, or GetConnectionRecord for folders).
            paXDBrokerRecord brokerRecord = e.Record as paXDBrokerRecord;
            if (brokerRecord != null) {
                // Only connection-server brokers contribute an id; other broker entity types
                // return their connection with no entity id set.
                if (brokerRecord.EntityType == eEntityType.Horizon_ConnectionServer) {
                    string connectionServerId = Convert.ToString(brokerRecord.Properties["hzConnectionServerID"].Value);
                    e.Action.SetProperty("ConnectionServerId", connectionServerId);
                }

                return brokerRecord.Connection;
            }

            paXDResourceFolder folderRecord = e.Record as paXDResourceFolder;
            if (folderRecord != null) {
                if (folderRecord.EntityType == eEntityType.Horizon_GroupedResource) {
                    // A root application folder is treated as a farm and sends its hzFarmId; any
                    // other grouped-resource folder sends its hzPoolId as DesktopId.
                    if (folderRecord.FolderType == XDFolderTypes.XD_ROOT_APP_FOLDER) {
                        string farmId = Convert.ToString(folderRecord.Properties["hzFarmId"].Value);
                        e.Action.SetProperty("FarmId", farmId);
                    }
                    else {
                        string desktopId = Convert.ToString(folderRecord.Properties["hzPoolId"].Value);
                        e.Action.SetProperty("DesktopId", desktopId);
                    }
                }

                return folderRecord.GetConnectionRecord();
            }
            
            paXDResourceRecord resourceRecord = e.Record as paXDResourceRecord;
            if (resourceRecord != null) {
                // Entity types not listed fall through the switch, set no id and still return the
                // connection.
                switch (resourceRecord.EntityType) {
                    case eEntityType.Horizon_DesktopVM:
                        string machineId = Convert.ToString(resourceRecord.Properties["hzMachineId"].Value);
                        e.Action.SetProperty("MachineId", machineId);

                        // Both ids are written for every desktop VM; Convert.ToString turns a null
                        // property value into an empty string.
                        string rdsServerId = Convert.ToString(resourceRecord.Properties["hzRdsServerId"].Value);
                        e.Action.SetProperty("RdsServerId", rdsServerId);
                        break;
                    case eEntityType.Horizon_DesktopSession:
                        string sessionId = Convert.ToString(resourceRecord.Properties["hzSessionId"].Value);
                        e.Action.SetProperty("SessionId", sessionId);
                        break;
                    case eEntityType.Horizon_Resource:
                        // Applications send hzInterId as ApplicationId.
                        string applicationId = Convert.ToString(resourceRecord.Properties["hzInterId"].Value);
                        e.Action.SetProperty("ApplicationId", applicationId);
                        break;
                }

                return resourceRecord.Connection;
            }

            // A null here makes GetActionProperties return false and stops the derived handler
            // before it sets Command.
            return null;
        }

        /// <summary>
        /// The default UI will show if the event handler has UI component.
        /// </summary>
        public override bool HasUIComponent {
            // Always false, and the derived handlers here inherit this value.
            get { return false; }
        }
    }
}
