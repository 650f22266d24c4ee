/*
 * Polls one NetScaler appliance through NetScalerCollectorProvider and turns the results into add,
 * update and remove batches for DataSampled subscribers. Start logs in, runs one full collection
 * synchronously, times it, and uses that duration plus optional registry values to pick the
 * intervals of three one-shot timers for consumption, statistics and advanced data. Each timer
 * callback fetches a partial snapshot and merges chosen fields into the long-lived ns object tree.
 * ProcessCycle then flattens that tree into GUID-keyed records and diffs them against the previous
 * cycle. The timer callbacks and Stop share o_lock, so timer-driven collections do not overlap,
 * and each timer is re-armed only after its own work finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Common;
using System.Threading;
using NetScaler.Objects;
using Microsoft.Win32;
using System.Diagnostics;

namespace NetScaler
{
    /// <summary>
    /// Owns one provider session and one appliance model; the public Enable/Disable/Kill methods
    /// pass straight through to the provider with their own credentials, independent of the polling
    /// timers.
    /// </summary>
    public class NetScalerDataCollector
    {
        private NetScalerCollectorProvider mNetScalerCollectorProvider;
        /// <summary>
        /// Serializes the three collection callbacks with each other and with Stop, so the shared
        /// ns tree and the disposed flags are never changed by two threads at once.
        /// </summary>
        private object o_lock = new object();

        //Default time intervals in seconds
        private const int DEFAULT_CONSUMPTION_INTERVAL = 10;
        /// <summary>
        /// Despite its name, this is the statistics interval chosen when the first collection took
        /// longer than 30 seconds and no registry value overrides it.
        /// </summary>
        private const int DEFAULT_ADVANCED_INTERVAL = 60;
        /// <summary>
        /// Despite its name, this is the advanced-data interval chosen when the first collection
        /// took longer than 30 seconds and no registry value overrides it.
        /// </summary>
        private const int DEFAULT_GENERAL_INTERVAL = 300;

        //Default difference time limits between 2 executions
        private const int MIN_RUN_DURATION = 10;
        /// <summary>
        /// Statistics interval used when the first collection took 30 seconds or less.
        /// </summary>
        private const int NORMAL_GENERAL_ADVANCE_DIFFERENCE = 30;
        /// <summary>
        /// Advanced-data interval used when the first collection took 30 seconds or less.
        /// </summary>
        private const int HIGH_GENERAL_ADVANCE_DIFFERENCE = 60;

        //min allowed interval in seconds
        private const int MIN_INTERVAL = 5;
        //max allowed interval in seconds (1 hour)
        private const int MAX_INTERVAL = 3600;
        //Minimum time between execution duration and returning to execution(in seconds)
        private const int MIN_RUN_AND_WAIT_INTERVAL = 30;
        /// <summary>
        /// Read from HKEY_LOCAL_MACHINE; each value under it is a whole number of seconds and is
        /// honoured only when it lies between MIN_INTERVAL and MAX_INTERVAL inclusive.
        /// </summary>
        private const string REG_PATH = @"SOFTWARE\CalnoRix\ZalriVio\Agent\NetScaler Data Collection";
        private const string CONSUMPTION_REG_KEY = "Resources Consumption Interval (seconds)";
        /// <summary>
        /// This value feeds _genetalInfoInterval, which in turn drives the statistics timer
        /// (_NSVersionTimer).
        /// </summary>
        private const string VERSION_REG_KEY = "General Info and Statistics Interval (seconds)";
        /// <summary>
        /// This value feeds _advancedDataInterval, which in turn drives the advanced-data timer
        /// (_generalInfoTimer).
        /// </summary>
        private const string GENERAL_REG_KEY = "Advanced data Interval (seconds)";

        //Collector timers
        private Timer _consumptionTimer;
        /// <summary>
        /// Fires OnStatisticsTimer, armed with _advancedRunInterval.
        /// </summary>
        private Timer _NSVersionTimer;
        /// <summary>
        /// Fires OnAdvancedTimer, armed with _generalInfoRunInterval.
        /// </summary>
        private Timer _generalInfoTimer;

        //Indicates if consumption timer is disposed
        private bool _consumptionTimerDisposed;
        //Indicates if statistics timer is disposed
        private bool _statisticsTimerDisposed;
        //Indicates if advanced timer is disposed
        private bool _advancedTimerDisposed;

        /// <summary>
        /// Interval values in seconds; each one holds either a valid registry value or, after
        /// CalculateIntervals, a default.
        /// </summary>
        private int _consumptionInterval;
        private int _genetalInfoInterval;
        private int _advancedDataInterval;

        /// <summary>
        /// True only when the matching registry value parsed and lay within 5 to 3600;
        /// CalculateIntervals then leaves the interval untouched.
        /// </summary>
        private bool _consumptionConfigRegistryOverrideEnabled;
        private bool _genetalInfoConfigRegistryOverrideEnabled;
        private bool _advancedDataConfigRegistryOverrideEnabled;

        /// <summary>
        /// The intervals as TimeSpans, used both to create the timers and to re-arm them after each
        /// run.
        /// </summary>
        private TimeSpan _consumptionRunInterval;
        private TimeSpan _advancedRunInterval;
        private TimeSpan _generalInfoRunInterval;

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        //Dictionary to save all NetScaler records
        private Dictionary<string, NetScalerRecord> netScalerRecords;

        //Dictionary to save all NetScaler records after every cycle, used to update known records
        private Dictionary<string, NetScalerRecord> netScalerRecordsAfterCycle;

        /// <summary>
        /// Fixed namespace GUID passed to GuidUtils.CreateByName for every record; changing it
        /// changes every record key this class produces.
        /// </summary>
        private static Guid hostNameGuid = new Guid("{9303E265-4F7A-49E1-9A04-F1E91E7CC6DE}");

        /// <summary>
        /// The persistent appliance model that every cycle merges into; it is the root of the
        /// record tree built in BuildRecordsAfterCycle.
        /// </summary>
        private NetScalerAppliance ns;

        /// <summary>
        /// The appliance name, stamped as NetScalerName onto every load balancer and gateway
        /// created by the GetOrAdd methods.
        /// </summary>
        private string loadBalancerName;

        /// <summary>
        /// each cycle we will keep difference NetScalerRecords which we will send via SampleDataTransferProvider
        /// </summary>
        public event Action<nsSmapleEventArgs> DataSampled;       

        /// <summary>
        /// Builds the provider and empty record dictionaries and reads the registry intervals; no
        /// connection is made until TestConnection or Start.
        /// </summary>
        public NetScalerDataCollector(string netScalerName, string serviceIp, string protocol, string user, string password)
        {
            this.mNetScalerCollectorProvider = new NetScalerCollectorProvider(netScalerName, serviceIp, protocol, user, password);
            this.netScalerRecords = new Dictionary<string, NetScalerRecord>();
            this.netScalerRecordsAfterCycle = new Dictionary<string, NetScalerRecord>();
            this.ns = new NetScalerAppliance() { NetScalerName = netScalerName, RecordName = netScalerName };
            this.loadBalancerName = netScalerName;

            // Only the override flags and raw values are set here; the final intervals are fixed
            // later in Start, once the first collection has been timed.
            this.ReadIntervalsFromRegistry();
        }
        /// <summary>
        /// Reads data collection timers and their configuration override flag from the registry.
        /// </summary>
        private void ReadIntervalsFromRegistry()
        {
            // Example: a registry value of 7200 parses but is above 3600, so the flag is false and
            // CalculateIntervals replaces the value with a default.
            this._consumptionConfigRegistryOverrideEnabled = TryReadValidInterval(CONSUMPTION_REG_KEY, out this._consumptionInterval);
            this._genetalInfoConfigRegistryOverrideEnabled = TryReadValidInterval(VERSION_REG_KEY, out this._genetalInfoInterval);
            this._advancedDataConfigRegistryOverrideEnabled = TryReadValidInterval(GENERAL_REG_KEY, out this._advancedDataInterval);
        }

        private bool TryReadValidInterval(string valueName, out int value)
        {
            return TryReadRegistryInt(valueName, out value) &&
                value >= MIN_INTERVAL && 
                value <= MAX_INTERVAL;
        }

        private bool TryReadRegistryInt(string valueName, out int value)
        {
            // Placeholder for the out parameter; when this method returns false the caller ignores
            // it, and a failed TryParse resets it to 0 anyway.
            value = 5;
            
            //Get registry key
            try
            {
                // OpenSubKey opens the key read-only and returns null when the key does not exist.
                using (var registryKey = Registry.LocalMachine.OpenSubKey(REG_PATH))
                {
                    //Registry key not found, no need try reading
                    if (null == registryKey) return false;
                    var tObj = registryKey.GetValue(valueName);

                    //Entry not found, no need to parse
                    if (null == tObj) return false;

                    //Try to convert the entry to int
                    return Int32.TryParse(tObj.ToString(), out value);
                }
            }
            catch (Exception ex)
            {
                // Any registry access failure is logged and treated as "no override", so the
                // defaults apply.
                logger.Error("Failed to read from registry key: " + valueName, ex);
            }

            return false;
        }

        /// <summary>
        /// Checks the credentials by logging in, reading the management IP and logging out again;
        /// on failure ip stays empty and errorType holds the provider's reason.
        /// </summary>
        public bool TestConnection(out NetScalerErrorType errorType, out string ip)
        {
            ip = string.Empty;
            bool connectionSucceeded = mNetScalerCollectorProvider.LoginService(out errorType);
            if (connectionSucceeded)
            {
                ip = mNetScalerCollectorProvider.GetManagementIP();
                this.mNetScalerCollectorProvider.LogoutService();
            }

            return connectionSucceeded;
        }

        /// <summary>
        /// Start blocks until the first full collection finishes, since that run is timed
        /// synchronously before any timer exists. A repeated call does not create duplicate timers:
        /// each timer is created only when it is null or was disposed by Stop, so Start after Stop
        /// builds fresh timers.
        /// </summary>
        public bool Start(out NetScalerErrorType errorType)
        {
            bool connectionSucceeded = mNetScalerCollectorProvider.LoginService(out errorType);
            if (connectionSucceeded)
            {
                // The first cycle raises DataSampled on the caller's thread, so subscribers should
                // be attached before Start.
                int runDuration = this.MeasureFirstCollectionDuration();
                this.CalculateIntervals(runDuration);

                if (_consumptionTimer == null || _consumptionTimerDisposed)
                {
                    // A period of Timeout.Infinite makes the timer fire once;
                    // CollectConsumptionData re-arms it in its finally block, so the next run
                    // starts a full interval after the previous one ended, and runs of the same
                    // timer never pile up.
                    _consumptionTimer = new Timer(OnConsumptionTimer, null, (int)_consumptionRunInterval.TotalMilliseconds, Timeout.Infinite);
                    _consumptionTimerDisposed = false;
                }

                if (_NSVersionTimer == null || _statisticsTimerDisposed)
                {
                    _NSVersionTimer = new Timer(OnStatisticsTimer, null, (int)_advancedRunInterval.TotalMilliseconds, Timeout.Infinite);
                    _statisticsTimerDisposed = false;
                }

                if (_generalInfoTimer == null || _advancedTimerDisposed)
                {
                    _generalInfoTimer = new Timer(OnAdvancedTimer, null, (int)_generalInfoRunInterval.TotalMilliseconds, Timeout.Infinite);
                    _advancedTimerDisposed = false;
                }
            }

            return connectionSucceeded;
        }
        /// <summary>
        /// calculate timers interval by the cycle duration
        /// </summary>
        /// <param name="runDurationInSeconds"></param>
        private void CalculateIntervals(int runDurationInSeconds)
        {
            //Note: default values are needed since the API request may fails,
            //it saves from running over and over again and flooding the NetScaler for no reason.
            if (runDurationInSeconds <= MIN_RUN_AND_WAIT_INTERVAL)
            {
                if(!_consumptionConfigRegistryOverrideEnabled)
                    _consumptionInterval = DEFAULT_CONSUMPTION_INTERVAL;
                if(!_genetalInfoConfigRegistryOverrideEnabled)
                    _genetalInfoInterval = NORMAL_GENERAL_ADVANCE_DIFFERENCE;
                if(!_advancedDataConfigRegistryOverrideEnabled)
                    _advancedDataInterval = HIGH_GENERAL_ADVANCE_DIFFERENCE;
            }

            //runs run longer than the minimum run time.
            else
            {
                if (!_consumptionConfigRegistryOverrideEnabled)
                    _consumptionInterval = DEFAULT_CONSUMPTION_INTERVAL;
                if (!_genetalInfoConfigRegistryOverrideEnabled)
                    _genetalInfoInterval = DEFAULT_ADVANCED_INTERVAL;
                if (!_advancedDataConfigRegistryOverrideEnabled)
                    _advancedDataInterval = DEFAULT_GENERAL_INTERVAL;
            }

            // Largest possible value is 3600 seconds, i.e. 3,600,000 ms, which fits the int casts
            // used when the timers are armed.
            _consumptionRunInterval = TimeSpan.FromSeconds(_consumptionInterval);
            _advancedRunInterval = TimeSpan.FromSeconds(_genetalInfoInterval);
            _generalInfoRunInterval = TimeSpan.FromSeconds(_advancedDataInterval);
        }

        /// <summary>
        /// Returns whole seconds, truncated: a run of 30.9 s yields 30 and so counts as a short run
        /// in CalculateIntervals.
        /// </summary>
        private int MeasureFirstCollectionDuration()
        {
            //run first full data collection, in order to monitor the time needed for the collection process in the NetScaler appliance.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            // Failures are caught inside CollectFirstData, so the time spent until the failure is
            // still measured and the timers are still started.
            this.CollectFirstData();

            stopwatch.Stop();
            return (int)stopwatch.Elapsed.TotalSeconds;
        }

        /// <summary>
        /// Runs without o_lock, since no timer exists yet while Start calls it.
        /// </summary>
        private void CollectFirstData()
        {
            try
            {
                NetScalerAppliance tempNS = mNetScalerCollectorProvider.GetFirstData();
                // Must run before UpdateFirstGateways, which copies ns.TimeZone onto each gateway;
                // the time zone is set here through UpdateConsumptionApplianceData.
                this.UpdateFirstApplianceData(tempNS);
                this.UpdateFirstLoadBalancers(tempNS.LoadBalancers);
                this.UpdateFirstGateways(tempNS.Gateways);
                this.ns.NICs = tempNS.NICs;
                this.ProcessCycle();
            }
            catch (Exception e)
            {
                //continue the execution even if there is an exception with some sample.
                logger.Error("NetScaler Data collector - Failed to get first data", e);
            }
        }
        /// <summary>
        /// Gathering appliance consumption data and NICs
        /// </summary>
        private void CollectConsumptionData()
        {
            lock (o_lock)
            {
                // A callback already queued when Stop ran waits on the lock, then sees the flag
                // here and exits without collecting or re-arming.
                if (_consumptionTimerDisposed)
                    return;

                try
                {
                    NetScalerAppliance tempNS = mNetScalerCollectorProvider.GetOnlyConsumptionData();
                    this.UpdateConsumptionApplianceData(tempNS);
                    // NICs are replaced as a whole list rather than merged, so NICs missing from
                    // this snapshot drop out of the next record set and are reported as removed.
                    this.ns.NICs = tempNS.NICs;
                    this.ProcessCycle();
                }
                catch (Exception e)
                {
                    //continue the execution even if there is an exception with some sample.
                    logger.Error("NetScaler Data collector - Failed to get consumption data", e);
                }
                finally
                {
                    // Re-arming happens even after a failed fetch, so polling continues at the
                    // normal interval; the flag check keeps a disposed timer from being touched.
                    if (!_consumptionTimerDisposed && _consumptionTimer != null)
                        _consumptionTimer.Change((int)_consumptionRunInterval.TotalMilliseconds, Timeout.Infinite);
                }
            }
        }
        /// <summary>
        /// Gathering appliance statistics for LB, GW, HDX
        /// </summary>
        private void CollectStatisticsData()
        {
            lock (o_lock)
            {
                if (_statisticsTimerDisposed)
                    return;

                try
                {
                    NetScalerAppliance tempNS = mNetScalerCollectorProvider.GetOnlyStatsData();
                    this.UpdateStatisticsApplianceData(tempNS);
                    this.UpdateStatisticsLoadBalancers(tempNS.LoadBalancers);
                    this.UpdateStatisticsGateways(tempNS.Gateways);
                    // HDX sessions are replaced wholesale each statistics run, unlike load
                    // balancers and gateways, which are merged by name.
                    this.ns.HDXSessions = tempNS.HDXSessions;
                    this.ProcessCycle();
                }
                catch (Exception e)
                {
                    //continue the execution even if there is an exception with some sample.
                    logger.Error("NetScaler Data collector - Failed to get stats data", e);
                }
                finally
                {
                    if (!_statisticsTimerDisposed && _NSVersionTimer != null)
                        _NSVersionTimer.Change((int)_advancedRunInterval.TotalMilliseconds, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Gathering advanced date like lb services, gateway certificate
        /// </summary>
        private void CollectAdvancedData()
        {
            lock (o_lock)
            {
                if (_advancedTimerDisposed)
                    return;

                try
                {
                    NetScalerAppliance tempNS = mNetScalerCollectorProvider.GetOnlyAdvancedData();
                    // Sets ns.TimeZone before UpdateAdvancedGateways copies it onto each gateway.
                    this.UpdateAdvancedApplianceData(tempNS);

                    //Merge with other known records where necessary
                    this.UpdateAdvancedLoadBalancers(tempNS.LoadBalancers);
                    this.UpdateAdvancedGateways(tempNS.Gateways);

                    this.ProcessCycle();
                }
                catch (Exception e)
                {
                    //continue the execution even if there is an exception with some sample.
                    logger.Error("NetScaler Data collector - Failed to get consumption data", e);
                }
                finally
                {
                    if (!_advancedTimerDisposed && _generalInfoTimer != null)
                        _generalInfoTimer.Change((int)_generalInfoRunInterval.TotalMilliseconds, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Copies only the fields the advanced fetch provides; the other appliance fields keep the
        /// values from earlier cycles.
        /// </summary>
        private void UpdateAdvancedApplianceData(NetScalerAppliance source)
        {
            this.ns.Version = source.Version;
            this.ns.DaysUntilNextCertificateExpiration = source.DaysUntilNextCertificateExpiration;
            this.ns.LicenseExpirationDate = source.LicenseExpirationDate;
            this.ns.DaysUntilNextLicenseExpiration = source.DaysUntilNextLicenseExpiration;
            this.ns.TimeZone = source.TimeZone;
        }

        /// <summary>
        /// The first snapshot fills the consumption fields plus the load balancer and gateway
        /// totals; the statistics-only fields wait for the first statistics run.
        /// </summary>
        private void UpdateFirstApplianceData(NetScalerAppliance source)
        {
            this.UpdateConsumptionApplianceData(source);
            this.ns.TotalLBs = source.TotalLBs;
            this.ns.TotalGWs = source.TotalGWs;
            this.ns.GWUp = source.GWUp;
            this.ns.GWDown = source.GWDown;
            this.ns.PercentageOfGwsUp = source.PercentageOfGwsUp;
        }

        private void UpdateConsumptionApplianceData(NetScalerAppliance source)
        {
            this.ns.ManagementIP = source.ManagementIP;
            this.ns.PacketCPU = source.PacketCPU;
            this.ns.MemoryUsedPercentage = source.MemoryUsedPercentage;
            this.ns.ManagementCPU = source.ManagementCPU;
            this.ns.StartTime = source.StartTime;
            this.ns.BytesIn = source.BytesIn;
            this.ns.BytesOut = source.BytesOut;
            this.ns.LastConfigDate = source.LastConfigDate;
            this.ns.LastSaveDate = source.LastSaveDate;
            this.ns.SavedConfig = source.SavedConfig;
            this.ns.DaysSinceLastSave = source.DaysSinceLastSave;
            this.ns.HostId = source.HostId;
            this.ns.HACurrentNodeState = source.HACurrentNodeState;
            this.ns.HAHeartbeatsRecieveRate = source.HAHeartbeatsRecieveRate;
            this.ns.HAHeartbeatsSendRate = source.HAHeartbeatsSendRate;
            this.ns.HASyncFailure = source.HASyncFailure;
            this.ns.HASystemState = source.HASystemState;
            this.ns.HASync = source.HASync;
            this.ns.HAPropagation = source.HAPropagation;
            this.ns.TimeZone = source.TimeZone;
        }

        private void UpdateStatisticsApplianceData(NetScalerAppliance source)
        {
            this.ns.TotalLBs = source.TotalLBs;
            this.ns.LBConnections = source.LBConnections;
            this.ns.LBUp = source.LBUp;
            this.ns.LBDown = source.LBDown;
            this.ns.SSLUsers = source.SSLUsers;
            this.ns.TotalGWs = source.TotalGWs;
            this.ns.GWUp = source.GWUp;
            this.ns.GWDown = source.GWDown;
            this.ns.HDXSessionsNumber = source.HDXSessionsNumber;
            this.ns.PercentageOfGwsUp = source.PercentageOfGwsUp;
            this.ns.PercentageOfLBsUp = source.PercentageOfLBsUp;
        }

        /// <summary>
        /// Each incoming load balancer is matched by RecordName to an existing one or newly added.
        /// Nothing in this class removes entries from ns.LoadBalancers, so a load balancer that no
        /// longer appears keeps its last values and stays in every later cycle.
        /// </summary>
        private void UpdateFirstLoadBalancers(List<LoadBalancer> loadBalancers)
        {
            foreach (var lb in loadBalancers)
            {
                LoadBalancer c = this.GetOrAddLoadBalancer(lb.RecordName);

                //Add more properties here if needed
                c.PrimaryIPAddress = lb.PrimaryIPAddress;
                c.PrimaryPort = lb.PrimaryPort;
                c.Protocol = lb.Protocol;
                c.ManagementIP = lb.ManagementIP;
            }
        }

        private void UpdateStatisticsLoadBalancers(List<LoadBalancer> loadBalancers)
        {
            foreach (var lb in loadBalancers)
            {
                LoadBalancer c = this.GetOrAddLoadBalancer(lb.RecordName);
                //Add more properties here if needed
                c.ActiveServices = lb.ActiveServices;
                c.PrimaryIPAddress = lb.PrimaryIPAddress;
                c.PrimaryPort = lb.PrimaryPort;
                c.BytesIn = lb.BytesIn;
                c.BytesOut = lb.BytesOut;
                c.Connections = lb.Connections;
                c.SurgeCount = lb.SurgeCount;
                c.HitRate = lb.HitRate;
                c.vServerHealth = lb.vServerHealth;
                c.InactiveServers = lb.InactiveServers;
                c.SpillOver = lb.SpillOver;
                c.Protocol = lb.Protocol;
                c.State = lb.State;
                c.LBMethod = lb.LBMethod;
                c.ManagementIP = lb.ManagementIP;
            }
        }

        /// <summary>
        /// Replaces the service and service-group lists wholesale; BuildRecordsAfterCycle later
        /// walks these lists to emit child records.
        /// </summary>
        private void UpdateAdvancedLoadBalancers(List<LoadBalancer> loadBalancers)
        {
            foreach (var lb in loadBalancers)
            {
                LoadBalancer c = this.GetOrAddLoadBalancer(lb.RecordName);
                //Add more properties here if needed
                c.LBServiceGroups = lb.LBServiceGroups;
                c.LBServices = lb.LBServices;
            }
        }

        /// <summary>
        /// Matching uses String.CompareTo, a culture-sensitive comparison. A new entry gets the
        /// appliance name as NetScalerName and is added to ns.LoadBalancers, so later passes find
        /// it.
        /// </summary>
        private LoadBalancer GetOrAddLoadBalancer(string recordName)
        {
            LoadBalancer c = ns.LoadBalancers.FirstOrDefault(x => x.RecordName.CompareTo(recordName) == 0);

            if (null == c)
            {
                c = new LoadBalancer();
                c.RecordName = recordName;
                c.NetScalerName = this.loadBalancerName;
                ns.LoadBalancers.Add(c);
            }

            return c;
        }

        private void UpdateFirstGateways(List<Gateway> gateways)
        {
            foreach (var al in gateways)
            {
                Gateway g = this.GetOrAddGateway(al.RecordName);
                g.State = al.State;
                g.IPAddress = al.IPAddress;
                g.Port = al.Port;
                g.ManagementIP = al.ManagementIP;
                // Depends on ns.TimeZone having been set earlier in the same cycle.
                g.TimeZone = this.ns.TimeZone;
            }
        }

        private void UpdateStatisticsGateways(List<Gateway> gateways)
        {
            foreach (var al in gateways)
            {
                Gateway g = this.GetOrAddGateway(al.RecordName);
                //Add more properties here if needed
                g.State = al.State;
                g.IPAddress = al.IPAddress;
                g.Port = al.Port;
                g.RequestsRate = al.RequestsRate;
                g.ResponsesRate = al.ResponsesRate;
                g.BytesOut = al.BytesOut;
                g.BytesIn = al.BytesIn;
                g.CurrentUsers = al.CurrentUsers;
                g.ManagementIP = al.ManagementIP;
            }
        }

        private void UpdateAdvancedGateways(List<Gateway> gateways)
        {
            foreach (var al in gateways)
            {
                Gateway g = this.GetOrAddGateway(al.RecordName);
                //Add more properties here if needed
                g.LDAPServer = al.LDAPServer;
                g.LDAPServerPort = al.LDAPServerPort;
                g.LDAPAdministratorBind = al.LDAPAdministratorBind;
                g.CertificateName = al.CertificateName;
                g.TimeZone = this.ns.TimeZone;
                g.CertificateExpirationDate = al.CertificateExpirationDate;
                g.DaysUntilcertificateexpiration = al.DaysUntilcertificateexpiration;
                g.PolicyName = al.PolicyName;
                g.StoreFrontAddress = al.StoreFrontAddress;
                g.SSODomain = al.SSODomain;
                g.ICAProxy = al.ICAProxy;
                g.ManagementIP = al.ManagementIP;
                g.STAs = al.STAs;
            }
        }

        /// <summary>
        /// Same lookup-or-create rule as GetOrAddLoadBalancer, applied to ns.Gateways.
        /// </summary>
        private Gateway GetOrAddGateway(string recordName)
        {
            Gateway g = this.ns.Gateways.FirstOrDefault(x => x.RecordName.CompareTo(recordName) == 0);

            if (null == g)
            {
                g = new Gateway() { RecordName = recordName, NetScalerName = this.loadBalancerName };
                this.ns.Gateways.Add(g);
            }

            return g;
        }

        /// <summary>
        /// after completion of proccesing a batch of data, this function builds the GUIDs of the records
        /// populates the records that needs to be populated
        /// and raises the data sampled event
        /// </summary>
        private void ProcessCycle()
        {
            //create new hash table with new records and GUIDs
            BuildRecordsAfterCycle();

            //find deltas and call event
            nsSmapleEventArgs nsSmapleEventArgs = BuildSampleEventArgs();

            OnDataSampled(nsSmapleEventArgs);
        }

        /// <summary>
        /// add new records, update existing records, remove non existing records and creates a struct containing them, returns the struct
        /// </summary>
        private nsSmapleEventArgs BuildSampleEventArgs()
        {
            // Each cycle reports every current record either as ToAdd (key not seen before) or as
            // ToUpdate (key already known), whether or not its values changed; ToRemove holds the
            // known keys absent from this cycle.
            nsSmapleEventArgs nsSmapleEventArgs = new nsSmapleEventArgs();

            lock (netScalerRecords)
            {

                //find missing records, and remove them
                foreach (string key in netScalerRecords.Keys)
                {
                    if (!netScalerRecordsAfterCycle.ContainsKey(key))
                    {
                        NetScalerRecord r = netScalerRecords[key];
                        nsSmapleEventArgs.ToRemove.Add(r);

                    }
                }

                foreach (NetScalerRecord r in nsSmapleEventArgs.ToRemove)
                {
                    bool sucess = netScalerRecords.Remove(r.GetGuidString());
                }

                //find more 
                foreach (NetScalerRecord source in netScalerRecordsAfterCycle.Values)
                {
                    NetScalerRecord updated;
                    string newGUIDString = source.GetGuidString();

                    if (!netScalerRecords.TryGetValue(newGUIDString, out updated))
                    {
                        //add
                        nsSmapleEventArgs.ToAdd.Add(source);
                        // The record object from this cycle becomes the stored instance, and later
                        // cycles update it in place through UpdateRecord.
                        netScalerRecords.Add(newGUIDString, source);
                    }
                    else
                    {
                        //update
                        updated.UpdateRecord(source);
                        nsSmapleEventArgs.ToUpdate.Add(updated);
                    }
                }
            }

            return nsSmapleEventArgs;
        }

        /// <summary>
        /// builds Dictionary containing all records and subrecords with GUIDs based on names
        /// </summary>
        private void BuildRecordsAfterCycle()
        {
            lock (netScalerRecordsAfterCycle)
            {
                // Cleared each cycle, so the set reflects only what the current ns tree holds.
                netScalerRecordsAfterCycle.Clear();

                //create ns
                string ns_guid = this.AddRecord(ns, string.Empty);

                foreach (var lb in ns.LoadBalancers)
                {
                    //add lb, update lb.GUIDString
                    string lb_guid = this.AddRecord(lb, ns_guid);

                    foreach (LBServiceGroup lbsg in lb.LBServiceGroups)
                    {
                        //add lbservicegroup
                        string lbsg_guid = this.AddRecord(lbsg, lb_guid);

                        foreach (LBService lbs in lbsg.LBServices)
                        {
                            //add lbservice
                            lbs.ServiceGroupGuid = lbsg_guid;
                            string lbs_guid = this.AddRecord(lbs, lb_guid);

                        }
                    }

                    foreach (LBService lbs in lb.LBServices)
                    {
                        //add lbservice
                        string lbs_guid = this.AddRecord(lbs, lb_guid);

                    }

                }

                foreach (HDXSession hdxSession in ns.HDXSessions)
                {
                    //add hdx session
                    string hdx_guid = this.AddRecord(hdxSession, ns_guid);
                }

                foreach (var gw in ns.Gateways)
                {
                    //add gateway, update gw.GUIDString
                    string gw_guid = this.AddRecord(gw, ns_guid);

                    foreach (var sta in gw.STAs)
                    {
                        //add sta
                        string sta_guid = this.AddRecord(sta, gw_guid);

                    }
                }

                foreach (NIC nic in ns.NICs)
                {
                    //add nics
                    string nic_guid = this.AddRecord(nic, ns_guid);
                }
            }
        }

        /// <summary>
        /// Sets the parent link and GeneratedGuid from hostNameGuid and record.Identity, then
        /// indexes the record by its GUID string. When that key is already present the first record
        /// wins, the later one is only logged at debug level, and the shared key is still returned
        /// so children attach to it.
        /// </summary>
        private string AddRecord(NetScalerRecord record, string parentGuid)
        {
            record.ParentGuid = parentGuid;
            record.GeneratedGuid = GuidUtils.CreateByName(hostNameGuid, record.Identity);
            string guid = record.GetGuidString();

            if (!netScalerRecordsAfterCycle.ContainsKey(guid))
                netScalerRecordsAfterCycle.Add(guid, record);
            else
                logger.Debug(string.Format("Try to add NetScaler record with existing key. Record Type:{0} Name:{1}", record.NetScalerType, record.RecordName));

            return guid;
        }

        /// <summary>
        /// send event with "deltas". will contain all records on 1st cycle
        /// </summary>
        /// <param name="e"></param>
        private void OnDataSampled(nsSmapleEventArgs e)
        {
            if (DataSampled != null)
            {
                DataSampled(e);
            }
        }

        /// <summary>
        /// Taking o_lock makes Stop wait for a running collection to finish before the timers are
        /// disposed. Flags are set before Dispose so queued callbacks exit early. LogoutService
        /// runs outside the try, so the session is closed even if disposing a timer throws.
        /// </summary>
        public void Stop()
        {
            try
            {
                lock (o_lock)
                {
                    if (!_consumptionTimerDisposed)
                    {
                        _consumptionTimerDisposed = true;
                        if (_consumptionTimer != null)
                            _consumptionTimer.Dispose();
                    }

                    if (!_statisticsTimerDisposed)
                    {
                        _statisticsTimerDisposed = true;
                        if (_NSVersionTimer != null)
                            _NSVersionTimer.Dispose();
                    }

                    if (!_advancedTimerDisposed)
                    {
                        _advancedTimerDisposed = true;
                        if (_generalInfoTimer != null)
                            _generalInfoTimer.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Faild to dispose timers", ex);
            }
            this.mNetScalerCollectorProvider.LogoutService();
        }

        public void EnableLoadBalancer(string name, string userName, string password)
        {
            mNetScalerCollectorProvider.EnableLoadBalancer(name, userName, password);
        }

        public void DisableLoadBalancer(string name, string userName, string password)
        {
            mNetScalerCollectorProvider.DisableLoadBalancer(name, userName, password);
        }

        public void EnableLBService(string name, string userName, string password)
        {
            mNetScalerCollectorProvider.EnableLBService(name, userName, password);
        }

        public void DisableLBService(string name, string userName, string password)
        {
            mNetScalerCollectorProvider.DisableLBService(name, userName, password);
        }

        public void EnableLBServiceGroup(string name, string userName, string password)
        {
            mNetScalerCollectorProvider.EnableLBServiceGroup(name, userName, password);
        }

        public void DisableLBServiceGroup(string name, string userName, string password)
        {
            mNetScalerCollectorProvider.DisableLBServiceGroup(name, userName, password);
        }

        public void EnableGateway(string name, string userName, string password)
        {
            mNetScalerCollectorProvider.EnableGateway(name, userName, password);
        }

        public void DisableGateway(string name, string userName, string password)
        {
            mNetScalerCollectorProvider.DisableGateway(name, userName, password);
        }

        /// <summary>
        /// Passes through to the provider with the given credentials, like the Enable and Disable
        /// methods above.
        /// </summary>
        public void KillICASession(string name, string userName, string password)
        {
            mNetScalerCollectorProvider.KillICASession(name, userName, password);
        }

        /// <summary>
        /// Asks the provider directly, independent of the HostId cached on ns by the consumption
        /// cycle.
        /// </summary>
        public string GetHostId()
        {
            return this.mNetScalerCollectorProvider.GetHostId();
        }

        /// <summary>
        /// Timer callbacks run on thread-pool threads; the collectors they call take o_lock
        /// themselves.
        /// </summary>
        private void OnConsumptionTimer(object state)
        {
            CollectConsumptionData();
        }

        private void OnStatisticsTimer(object state)
        {
            CollectStatisticsData();
        }

        private void OnAdvancedTimer(object state)
        {
            CollectAdvancedData();
        }
    }
}
