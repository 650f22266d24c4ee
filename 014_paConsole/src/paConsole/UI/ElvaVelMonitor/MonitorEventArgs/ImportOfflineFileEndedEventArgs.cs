/*
 * Event arguments that carry the ImportOfflineResponse of a finished offline-file import to its
 * handlers; the constructor stores the response in the settable Respone property.
 */
using System;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.WcfMonitor;

namespace paConsole.UI.ElvaVelMonitor.MonitorEventArgs
{
    public class ImportOfflineFileEndedEventArgs : EventArgs
    {
        #region Properties
        private ImportOfflineResponse _respone;
        public ImportOfflineResponse Respone
        {
            get {return _respone;}
            set {_respone = value;}
        }

        #endregion

        public ImportOfflineFileEndedEventArgs(ImportOfflineResponse respone)
        {
            Respone = respone;
        }

    }
}
