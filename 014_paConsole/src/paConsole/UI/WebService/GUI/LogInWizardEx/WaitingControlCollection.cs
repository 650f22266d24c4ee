/*
 * A List of IWaitForService items that is itself an IWaitForService, so a whole group can be
 * started or stopped with one call that passes on to each member in list order.
 */
using System.Collections.Generic;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    public class WaitingControlCollection : List<IWaitForService>, IWaitForService
    {
        public WaitingControlCollection() : base() { }

        #region IWaitForService Members

        /// <summary>
        /// Does nothing on an empty list; changing the list during a member's call makes the
        /// foreach throw InvalidOperationException.
        /// </summary>
        public void StartWaiting()
        {
            foreach (var control in this)
                control.StartWaiting();
        }

        public void StopWaiting()
        {
            foreach (var control in this)
                control.StopWaiting();
           
        }

        #endregion
    }
}
