namespace CalnoRix.ZalriVio.Client.Login
{
    using System;

    /// <summary>
    /// Event data for starting a monitor login: the requesting user's id and whether only
    /// availability is being tested.
    /// </summary>
    public class StartMonitorLoginEventArgs : System.EventArgs
    {
       private Guid _requestUserID;
       /// <summary>
       /// Both fields default to Guid.Empty and false when the sender leaves them unset.
       /// </summary>
       private bool _testAvailability;

       public StartMonitorLoginEventArgs()
       {

       }

       public Guid gRequestUserID
       {
          get
          {
             return this._requestUserID;
          }
          set
          {
             this._requestUserID = value;
          }
       }

       public bool bTestAvailability
       {
          get
          {
             return this._testAvailability;
          }
          set
          {
             this._testAvailability = value;
          }
       }
    }
}
