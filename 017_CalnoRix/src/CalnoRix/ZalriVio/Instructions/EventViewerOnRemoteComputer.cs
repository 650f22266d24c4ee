/*
 * Prepares an event viewer action for a remote machine record. The property bag declares the
 * computer name, a response field and alternative-credential fields. On creation, the handler
 * writes the machine name. When the machine's domain has stored credentials in the domain cache,
 * it also writes the user name, the domain and the password. Records that are not machine records
 * are traced and skipped, and nothing is set on them.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using System.Diagnostics;
using CalnoRix.Security;
using CalnoRix.ZalriVio.Security;
using CalnoRix.DS.Cache;

namespace CalnoRix.ZalriVio.Instructions
{
    public class EventViewerOnRemoteComputer : ActionEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Handler properties are added first and engine properties only when their lower-cased
            // name is not already a key; on an exception a warning is traced and the partial bag
            // is returned.
            ActionPropertyBag oBag = new ActionPropertyBag();

            try
            {

                ActionProperty oName = new ActionProperty
                                    (
                                        "ComputerName",
                                        ActionPropertyType.iLong,
                                        false,
                                        "The remote machine name to open the event viewer."
                                   );

                oBag.AddOrEdit(oName);

                ActionProperty oOutput = new ActionProperty
                    (
                        "response",
                        ActionPropertyType.iLong,
                        false,
                        "The response description."
                   );
                oBag.AddOrEdit(oOutput);

                ActionProperty oAltCreds = new ActionProperty
                    (
                        "altCreds",
                        ActionPropertyType.iString,
                        false,
                        "If value is true, alternative credential need to be supplied."
                   );
                oBag.AddOrEdit(oAltCreds);

                oAltCreds = new ActionProperty
                    (
                        "userName",
                        ActionPropertyType.iString,
                        false,
                        "Alternative credential user name."
                   );
                oBag.AddOrEdit(oAltCreds);

                oAltCreds = new ActionProperty
                    (
                        "userDomain",
                        ActionPropertyType.iString,
                        false,
                        "Alternative credential user domain."
                   );
                oBag.AddOrEdit(oAltCreds);

                oAltCreds = new ActionProperty
                    (
                        "userPasswd",
                        ActionPropertyType.iString,
                        true,
                        "Alternative credential user password."
                   );
                oBag.AddOrEdit(oAltCreds);


                //add initial params from base (engine)
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(p.Name.ToLower()))
                        oBag.AddOrEdit(p);
                }
            }
            catch (Exception e)
            {
                General.sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for test./r/nError: " + e.Message);
            }

            return oBag;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Only delegates to the base behavior.
            base.OnActionInvokedOnSelectedRecords(e);
        }


        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paMachineRecord record = e.Record as paMachineRecord;
            // A record that is not a machine record is traced and the method returns, leaving the
            // action without ComputerName.
            if (record == null)
            {
                General.sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during start event viewer on remote computer.\r\nComputer was not found.\r\nTime: " + DateTime.UtcNow.ToLocalTime().ToString());
                return;
            }

            // ComputerName is set before the credential lookup, so it is present even if the
            // lookup fails.
            e.Action.SetProperty("ComputerName", record.sName);

            // Any exception during the credential lookup is swallowed, leaving whichever
            // credential properties were already set.
            try
            {
                //Looking for given credentials
                //Getting the conncection asssociated with the object
                var conncetion = dsCache.Domains.GetAssosicatedConnection(record.DomainDnsName);
                // The connection is looked up by the record's DomainDnsName, and credentials are
                // used only when the connection exists and returns them.
                IsxCredential creds = null;
                if (conncetion != null)
                {
                    if ((creds = conncetion.GetCredntials()) != null)
                    {
                        // altCreds is set to true only on this path; otherwise it is never set,
                        // and the password is stored wrapped through PasswordString.Create.
                        e.Action.SetProperty("altCreds", true);
                        e.Action.SetProperty("userName", creds.UserName);
                        e.Action.SetProperty("userDomain", creds.UserDomain);
                        e.Action.SetProperty("userPasswd", PasswordString.Create(creds.GetSecurePassword()));

                    }
                }
            }
            catch
            { }
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }



}
