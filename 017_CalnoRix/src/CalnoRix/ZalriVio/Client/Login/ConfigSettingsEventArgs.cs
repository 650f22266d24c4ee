namespace CalnoRix.ZalriVio.Client.Login
{
    using System;
    using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
   
    /// <summary>
    /// Event data carrying the configuration settings; the settings stay null until a handler or
    /// sender assigns them.
    /// </summary>
    public class ConfigSettingsEventArgs : System.EventArgs
    {
       private ConfigurationSettings _configSettings;

       public ConfigSettingsEventArgs() 
       {
          
       }

       public ConfigurationSettings configSettings
       {
          get
          {
             return this._configSettings;
          }
          set
          {
             this._configSettings = value;
          }
       }
    }
}
