/*
 * Event data pairing an OperationRequest with an eAvailabilityResolveAction; both are set only by
 * the constructor, and their private setters keep them read-only to outside code after that.
 */
using System;
using ZalriVio.WCFConnector.Engines;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    public class UnavailableServerEventArgs : EventArgs
    {
        private OperationRequest m_oRequest;

        public UnavailableServerEventArgs(OperationRequest request, eAvailabilityResolveAction action)
        {
            OperationRequest = request;
            ResolveAction = action;
        }

        public OperationRequest OperationRequest
        {
            get
            {
                return (m_oRequest);
            }

            private set
            {
                m_oRequest = value;
            }
        }

        /// <summary>
        /// An auto-property, where OperationRequest uses an explicit backing field; callers see the
        /// same read-only behaviour from both.
        /// </summary>
        public eAvailabilityResolveAction ResolveAction
        {
            get; 
            private set;
        }
    }
}
