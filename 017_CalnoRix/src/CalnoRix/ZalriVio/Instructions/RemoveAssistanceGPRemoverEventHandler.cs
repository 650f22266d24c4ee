/*
 * Defines the remove-assistance group-policy instruction, which reports no UI component and only
 * supplies default properties. These are the operation name and requesting user as strings, and a
 * success and an error field of type ReadCloudResponse. The base handler's properties follow.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Actions;
using CalnoRix.ZalriVio.Client.Language;
using CalnoRix.ZalriVio.Client.Managers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Actions.Nik;
using CalnoRix.ZalriVio.Client.Actions.Instructions;
using CalnoRix.ZalriVio.Client.UI.ActionsManagement;
using CalnoRix.ZalriVio.Client.ExtensionMethods;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RemoveAssistanceGPRemoverEventHandler : ActionEventHandler
    {
        public RemoveAssistanceGPRemoverEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty oActionProperty1 = new ActionProperty("gpOperation", ActionPropertyType.String, false, "The gpOperation.");
                oPropertyBag.AddOrEdit(oActionProperty1);

                ActionProperty oActionProperty2 = new ActionProperty("requestingUser", ActionPropertyType.String, false, "The requesting user.");
                oPropertyBag.AddOrEdit(oActionProperty2);

                // The two ReadCloudResponse entries are described as the success response and the
                // error response of the operation.
                ActionProperty oActionProperty3 = new ActionProperty("gpOperationSuccess", ActionPropertyType.ReadCloudResponse, false, "The response.");
                oPropertyBag.AddOrEdit(oActionProperty3);

                ActionProperty oActionProperty4 = new ActionProperty("gpOperationError", ActionPropertyType.ReadCloudResponse, false, "The error response.");
                oPropertyBag.AddOrEdit(oActionProperty4);

                // A base property is added only when the bag has no entry under its lowercased
                // name. The switch has just a default branch, so every such property is added.
                foreach (ActionProperty oActionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oPropertyBag.ContainsKey(oActionProperty.Name.ToLower()))
                    {
                        switch (oActionProperty.Name.ToLower())
                        {
                            default:
                                oPropertyBag.AddOrEdit(oActionProperty);
                                break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception while building is traced as a warning with its message only, and
                // whatever was added before the failure is returned.
                sxTrace.WriteEvent(TraceEventType.Warning,
                    string.Format("Unexpected error occurred during create default property bag for remote assitance.\r\nError: {0}", exc.Message));
            }

            return oPropertyBag;
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }
    }
}
