namespace CalnoRix.ZalriVio.Client.Login
{
    using System;

    /// <summary>
    /// Event data carrying the time of the last auto remediation; it is DateTime.MinValue until
    /// assigned.
    /// </summary>
    public class AutoRemediationLastTimeEventArgs : System.EventArgs
    {
       private DateTime _autoRemediationTime;

       public AutoRemediationLastTimeEventArgs()
       {

       }

       public DateTime AutoRemediationTime
       {
          get
          {
             return this._autoRemediationTime;
          }
          set
          {
             this._autoRemediationTime = value;
          }
       }
    }
}
