namespace CalnoRix.ZalriVio.Client.Login
{
    using System;
    using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;

    /// <summary>
    /// Event data carrying a monitor status; it holds the enum's default value until set.
    /// </summary>
    public class MonitorStatusEventArgs : System.EventArgs
    {
       private eMonitorStatus _monitorStatus;

       public MonitorStatusEventArgs()
       {

       }

       public eMonitorStatus monitorStatus
       {
          get
          {
             return this._monitorStatus;
          }
          set
          {
             this._monitorStatus = value;
          }
       }
    }
}
