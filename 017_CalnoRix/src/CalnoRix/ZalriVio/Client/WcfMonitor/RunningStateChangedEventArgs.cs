/*
 * Defines EventArgs subclasses that carry the payload of monitor events: a running flag, a
 * connection flag, a status with a count or a text description, a client state, and a last upload
 * time. Each value is set through a constructor, and every property keeps a public setter.
 */
using System;

namespace CalnoRix.ZalriVio.Client.WcfMonitor
{
    public class RunningStateChangedEventArgs : EventArgs
    {
        #region Constructors

        public RunningStateChangedEventArgs(bool isRunning)
        {
            IsRunning = isRunning;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The public setter lets any code holding this instance overwrite the flag after
        /// construction.
        /// </summary>
        public bool IsRunning { get; set; }

        #endregion
    }

    public class PreferredServerChangedEventArgs : EventArgs
    {
        #region Constructors

        public PreferredServerChangedEventArgs(bool isConnected)
        {
            IsConnected = isConnected;
        }

        #endregion

        #region Properties

        public bool IsConnected { get; set; }

        #endregion
    }

    public class StateChangedEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Sets only the status and count, so StateDescription stays null.
        /// </summary>
        public StateChangedEventArgs(CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eMonitorStatus newState, int connections)
        {
            ConnectedResources = connections;
            NewState = newState;
        }

        /// <summary>
        /// Sets only the text, so NewState keeps its enum default and ConnectedResources stays 0.
        /// </summary>
        public StateChangedEventArgs(string stateDescription)
        {
            StateDescription = stateDescription;
        }

        #endregion

        #region Properties

        public int ConnectedResources { get; set; }


        public CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eMonitorStatus NewState { get; set; }

        public string StateDescription { get; set; }

        #endregion
    }

    public class MonitorClientStateChangedEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Sets only the state, so ConectedComputers stays 0 unless assigned afterwards.
        /// </summary>
        public MonitorClientStateChangedEventArgs(eMonitorClientState newState)
        {
            NewState = newState;
        }
        #endregion

        #region Properties

        public int ConectedComputers { get; set; }

        public eMonitorClientState NewState { get; set; }
        #endregion
    }

    public class LastUploadTimeChangedEventArgs : EventArgs
    {
        #region Constructors

        public LastUploadTimeChangedEventArgs(DateTime lastUploadTime)
        {
            LastUploadTime = lastUploadTime;
        }
        #endregion

        #region Properties

        public DateTime LastUploadTime { get; set; }
        #endregion
    }
}
