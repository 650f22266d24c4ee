using System;
using System.Threading;
using CalnoRix.General;
using paConsole.UI.ActionsUIComponents;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SnapshotUIHandler : EngineActionUIHandlerBase
    {
        public SnapshotUIHandler(string instructionId)
            : base(instructionId)
        {
        }

        public override void OnActionDone(paAction oAction)
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        /// <summary>
        /// Incoming messages and final responses share one path.
        /// </summary>
        public override void OnMessageReceived(paAction oMessage)
        {
            OnResponseReceived(oMessage);
        }

        /// <summary>
        /// Updates the snapshot ui
        /// <remarks>Invoked asynchronously on UI thread when receiving a message from the service.</remarks>
        /// </summary>
        /// <param name="state">Received snapshot action, resulting from a previous request from the UI.</param>
        private void OnResponseReceived(object state)
        {
            paAction response = state as paAction;
            if (response == null)
            {
                return;
            }

            // The request id maps to the hash of an already open snapshot window. A null or empty
            // id skips the lookup, so the response is treated as a new window.
            string requestId = response.GetProperty("id") as string;
            string hashValue = null;
            if (!string.IsNullOrEmpty(requestId))
            {
                frmSnapShotManager.Instance.TryGetFormHash(requestId, out hashValue);
            }

            // Return if this is the original response and not a snapshot that needs update, or if the form was already closed.
            if (Convert.ToBoolean(response.GetProperty("resend")) && hashValue == null)
                return;

            int nFormHash = -1;
            // A missing or non-numeric hash means a new window is created; otherwise nFormHash
            // holds the window to update.
            bool isNewForm = string.IsNullOrEmpty(hashValue) || !int.TryParse(hashValue, out nFormHash);

            // Re-posts the same state to the UI thread and returns, so the lookups above repeat
            // there on the second pass.
            if (ApplicationRunner.Current.InvokeRequired)
            {
                ApplicationRunner.Current.BeginInvoke(new WaitCallback(OnResponseReceived), state); 
                return;
            }
            frmSnapshot frm = null;

            if (isNewForm)
            {
                // A failed response never opens a new window, but it can still update an existing
                // one.
                if (response.eResult != eActionResult.Success)
                    return;
                
                //Create a new form
                frm = new frmSnapshot();
                frm.Text = response.GetProperty("title") as string;

            }
            else
            {
                //Find an existing form
                frm = ApplicationRunner.Current.Find(nFormHash) as frmSnapshot;
                // The window was closed. Dropping its mapping makes later resends for this request
                // stop at the resend check above.
                if (frm == null)
                {
                    if (!string.IsNullOrEmpty(requestId))
                        frmSnapShotManager.Instance.Remove(requestId);

                    return;
                }
            }

            // The original request action is paired with the response before the window is
            // updated.
            var oAction = Engine.ActionManager.GetOriginalAction(response.sPath);
            frm.SetAction(response, oAction);

            if (isNewForm)
            {
                ApplicationRunner.Current.ShowForm(frm);
            }
        }
    }
}
