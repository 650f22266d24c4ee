using System;
using System.Diagnostics;
using CalnoRix.DS.Cache;
using CalnoRix.DS;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Records;
using System.Diagnostics.Eventing.Reader;
using System.DirectoryServices;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for opening event viewer to a remote computer.
    /// </summary>
    public class EventViewerOnRemoteComputer : ActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EventViewerOnRemoteComputer"/> class.
        /// </summary>
        public EventViewerOnRemoteComputer()
        {
        }

        /// <summary>
        /// Creates the default action property bag collection.
        /// </summary>
        /// <returns>A collection of the default action properties.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag properties = new ActionPropertyBag();
            try
            {
                // Declared as a number although it holds a name; on creation it is set to the
                // machine's sName.
                ActionProperty computerName = new ActionProperty("ComputerName", ActionPropertyType.Number, false, "The remote machine name to open the event viewer.");
                properties.AddOrEdit(computerName);

                ActionProperty response = new ActionProperty("response", ActionPropertyType.Number, false, "The response description.");
                properties.AddOrEdit(response);

                #region << Remote Thread Credentials >>
                // Set to true only when the domain connection supplies credentials; otherwise it
                // keeps its default.
                ActionProperty useAltCreds = new ActionProperty("altCreds", ActionPropertyType.Text, false, "If value is true, alternative credential need to be supplied.");
                properties.AddOrEdit(useAltCreds);

                useAltCreds = new ActionProperty("userName", ActionPropertyType.Text, false, "Alternative credential user name.");
                properties.AddOrEdit(useAltCreds);

                useAltCreds = new ActionProperty("userDomain", ActionPropertyType.Text, false, "Alternative credential user domain.");
                properties.AddOrEdit(useAltCreds);

                // The true flag is passed only for the password property, as in the other
                // credential bags.
                useAltCreds = new ActionProperty("userPasswd", ActionPropertyType.Text, true, "Alternative credential user password.");
                properties.AddOrEdit(useAltCreds);

                #endregion << Remote Thread Credentials >>

                // adds existing action properties.
                var defaultActionPropertyBag = base.CreateDefaultActionPropertyBag();
                // Properties declared above win: a base property is added only when no property of
                // the same lowercased name is already in the bag.
                foreach (ActionProperty property in defaultActionPropertyBag.Values)
                {
                    if (!properties.ContainsKey(property.Name.ToLower()))
                    {
                        properties.AddOrEdit(property);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the partly filled bag is still returned rather than null.
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for test." + @"/r/nError: " + ex.Message);
            }
            return properties;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);
        }        

        /// <summary>
        /// Handles the ActionCreated event.
        /// </summary>
        /// <param name="e">The information associated with the event.</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Only machine records carry a computer name; any other record kind is logged and
            // leaves ComputerName unset.
            object rcd = e.Record;
            paMachineRecord rcdMachine = rcd as paMachineRecord;
            if (rcdMachine == null)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during start event viewer on remote computer.\r\nComputer was not found.\r\nTime: " + DateTime.UtcNow.ToLocalTime().ToString());
            }
            else
            {
                e.Action.SetProperty("ComputerName", rcdMachine.sName);
            }

            try
            {
                // When rcdMachine is null this line throws, and the empty catch below swallows it,
                // so the action goes on without credentials.
                ADConnection domainConnection = dsCache.Domains.GetAssosicatedConnection(rcdMachine.DomainDnsName);
                CalnoRix.Security.IsxCredential cred = null;

                if (domainConnection != null)
                {
                    // Credentials are copied only when the domain connection returns some; with
                    // none, altCreds and the user fields keep their defaults.
                    if ((cred = domainConnection.GetCredntials()) != null)
                    {
                        e.Action.SetProperty("altCreds", true);
                        e.Action.SetProperty("userName", cred.UserName);
                        e.Action.SetProperty("userDomain", cred.UserDomain);
                        // The password is wrapped from the secure form rather than stored as plain
                        // text in the property.
                        e.Action.SetProperty("userPasswd", CalnoRix.ZalriVio.Security.PasswordString.Create(cred.GetSecurePassword()));
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// Gets a value indicating whether the action component has UI to add one of the atoms to the action container.
        /// </summary>
        /// <returns>A value indicating whether the action component has UI to add one of the atoms to the action container.</returns>
        public override bool HasUIComponent
        {
            get
            {
                // No UI component is shown; the action runs from the record alone.
                return false;
            }
        }
    }
}
