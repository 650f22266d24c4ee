using System;
using System.Windows.Forms;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions.Samples
{
    /// <summary>
    /// Sample action hnadler
    /// </summary>
    public class DialogSampleEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DialogSampleEventHandler()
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
                // Both properties are added before the base defaults so that the sample's own
                // descriptions win on a name clash.
                ActionProperty oActionProperty = new ActionProperty("request", ActionPropertyType.String, false, "The request description.");
                oActionPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("response", ActionPropertyType.String, false, "The response description.");
                oActionPropertyBag.AddOrEdit(oActionProperty);

                foreach (ActionProperty oProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Keys are compared in lower case, so a base property differing only in case
                    // from one already added is skipped.
                    if (!oActionPropertyBag.ContainsKey(oProperty.Name.ToLower()))
                    {
                        oActionPropertyBag.AddOrEdit(oProperty);
                    }
                }
            }
            catch (Exception oEx)
            {
                // Only a warning is logged; the caller still gets whatever properties were added
                // before the failure.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for dialog sample." + Environment.NewLine + "Error: " + oEx.Message);
            }

            return oActionPropertyBag;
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
        /// Run on message received.
        /// </summary>
        public override void OnMessageReceived(paAction oMessage)
        {
            // The message is posted back whatever the dialog result, so pressing anything other
            // than OK still sends the response.
            try
            {
                // Get the request from the action message received.
                string sRequest = oMessage.GetProperty("request") as string;

                // Create a response from the machine name and the user name.
                string sResponse = String.Format("{0}::{1}, Says Hello", Environment.MachineName, Environment.UserName);

                // Set the response on the action.
                oMessage.SetProperty("response", sResponse);

                // Let the user approve the response.
                DialogResult oResult = System.Windows.Forms.MessageBox.Show(String.Format("Request: {0}\r\nYour response: {1}\r\nPress OK to send response.", sRequest, sResponse));

                // Send back the action.
                InstructionFactory.CreateFactory().PostActionMessage(oMessage);
            }
            catch (Exception oEx)
            {
                // Failures are logged and swallowed, so no reply is posted when an exception
                // occurs.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during recieved message on dialog sample." + Environment.NewLine + sxEventLog.GetExceptionDescription(oEx, true));
            }
        }
    }
}
