/*
 * Shared base for the command handlers beside it, which differ only in their Command value and
 * title. When the user runs an action on selected records, OnActionInvokedOnSelectedRecords asks
 * GetUserValidation to show a credential prompt worded for the instruction and the number of rows.
 * When each action is created, a subclass first calls GetActionProperties to set name and
 * ConnectionID from the record. It then sets Command and calls OnActionCreated here, which stores
 * the supplied credentials on the action before the ActionEventHandler base runs.
 * CreateDefaultActionPropertyBag declares the three properties this flow fills.
 */
using Newtonsoft.Json;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Instructions;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Extenders;
using CalnoRix.ZalriVio.Schema.Properties;
using System.ServiceModel;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    public class NetScalerActionEventHandler : ActionEventHandler
    {
        private static readonly ILog _logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Credentials returned by the last confirmation prompt. They are replaced on each prompt
        /// and left unchanged when the first selected record yields no prompt.
        /// </summary>
        protected CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem _keyChainItem;

        public NetScalerActionEventHandler()
        {
        }

        /// <summary>
        /// Declares Command, ConnectionID and name first, then merges in the base defaults, adding
        /// each one only when its lowercased name is not already a key. Any exception is logged and
        /// the bag built so far is returned.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty prop = new ActionProperty("Command", ActionPropertyType.string_t, false, "The command to run with.");
                propertyBag.AddOrEdit(prop);
                prop = new ActionProperty("ConnectionID", ActionPropertyType.string_t, false, "The connection to run the command with.");
                propertyBag.AddOrEdit(prop);
                prop = new ActionProperty("name", ActionPropertyType.string_t, false, "The name to run the command with.");
                propertyBag.AddOrEdit(prop);

                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                    if (!propertyBag.ContainsKey(p.Name.ToLower()))
                        propertyBag.AddOrEdit(p);
            }
            catch (Exception ex)
            {
                _logger.Error("Unexpected error occurred during create propety bag for NetSacler/r/nError: " + ex.Message);
            }
            return propertyBag;
        }

        /// <summary>
        /// Acts only when the selection is a non-empty ICollection&lt;paRecord&gt; whose first item
        /// is not null; otherwise base handling is skipped too. The base call runs whatever
        /// GetUserValidation returns; a cancelled prompt stops it only through the
        /// ActionAbortedException thrown there.
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            ICollection<paRecord> _records = e.SelectedRecords as ICollection<paRecord>;
            if (_records == null || _records.Count <= 0) return;
            paRecord firstRecord = _records.First() as paRecord;
            if (firstRecord == null) return;
            bool validationPassed = GetUserValidation(e, firstRecord);
            base.OnActionInvokedOnSelectedRecords(e);
        }

        /// <summary>
        /// Chooses confirmation text from the instruction id, singular when exactly one record is
        /// selected. It then prompts for credentials on the first selected record's connection,
        /// prefilled with its RunActionUserID. For an id it does not know, it returns false without
        /// prompting.
        /// </summary>
        protected virtual bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record)
        {
            string sMessage = string.Empty;
            string sTitle = string.Empty;
            bool singleRow = e.SelectedRecords.Cast<object>().Count() == 1;
            // For example, three selected records with the Disable Gateway id give the plural
            // "these Gateways" message under the "Disable Gateway" title.
            switch (e.Operation.InstructionId)
            {
                case "63D2E577-1F52-43D6-91D4-04F25DE5410C": //Disable LB Service
                    sMessage = singleRow ? "Are you sure you want to disable this LB Service?" : "Are you sure you want to disable these LB Services?";
                    sTitle = "Disable Load Balancer";
                    break;
                case "DB2E848A-9FD0-438E-9083-2561A3F63E14": //Disable LB Service Group
                    sMessage = singleRow ? "Are you sure you want to disable this LB service group?" : "Are you sure you want to disable these LB service groups?";
                    sTitle = "Disable Load Balancer";
                    break;
                case "1E4C7E23-9919-4698-8E6D-205A3C5B5733": //Disable Gateway
                    sMessage = singleRow ? "Are you sure you want to disable this Gateway?" : "Are you sure you want to disable these Gateways?";
                    sTitle = "Disable Gateway";
                    break;
                case "D63F4D3B-432D-40DC-8672-E0CCBD47C12A": //Kill HDX Session
                    sMessage = singleRow ? "Are you sure you want to kill this HDX session?" : "Are you sure you want to kill these HDX sessions?";
                    sTitle = "Kill HDX Session";
                    break;
                case "C7663A7A-7C70-4DAF-9DF8-6EBE2D39A516": //Disable LB
                    sMessage = singleRow ? "Are you sure you want to disable this Load Balancer?" : "Are you sure you want to disable these Load Balancers?";
                    sTitle = "Disable Load Balancer";
                    break;
                case "00D1B0FB-1184-4C16-A25F-592246946E60":
                    sMessage = singleRow ? "Are you sure you want to enable this Load Balancer?" : "Are you sure you want to enable these Load Balancers?";
                    sTitle = "Enable Load Balancer";
                    break;
                case "16B64F59-2CBA-46ED-AB7F-A5F15F8999F1": //Enable LB Service Group
                    sMessage = singleRow ? "Are you sure you want to enable this LB service group?" : "Are you sure you want to enable these LB service groups?";
                    sTitle = "Enable Load Balancer";
                    break;
                case "5549CC97-8763-45EC-A5BF-807D3EC40170": //Enable Gateway
                    sMessage = singleRow ? "Are you sure you want to enable this Gateway?" : "Are you sure you want to enable these Gateways?";
                    sTitle = "Enable Gateway";
                    break;
                case "5EEA935B-6E70-4EA6-A105-60A9DF4D7B8F":
                    sMessage = singleRow ? "Are you sure you want to enable this LB Service?" : "Are you sure you want to enable these LB Services?";
                    sTitle = "Enable Load Balancer";
                    break;
                // Unknown ids mark the operation to be dismissed from the action progress bar
                // instead of asking the user.
                default:
                    e.Operation.DismissFromActionProgressBar = true;
                    return false;
            }
            // Cast is lazy, so only the first record is converted. An empty selection or a null
            // first item gives null and skips the prompt, while a first item of another type
            // throws InvalidCastException.
            paNetScalerResourceRecord netscalerRecord = e.SelectedRecords.Cast<paNetScalerResourceRecord>().FirstOrDefault();
            if (netscalerRecord != null)
            {
                CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem kci = e.PromptForCreds(sTitle, sMessage,
                    netscalerRecord.Connection.NetScalerConfiguration.RunActionUserID, false);
                // A null result means the prompt was closed without credentials. The event is
                // cancelled with a reason, and the exception ends the invocation.
                if (kci == null)
                {
                    e.Cancel = true;
                    e.CancleReason = "User aborted";
                    throw new ActionAbortedException("Operation aborted");
                }
                _keyChainItem = kci;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the record is a paNetScalerResourceRecord with a
        /// paNetScalerConnection. On false, subclasses set no Command and skip base creation.
        /// </summary>
        protected bool GetActionProperties(ActionCreatedEventArgs e)
        {
            paNetScalerResourceRecord record = e.Record as paNetScalerResourceRecord;
            if (record == null) return false;
            string recordName = string.Empty;
            // Each entity type reads its display name from a different property, and other types
            // leave name empty. Convert.ToString turns a null value into an empty string.
            switch (record.EntityType)
            {
                case eEntityType.NetScalerLoadBalancer:
                    recordName = Convert.ToString(record.Properties["LoadBalancerName"].Value);
                    break;
                case eEntityType.NetScalerLBService:
                    recordName = Convert.ToString(record.Properties["LBServiceName"].Value);
                    break;
                case eEntityType.NetScalerLBServiceGroup:
                    recordName = Convert.ToString(record.Properties["LBServiceGroupName"].Value);
                    break;
                case eEntityType.NetScalerHDXSession:
                    recordName = Convert.ToString(record.Properties["HDXSessionUsername"].Value);
                    break;
                case eEntityType.NetScalerGateway:
                    recordName = Convert.ToString(record.Properties["GatewayName"].Value);
                    break;
            }
            // name is written before the connection check, so it stays on the action even when
            // this method returns false.
            e.Action.SetProperty("name", recordName);
            paNetScalerConnection connrecord = record.GetConnectionRecord() as paNetScalerConnection;
            if (connrecord == null) return false;
            e.Action.SetProperty("ConnectionID", connrecord.ID);
            return true;
        }

        /// <summary>
        /// Copies the event's credentials into impersonation properties, encrypting the plain
        /// password with AESStringEncryptor so only ciphertext is stored on the action. AddOrSet
        /// overwrites values from an earlier call; without credentials, no impersonation properties
        /// are added.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (e.UserCreds != null)
            {
                CalnoRix.Security.AESStringEncryptor encryptor = new CalnoRix.Security.AESStringEncryptor();
                e.Action.AddOrSetProperty("impersonationUserName", e.UserCreds.UserName);
                e.Action.AddOrSetProperty("impersonationPassword", encryptor.Encrypt(e.UserCreds.GetPlainPassword()));
                e.Action.AddOrSetProperty("impersonationDomain", e.UserCreds.UserDomain);
            }
            base.OnActionCreated(e);
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            return new SignatureBuilder().WithCreds("creds", null);
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
