/*
 * Shared behaviour for the AWS instance actions (start, stop, reboot, screenshot), built on
 * EngineActionEventHandler. When the user invokes an action on selected records, the first
 * record's associated AWS computer leads to its connection. The user then confirms and supplies
 * credentials once for the whole selection. When each action is created, a subclass first calls
 * GetActionProperties to fill the target agent, region, service URL, instance id, title and
 * credentials. It then sets its own Command and calls OnActionCreated here, which may overwrite
 * Access and Secret with the creds on the event. Stop and reboot pair AddMachinesForDisconnect at
 * creation with DisconnectMachines when the action is done.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Hypervisors;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.Security;
using libCalnoRixCommonLIB;

namespace CalnoRix.ZalriVio.Instructions.AWS
{
    /// <summary>
    /// This is the result of an attempt to create a common base for all events handlers. 
    /// Derives from EngineActionEventHandler which have a lot of built in functionallity to support Engine/Agent communications.
    /// </summary>
    public class AWSActionEventHandler : EngineActionEventHandler
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Subclasses write these four values into the Command action property, one value per
        /// handler.
        /// </summary>
        public static readonly string StartCommand = "Start";
        public static readonly string StopCommand = "Stop";
        public static readonly string RebootCommand = "Reboot";
        public static readonly string GetScreenshotCommand = "Screenshot";
        /// <summary>
        /// Keychain item returned by the credential prompt in GetUserValidation. It is replaced on
        /// each answered prompt and left as it was when no connection is found.
        /// </summary>
        protected CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem _keyChainItem;
        /// <summary>
        /// Every place in this class that sets Secret passes the plain password through this
        /// encryptor first.
        /// </summary>
        AESStringEncryptor aESStringEncryptor = new CalnoRix.Security.AESStringEncryptor();

        /// <summary>
        /// default constructor
        /// </summary>
        public AWSActionEventHandler()
        {
        }

        /// <summary>
        /// Builds the property bag for AWS actions: seven own properties, then the base defaults.
        /// Access, Secret, RegionDisplayName and ServiceUrl are created with false as the third
        /// argument, and Command, InstanceId and title with true.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag newPropertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty prop = new ActionProperty("Access", ActionPropertyType.String, false, "The access Key to run with.");
                newPropertyBag.AddOrEdit(prop);

                prop = new ActionProperty("Secret", ActionPropertyType.String, false, "The secret Key to run with.");
                newPropertyBag.AddOrEdit(prop);
                
                prop = new ActionProperty("RegionDisplayName", ActionPropertyType.String, false, "The region to run the command with.");
                newPropertyBag.AddOrEdit(prop);
                
                prop = new ActionProperty("ServiceUrl", ActionPropertyType.String, false, "The serviceUrl to run the command with.");
                newPropertyBag.AddOrEdit(prop);
                
                prop = new ActionProperty("Command", ActionPropertyType.String, true, "The command to run.");
                newPropertyBag.AddOrEdit(prop);

                prop = new ActionProperty("InstanceId", ActionPropertyType.String, true, "The instanceId");
                newPropertyBag.AddOrEdit(prop);

                prop = new ActionProperty("title", ActionPropertyType.String, true, "The title of the form");
                newPropertyBag.AddOrEdit(prop);

                // A base default is added only when no property with its lowercased name exists
                // yet, so an own property such as Command wins over a base property of the same
                // name.
                foreach (ActionProperty defaultProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!newPropertyBag.ContainsKey(defaultProperty.Name.ToLower()))
                        newPropertyBag.AddOrEdit(defaultProperty);
                }
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the bag built so far is returned, so a
                // caller gets fewer properties rather than an exception.
                logger.Error("Unexpected error occurred during create propety bag for AWS/r/nError: " + ex.Message);
            }
            return newPropertyBag;
        }

        /// <summary>
        /// Called from the UI thread when any of the perform an action context menu buttons is clicked while this eventHandler exists in the plug in.
        /// </summary>
        /// <param name="e">All the details on all the selected items and user options which where chosen.</param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Only an ICollection<paRecord> with at least one item goes on. Any other selection
            // returns without prompting and without calling the base handler.
            var collection = e.SelectedRecords as ICollection<paRecord>;
            if (collection == null || collection.Count <= 0) return;
            // Only the first record is used to find the connection, so one prompt covers the whole
            // selection.
            var record = collection.First();
            if (record == null) return;

            // An abort surfaces as an ActionAbortedException from this call, and the base call
            // below is then never reached.
            GetUserValidation(e, record);

            base.OnActionInvokedOnSelectedRecords(e);
        }

        /// <summary>
        /// Picks a prompt and form title from the operation's instruction id, then asks for
        /// credentials for the connection's RunActionUserID. It returns false only for an
        /// unrecognised id; a dismissed prompt throws instead.
        /// </summary>
        protected virtual Boolean GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record)
        {
            string prmptText = string.Empty;
            string formTitle = string.Empty;
            // Counts every selected item, not only paRecords, to choose singular or plural
            // wording. For example, three selected records give "these instances".
            bool isOnlyOneRecord = e.SelectedRecords.Cast<object>().Count() == 1;
            switch (((paAction)e.Operation).InstructionId)
            {
                case "8E9F7E94-9E98-4F87-9EE9-09D0E74F08C7":
                    prmptText = isOnlyOneRecord ? "Are you sure you want to start this instance?" : "Are you sure you want to start these instances?";
                    formTitle = "Start Instance";
                    break;
                case "4FF101CF-3381-4BB1-8AF7-3D2B115939E8":
                    prmptText = isOnlyOneRecord ? "Are you sure you want to stop this instance?" : "Are you sure you want to stop these instances?";
                    formTitle = "Stop Instance";
                    break;
                case "BB1F6668-1201-4C78-9F32-24AC6B73AE3E":
                    prmptText = isOnlyOneRecord ? "Are you sure you want to Reboot this instance?" : "Are you sure you want to Reboot these instances?";
                    formTitle = "Reboot Instance";
                    break;
                case "F0BBB727-C36F-4947-BBC7-869E0E6BB45A":
                    prmptText = isOnlyOneRecord ? "Are you sure you want to get a screenshot from this instance?" : "Are you sure you want to get a screenshot from these instances?";
                    formTitle = "Get Instance Screenshot";
                    break;
                // An unrecognised instruction id hides the action from the progress bar and
                // returns before any credential prompt.
                default:
                    e.Operation.DismissFromActionProgressBar = true;
                    return false;
            }

            // Follows the record's "AwsComputer" association to the first
            // paAwsComputerResourceRecord and then to its connection. With no association, or a
            // connection that is not a paAwsConnection, this is null and no prompt is shown.
            paAwsConnection connectionRecord = recordsDB.AssociationManager.FindAssoicatedRecords(record, "AwsComputer").Cast<paAwsComputerResourceRecord>().FirstOrDefault()?.GetConnectionRecord() as paAwsConnection;
            if (connectionRecord != null)
            {
                // A null result means the user dismissed the prompt. The event is then cancelled
                // with a reason, and ActionAbortedException stops the invocation.
                var result = e.PromptForCreds(formTitle, prmptText, connectionRecord.AwsConfiguration.RunActionUserID);
                 if (result == null)
                    {
                        e.Cancel = true;
                        e.CancleReason = "User aborted";
                        throw new ActionAbortedException("Operation aborted");
                }
                else
                    _keyChainItem = result;
            }
            return true;
        }

        /// <summary>
        /// Copies the creds carried on the event into Access and Secret when they have a user name
        /// or a password, overwriting any values GetActionProperties set earlier. Subclasses call
        /// this after setting Command.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (e.UserCreds != null)
            {
                if (!string.IsNullOrEmpty(e.UserCreds.UserName) || e.UserCreds.HasPassword())
                {
                    e.Action.SetProperty("Access", e.UserCreds.UserName);
                    e.Action.SetProperty("Secret", this.aESStringEncryptor.Encrypt(e.UserCreds.GetPlainPassword()));
                }
            }
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Creates a signature builder with the "creds" credentials
        /// </summary>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            return new SignatureBuilder().WithCreds("creds");
        }

        /// <summary>
        /// Write credentials to user input map.
        /// </summary>
        public override void WriteInputParam(UserInputEventArgs e)
        {
            // Unlike OnActionCreated, a user name alone is not enough here: both properties are
            // written only when the credentials hold a password.
            if (e.Credentials != null)
            {
                if (e.Credentials.HasPassword())
                {
                    e.Config.SetProperty("Access", e.Credentials.UserName);
                    e.Config.SetProperty("Secret", this.aESStringEncryptor.Encrypt(e.Credentials.GetPlainPassword()));
                }
            }
        }

        /// <summary>
        /// Registers the selected machine for disconnection
        /// </summary>
        /// <param name="e">The arguments which hold the record the action was activated on</param>
        protected void AddMachinesForDisconnect(ActionCreatedEventArgs e)
        {
            // A record that is not a paRecord cancels the action instead of registering it.
            paRecord selectedRecord = e.Record as paRecord;
            if (selectedRecord == null)
            {
                e.Cancel = true;
                return;
            }
            // Registers the record with VMPowerManager. DisconnectMachines later settles that
            // registration when the action finishes.
            CalnoRix.ZalriVio.Instructions.VMPowerManagement.VMPowerManager.AddMachineForDisconnect(e, selectedRecord, recordsDB);
        }

        /// <summary>
        /// Get all the machines addition properties and get their collectorId to which the action needs to be sent
        /// </summary>
        protected virtual Boolean GetActionProperties(ActionCreatedEventArgs e)
        {
            // Returns false when the record is not an AWS computer or has no AWS connection.
            // Callers then return without setting Command or calling OnActionCreated.
            paAwsComputerResourceRecord machine = e.Record as paAwsComputerResourceRecord;
            if (machine == null)
            {
                return false;
            }
            var instanceId = machine.Properties["AwsInstanceId"];
            var connectionRecord = machine.GetConnectionRecord() as paAwsConnection;
            if (connectionRecord == null)
            {
                return false;
            }
            // The action's target agent is the data collector id of the machine's connection.
            Guid agentId = connectionRecord.GetDataCollectorId();
            e.Action.sTargetAgent = agentId.ToString();

            VMConnectionSettings connAwsDet = connectionRecord.CreateConnectionSpec();
            var regionDisplayName = connAwsDet.RegionDisplayName;
            var serviceUrl = connAwsDet.Url;
            var secretAccessKeyCredsProvider = e.UserCreds;
            // Credentials come from the event when they hold a password, otherwise from the
            // primary keychain item for the connection's configured user. If neither has a
            // password, Access and Secret are not set here.
            if (secretAccessKeyCredsProvider == null || !secretAccessKeyCredsProvider.HasPassword())
            {
                secretAccessKeyCredsProvider = CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.PrimaryChain.FindKeyChainItem(connAwsDet.User)?.Creds;
            }

            if (secretAccessKeyCredsProvider != null && secretAccessKeyCredsProvider.HasPassword())
            {
                e.Action.SetProperty("Access", secretAccessKeyCredsProvider.UserName);
                e.Action.SetProperty("Secret", this.aESStringEncryptor.Encrypt(secretAccessKeyCredsProvider.GetPlainPassword()));
            }
        
            e.Action.SetProperty("RegionDisplayName", regionDisplayName);
            e.Action.SetProperty("ServiceUrl", serviceUrl);
            e.Action.SetProperty("InstanceId", instanceId.Value);
            // For example, an instance id value of i-0abc gives the title "Instance i-0abc".
            string titleParam = string.Format("Instance {0}", instanceId.Value);
            e.Action.SetProperty("title", titleParam);
            return true;
        }

        public override bool HasUIComponent => false;

        /// <summary>
        /// Disconnects the machines once the action succeeded, otherwise drops the action
        /// </summary>
        /// <param name="oAction">The action which completed</param>
        protected void DisconnectMachines(paAction oAction)
        {
            // Only an action that is Done with a Success result disconnects the registered
            // machines. Any other status or result removes the pending registration, so each call
            // ends in one of the two VMPowerManager calls.
            if (oAction.eExecutionStatus == CalnoRix.ZalriVio.Instructions.eActionState.Done)
            {
                if (oAction.eResult == CalnoRix.ZalriVio.Instructions.eActionResult.Success)
                {
                    CalnoRix.ZalriVio.Instructions.VMPowerManagement.VMPowerManager.DisconnectMachines(oAction, recordsDB);
                    return;
                }
            }
            CalnoRix.ZalriVio.Instructions.VMPowerManagement.VMPowerManager.RemoveAction(oAction);
        }
    }
}
