/*
 * Uploads live statistics from the local records database to a real-time stats provider, but only
 * while this node is the master. The master service's MasterChanged event and an hourly retry
 * timer call StartManager, which asks the provider for its settings and then runs an immediate
 * upload on a new thread plus a one-shot uploader timer. Each upload re-arms that timer, so its
 * delay can be changed between runs. StopManager disposes the uploader timer, and Dispose also
 * stops the retry timer; the disposed flags keep the callbacks from re-arming timers that are
 * gone. Registry values under HKLM can switch the feature off or pin the interval.
 */
using Microsoft.Win32;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.RealTimeStats.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.RealTimeStats
{
    /// <summary>
    /// Holds no state unless the registry allows the feature at construction; in that case no field
    /// is set and no event is subscribed.
    /// </summary>
    public class RealTimeStatsManager : IDisposable
    {
        #region Members

        private static readonly log4net.ILog _Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Fallback upload interval in seconds, used when neither the registry nor the provider
        /// gives a positive value.
        /// </summary>
        private const int UPLIOAD_INTRVAL_IN_SEC = 60;
        private const bool DEFAULT_ENABLE_REAL_TIME_STATS = true;
        /// <summary>
        /// Subkey under HKEY_LOCAL_MACHINE that both registry readers open; if it is missing, the
        /// defaults apply.
        /// </summary>
        private const string REAL_TIME_STATS_KEY_PATH = @"Software\CalnoRix\ZalriVio\Console\RealTimeStats";
        private const string UPLOAD_INTERVAL_IN_SEC_KEY = "UploadIntervalInSec";
        private const string DISABLE_REAL_TIME_STATS = "DisableRealTimeStats";
        private const string ALL_COLUMNS = "*";
        private const char COMMA_SEPERATOR = ',';
        /// <summary>
        /// One hour in milliseconds (1000 * 60 * 60 = 3,600,000), the delay of the retry check.
        /// </summary>
        private const int INTERVAL_TO_CHECK_IS_MANAGER_STARTED_MS = 1000 * 60 * 60;

        private IRealTimeStatsProvider _RealTimeStatsProvider;
        private IRecordsDB _RecordDB;
        private IMasterIdentifierService _MasterIdentifierService;
        private Timer _UploaderTimer;
        private Timer _IfManagerStartedTimer;
        /// <summary>
        /// Set after the timer is disposed so that later callbacks don't call Change on it.
        /// </summary>
        private bool _IsManagerUploaderTimerDisposed;
        private bool _IsManagerIfStartedTimerDisposed;
        /// <summary>
        /// True when the interval came from the registry, in which case intervals sent back by the
        /// provider are ignored.
        /// </summary>
        private bool _IsUploaderInterval;

        /// <summary>
        /// Set before the provider call in StartManager and cleared again when that start fails or
        /// is refused.
        /// </summary>
        private bool _IsManagerStarted;

        #endregion Members

        #region Constructor

        /// <summary>
        /// When the feature is enabled, stores the dependencies, subscribes to master changes and
        /// schedules the first retry check an hour out.
        /// </summary>
        public RealTimeStatsManager(IRealTimeStatsProvider realTimeStatsProvider, IRecordsDB recordDB, IMasterIdentifierService masterIdentifierService)
        {
            if (IsRealTimeStatsEnabler())
            {
                _RealTimeStatsProvider = realTimeStatsProvider;
                _RecordDB = recordDB;
                _MasterIdentifierService = masterIdentifierService;
                _MasterIdentifierService.MasterChanged += OnMasterChanged;
                _IsManagerIfStartedTimerDisposed = false;
                _IsManagerStarted = false;
                // A one-shot timer (period Infinite); CheckIfManagerStarted re-arms it after every
                // run.
                _IfManagerStartedTimer = new System.Threading.Timer(CheckIfManagerStarted, null, INTERVAL_TO_CHECK_IS_MANAGER_STARTED_MS, System.Threading.Timeout.Infinite);
            }
            else
            {
                _Log.Debug("RealTimeStats - Feature is disabled");
            }            
        }

        /// <summary>
        /// Covers a node that was already master without a MasterChanged event, or whose earlier
        /// start attempt failed; it tries StartManager once an hour.
        /// </summary>
        private void CheckIfManagerStarted(object state)
        {
            _Log.Debug("RealTimeStats - CheckIfManagerStarted");

            if (!_IsManagerStarted && _MasterIdentifierService.IsMaster)
            {
                StartManager();
            }

            // The timer is only re-armed while Dispose has not run.
            if (_IfManagerStartedTimer != null && !_IsManagerIfStartedTimerDisposed)
            {
                _IfManagerStartedTimer.Change(INTERVAL_TO_CHECK_IS_MANAGER_STARTED_MS, System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>
        /// Returns the registry setting when it is valid, otherwise DEFAULT_ENABLE_REAL_TIME_STATS,
        /// which is true.
        /// </summary>
        private bool IsRealTimeStatsEnabler()
        {
            if (TryReadDisableRealTimeStatsRegKey(out bool isEnabled))
            { 
                return isEnabled;
            }            
            return DEFAULT_ENABLE_REAL_TIME_STATS;
        }

        #endregion Constructor

        #region MasterChanged
        /// <summary>
        /// Becoming master starts uploading; losing master status stops it.
        /// </summary>
        private void OnMasterChanged(object sender, MasterChangedEventArgs e)
        {
            _Log.Debug($"RealTimeStats - MasterChanged - IsMaster: {_MasterIdentifierService.IsMaster}");
            if (_MasterIdentifierService.IsMaster)
            {
                StartManager();
            }
            else
            {
                StopManager();
            }
        }

        #endregion MasterChanged

        #region StartStopManager

        /// <summary>
        /// Fetches the provider's configuration. It gives up, leaving the manager marked as not
        /// started, when the response is null or reports the Disable upload method.
        /// </summary>
        private void StartManager()
        {
            _Log.Debug("RealTimeStats - Try to StartManager");

            _IsManagerStarted = true;

            RealTimeStatsConfigurationsRequest request = GetRealTimeStatsConfigurationsRequest();

            RealTimeStatsConfigurationsResponse response = _RealTimeStatsProvider.GetRealTimeStatsConfigurations(request);

            if (response == null)
            {
                _Log.Error("Failed to get RealTimeStats response");
                _IsManagerStarted = false;
                return;
            }

            if (IsDisabledResponse(response.UploadMethod))
            {
                _IsManagerStarted = false;
                return;
            }

            _Log.Debug("RealTimeStats - StartManager");

            int interval = GetFinalUploadInterval(response.UploadSecondsInterval);
            // The timer's first run comes one interval from now; after that, UploadRealTimeStats
            // re-arms it itself.
            _UploaderTimer = new System.Threading.Timer(callback => UploadRealTimeStats(response.RealTimeStatsConfigarations, interval), null, interval, System.Threading.Timeout.Infinite);
            _IsManagerUploaderTimerDisposed = false;
            // Performs the first upload at once on its own thread instead of waiting a full
            // interval.
            Thread uploaderStartThread = new Thread(() => UploadRealTimeStats(response.RealTimeStatsConfigarations, interval));
            uploaderStartThread.Start();
        }

        private bool IsDisabledResponse(int uploadMethod)
        {
            if (uploadMethod == (int)RealTimeStatsUploadMethod.Disable)
            { 
                _Log.Debug("RealTimeStats - Get disabled upload method");
                return true;
            }
            return false;
        }

        private RealTimeStatsConfigurationsRequest GetRealTimeStatsConfigurationsRequest()
        {
            // The request lists every value of RealTimeStatsUploadMethod as an int, Disable
            // included.
            var methods = Enum.GetValues(typeof(RealTimeStatsUploadMethod));
            List<int> uploadMethods = new List<int>();
            foreach (var method in methods)
            {
                uploadMethods.Add((int)method);
            }
             
            return new RealTimeStatsConfigurationsRequest() { UploadMethods = uploadMethods };
        }

        /// <summary>
        /// Chooses the interval and converts seconds to milliseconds. With no registry value and a
        /// provider value of 30 it returns 30000; with a registry value of 120 it returns 120000
        /// and pins the interval; a value of zero or less falls back to 60, giving 60000.
        /// </summary>
        private int GetFinalUploadInterval(int interval)
        {
            int UploadIntervalInRegKey;
            if (TryReadRealTimeIntervalKey(out UploadIntervalInRegKey))
            {
                _IsUploaderInterval = true;
            }
            else
            {
                UploadIntervalInRegKey = interval;
                _IsUploaderInterval = false;
            }

            UploadIntervalInRegKey = UploadIntervalInRegKey > 0 ? UploadIntervalInRegKey : UPLIOAD_INTRVAL_IN_SEC;
            TimeSpan time = new TimeSpan(0, 0, UploadIntervalInRegKey);
            return (int)time.TotalMilliseconds;
        }

        /// <summary>
        /// Reads UploadIntervalInSec and returns true only when the value exists; a missing key or
        /// value, or an exception, returns false.
        /// </summary>
        private bool TryReadRealTimeIntervalKey(out int interval)
        {
            interval = UPLIOAD_INTRVAL_IN_SEC;

            try
            {
                using (RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(REAL_TIME_STATS_KEY_PATH))
                {
                    if (baseKey != null)
                    {
                        object intervalRegKeyValue = baseKey.GetValue(UPLOAD_INTERVAL_IN_SEC_KEY);

                        if (intervalRegKeyValue != null)
                        { 
                            interval = Convert.ToInt32(intervalRegKeyValue);
                            return true;
                        };
                    }
                };
            }
            catch (Exception ex)
            {
                _Log.Error("RealTimeStats interval - Failed to read registry key", ex);
            }

            return false;
        }

        /// <summary>
        /// Returns true only for a DisableRealTimeStats value that parses as 0 or 1, and then
        /// reports the opposite as the enabled flag: 1 disables the feature and 0 enables it.
        /// </summary>
        private bool TryReadDisableRealTimeStatsRegKey(out bool enableRealTimeStats)
        {
            enableRealTimeStats = true;

            try
            {
                using (RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(REAL_TIME_STATS_KEY_PATH))
                {
                    if (baseKey != null)
                    {
                        object disableRealStatsKey = baseKey.GetValue(DISABLE_REAL_TIME_STATS);

                        int value;

                        if (disableRealStatsKey != null && int.TryParse(disableRealStatsKey.ToString(), out value))
                        {
                            // Values outside 0..1 count as no setting, so the caller falls back to
                            // the default.
                            if ( value > 1 || value < 0)
                            {
                                return false;
                            }

                            enableRealTimeStats = !Convert.ToBoolean(disableRealStatsKey);
                            return true;        
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _Log.Error("RealTimeStats interval - Failed to read registry key", ex);
            }

            return false;
        }

        /// <summary>
        /// Builds one entity per configuration whose query returns a paRecord as its first result;
        /// configurations with no result, or a result of another type, are skipped. An exception
        /// ends the loop and returns the entities collected so far.
        /// </summary>
        private List<RealTimeStatsEntity> GetEntities(List<RealTimeStatsConfiguration> realTimeStatsConfigarations)
        {
            List<RealTimeStatsEntity> entities = new List<RealTimeStatsEntity>();

            try
            {
                foreach (RealTimeStatsConfiguration configuration in realTimeStatsConfigarations)
                {
                    ResourceDescriptor rd = new ResourceDescriptor(configuration.TableName, configuration.RecordGuid, (RecordsDBQueryType) configuration.RecordsDBQueryType);

                    //make query to get data
                    paRecord paRecord = _RecordDB.Query(rd).FirstOrDefault() as paRecord;

                    if (paRecord != null)
                    {
                        RealTimeStatsEntity entity = new RealTimeStatsEntity()
                        {
                            TableName = paRecord.TableName,
                            RecordGuid = paRecord.recordGuid,
                            Columns = GetColumns(configuration.Columns, paRecord)
                        };

                        entities.Add(entity);
                    }
                }
            }
            catch (Exception ex)
            {
                _Log.Error("RealTimeStats - Failed to get entities", ex);
            }

            return entities;
        }

        /// <summary>
        /// Turns the record's properties and perf data into name/value columns. Property values are
        /// converted with ToString, and perf entries carry their fCurrentValue as text plus their
        /// Tag.
        /// </summary>
        private static List<RealTimeStatsColumn> GetColumns(string columns, paRecord paRecord)
        {
            paRecord.GetAllProperties(out Dictionary<string, object> properties, out Dictionary<string, PerfData> perfData);

            List<RealTimeStatsColumn> realTimeStatsColumns = new List<RealTimeStatsColumn>();

            // A column spec of exactly "*" selects every property and every perf entry.
            if (columns.CompareTo(ALL_COLUMNS) == 0)
            {
                realTimeStatsColumns.AddRange(properties.Select(p => new RealTimeStatsColumn(p.Key, p.Value.ToString())).ToList());
                realTimeStatsColumns.AddRange(perfData.Select(p => new RealTimeStatsColumn(p.Key, p.Value.fCurrentValue.ToString(), p.Value.Tag)).ToList());
            }
            else
            {
                // Otherwise the spec is split on commas and names are matched exactly, spaces
                // included: "CPU,Memory" keeps those two keys, while "CPU, Memory" would look for
                // " Memory".
                string[] columnsArr = columns.Split(COMMA_SEPERATOR);
                realTimeStatsColumns.AddRange(properties.Where(p => columnsArr.Contains(p.Key)).Select(p => new RealTimeStatsColumn(p.Key, p.Value.ToString())).ToList());
                realTimeStatsColumns.AddRange(perfData.Where(p => columnsArr.Contains(p.Key)).Select(p => new RealTimeStatsColumn(p.Key, p.Value.fCurrentValue.ToString(), p.Value.Tag)).ToList());
            }

            return realTimeStatsColumns;
        }
        /// <summary>
        /// Runs from both the start thread and the uploader timer. It sends the current entities,
        /// may take a new interval from the response, and re-arms the one-shot timer at the end
        /// unless uploads were disabled or the timer was disposed.
        /// </summary>
        private void UploadRealTimeStats(List<RealTimeStatsConfiguration> realTimeStatsConfigarations, int interval)
        {
            string logMessage = "RealTimeStats - Failed to upload data.";
            bool isDisabledResponse = false;

            try
            {
                List<RealTimeStatsEntity> entities = GetEntities(realTimeStatsConfigarations);

                if (entities != null && entities.Count > 0)
                {
                    RealTimeStatsObject data = new RealTimeStatsObject()
                    {
                        Entities = entities
                    };
                    // Without a session or organization context, the request is sent with
                    // Guid.Empty.
                    Guid? org = ZalriVioSession.Current?.OrganizationContext?.Organization?.OrganizationId;

                    RealTimeStatsUploadResponse response = _RealTimeStatsProvider.UploadRealTimeStats(new RealTimeStatsUploadRequest()
                    {
                        OrganizationId = org ?? Guid.Empty,
                        RealTimeStatsData = data
                    });

                    if (response == null)
                    {
                        _Log.Error(logMessage + "Response is null");
                    }
                    else
                    {
                        if (!response.IsUpload) 
                        { 
                            _Log.Error(logMessage);
                        }

                        // Applies the provider's latest interval only when the registry has not
                        // pinned one.
                        if (!_IsUploaderInterval) 
                        {
                            interval = (int)new TimeSpan(0, 0, response.UploadSecondsInterval).TotalMilliseconds;
                        }

                        if (IsDisabledResponse(response.UploadMethod))
                        {
                            isDisabledResponse = true;
                            StopManager();
                        }
                    }
                }
                else
                {
                    _Log.Debug(logMessage + "Entities are empty");
                }
            }
            catch (Exception ex)
            {
                _Log.Error(logMessage, ex);
            }

            // Runs after the try block, so failed or empty uploads still schedule the next attempt
            // with the current interval.
            if (!isDisabledResponse && _UploaderTimer != null && !_IsManagerUploaderTimerDisposed)
            { 
                _UploaderTimer.Change(interval, System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>
        /// Only when an uploader timer exists does this dispose it and clear the started flag;
        /// otherwise nothing changes.
        /// </summary>
        private void StopManager()
        {
            _Log.Debug("RealTimeStats - StopManager");
            if (_UploaderTimer != null)
            {
                _UploaderTimer.Dispose();
                _IsManagerUploaderTimerDisposed = true;
                _IsManagerStarted = false;
            }
        }

        #endregion StartStopManager

        #region IDisposable Members

        /// <summary>
        /// Stops uploading first and then disposes the hourly retry timer, setting its flag so a
        /// callback already running does not re-arm it.
        /// </summary>
        public void Dispose()
        {
            StopManager();
            if (_IfManagerStartedTimer != null)
            {
                _IfManagerStartedTimer.Dispose();
                _IsManagerIfStartedTimerDisposed = true;
            }
        }

        #endregion
    }
}
