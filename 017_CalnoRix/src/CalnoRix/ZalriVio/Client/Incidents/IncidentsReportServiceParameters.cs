/*
 * Holds the timing and capacity settings for incident reporting and keeps them under a per-user
 * registry key. GetDefault starts from built-in constants, then replaces each field with any value
 * stored in that key. The Default property calls GetDefault on every access, so each read returns
 * a new instance that reflects the current registry contents. Save writes the current property
 * values back to the same key. Both paths catch every exception and send it to _HandledException,
 * which only logs it, so callers never see registry or conversion failures.
 */
using Microsoft.Win32;
using System;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.Incidents
{
  public class IncidentsReportServiceParameters
  {
    /// <summary>
    /// Leaves every field at zero; use Default to get an instance filled from the constants and the
    /// registry.
    /// </summary>
    public IncidentsReportServiceParameters()
    {
      // We don't even want to know what default is :-)
    }

    /// <summary>
    /// Each get builds a fresh instance and reads the registry again, so changing the returned
    /// object does not affect later reads until Save is called.
    /// </summary>
    public static IncidentsReportServiceParameters Default
    {
      get
      {
        return GetDefault();
      }
    }

    /// <summary>
    /// Held in milliseconds, judging by the 30000 default that is described as 30 seconds.
    /// </summary>
    int _IncidentsPulseInterval;
    /// <summary>
    /// The interval at which the pulse method of IncidentReportService is tested.
    /// </summary>
    public int IncidentsPulseInterval
    {
      get
      {
        return _IncidentsPulseInterval;
      }
      set
      {
        _IncidentsPulseInterval = value;
      }
    }

    int _SyncOldIncidentsInterval;
    /// <summary>
    /// The interval at which old incidents sync is reported to cloud
    /// </summary>
    public int SyncOldIncidentsInterval
    {
      get
      {
        return _SyncOldIncidentsInterval;
      }
      set
      {
        _SyncOldIncidentsInterval = value;
      }
    }

    private int _IncidentsPulseTotalCapacity;
    /// <summary>
    /// Determines how many incidents can be sent per interval
    /// </summary>
    public int IncidentsPulseTotalCapacity
    {
      get { return _IncidentsPulseTotalCapacity; }
      set { _IncidentsPulseTotalCapacity = value; }
    }



    private int _IncidentsPulseBatchSize;
    /// <summary>
    /// Determines the size of batch we want to send to the server
    /// </summary>
    public int IncidentsPulseBatchSize
    {
      get { return _IncidentsPulseBatchSize; }
      set { _IncidentsPulseBatchSize = value; }
    }


    private int _IncidentsIntervalToDispatchPerTriggerId;
    /// <summary>
    /// Determines the interval between incidents dispatched for the same trigger
    /// </summary>
    public int IncidentsIntervalToDispatchPerTriggerId
    {
      get { return _IncidentsIntervalToDispatchPerTriggerId; }
      set { _IncidentsIntervalToDispatchPerTriggerId = value; }
    }


    private int _IncidentExpiredTime;
    /// <summary>
    /// Determines after how many time is incident expired
    /// </summary>
    public int IncidentExpiredTime
    {
      get { return _IncidentExpiredTime; }
      set { _IncidentExpiredTime = value; }
    }

    private int _IncidentClientMaxAgeInMinutes;
    /// <summary>
    /// Determines the age limit for Incident in client - more than that and we remove it
    /// </summary>
    public int IncidentClientMaxAgeInMinutes
    {
      get { return _IncidentClientMaxAgeInMinutes; }
      set { _IncidentClientMaxAgeInMinutes = value; }
    }

    /// <summary>
    /// Opens or creates the key under HKEY_CURRENT_USER and stores each value as an integer. Any
    /// failure, such as denied access, is logged and dropped, so the caller cannot tell whether the
    /// values were saved.
    /// </summary>
    public void Save()
    {
      try
      {
        var defaults = Default;
        // The using block releases the registry handle even if a SetValue call throws.
        using (var incidentsUploadKey = Registry.CurrentUser.CreateSubKey(_IncidentsUploadRegKey))
        {
          incidentsUploadKey.SetValue(_ParamName_IncidentsPulseInterval, IncidentsPulseInterval);
          incidentsUploadKey.SetValue(_ParamName_SyncOldIncidentsInterval, SyncOldIncidentsInterval);
          incidentsUploadKey.SetValue(_ParamName_IncidentsPulseTotalCapacity, IncidentsPulseTotalCapacity);
          incidentsUploadKey.SetValue(_ParamName_IncidentsPulseBatchSize, IncidentsPulseBatchSize);
          incidentsUploadKey.SetValue(_ParamName_IncidentExpiredTime, IncidentExpiredTime);
          incidentsUploadKey.SetValue(_ParamName_IncidentClientMaxAgeInMinutes, IncidentClientMaxAgeInMinutes);
        }
      }
      catch (Exception _Exception)
      {
        _HandledException(_Exception);
      }
    }

    /// <summary>
    /// Builds the effective settings, where a registry value takes precedence over its built-in
    /// constant.
    /// </summary>
    private static IncidentsReportServiceParameters GetDefault()
    {
      const int DEFAULT_PULSE_INTERVAL = 30000; // Every 30 sec
      const int DEFAULT_SYNC_OLD_INCIDENTS_INTERVAL = 1800000; // Every 30 min
      const int DEFAULT_PULSE_TOTAL_CAPACITY = 1000;
      const int DEFAULT_PULSE_BATCH_SIZE = 100;
      const int DEFAULT_INTERVAL_TO_DISPATCH = 1000 * 60 * 5; // 5 mins
      // 60 * 24 = 1440 minutes, which is one day.
      const int DEFAULT_INCIDENT_CLIENT_MAX_AGE_MINUTES = 60 * 24;
      // 600 minutes is 10 hours.
      const int DEFAULT_IncidentExpiredTimeInMinutes = 600;
      // The instance is filled from the constants first, so if the registry cannot be opened, the
      // caller still gets a complete set of values.
      var goodDefault = new IncidentsReportServiceParameters { IncidentExpiredTime = DEFAULT_IncidentExpiredTimeInMinutes, IncidentsPulseInterval = DEFAULT_PULSE_INTERVAL, SyncOldIncidentsInterval = DEFAULT_SYNC_OLD_INCIDENTS_INTERVAL, IncidentsPulseTotalCapacity = DEFAULT_PULSE_TOTAL_CAPACITY, IncidentsPulseBatchSize = DEFAULT_PULSE_BATCH_SIZE, IncidentsIntervalToDispatchPerTriggerId = DEFAULT_INTERVAL_TO_DISPATCH, IncidentClientMaxAgeInMinutes = DEFAULT_INCIDENT_CLIENT_MAX_AGE_MINUTES };
      try
      {
        // CreateSubKey creates the key if it is missing, so on a first run the key is empty and
        // every GetValue below falls back to its constant.
        using (var incidentsUploadKey = Registry.CurrentUser.CreateSubKey(_IncidentsUploadRegKey))
        {
          var pulseInterval = incidentsUploadKey.GetValue(_ParamName_IncidentsPulseInterval, DEFAULT_PULSE_INTERVAL);
          // Convert.ToInt32 accepts both a stored integer and a numeric string. A non-numeric
          // string throws and jumps straight to the catch block.
          goodDefault.IncidentsPulseInterval = Convert.ToInt32(pulseInterval);

          var syncOldIncidentsInterval = incidentsUploadKey.GetValue(_ParamName_SyncOldIncidentsInterval, DEFAULT_SYNC_OLD_INCIDENTS_INTERVAL);
          goodDefault.SyncOldIncidentsInterval = Convert.ToInt32(syncOldIncidentsInterval);

          var totalCapacity = incidentsUploadKey.GetValue(_ParamName_IncidentsPulseTotalCapacity, DEFAULT_PULSE_TOTAL_CAPACITY);
          goodDefault.IncidentsPulseTotalCapacity = Convert.ToInt32(totalCapacity);

          var batchSize = incidentsUploadKey.GetValue(_ParamName_IncidentsPulseBatchSize, DEFAULT_PULSE_BATCH_SIZE);
          goodDefault.IncidentsPulseBatchSize = Convert.ToInt32(batchSize);

          var incidentExpiredTime = incidentsUploadKey.GetValue(_ParamName_IncidentExpiredTime, DEFAULT_IncidentExpiredTimeInMinutes);
          goodDefault.IncidentExpiredTime = Convert.ToInt32(incidentExpiredTime);

          var intervalToDispatchPerTriggerId = incidentsUploadKey.GetValue(_ParamName_IncidentsIntervalToDispatchPerTriggerId, DEFAULT_INTERVAL_TO_DISPATCH);
          goodDefault.IncidentsIntervalToDispatchPerTriggerId = Convert.ToInt32(intervalToDispatchPerTriggerId);

          var incidentClientMaxAge = incidentsUploadKey.GetValue(_ParamName_IncidentClientMaxAgeInMinutes, DEFAULT_INCIDENT_CLIENT_MAX_AGE_MINUTES);
          goodDefault.IncidentClientMaxAgeInMinutes = Convert.ToInt32(incidentClientMaxAge);
        }

        return goodDefault;
      }
      catch (Exception _Exception)
      {
        // After a conversion failure, the fields read before the bad value keep their registry
        // values and the later fields keep their constants.
        _HandledException(_Exception);
      }

      return goodDefault;
    }

    #region Data member

    static readonly log4net.ILog _Logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// This path is relative to HKEY_CURRENT_USER, so each Windows user has separate settings.
    /// </summary>
    static readonly string _IncidentsUploadRegKey = @"Software\CalnoRix\ZalriVio\Preferences\IncidentsReport";

    /// <summary>
    /// These are the registry value names. Renaming one makes any value already stored under the
    /// old name invisible, and the constant default is used instead.
    /// </summary>
    const string _ParamName_IncidentsPulseInterval = "IncidentsPulseInterval";
    const string _ParamName_SyncOldIncidentsInterval = "SyncOldIncidentsInterval";
    const string _ParamName_IncidentsPulseTotalCapacity = "IncidentsPulseTotalCapacity";
    const string _ParamName_IncidentsPulseBatchSize = "IncidentsPulseBatchSize";
    const string _ParamName_IncidentExpiredTime = "IncidentExpiredTime";
    const string _ParamName_IncidentsIntervalToDispatchPerTriggerId = "IncidentsIntervalToDispatchPerTriggerId";
    const string _ParamName_IncidentClientMaxAgeInMinutes = "IncidentClientMaxAgeInMinutes";

    #endregion

    /// <summary>
    /// Logs the exception at error level and does not rethrow it. Both Save and GetDefault rely on
    /// this to keep going after a failure.
    /// </summary>
    private static void _HandledException(Exception e)
    {
      _Logger.ErrorFormat("Error occurred on setting incidents report service parameters.\r\n{0}", sxEventLog.GetExceptionDescription(e, true));
    }
  }
}
