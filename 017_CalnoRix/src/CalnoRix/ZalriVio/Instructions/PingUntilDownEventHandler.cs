/*
 * Sets up the ping action in its until-down mode. The bag declares Host and isPingUntilDown plus
 * base defaults not already named. Creating the action from a machine record sets Host to the
 * machine's name and isPingUntilDown to true.
 */
using System;
using CalnoRix.General;

//Common

// Custom
using ZalriVio.Common.Logging;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class PingUntilDownEventHandler : ActionEventHandler
    {
        #region CTOR
        public PingUntilDownEventHandler() : base() { }
        #endregion

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oProperties = new ActionPropertyBag();

            try
            {
                var hostProperty = new ActionProperty("Host", ActionPropertyType.String, false, "The host to send ping to.");
                oProperties.AddOrEdit(hostProperty);

                var isPingUntilDown = new ActionProperty("isPingUntilDown", ActionPropertyType.Object, false, "If value is true,the operation will send ping until host is down, else, send ping until host is up.");
                oProperties.AddOrEdit(isPingUntilDown);

                // A base property is skipped when its lowercased name is already a key, so Host
                // and isPingUntilDown keep the definitions given here.
                foreach (ActionProperty apProperty in base.CreateDefaultActionPropertyBag().Values)
                    if (!oProperties.ContainsKey(apProperty.Name.ToLower()))
                        oProperties.AddOrEdit(apProperty);

            }
            catch (Exception ex)
            {
                // On failure the bag is returned with only the entries added before the exception.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for ping worker./r/nError: " + ex.Message);
            }

            return oProperties;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The record is expected to be a machine record; any other type gives null from the as
            // cast, and reading sName then throws NullReferenceException.
            var machine = e.Record as paMachineRecord;
            e.Action.SetProperty("Host", machine.sName);
            e.Action.SetProperty("isPingUntilDown", true);
        }

        public override bool HasUIComponent => false;
    }
}
