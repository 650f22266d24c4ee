/*
 * Fills in the add-machine-extension action. Its default bag adds a ComputerNames property. When
 * the action is invoked on selected records, it joins the connection addresses of
 * extension-capable machines into one semicolon-separated string. That string is stored in
 * ComputerNames and, when the interaction handler supports it, shown to the user through
 * IAddMachineExtensionUIHandler.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace CalnoRix.ZalriVio.Instructions
{
    public class AddMachineExtensionEventHandler : ActionEventHandler
    {
        public AddMachineExtensionEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag properties = new ActionPropertyBag();
            try
            {
                var toAddProperty = new ActionProperty("ComputerNames", ActionPropertyType.Visible, false, "The remote machine names to add.");
                properties.AddOrEdit(toAddProperty);

                // Inherited entries are added unless their lowercased name is already a key; on
                // any exception a warning is traced and the bag built so far is returned.
                foreach (var item in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (properties.ContainsKey(item.Name.ToLower()))
                        continue;

                    switch (item.Name)
                    {
                        default:
                            properties.AddOrEdit(item);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag.\r\nError: " + ex.Message);
            }
            return properties;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            e.Operation.DismissFromActionProgressBar = true;
            e.Operation.ShowInProgressOnlyOnError = true;

            StringBuilder builder = new StringBuilder();
            // A selection that is not an ICollection<paRecord>, or is empty, leaves both the bag
            // and the UI untouched.
            var records = e.SelectedRecords as System.Collections.Generic.ICollection<paRecord>;
            if (records != null && records.Count > 0)
            {
                foreach (paRecord record in records)
                {

                    // Only IExtensionMachine records with a non-empty connection address
                    // contribute; other records are skipped silently.
                    if (record is ZalriVio.Client.Records.Hypervisors.IExtensionMachine)
                    {
                        var connectionAddress = ((ZalriVio.Client.Records.Hypervisors.IExtensionMachine)record).GetConnectionAddress();
                        if (!string.IsNullOrEmpty(connectionAddress))
                            builder.Append(connectionAddress).Append(";");
                    }
                }
                var computerNames = builder.ToString();
                // Trimming the trailing separator turns addresses a and b from "a;b;" into "a;b";
                // if no record qualified, an empty string is stored.
                computerNames = computerNames.TrimEnd(';');
                e.PropertyBag.TrySetValue("ComputerNames", computerNames);

                //Update UI
                IAddMachineExtensionUIHandler formHandler = ActionInteractionHandler as IAddMachineExtensionUIHandler;
                // Skipped when ActionInteractionHandler does not implement
                // IAddMachineExtensionUIHandler.
                if (formHandler != null)
                {
                    formHandler.ShowNewComputers(computerNames);
                }
            }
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
