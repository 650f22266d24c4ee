using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions.Hypervisors
{
    /// <summary>
    /// Base handler for host maintenance mode operations.
    /// </summary>
    public class HostEventHandler : EngineActionEventHandler
    {
        protected global::CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem _keyChainItem = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public HostEventHandler()
        { }

        /// <summary>
        /// Creates the default properties collection for the operation.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                // Subclasses fill "operation" in OnActionCreated; this class fills "id" and
                // "hostid".
                ActionProperty oActionProperty = new ActionProperty("operation", ActionPropertyType.String, false, "The Host  Management Operation.");
                oActionPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("id", ActionPropertyType.String, false, "The hypervisor id.");
                oActionPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("hostid", ActionPropertyType.String, false, "The host id.");
                oActionPropertyBag.AddOrEdit(oActionProperty);

                // Iterate over all the parents available properties and add only what we didn't add yet.
                foreach (ActionProperty oProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Base properties never overwrite the three host properties added above; names
                    // are matched in lower case.
                    if (!oActionPropertyBag.ContainsKey(oProperty.Name.ToLower()))
                    {
                        oActionPropertyBag.AddOrEdit(oProperty);
                    }
                }
            }
            catch (Exception oEx)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for VM Power Management." + Environment.NewLine + "Error: " + oEx.Message);
            }

            return oActionPropertyBag;
        }

        /// <summary>
        /// Validate the selection whearther an action cmay be proceeded.
        /// </summary>
        /// <param name="e"></param>
        public override void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
        {
            // Non-host records are dropped here, which is why later code may cast the selection to
            // paHostRecord.
            List<paRecord> oRecordlist = new List<paRecord>();

            // Remove all records that are not host records.
            foreach (paRecord oRecord in e.AtomicRecords)
            {
                if (oRecord is paHostRecord)
                {
                    oRecordlist.Add(oRecord);
                }
            }
            e.AtomicRecords = oRecordlist;

            // If there are no records cancel the event.
            if (oRecordlist.Count <= 0)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Validate the selection whearther an action cmay be proceeded.
        /// </summary>
        /// <param name="record"></param>
        public override bool ValidateSingleAtomicRecord(object record)
        {
            return (record is paHostRecord);
        }

        /// <summary>
        /// Create the signature builder.
        /// </summary>
        /// <returns></returns>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            //should have credentails
            return new SignatureBuilder().WithCreds("creds");
        }

        /// <summary>
        /// On action crested, test if the action is valid.
        /// </summary>
        /// <param name="e">The action creation event argumnets.</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Only a non-paRecord is rejected; a paRecord that is not a paHostRecord makes record
            // null and fails on the next property access.
            if (e.Record is paRecord == false)
            {
                e.Cancel = true; //not record ;
                return;
            }

            paHostRecord record = (e.Record as paHostRecord);

            e.Action.SetProperty("id", record.Hypervisor.oGuid.ToString());
            e.Action.SetProperty("hostid", record.GetCollectionId().ToString());

            // The impersonation properties are set only when credentials carry a password;
            // otherwise the action goes without them.
            if (e.UserCreds != null)
            {
                if (e.UserCreds.HasPassword())
                {
                    CalnoRix.Security.AESStringEncryptor encryptor = new CalnoRix.Security.AESStringEncryptor();
                    e.Action.AddOrSetProperty("impersonationUserName", e.UserCreds.UserName);
                    // The password is stored encrypted, never as plain text, on the action.
                    e.Action.AddOrSetProperty("impersonationPassword", encryptor.Encrypt(e.UserCreds.GetPlainPassword()));
                    e.Action.AddOrSetProperty("impersonationDomain", e.UserCreds.UserDomain);
                }
            }

        }

        /// <summary>
        /// Indicates that the handler has a UI component.
        /// </summary>
        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the message which lets the user aknowledge starting the actual task.
        /// </summary>
        /// <param name="e">The argnuments of the invoke task event argument.</param>
        /// <returns>The message.</returns>
        protected static string CreateMessage(ActionInvokedOnSelectedRecordsEventArgs e, string action)
        {
            StringBuilder m = new StringBuilder();

            // Cast throws if any selected record is not a host, so selection must have passed
            // ValidateAtomicRecords.
            IEnumerable<paHostRecord> hosts = e.SelectedRecords.Cast<paHostRecord>();
            // Aggregate throws on an empty selection; names are joined one per line, e.g.
            // "H1\nH2".
            var sHostNames = hosts.Select(host => host.oData.Name)
                .Aggregate((hostA, hostB) => (hostA + Environment.NewLine + hostB));

            // Only the plural is chosen by count: "hosts" for two or more, "host" for one.
            if (hosts.ToList().Count > 1)
            {
                m.AppendFormat("The following {0} will {1} Maintenance Mode:", "hosts", action);
            }
            else
            {
                m.AppendFormat("The following {0} will {1} Maintenance Mode:", "host", action);
            }

            m.AppendLine("");
            m.AppendLine("");
            m.Append(sHostNames);
            m.AppendLine("");
            m.AppendLine("");

            // The XenServer check only adds the evacuation note, and only when entering
            // maintenance mode.
            bool bPromptForCredentails = hosts.Any(host => host.Hypervisor.HypervisorConfiguration.eHypervisorType == global::ZalriVio.Common.Enums.ExtensionTypes.Citrix_XenServer70Hypervisor);
            m.AppendLine("Are you sure? ");
            m.AppendLine("");
            m.AppendLine("");

            if (bPromptForCredentails)
            {
                if (action == "enter")
                {
                    m.AppendLine("Note: ZalriVio does not support VM evacuation for XenServer hosts");
                
                }
            }
            return m.ToString();
        }
    }
}
