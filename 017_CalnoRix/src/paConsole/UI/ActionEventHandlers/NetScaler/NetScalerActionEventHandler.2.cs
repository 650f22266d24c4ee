/*
 * Base handler for context-menu actions on resource records: load balancers, LB services and
 * service groups, gateways and sessions. It declares the Command, ConnectionID and name action
 * properties. When invoked on a selection, it shows a confirmation and credential prompt worded by
 * instruction id. Derived handlers call GetActionProperties to fill name and ConnectionID, set
 * their own Command, then call this class's OnActionCreated. That method copies any user
 * credentials into impersonation properties, encrypting the password.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Security;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using System.Linq;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    /// <summary>
    /// This is the base ActionEventHandler for the NetScaler context menu actions.
    /// </summary>
    public class NetScalerActionEventHandler : ActionEventHandler
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public NetScalerActionEventHandler()
        {
        }

        /// <summary> 
        /// Returns an instance of ActionPropertyBag with all the necessary properties that define the action's parameter list.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The three properties defined here come first, so a base property with a matching key
            // does not replace them.
            ActionPropertyBag actionParams = new ActionPropertyBag();
            try
            {
                var props = new ActionProperty("Command", ActionPropertyType.String, false, "The command to run with.");
                actionParams.AddOrEdit(props);
                props = new ActionProperty("ConnectionID", ActionPropertyType.String, false, "The connection to run the command with.");
                actionParams.AddOrEdit(props);
                props = new ActionProperty("name", ActionPropertyType.String, false, "The name to run the command with.");
                actionParams.AddOrEdit(props);

                // A base default property is added only when its lower-cased name is not already a
                // key in the bag.
                foreach (ActionProperty b in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!actionParams.ContainsKey(b.Name.ToLower()))
                        actionParams.AddOrEdit(b);
                }
            }
            catch (Exception thEx)
            {
                // The exception is logged and swallowed, and the bag is returned holding whatever
                // was added before the failure.
                Log.Error("Unexpected error occurred during create propety bag for NetSacler/r/nError: " + thEx.Message);
            }
            
            return actionParams;
        }

        /// <summary>
        /// Raised when an action is invoked for an entire selection of records
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            //When several records has been selected, we'll just use the first one
            ICollection<paRecord> records = e.SelectedRecords as ICollection<paRecord>;
            // The selection must be an ICollection<paRecord> with at least one item. Otherwise the
            // method returns without prompting and without calling the base handler.
            if (records == null || records.Count < 1)
                return;

            paRecord currentRecord = records.First();
            if (currentRecord == null)
                return;
            
            // The boolean result is not used here. The base handler runs after the prompt unless
            // GetUserValidation throws on cancellation.
            GetUserValidation(e, currentRecord);
            
            base.OnActionInvokedOnSelectedRecords(e);
        }

        /// <summary>
        /// Get the user validation message.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="record"></param>
        /// <returns></returns>

        protected virtual bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record)
        {
            string message = string.Empty;
            string caption = string.Empty;
            // Counts the whole selection to choose singular or plural wording. For example, three
            // selected records give the "these ..." form.
            bool isSingle = e.SelectedRecords.Cast<object>().Count() == 1;

            // Each known instruction id selects a message and caption for the credential prompt.
            switch (e.Operation.InstructionId)
            {
    
                //Enable LoadBalancer
                case "00D1B0FB-1184-4C16-A25F-592246946E60":
                    message = isSingle ? "Are you sure you want to enable this Load Balancer?" : "Are you sure you want to enable these Load Balancers?";
                    caption = "Enable Load Balancer";
                    break;
                
                // Load Balancer.Disable Load Balancer
                case "C7663A7A-7C70-4DAF-9DF8-6EBE2D39A516":
                    message = isSingle ? "Are you sure you want to disable this Load Balancer?" : "Are you sure you want to disable these Load Balancers?";
                    caption = "Disable Load Balancer";
                    break;
                
                // LBServiceGroup.Enable LBServiceGroup
                case "16B64F59-2CBA-46ED-AB7F-A5F15F8999F1":
                    message = isSingle ? "Are you sure you want to enable this LB service group?" : "Are you sure you want to enable these LB service groups?";
                    caption = "Enable Load Balancer";
                    break;
                
                // LBServiceGroup.Disable LBServiceGroup
                case "DB2E848A-9FD0-438E-9083-2561A3F63E14":
                    message = isSingle ? "Are you sure you want to disable this LB service group?" : "Are you sure you want to disable these LB service groups?";
                    caption = "Disable Load Balancer";
                    break;
                
                // LBService.Enable LBService
                case "5EEA935B-6E70-4EA6-A105-60A9DF4D7B8F":
                    message = isSingle ? "Are you sure you want to enable this LB Service?" : "Are you sure you want to enable these LB Services?";
                    caption = "Enable Load Balancer";
                    break;
                
                // LBService.Disable LBService
                case "63D2E577-1F52-43D6-91D4-04F25DE5410C":
                    message = isSingle ? "Are you sure you want to disable this LB Service?" : "Are you sure you want to disable these LB Services?";
                    caption = "Disable Load Balancer";
                    break;
                
                // Gateway.Enable Gateway
                case "5549CC97-8763-45EC-A5BF-807D3EC40170":
                    message = isSingle ? "Are you sure you want to enable this Gateway?" : "Are you sure you want to enable these Gateways?";
                    caption = "Enable Gateway";
                    break;
                
                // Gateway.Disable Gateway
                case "1E4C7E23-9919-4698-8E6D-205A3C5B5733":
                    message = isSingle ? "Are you sure you want to disable this Gateway?" : "Are you sure you want to disable these Gateways?";
                    caption = "Disable Gateway";
                    break;
                
                // HDX Session.Kill HDX Session
                case "D63F4D3B-432D-40DC-8672-E0CCBD47C12A":
                    message = isSingle ? "Are you sure you want to kill this HDX session?" : "Are you sure you want to kill these HDX sessions?";
                    caption = "Kill HDX Session";
                    break;

                default:
                    // For an unknown id, the operation is removed from the action progress bar and
                    // no prompt is shown.
                    e.Operation.DismissFromActionProgressBar = true;
                    return false;
            }

            // The paNetScalerResourceRecord instance containing the data on which the action is invoked on
            paNetScalerResourceRecord selectedRecord = e.SelectedRecords.Cast<paNetScalerResourceRecord>().FirstOrDefault();
            // Cast is applied only to the first item, so a first item of another type throws
            // InvalidCastException. An empty selection yields null and skips the prompt. The
            // prompt's default user id comes from that first record's connection configuration.
            if (selectedRecord != null)
            {
                // Prompting for user credentials
                CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem theKeychainItem = e.PromptForCreds(caption, message, selectedRecord.Connection.NetScalerConfiguration.RunActionUserID, false);
                // A null item means the user closed the prompt. The event is marked cancelled with
                // a reason, and the thrown ActionAbortedException stops the invocation before the
                // base handler runs.
                if (theKeychainItem == null)
                {
                    e.Cancel = true;
                    e.CancleReason = "User aborted";
                    throw new ActionAbortedException("Operation aborted");
                }

                _keyChainItem = theKeychainItem;
            }
            
            return true;
        }

        /// <summary>
        /// Gets the action properties.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns></returns>
        protected bool GetActionProperties(ActionCreatedEventArgs e)
        {
            // Returns false for records that are not resource records. Derived handlers then skip
            // setting Command and calling the base.
            var record = e.Record as paNetScalerResourceRecord;
            if (record == null)
                return false;
            
            string name = string.Empty;
            // The entity type selects which record property holds the display name. Any other
            // entity type leaves name as an empty string, and Convert.ToString turns a null value
            // into an empty string.
            switch (record.EntityType)
            {
                 case eEntityType.LoadBalancer:
                    name = Convert.ToString(record.Properties["LoadBalancerName"].Value);
                    break;
                
                case eEntityType.LBService:
                    name = Convert.ToString(record.Properties["LBServiceName"].Value);
                    break;
                
                case eEntityType.LBServiceGroup:
                    name = Convert.ToString(record.Properties["LBServiceGroupName"].Value);
                    break;
                
                case eEntityType.HDXSession:
                    name = Convert.ToString(record.Properties["HDXSessionUsername"].Value);
                    break;
                
                case eEntityType.Gateway:
                    name = Convert.ToString(record.Properties["GatewayName"].Value);
                    break;
            }
            
            // name is set even when the connection lookup below fails.
            e.Action.SetProperty("name", name);
            
            // Succeeds only when the record's connection is a paNetScalerConnection. Its ID
            // becomes ConnectionID, and that is the only path that returns true.
            var conn = record.GetConnectionRecord() as paNetScalerConnection;
            if (conn != null)
            {
                e.Action.SetProperty("ConnectionID", conn.ID);
                return true;
            }
            return false;
        }
        
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Without user credentials, no impersonation properties are added. AddOrSetProperty
            // overwrites values left by an earlier call.
            if (e.UserCreds != null)
            {
                var cryptor = new AESStringEncryptor();
                e.Action.AddOrSetProperty("impersonationUserName", e.UserCreds.UserName);
                // Only the password is encrypted before storage; the user name and domain stay as
                // plain text.
                e.Action.AddOrSetProperty("impersonationPassword", cryptor.Encrypt(e.UserCreds.GetPlainPassword()));
                e.Action.AddOrSetProperty("impersonationDomain", e.UserCreds.UserDomain);
            }

            base.OnActionCreated(e);
        }

        /// <summary>
        /// Builds the signature with a "creds" entry whose value is null.
        /// </summary>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            return new SignatureBuilder().WithCreds("creds", null);
        }

        /// <summary>
        /// These actions run without a UI component of their own.
        /// </summary>
        public override bool HasUIComponent
        {
            get { return false; }
        }

    }
}
