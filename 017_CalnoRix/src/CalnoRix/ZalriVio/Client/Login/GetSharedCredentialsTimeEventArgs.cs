namespace CalnoRix.ZalriVio.Client.Login
{
    using System;

    /// <summary>
    /// Event data carrying a time for fetching shared credentials, DateTime.MinValue until set.
    /// </summary>
    public class GetSharedCredentialsTimeEventArgs : System.EventArgs
    {
       private DateTime _time;

       public GetSharedCredentialsTimeEventArgs()
       {

       }

       public DateTime Time
       {
          get
          {
             return this._time;
          }
          set
          {
             this._time = value;
          }
       }
    }
}
