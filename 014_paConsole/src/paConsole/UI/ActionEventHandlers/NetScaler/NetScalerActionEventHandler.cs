/*
 * Handles NetScaler actions on selected console records. It supplies the default Command,
 * ConnectionID and name properties, and asks the user to confirm the chosen operation through a
 * credentials dialog. The key chain item picked in that dialog is kept in a field. OnActionCreated
 * then copies its user name, encrypted password, key and domain onto the created action.
 * GetActionProperties fills name and ConnectionID from a NetScaler resource record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZalriVio.Common;
using log4net;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Instructions;
using paConsole.UI.Dialogs;
using System.Windows.Forms;
using CalnoRix.Security;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    public class NetScalerActionEventHandler : BaseSnapshotEventHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set only when a credentials dialog is confirmed, and read by OnActionCreated. It is
        /// never cleared, so later actions on the same handler instance reuse the last chosen item.
        /// </summary>
        protected KeyChainItem _keyChainItem;

        public NetScalerActionEventHandler()
        {
        }

        /// <summary>
        /// Adds this handler's three properties first. Base properties are merged in only when
        /// their lower-cased name is not already a key, so the entries defined here win.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag defaultActionPropertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty propertyIn = new ActionProperty("Command", ActionPropertyType.String, false, "The command to run with.");
                defaultActionPropertyBag.AddOrEdit(propertyIn);
                propertyIn = new ActionProperty("ConnectionID", ActionPropertyType.String, false, "The connection to run the command with.");
                defaultActionPropertyBag.AddOrEdit(propertyIn);
                propertyIn = new ActionProperty("name", ActionPropertyType.String, false, "The name to run the command with.");
                defaultActionPropertyBag.AddOrEdit(propertyIn);
                foreach (ActionProperty item in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!defaultActionPropertyBag.ContainsKey(item.Name.ToLower()))
                    {
                        defaultActionPropertyBag.AddOrEdit(item);
                    }
                }
            }
            catch (Exception e)
            {
                // On any exception the bag is still returned, holding only the properties added
                // before the failure.
                Logger.Error("Unexpected error occurred during create propety bag for NetSacler/r/nError: " + e.Message);
            }
            return defaultActionPropertyBag;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Nothing happens, and the base handler is not called, when the selection is not a
            // collection of records, is empty, or starts with null.
            if (!(e.SelectedRecords is ICollection<CalnoRix.ZalriVio.Client.Records.paRecord> objects) || objects.Count <= 0)
            {
                return;
            }
            CalnoRix.ZalriVio.Client.Records.paRecord record = objects.First();
            if (record == null)
            {
                return;
            }
            // Cancelling the dialog throws ActionAbortedException out of this call, so the base
            // handler is skipped in that case.
            GetUserValidation(e, record);

            base.OnActionInvokedOnSelectedRecords(e);
        }
        /// <summary>
        /// Chooses the caption and message from the operation's instruction id, using singular or
        /// plural wording. It then shows the credentials dialog for the first NetScaler record.
        /// </summary>
        protected virtual bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
            string message = string.Empty;
            string caption = string.Empty;

            // Counts every selected record, not just the first, to choose between singular and
            // plural text.
            bool singleRecord = e.SelectedRecords.Cast<object>().Count() == 1;

            switch (((paAction)e.Operation).InstructionId)
            {
                case "00D1B0FB-1184-4C16-A25F-592246946E60":
                    message = singleRecord ? "Are you sure you want to enable this Load Balancer?" : "Are you sure you want to enable these Load Balancers?";
                    caption = "Enable Load Balancer";
                    break;
                case "C7663A7A-7C70-4DAF-9DF8-6EBE2D39A516":
                    message = singleRecord ? "Are you sure you want to disable this Load Balancer?" : "Are you sure you want to disable these Load Balancers?";
                    caption = "Disable Load Balancer";
                    break;
                case "16B64F59-2CBA-46ED-AB7F-A5F15F8999F1":
                    message = singleRecord ? "Are you sure you want to enable this LB service group?" : "Are you sure you want to enable these LB service groups?";
                    caption = "Enable Load Balancer";
                    break;
                case "DB2E848A-9FD0-438E-9083-2561A3F63E14":
                    message = singleRecord ? "Are you sure you want to disable this LB service group?" : "Are you sure you want to disable these LB service groups?";
                    caption = "Disable Load Balancer";
                    break;
                case "5EEA935B-6E70-4EA6-A105-60A9DF4D7B8F":
                    message = singleRecord ? "Are you sure you want to enable this LB Service?" : "Are you sure you want to enable these LB Services?";
                    caption = "Enable Load Balancer";
                    break;
                case "63D2E577-1F52-43D6-91D4-04F25DE5410C":
                    message = singleRecord ? "Are you sure you want to disable this LB Service?" : "Are you sure you want to disable these LB Services?";
                    caption = "Disable Load Balancer";
                    break;
                case "5549CC97-8763-45EC-A5BF-807D3EC40170":
                    message = singleRecord ? "Are you sure you want to enable this Gateway?" : "Are you sure you want to enable these Gateways?";
                    caption = "Enable Gateway";
                    break;
                case "1E4C7E23-9919-4698-8E6D-205A3C5B5733":
                    message = singleRecord ? "Are you sure you want to disable this Gateway?" : "Are you sure you want to disable these Gateways?";
                    caption = "Disable Gateway";
                    break;
                case "D63F4D3B-432D-40DC-8672-E0CCBD47C12A":
                    message = singleRecord ? "Are you sure you want to kill this HDX session?" : "Are you sure you want to kill these HDX sessions?";
                    caption = "Kill HDX Session";
                    break;
                default:
                    // An instruction id not listed above shows no dialog and marks the operation
                    // to be dismissed from the progress bar. The caller still goes on to the base
                    // handler.
                    e.Operation.DismissFromActionProgressBar = true;
                    return false;

            }

            // Cast is lazy, so FirstOrDefault converts only the first selected record. If that
            // record is of another type, InvalidCastException is thrown.
            CalnoRix.ZalriVio.Client.Records.NetScaler.paNetScalerResourceRecord netScalerRec =
                    e.SelectedRecords.Cast<CalnoRix.ZalriVio.Client.Records.NetScaler.paNetScalerResourceRecord>().FirstOrDefault();

            if (netScalerRec != null)
            {
                // The dialog is preselected with the connection's stored run-action user ID.
                using (ChooseCredentialsDialog chooseCredentialsDlg = new ChooseCredentialsDialog(caption, message, netScalerRec.Connection.NetScalerConfiguration.RunActionUserID, false))
                {
                    if (chooseCredentialsDlg.ShowDialog() == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        // Cancel is set on the event arguments before the exception, so the flag
                        // is already raised when the exception unwinds.
                        throw new ActionAbortedException("Operation aborted");
                    }
                    else
                    {
                        _keyChainItem = chooseCredentialsDlg.SelectedItem;
                        // The chosen key is written back to the connection's configuration, and
                        // that value is passed to the dialog on the next invocation.
                        netScalerRec.Connection.NetScalerConfiguration.RunActionUserID = _keyChainItem.Key;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the record is a NetScaler resource and its connection record is a
        /// paNetScalerConnection. Entity types not handled leave name empty.
        /// </summary>
        protected bool GetActionProperties(ActionCreatedEventArgs e)
        {
            paNetScalerResourceRecord paNetScalerResourceRecord = e.Record as paNetScalerResourceRecord;
            if (paNetScalerResourceRecord == null)
            {
                return false;
            }
            string text = string.Empty;
            switch (paNetScalerResourceRecord.EntityType)
            {
                case CalnoRix.ZalriVio.eEntityType.LoadBalancer:
                    text = Convert.ToString(paNetScalerResourceRecord.Properties["LoadBalancerName"].Value);
                    break;
                case CalnoRix.ZalriVio.eEntityType.LBService:
                    text = Convert.ToString(paNetScalerResourceRecord.Properties["LBServiceName"].Value);
                    break;
                case CalnoRix.ZalriVio.eEntityType.LBServiceGroup:
                    text = Convert.ToString(paNetScalerResourceRecord.Properties["LBServiceGroupName"].Value);
                    break;
                case CalnoRix.ZalriVio.eEntityType.HDXSession:
                    text = Convert.ToString(paNetScalerResourceRecord.Properties["HDXSessionUsername"].Value);
                    break;
                case CalnoRix.ZalriVio.eEntityType.Gateway:
                    text = Convert.ToString(paNetScalerResourceRecord.Properties["GatewayName"].Value);
                    break;
            }
            // name is set even when no connection is found and the method returns false.
            e.Action.SetProperty("name", text);
            CalnoRix.ZalriVio.Client.Records.NetScaler.paNetScalerConnection paNetScalerConnection = paNetScalerResourceRecord.GetConnectionRecord() as CalnoRix.ZalriVio.Client.Records.NetScaler.paNetScalerConnection;
            if (paNetScalerConnection != null)
            {
                e.Action.SetProperty("ConnectionID", paNetScalerConnection.ID);
                return true;
            }
            return false;
        }
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Without a confirmed key chain item, no impersonation properties are added, and the
            // action goes to the base handler as it is.
            if (_keyChainItem != null)
            {
                AESStringEncryptor encryptor = new AESStringEncryptor();
                e.Action.AddOrSetProperty("impersonationUserName", _keyChainItem.UserName);
                // The password is taken in clear text from the item and stored on the action only
                // in its AES-encrypted form.
                e.Action.AddOrSetProperty("impersonationPassword", encryptor.Encrypt(_keyChainItem.getClearTextPassword()));
                e.Action.AddOrSetProperty("impersonateKeyChainID", _keyChainItem.Key);
                e.Action.AddOrSetProperty("impersonationDomain", _keyChainItem.UserDomain);
            }
            base.OnActionCreated(e);
        }

        /// <summary>
        /// This handler offers no UI component, which matches GetUIComponent returning null.
        /// </summary>
        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }
    }
}
