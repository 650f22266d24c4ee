/*
 * HostEventHandler handles actions that run against hypervisor hosts. It declares the operation,
 * id and hostid properties and narrows the atomic records to host records, cancelling when none
 * remain. On a created action it stores the host's hypervisor guid and collection id and, if
 * credentials with a password were supplied, adds impersonation properties with the password
 * AES-encrypted. CreateMessage builds the confirmation text that lists the selected hosts for
 * entering or leaving Maintenance Mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using CalnoRix.Security;

namespace CalnoRix.ZalriVio.Instructions.Hypervisors
{
    public class HostEventHandler : EngineActionEventHandler
    {

        public HostEventHandler()
        {

        }

        /// <summary>
        /// The host properties take precedence: a base property is added only when its lowercased
        /// name is not already present; on any exception a warning is traced and the partial bag is
        /// returned.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                ActionProperty prop = new ActionProperty("operation", ActionPropertyType.String, false, "The Host  Management Operation.");
                oBag.AddOrEdit(prop);

                ActionProperty propR = new ActionProperty("id", ActionPropertyType.String, false, "The hypervisor id.");
                oBag.AddOrEdit(propR);
                ActionProperty propH = new ActionProperty("hostid", ActionPropertyType.String, false, "The host id.");
                oBag.AddOrEdit(propH);


                foreach (ActionProperty prop2 in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(prop2.Name.ToLower()))
                    {
                        oBag.AddOrEdit(prop2);
                    }
                }
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for VM Power Management./r/nError: " + e.Message);
            }
            return oBag;
        }
        /// <summary>
        /// Validates the atomic records.
        /// </summary>
        /// <param name="e">The <see cref="CalnoRix.ZalriVio.Instructions.AtomicRecordValidationEventArgs"/> instance containing the event data.</param>
        public override void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
        {
            // Replaces the atomic records with only the paHostRecord entries and cancels the event
            // when none are left; for example, three records with one host leave a single-item
            // list.
            List<paRecord> records = new List<paRecord>();
            foreach (paRecord rec in e.AtomicRecords)
            {
                if (rec is paHostRecord)
                    records.Add(rec);
            }

            e.AtomicRecords = records;

            if (records.Count <= 0)
                e.Cancel = true;
        }

        public override bool ValidateSingleAtomicRecord(object record)
        {
            //Currently all Hosts are supported.
            return (record is paHostRecord);
        }

        /// <summary>
        /// A new builder configured through WithCreds is returned on each call.
        /// </summary>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            return new CalnoRix.ZalriVio.Instructions.SignatureBuilder().WithCreds("creds");
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Only a record that is not a paRecord cancels the action here; it then gets no
            // properties.
            if (!(e.Record is paRecord))
            {
                e.Cancel = true;
                return;
            }

            paHostRecord oVMRec = e.Record as paHostRecord;
            // id carries the hypervisor's guid and hostid the host's collection id, both as
            // strings.
            e.Action.SetProperty("id", oVMRec.Hypervisor.oGuid.ToString());
            e.Action.SetProperty("hostid", oVMRec.GetCollectionId().ToString());

            // Impersonation properties are added only when credentials exist and have a password;
            // the plain password is encrypted with AESStringEncryptor before it is stored on the
            // action.
            if (((e.UserCreds != null) && e.UserCreds.HasPassword()))
            {
                AESStringEncryptor oEncriptor = new AESStringEncryptor();
                e.Action.AddOrSetProperty("impersonationUserName", e.UserCreds.UserName);
                e.Action.AddOrSetProperty("impersonationPassword", oEncriptor.Encrypt(e.UserCreds.GetPlainPassword()));
                e.Action.AddOrSetProperty("impersonationDomain", e.UserCreds.UserDomain);
            }

        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="HostEventHandler"/> has a user interface component.
        /// </summary>
        /// <value><c>true</c> if this <see cref="HostEventHandler"/> has ui; otherwise, <c>false</c>.</value>
        public override bool HasUIComponent
        {
            get { return false; }
        }

        /// <summary>
        /// Every selected record is cast to paHostRecord, and Aggregate without a seed needs at
        /// least one record. With action "enter" and hosts A and B, the text is "The following
        /// hosts will enter Maintenance Mode:", two blank lines, A and B on separate lines, then
        /// "Are you sure?".
        /// </summary>
        protected static string CreateMessage(ActionInvokedOnSelectedRecordsEventArgs e, string action)
        {

            StringBuilder msg = new StringBuilder();

           IEnumerable<paHostRecord> records = e.SelectedRecords.Cast<paHostRecord>();
            //message begin
            var hostsNames = records.Select(rec => rec.oData.Name).Aggregate((i, j) => i + Environment.NewLine + j);

            // More than one record chooses the plural "hosts"; a single record uses "host".
            if (records.ToList().Count > 1)
            {
                msg.AppendFormat("The following {0} will {1} Maintenance Mode:", "hosts", action);
            }
            else
            {
                msg.AppendFormat("The following {0} will {1} Maintenance Mode:", "host", action);

            }

            msg.AppendLine("");
            msg.AppendLine("");
            msg.Append(hostsNames);
            msg.AppendLine("");
            msg.AppendLine("");
            // The XenServer note is added only when the action text is exactly "enter" and at
            // least one selected host's hypervisor is XenServer.
            var hasXenServerHost = records.Any(rec => rec.Hypervisor.HypervisorConfiguration.eHypervisorType ==
                                    ExtensionTypes.XenServer);

            msg.AppendLine("Are you sure? ");
            msg.AppendLine("");
            msg.AppendLine("");
            if (hasXenServerHost && action == "enter")
            {
                msg.AppendLine("Note: ZalriVio does not support VM evacuation for XenServer hosts");
            }

            return msg.ToString();
        }
    }

}
