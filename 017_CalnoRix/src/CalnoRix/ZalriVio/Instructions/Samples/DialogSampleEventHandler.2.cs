using System;
using System.Windows.Forms;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions.Samples
{
    /// <summary>
    /// Sample handler that answers a "request" property with a "response" naming the local machine
    /// and user.
    /// </summary>
    public class DialogSampleEventHandler : ActionEventHandler
    {
        public DialogSampleEventHandler()
        {

        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                ActionProperty prop = new ActionProperty("request", ActionPropertyType.String, false, "The request description.");
                oBag.AddOrEdit(prop);
                ActionProperty propR = new ActionProperty("response", ActionPropertyType.String, false, "The response description.");
                oBag.AddOrEdit(propR);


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
                // Unlike the message below, the separator text here is "/r/n" with forward slashes
                // rather than a line break.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for dialog sample./r/nError: " + e.Message);
            }
            return oBag;
        }


        /// <summary>
        /// Gets a value indicating whether this <see cref="ActionEventHandler"/> has a user interface component.
        /// </summary>
        /// <value><c>true</c> if this <see cref="ActionEventHandler"/> has ui; otherwise, <c>false</c>.</value>
        public override bool HasUIComponent
        {
            get { return false; }
        }

        /// <summary>
        /// Occurs when a message is recived from the target agent as a result 
        /// of an operation requested by the client.
        /// </summary>
        /// <param name="oMessage">The operation result sent from the target agent.</param>
        public override void OnMessageReceived(paAction oMessage)
        {
            try
            {
                string sRequest = oMessage.GetProperty("request") as string;
                string sResponse = String.Format("{0}::{1}, Says Hello", Environment.MachineName, Environment.UserName);

                // The response is set before the dialog is shown, so the shown text matches what
                // is sent.
                oMessage.SetProperty("response", sResponse);
                //just to show it - this dialog is not required
                MessageBox.Show(string.Format("Request: {0}\r\nYour response: {1}\r\nPress OK to send response.", sRequest, sResponse));
                //send response.
                InstructionFactory.CreateFactory().PostActionMessage(oMessage);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during recieved message on dialog sample.\r\n" + sxEventLog.GetExceptionDescription(e, true));
            }
        }

    }
}
