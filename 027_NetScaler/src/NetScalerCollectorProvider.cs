/*
 * Collects monitoring data from one NetScaler appliance through a NetScalerAPI wrapper and turns
 * it into a NetScalerAppliance record with nested load balancer, service group, service, gateway,
 * STA, NIC and HDX session records. Each of the four public GetData entry points gathers its own
 * slice: first inventory, live statistics, consumption, or advanced configuration. Each one starts
 * independent fetchers as parallel tasks, waits for all of them, attaches the lists to one
 * appliance object and then runs a matching aggregation step that derives totals and percentages.
 * Every record carries the collector's name and most also carry the management IP. The single API
 * object is shared by all concurrent tasks, and the control methods send one command each with
 * caller-supplied credentials.
 */
using com.citrix.netscaler.nitro.resource.config.authentication;
using com.citrix.netscaler.nitro.resource.config.basic;
using com.citrix.netscaler.nitro.resource.config.ha;
using com.citrix.netscaler.nitro.resource.config.lb;
using com.citrix.netscaler.nitro.resource.config.ns;
using com.citrix.netscaler.nitro.resource.config.ssl;
using com.citrix.netscaler.nitro.resource.config.system;
using com.citrix.netscaler.nitro.resource.config.vpn;
using com.citrix.netscaler.nitro.resource.stat.basic;
using com.citrix.netscaler.nitro.resource.stat.ha;
using com.citrix.netscaler.nitro.resource.stat.lb;
using com.citrix.netscaler.nitro.resource.stat.network;
using com.citrix.netscaler.nitro.resource.stat.system;
using com.citrix.netscaler.nitro.resource.stat.vpn;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace NetScaler
{
    /// <summary>
    /// Builds monitoring records for one appliance; an instance is bound to a single management IP
    /// and set of credentials for its whole life, fixed in the constructor.
    /// </summary>
    public class NetScalerCollectorProvider
    {
        /// <summary>
        /// Bits in a byte; the rate conversions below write the literal 8 instead of this constant.
        /// </summary>
        private const int BitsPerByte = 8;
        /// <summary>
        /// Pattern for appliance timestamps: abbreviated day name, abbreviated month, day without
        /// padding, 24-hour time, four-digit year, separated by single spaces; the GetApplianceData
        /// overload that takes an nsconfig repeats it as a literal.
        /// </summary>
        private const string ApplianceDateFormat = "ddd MMM d HH:mm:ss yyyy";
        /// <summary>
        /// Pattern for certificate expiry text; the same string is passed as a literal when parsing
        /// clientcertnotafter in GetGatewayAdvancedData.
        /// </summary>
        private const string CertificateDateFormat = "MMM d HH:mm:ss yyyy Z";

        /// <summary>
        /// Shared by all parallel fetch tasks started from one GetData call, so every method here
        /// reaches the appliance through this one instance.
        /// </summary>
        private readonly NetScalerAPI Api;
        /// <summary>
        /// Display name copied into the NetScalerName field of every record this class creates.
        /// </summary>
        private readonly string NetScalerName;
        /// <summary>
        /// Address the API connects to; also copied into records and used to pick this node out of
        /// the HA node list.
        /// </summary>
        private readonly string ManagementIP;

        /// <summary>
        /// Credentials go only to the API object; the IP and name are kept here so that they can be
        /// stamped on every record that is built.
        /// </summary>
        public NetScalerCollectorProvider(string netScalerName, string serviceIp, string protocol, string user, string password)
        {
            Api = new NetScalerAPI(serviceIp, protocol, user, password);
            ManagementIP = serviceIp;
            NetScalerName = netScalerName;
        }

        #region Service Control

        /// <summary>
        /// One static logger for the class; the fetch and aggregation helpers log their caught
        /// exceptions here instead of rethrowing them.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Passes straight to the API login and reports the failure category through errorType; the
        /// result is whatever Api.Login returns.
        /// </summary>
        public bool LoginService(out NetScalerErrorType errorType)
        {
            return Api.Login(out errorType);
        }

        /// <summary>
        /// Ends the API session; nothing in this class calls it, so the caller decides when
        /// collection stops.
        /// </summary>
        public void LogoutService()
        {
            Api.Logout();
        }
        #endregion

        /// <summary>
        /// Returns the management IP given to the constructor, unchanged.
        /// </summary>
        public string GetManagementIP()
        {
            return ManagementIP;
        }

        #region GetData
        /// <summary>
        /// Inventory pass: appliance identity and HA state, load balancer and gateway lists, and
        /// NIC traffic, fetched in parallel and then aggregated.
        /// </summary>
        public NetScalerAppliance GetFirstData()
        {
            NetScalerAppliance appliance = new NetScalerAppliance();

            List<Task> taskList = new List<Task>();

            List<LoadBalancer> lbs = null;
            List<Gateway> gws = null;
            List<NIC> nics = null;

            // The nsconfig object is fetched once on the calling thread before any task starts, so
            // the appliance task reads a value that is already complete; a failed or differently
            // typed result becomes null through the as-cast.
            object systemResult = Api.TryGetFromAPI(Api.GetNsConfig);
            nsconfig systemConfig = systemResult as nsconfig;
            // This task replaces the appliance object created above, so fields must only be set on
            // it after WaitAll; anything written to it earlier would be lost.
            taskList.Add(Task.Factory.StartNew(() =>
            {
                appliance = GetApplianceData(systemConfig);
            }));

            taskList.Add(Task.Factory.StartNew(() =>
            {
                lbs = GetLoadBalancersData();
            }));

            taskList.Add(Task.Factory.StartNew(() =>
            {
                gws = GetGatewayData();
            }));

            taskList.Add(Task.Factory.StartNew(() =>
            {
                nics = GetNicsData();
            }));

            // Blocks until all four fetchers finish; if any task throws, WaitAll raises an
            // AggregateException and no appliance is returned.
            Task.WaitAll(taskList.ToArray());

            // The lists are attached only after the wait, because the lambdas assign the captured
            // locals and those are only reliable once every task has completed.
            appliance.NICs = nics;
            appliance.LoadBalancers = lbs;
            appliance.Gateways = gws;
            // Runs after the lists are attached, since the totals and gateway percentages are
            // computed from them.
            AggregationData(appliance);

            return appliance;
        }
        /// <summary>
        /// Live statistics pass: load balancer and gateway counters plus HDX sessions, collected in
        /// parallel and summarised by AggregationStatsData; no appliance identity fields are
        /// fetched here.
        /// </summary>
        public NetScalerAppliance GetOnlyStatsData()
        {
            List<Task> taskList = new List<Task>();

            NetScalerAppliance result = new NetScalerAppliance();
            List<LoadBalancer> lbs = null;
            List<HDXSession> hdxSessions = null;
            List<Gateway> gws = null;

            taskList.Add(Task.Factory.StartNew(() =>
            {
                lbs = GetLoadBalancersStatsData();
            }));

            taskList.Add(Task.Factory.StartNew(() =>
            {
                gws = GetGatewayStatsData();
            }));

            taskList.Add(Task.Factory.StartNew(() =>
            {
                hdxSessions = GetHdxSessionsData();
            }));

            // Waits for all three fetchers before the captured lists are read; an exception in any
            // task surfaces here as an AggregateException.
            Task.WaitAll(taskList.ToArray());

            result.LoadBalancers = lbs;
            result.HDXSessions = hdxSessions;
            result.Gateways = gws;
            AggregationStatsData(result);

            return result;
        }

        /// <summary>
        /// Consumption pass: appliance data plus NIC traffic, with the NIC byte rates summed into
        /// appliance totals.
        /// </summary>
        public NetScalerAppliance GetOnlyConsumptionData()
        {
            List<Task> taskList = new List<Task>();

            NetScalerAppliance appliance = new NetScalerAppliance();
            List<NIC> nics = null;

            // Fetched before the tasks start for the same reason as in GetFirstData: the appliance
            // task needs a finished config object.
            object systemResult = Api.TryGetFromAPI(Api.GetNsConfig);
            nsconfig systemConfig = systemResult as nsconfig;
            taskList.Add(Task.Factory.StartNew(() =>
            {
                appliance = GetApplianceData(systemConfig);
            }));

            taskList.Add(Task.Factory.StartNew(() =>
            {
                nics = GetNicsData();
            }));

            // The appliance local is reassigned inside the first task, so NICs are attached only
            // after the wait.
            Task.WaitAll(taskList.ToArray());
            appliance.NICs = nics;

            AggregationConsumptionData(appliance);

            return appliance;
        }

        /// <summary>
        /// Advanced pass: version and license expiry, per load balancer service groups and
        /// services, and per gateway authentication, certificate, session policy and STA details.
        /// </summary>
        public NetScalerAppliance GetOnlyAdvancedData()
        {
            List<Task> taskList = new List<Task>();

            NetScalerAppliance appliance = new NetScalerAppliance();
            List<LoadBalancer> lbs = null;
            List<Gateway> gws = null;

            object systemResult = Api.TryGetFromAPI(Api.GetNsConfig);
            nsconfig systemConfig = systemResult as nsconfig;
            taskList.Add(Task.Factory.StartNew(() =>
            {
                // Calls the overload taking a string, which reads version and license data instead
                // of stats and HA state; only the timezone is taken from the config, and it is
                // null when the config could not be fetched.
                appliance = GetApplianceData(systemConfig == null ? null : systemConfig.timezone);
            }));

            taskList.Add(Task.Factory.StartNew(() =>
            {
                lbs = GetLoadBalancersAdvancedData();
            }));

            taskList.Add(Task.Factory.StartNew(() =>
            {
                gws = GetGatewayAdvancedData();
            }));

            // Waits for every task, so the lists read next are complete; a failing task raises an
            // AggregateException here.
            Task.WaitAll(taskList.ToArray());
            appliance.LoadBalancers = lbs;
            appliance.Gateways = gws;

            // Derives the nearest certificate expiry from the gateway list attached just above.
            AggregationAdvancedData(appliance);

            return appliance;
        }
        #endregion

        #region Source Control

        /// <summary>
        /// Each control method wraps one API command in TryGetFromAPI with the caller's credentials
        /// and discards the result, so the caller learns nothing about success from the return
        /// value.
        /// </summary>
        public void EnableLoadBalancer(string name, string userName, string password)
        {
            object result = Api.TryGetFromAPI(() => { return Api.EnableLoadBalancer(name); }, userName, password);
        }

        public void DisableLoadBalancer(string name, string userName, string password)
        {
            object result = Api.TryGetFromAPI(() => { return Api.DisableLoadBalancer(name); }, userName, password);
        }

        public void EnableLBService(string name, string userName, string password)
        {
            object result = Api.TryGetFromAPI(() => { return Api.EnableLBService(name); }, userName, password);
        }

        public void DisableLBService(string name, string userName, string password)
        {
            object result = Api.TryGetFromAPI(() => { return Api.DisableLBService(name); }, userName, password);
        }

        public void EnableLBServiceGroup(string name, string userName, string password)
        {
            object result = Api.TryGetFromAPI(() => { return Api.EnableLBServiceGroup(name); }, userName, password);
        }

        public void DisableLBServiceGroup(string name, string userName, string password)
        {
            object result = Api.TryGetFromAPI(() => { return Api.DisableLBServiceGroup(name); }, userName, password);
        }

        public void EnableGateway(string name, string userName, string password)
        {
            object result = Api.TryGetFromAPI(() => { return Api.EnableGateway(name); }, userName, password);
        }

        public void DisableGateway(string name, string userName, string password)
        {
            object result = Api.TryGetFromAPI(() => { return Api.DisableGateway(name); }, userName, password);
        }

        public void KillICASession(string name, string userName, string password)
        {
            object result = Api.TryGetFromAPI(() => { return Api.KillICASession(name); }, userName, password);
        }
        #endregion

        /// <summary>
        /// Returns the host field of the hardware record, or an empty string when the call yields
        /// null or an object of another type.
        /// </summary>
        public string GetHostId()
        {
            object result = Api.TryGetFromAPI(Api.GetHostID);
            nshardware systemHAEntityResult = result as nshardware;
            if (systemHAEntityResult != null)
            {
                return systemHAEntityResult.host;
            }
            return String.Empty;
        }

        #region Private Methods

        /// <summary>
        /// Builds the appliance identity, configuration timestamps, CPU and memory stats and HA
        /// state; each source is optional, and a missing or failed call leaves its fields at their
        /// defaults.
        /// </summary>
        private NetScalerAppliance GetApplianceData(nsconfig systemConfig)
        {
            NetScalerAppliance netScalerAppliance = new NetScalerAppliance();
            netScalerAppliance.NetScalerName = netScalerAppliance.RecordName = NetScalerName;
            netScalerAppliance.ManagementIP = ManagementIP;
            // Makes its own hardware call through GetHostId, so every appliance built here costs
            // one extra API round trip.
            netScalerAppliance.HostId = GetHostId();

            object result;
            if (systemConfig != null)
            {
                netScalerAppliance.TimeZone = systemConfig.timezone;
                // lastConfigDate stays default(DateTime) when the change time is missing or does
                // not match the pattern, and the save-date branch below still uses it in that
                // case.
                if (DateHelper(systemConfig.lastconfigchangedtime, "ddd MMM d HH:mm:ss yyyy", out DateTime lastConfigDate))
                {
                    netScalerAppliance.LastConfigDate = lastConfigDate;
                }

                if (DateHelper(systemConfig.lastconfigsavetime, "ddd MMM d HH:mm:ss yyyy", out DateTime lastSaveDate))
                {
                    netScalerAppliance.LastSaveDate = lastSaveDate;
                    // DayDiff subtracts the save date from the change date and truncates to whole
                    // days; a change made 2.5 days after the last save gives 2, and a change
                    // before the save gives a negative count.
                    netScalerAppliance.DaysSinceLastSave = DayDiff(lastSaveDate, lastConfigDate);
                }
                // Inverted because the flag means unsaved changes exist; a null flag stays null so
                // that an unknown state is not reported as saved.
                netScalerAppliance.SavedConfig = systemConfig.configchanged == null ? null : !systemConfig.configchanged;
            }

            result = null;
            // The try/catch makes a failed stats call leave the CPU, memory and start time fields
            // unset instead of failing the whole appliance.
            try
            {
                result = Api.TryGetFromAPI(Api.GetSystemStats);
            }
            catch
            {
            }
            system_stats systemStatsResult = result as system_stats;
            if (systemStatsResult != null)
            {
                netScalerAppliance.PacketCPU = systemStatsResult.pktcpuusagepcnt;
                netScalerAppliance.MemoryUsedPercentage = systemStatsResult.memusagepcnt;
                netScalerAppliance.ManagementCPU = systemStatsResult.mgmtcpuusagepcnt;
                if (DateHelper(systemStatsResult.starttime, "ddd MMM d HH:mm:ss yyyy", out DateTime startTime))
                {
                    netScalerAppliance.StartTime = startTime;
                }
            }

            result = null;
            try
            {
                result = Api.TryGetFromAPI(Api.GetHANodeStats);
            }
            catch
            {
            }
            // The as-cast also covers a result of the wrong type, not only null.
            hanode_stats systemHAEntityResult = result as hanode_stats;
            if (systemHAEntityResult != null)
            {
                netScalerAppliance.HACurrentNodeState = systemHAEntityResult.hacurmasterstate;
                netScalerAppliance.HAHeartbeatsRecieveRate = systemHAEntityResult.hapktrxrate;
                netScalerAppliance.HAHeartbeatsSendRate = systemHAEntityResult.hapkttxrate;
                netScalerAppliance.HASyncFailure = systemHAEntityResult.haerrsyncfailure;
                netScalerAppliance.HASystemState = systemHAEntityResult.hacurstate;
            }

            result = null;
            try
            {
                // Also wrapped in an empty catch, so missing HA configuration only leaves the
                // HASync and HAPropagation fields unset.
                result = Api.TryGetFromAPI(Api.GetHaNode);
            }
            catch
            {
            }
            var systemHaNodes = result as hanode[];
            if (systemHaNodes != null)
            {
                // Picks the HA entry whose ipaddress equals this collector's management IP
                // (ordinal string Equals); when no entry matches, the sync and propagation fields
                // stay unset.
                hanode systemHaNode = systemHaNodes.FirstOrDefault(hn => hn.ipaddress.Equals(netScalerAppliance.ManagementIP));
                if (systemHaNode != null)
                {
                    netScalerAppliance.HASync = systemHaNode.hasync;
                    netScalerAppliance.HAPropagation = systemHaNode.haprop;
                }
            }

            return netScalerAppliance;
        }

        /// <summary>
        /// Overload used by the advanced pass: sets name, version text with everything from the
        /// first comma on removed, the earliest license expiry with days remaining, and the
        /// timezone passed in. ManagementIP is not set here.
        /// </summary>
        private NetScalerAppliance GetApplianceData(string timezone)
        {
            NetScalerAppliance netScalerAppliance = new NetScalerAppliance();
            netScalerAppliance.NetScalerName = netScalerAppliance.RecordName = NetScalerName;

            nsversion systemVersionResult = Api.TryGetFromAPI(Api.GetNsVersion) as nsversion;
            if (systemVersionResult != null)
            {
                netScalerAppliance.Version = VersionHelper(systemVersionResult.version);
            }

            // When no license date can be read, both expiry fields stay unset.
            if (DateHelper(out DateTime expirationDate))
            {
                netScalerAppliance.LicenseExpirationDate = expirationDate;
                netScalerAppliance.DaysUntilNextLicenseExpiration = GetDaysUntilNextLicenseExpiration(expirationDate);
            }

            netScalerAppliance.TimeZone = timezone;
            return netScalerAppliance;
        }

        /// <summary>
        /// Truncates toward zero: 10.7 days ahead gives 10, half a day ago gives 0, and 3.2 days
        /// ago gives -3.
        /// </summary>
        private int? GetDaysUntilNextLicenseExpiration(DateTime expirationDate)
        {
            try
            {
                TimeSpan diff = expirationDate - DateTime.Now;
                return (int)diff.TotalDays;
            }
            catch (Exception ex)
            {
                logger.Error("NetScaler: Failed to calculate days until next license expiration", ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the earliest date found in all license files and true, or false with
        /// DateTime.Now in the out value when no dates were found; callers must check the return
        /// value before using the date.
        /// </summary>
        private bool DateHelper(out DateTime expirationDate)
        {
            bool versionFound = false;
            expirationDate = DateTime.Now;
            List<DateTime> allDates = GetAllDates();
            if (allDates.Count >= 1)
            {
                versionFound = true;
                expirationDate = allDates.First();

                // Linear minimum scan starting from the first element; with dates at +40, +5 and
                // +90 days it keeps +5.
                for (int i = 1; i < allDates.Count; i++)
                {
                    DateTime currentDate = allDates[i];
                    if (currentDate < expirationDate)
                    {
                        expirationDate = currentDate;
                    }
                }
            }
            return versionFound;
        }

        /// <summary>
        /// Reads the file list and collects dates from every entry whose filemode is null; each
        /// such file costs one more API call in ChekDatesInlicenseFile.
        /// </summary>
        private List<DateTime> GetAllDates()
        {
            List<DateTime> allDates = new List<DateTime>();
            // The as-cast already yields a systemfile array or null, so the check and cast below
            // only test that same value again.
            object fileResult = Api.TryGetFromAPI(Api.GetSystemFile) as systemfile[];
            if (fileResult as systemfile[] != null)
            {
                foreach (systemfile file in (systemfile[])fileResult)
                {
                    if (file.filemode == null)
                    {
                        allDates.AddRange(ChekDatesInlicenseFile(file.filename));
                    }
                }
            }

            return allDates;
        }

        /// <summary>
        /// Downloads one file, decodes its base64 content as UTF-8, splits it on backslashes and
        /// parses a date from the tail of each segment containing INCREMENT. Any exception ends the
        /// scan, gets logged, and the dates gathered so far are returned.
        /// </summary>
        private List<DateTime> ChekDatesInlicenseFile(string licenseFile)
        {
            List<DateTime> allDates = new List<DateTime>();
            try
            {
                object result = Api.TryGetFromAPI(() => { return Api.GetLicenseFile(licenseFile); });
                if (result != null)
                {
                    // Expects JSON holding a systemfile array whose first element has a base64
                    // filecontent string; a different shape throws and is caught below.
                    byte[] data = Convert.FromBase64String(((JObject)JsonConvert.DeserializeObject(result.ToString()))["systemfile"][0]["filecontent"].Value<string>());
                    string decodedString = Encoding.UTF8.GetString(data);

                    string[] decodedLicense = decodedString.Split('\\');
                    foreach (string line in decodedLicense)
                    {
                        if (line.Contains("INCREMENT"))
                        {
                            // Keeps only the last 14 characters of the segment; a segment shorter
                            // than 14 makes Remove throw, which ends the whole file through the
                            // catch.
                            string stripped = line.Remove(0, line.Length - 14);
                            // Of those 14 characters, the two at positions 11 and 12 are removed,
                            // leaving 12 characters that are parsed with invariant culture; text
                            // that does not parse is skipped silently.
                            if (DateTime.TryParse(stripped.Remove(stripped.Length - 3, 2), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                            {
                                allDates.Add(date);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("NetScaler: Failed to convert license file - " + licenseFile, ex);
            }

            return allDates;
        }

        /// <summary>
        /// Cuts the version string at the first comma: "A, B" becomes "A", and a string without a
        /// comma is returned whole.
        /// </summary>
        private string VersionHelper(string fullVersion)
        {
            int index = fullVersion.IndexOf(",");
            if (index != -1)
            {
                return fullVersion.Remove(index);
            }
            else
            {
                return fullVersion;
            }
        }

        /// <summary>
        /// Summaries for the inventory pass: LB count, gateway counts and up percentage, and summed
        /// NIC rates; any exception is logged and leaves the remaining fields unset.
        /// </summary>
        private void AggregationData(NetScalerAppliance appliance)
        {
            try
            {
                appliance.ManagementIP = ManagementIP;

                if (appliance.LoadBalancers != null)
                {
                    appliance.TotalLBs = appliance.LoadBalancers.Count;
                }

                if (appliance.Gateways != null)
                {
                    appliance.TotalGWs = appliance.Gateways.Count;
                    // Only an exact, case-sensitive "UP" or "DOWN" is counted; other states count
                    // toward TotalGWs but toward neither bucket.
                    appliance.GWUp = appliance.Gateways.Count(gw => !string.IsNullOrEmpty(gw.State) && gw.State.CompareTo("UP") == 0);
                    appliance.GWDown = appliance.Gateways.Count(gw => !string.IsNullOrEmpty(gw.State) && gw.State.CompareTo("DOWN") == 0);
                    // Integer percentage, truncated: 3 of 7 up gives 300 / 7 = 42; with no
                    // gateways it is null instead of a division by zero.
                    appliance.PercentageOfGwsUp = (appliance.TotalGWs == 0) ? null : (appliance.GWUp * 100) / appliance.TotalGWs;
                }

                if (appliance.NICs != null)
                {
                    // These sums are the NIC bit rates computed in GetNicsData, added across all
                    // kept interfaces.
                    appliance.BytesIn = appliance.NICs.Sum(nic => nic.BytesIn);
                    appliance.BytesOut = appliance.NICs.Sum(nic => nic.BytesOut);
                }
            }
            catch (Exception ex)
            {
                logger.Error("NetScaler: Failed to aggregation data", ex);
            }
        }

        /// <summary>
        /// Consumption summary: only the NIC rate totals; errors are logged and the appliance is
        /// returned as it is.
        /// </summary>
        private void AggregationConsumptionData(NetScalerAppliance appliance)
        {
            try
            {
                if (appliance.NICs != null)
                {
                    appliance.BytesIn = appliance.NICs.Sum(nic => nic.BytesIn);
                    appliance.BytesOut = appliance.NICs.Sum(nic => nic.BytesOut);
                }
            }
            catch (Exception ex)
            {
                logger.Error("NetScaler: Failed to aggregation data", ex);
            }
        }

        /// <summary>
        /// Statistics summary: LB and gateway up and down counts, connection and user totals, HDX
        /// session count and the two up percentages.
        /// </summary>
        private void AggregationStatsData(NetScalerAppliance appliance)
        {
            try
            {
                if (appliance.LoadBalancers != null)
                {
                    appliance.TotalLBs = appliance.LoadBalancers.Count;
                    // State here comes from the matched lbvserver configuration, so a load
                    // balancer with no match counts toward TotalLBs only.
                    appliance.LBUp = appliance.LoadBalancers.Count(lb => !string.IsNullOrEmpty(lb.State) && lb.State.CompareTo("UP") == 0);
                    appliance.LBDown = appliance.LoadBalancers.Count(lb => !string.IsNullOrEmpty(lb.State) && lb.State.CompareTo("DOWN") == 0);
                    appliance.LBConnections = appliance.LoadBalancers.Sum(lb => lb.Connections);
                }

                if (appliance.Gateways != null)
                {
                    appliance.TotalGWs = appliance.Gateways.Count;
                    appliance.GWUp = appliance.Gateways.Count(gw => !string.IsNullOrEmpty(gw.State) && gw.State.CompareTo("UP") == 0);
                    appliance.GWDown = appliance.Gateways.Count(gw => !string.IsNullOrEmpty(gw.State) && gw.State.CompareTo("DOWN") == 0);
                    // Gateways whose user count could not be matched in GetGatewayStatsData add 0.
                    appliance.SSLUsers = appliance.Gateways.Sum(gw => (gw.CurrentUsers == null) ? 0 : gw.CurrentUsers.Value);
                }

                if (appliance.HDXSessions != null)
                {
                    appliance.HDXSessionsNumber = appliance.HDXSessions.Count;
                }

                // Computed outside the null checks, from whatever TotalLBs and LBUp hold; for
                // example 5 up of 8 gives 62, and zero load balancers gives null.
                appliance.PercentageOfLBsUp = (appliance.TotalLBs == 0) ? null : (appliance.LBUp * 100) / appliance.TotalLBs;
                appliance.PercentageOfGwsUp = (appliance.TotalGWs == 0) ? null : (appliance.GWUp * 100) / appliance.TotalGWs;
            }
            catch (Exception ex)
            {
                logger.Error("NetScaler: Failed to aggregation data", ex);
            }
        }

        /// <summary>
        /// Advanced summary: only the nearest certificate expiry, taken over the gateways.
        /// </summary>
        private void AggregationAdvancedData(NetScalerAppliance appliance)
        {
            try
            {
                if (appliance.Gateways != null)
                {
                    appliance.DaysUntilNextCertificateExpiration = GetDaysUntilNextCertificateExpiration(appliance.Gateways);
                }
            }
            catch (Exception ex)
            {
                logger.Error("NetScaler: Failed to aggregation data", ex);
            }
        }

        /// <summary>
        /// Minimum of the gateways that have a days-to-expiry value: [30, none, 12] gives 12.
        /// Returns null for an empty list, when no gateway has a value, or after a logged error.
        /// </summary>
        private int? GetDaysUntilNextCertificateExpiration(List<Gateway> gatewaysList)
        {
            if (gatewaysList.Count > 0)
            {
                try
                {
                    List<Gateway> filteredList = gatewaysList.Where(gw => gw.DaysUntilcertificateexpiration.HasValue).ToList();

                    if (filteredList.Count > 0)
                    {
                        return filteredList.Min(gw => gw.DaysUntilcertificateexpiration);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("NetScaler: Failed to GetDaysUntilNextCertificateExpiration", ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns endTime minus startTime in whole days, truncated toward zero; the argument order
        /// is end minus start, so the caller passes the save date first.
        /// </summary>
        private int? DayDiff(DateTime startTime, DateTime endTime)
        {
            try
            {
                TimeSpan diff = endTime - startTime;
                return (int)diff.TotalDays;
            }
            catch (Exception ex)
            {
                logger.Error("NetScaler: Failed to calculate days since last save", ex);
            }

            return null;
        }

        /// <summary>
        /// Parses an exact-format timestamp with invariant culture and returns false for null,
        /// empty or non-matching text, leaving date at default(DateTime) in those cases.
        /// </summary>
        private bool DateHelper(string datetime, string dateFormat, out DateTime date)
        {
            date = default(DateTime);
            if (string.IsNullOrEmpty(datetime))
            {
                return false;
            }

            try
            {

                // Runs of two or more spaces are collapsed to one before parsing, so input with
                // padded fields still matches patterns written with single spaces.
                if (DateTime.TryParseExact(Regex.Replace(datetime, @" {2,}", " "), dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error("NetScaler: Failed to convert date - " + datetime, ex);
            }

            return false;
        }

        /// <summary>
        /// Inventory list: one LoadBalancer per lbvserver stats entry carrying only name, primary
        /// address, port and type; an empty list is returned when the call fails.
        /// </summary>
        private List<LoadBalancer> GetLoadBalancersData()
        {
            List<LoadBalancer> loadBalancersList = new List<LoadBalancer>();
            object lbParserResult = Api.TryGetFromAPI(Api.GetLbvserverStats);
            lbvserver_stats[] lbEntityResult = lbParserResult as lbvserver_stats[];
            if (lbEntityResult != null)
            {
                foreach (lbvserver_stats lbEntity in lbEntityResult)
                {
                    LoadBalancer lb = new LoadBalancer()
                    {
                        NetScalerName = NetScalerName,
                        RecordName = lbEntity.name,
                        PrimaryIPAddress = lbEntity.primaryipaddress,
                        PrimaryPort = lbEntity.primaryport,
                        Protocol = lbEntity.type,
                        ManagementIP = ManagementIP
                    };

                    loadBalancersList.Add(lb);
                }
            }

            return loadBalancersList;
        }

        /// <summary>
        /// Stats list: counters from lbvserver stats, with State and LBMethod filled from the
        /// lbvserver configuration entry of the same name.
        /// </summary>
        private List<LoadBalancer> GetLoadBalancersStatsData()
        {
            List<LoadBalancer> loadBalancersList = new List<LoadBalancer>();
            object lbStatsParserResult = Api.TryGetFromAPI(Api.GetLbvserverStats);
            lbvserver_stats[] lbStatsEntityResult = lbStatsParserResult as lbvserver_stats[];
            if (lbStatsEntityResult != null)
            {
                // Fetched only when stats exist; if this call fails, every record is still built
                // but without State and LBMethod.
                object lbParserResult = Api.TryGetFromAPI(() => { return Api.GetLbvserver(); });
                lbvserver[] lbEntityResult = lbParserResult as lbvserver[];
                foreach (lbvserver_stats lbStatsEntity in lbStatsEntityResult)
                {
                    LoadBalancer lb = new LoadBalancer()
                    {
                        ManagementIP = ManagementIP,
                        NetScalerName = NetScalerName,
                        RecordName = lbStatsEntity.name,
                        ActiveServices = lbStatsEntity.actsvcs,
                        PrimaryIPAddress = lbStatsEntity.primaryipaddress,
                        PrimaryPort = lbStatsEntity.primaryport,
                        BytesIn = lbStatsEntity.requestbytesrate * 8,
                        BytesOut = lbStatsEntity.responsebytesrate * 8,
                        Connections = lbStatsEntity.curclntconnections,
                        SurgeCount = lbStatsEntity.surgecount,
                        HitRate = lbStatsEntity.hitsrate,
                        vServerHealth = lbStatsEntity.vslbhealth,
                        InactiveServers = lbStatsEntity.inactsvcs,
                        SpillOver = lbStatsEntity.totspillovers,
                        Protocol = lbStatsEntity.type
                    };


                    // Matched by name with CompareTo == 0, so the first configuration entry with
                    // an equal name wins; this is a linear search per load balancer.
                    lbvserver lbEntity = lbEntityResult != null ? lbEntityResult.FirstOrDefault(l => l.name.CompareTo(lbStatsEntity.name) == 0) : null;
                    if (lbEntity != null)
                    {
                        lb.State = lbEntity.curstate;
                        lb.LBMethod = lbEntity.lbmethod;
                    }

                    loadBalancersList.Add(lb);
                }
            }


            return loadBalancersList;
        }

        /// <summary>
        /// Advanced list: each load balancer gets its service groups and bound services; the
        /// service group and service stats tables are fetched once and shared by all load
        /// balancers.
        /// </summary>
        private List<LoadBalancer> GetLoadBalancersAdvancedData()
        {
            List<LoadBalancer> loadBalancersList = new List<LoadBalancer>();
            object lbStatsParserResult = Api.TryGetFromAPI(Api.GetLbvserverStats);
            lbvserver_stats[] lbStatsEntityResult = lbStatsParserResult as lbvserver_stats[];
            if (lbStatsEntityResult != null)
            {
                object lbServiceGroupStatsParserResult = Api.TryGetFromAPI(() => { return Api.GetServicegroupStats(); });
                servicegroup_stats[] lbServiceGroupStatsEntityResult = lbServiceGroupStatsParserResult as servicegroup_stats[];

                object lbServiceStatsParserResult = Api.TryGetFromAPI(() => { return Api.GetServiceStats(); });
                service_stats[] lbServiceStatsEntityResult = lbServiceStatsParserResult as service_stats[];

                foreach (lbvserver_stats lbStatsEntity in lbStatsEntityResult)
                {
                    // Only name and NetScalerName are set on these records; the nested lists carry
                    // the detail.
                    LoadBalancer lb = new LoadBalancer();
                    lb.NetScalerName = NetScalerName;
                    lb.RecordName = lbStatsEntity.name;
                    lb.LBServiceGroups = GetLBServiceGroups(lbStatsEntity.name, lbServiceGroupStatsEntityResult);
                    lb.LBServices = GetLBServiceListByLB(lbStatsEntity.name, lbServiceStatsEntityResult);

                    loadBalancersList.Add(lb);
                }
            }

            return loadBalancersList;
        }

        /// <summary>
        /// Builds one LBServiceGroup per service group binding of this load balancer, adding group
        /// state, service type from the shared stats and member services with summed traffic. Each
        /// binding costs an extra call for the group itself.
        /// </summary>
        private List<LBServiceGroup> GetLBServiceGroups(string loadBalancerName, servicegroup_stats[] lbServiceGroupStatsEntityResult)
        {
            List<LBServiceGroup> lBServiceGroupList = new List<LBServiceGroup>();

            // Member services grouped by service group name; this makes one API call per member
            // before any group is processed.
            Dictionary<string, List<LBService>> lbServices = GetLBServiceListByLB(loadBalancerName);

            object lbServiceGroupBindParserResult = Api.TryGetFromAPI(() => { return Api.GetLbvserverServicegroupBinding(loadBalancerName); });
            lbvserver_servicegroup_binding[] lbServiceGroupBindEntityResult = lbServiceGroupBindParserResult as lbvserver_servicegroup_binding[];
            if (lbServiceGroupBindEntityResult != null)
            {
                foreach (lbvserver_servicegroup_binding lbServiceGroupBindEntity in lbServiceGroupBindEntityResult)
                {
                    object lbServiceGroupParserResult = Api.TryGetFromAPI(() => { return Api.GetLBServiceGroup(lbServiceGroupBindEntity.servicegroupname); });
                    servicegroup lbServiceGroupEntity = lbServiceGroupParserResult as servicegroup;

                    LBServiceGroup lbServiceGroup = new LBServiceGroup();

                    lbServiceGroup.NetScalerName = NetScalerName;
                    lbServiceGroup.ManagementIP = ManagementIP;
                    lbServiceGroup.RecordName = lbServiceGroupBindEntity.servicegroupname;
                    lbServiceGroup.LBName = loadBalancerName;

                    if (lbServiceGroupEntity != null)
                    {
                        lbServiceGroup.State = lbServiceGroupEntity.state;
                        lbServiceGroup.EffectiveState = lbServiceGroupEntity.servicegroupeffectivestate;
                    }

                    if (lbServiceGroupStatsEntityResult != null)
                    {
                        // The first stats entry whose group name matches supplies ServiceType; no
                        // match leaves it unset.
                        servicegroup_stats lbServiceStatsGroupEntity = lbServiceGroupStatsEntityResult.FirstOrDefault(sg => sg.servicegroupname.CompareTo(lbServiceGroupBindEntity.servicegroupname) == 0);
                        if (lbServiceStatsGroupEntity != null)
                        {
                            lbServiceGroup.ServiceType = lbServiceStatsGroupEntity.servicetype;
                        }
                    }

                    List<LBService> lbServiceList;
                    // Looked up by the binding's servicename against keys that are service group
                    // names from the member bindings; when no key matches, the group's service
                    // list, counts and traffic stay unset.
                    if (lbServices.TryGetValue(lbServiceGroupBindEntity.servicename, out lbServiceList))
                    {
                        lbServiceGroup.LBServices = lbServiceList;
                        lbServiceGroup.TotalServices = lbServiceList.Count;
                        // Despite the name this is a truncated percentage: 3 of 4 members UP gives
                        // 75, and an empty list gives 0.
                        lbServiceGroup.ServicesUpTotal = (lbServiceList.Count > 0) ? lbServiceList.Count(s => s.State.CompareTo("UP") == 0) * 100 / lbServiceList.Count : 0;
                        // Members without stats add 0, so a group whose members all lacked stats
                        // reports 0 traffic rather than unset.
                        lbServiceGroup.BytesIn = lbServiceGroup.LBServices.Sum(s => (s.BytesIn == null) ? 0 : s.BytesIn.Value);
                        lbServiceGroup.BytesOut = lbServiceGroup.LBServices.Sum(s => (s.BytesOut == null) ? 0 : s.BytesOut.Value);
                        lbServiceGroup.ClientConnections = lbServiceGroup.LBServices.Sum(s => (s.ClientConnections == null) ? 0 : s.ClientConnections.Value);
                        lbServiceGroup.ServerConnections = lbServiceGroup.LBServices.Sum(s => (s.ServerConnections == null) ? 0 : s.ServerConnections.Value);
                    }

                    lBServiceGroupList.Add(lbServiceGroup);
                }
            }

            return lBServiceGroupList;
        }

        /// <summary>
        /// Maps service group name to its member services for one load balancer, creating each list
        /// on first sight of the group. Every member triggers one stats call keyed by group, IP and
        /// port.
        /// </summary>
        private Dictionary<string, List<LBService>> GetLBServiceListByLB(string loadBalancerName)
        {
            Dictionary<string, List<LBService>> result = new Dictionary<string, List<LBService>>();

            object lbIpBindParserResult = Api.TryGetFromAPI(() => { return Api.GetLbvserverServicegroupmemberBinding(loadBalancerName); });
            lbvserver_servicegroupmember_binding[] lbIpBindEntityResult = lbIpBindParserResult as lbvserver_servicegroupmember_binding[];
            if (lbIpBindEntityResult != null)
            {
                foreach (lbvserver_servicegroupmember_binding lbIpBindEntity in lbIpBindEntityResult)
                {
                    // Members of the same group arrive spread through the binding array, so the
                    // list is created once and then appended to.
                    string serviceGroupName = lbIpBindEntity.servicegroupname;
                    if (!result.ContainsKey(serviceGroupName))
                    {
                        result[serviceGroupName] = new List<LBService>();
                    }

                    LBService lb = new LBService()
                    {
                        NetScalerName = NetScalerName,
                        RecordName = lbIpBindEntity.ipv46,
                        LBName = loadBalancerName,
                        ServiceGroupName = serviceGroupName,
                        ServiceType = lbIpBindEntity.servicetype,
                        State = lbIpBindEntity.curstate,
                        ManagementIP = ManagementIP
                    };

                    servicegroupmember_stats sgmemberEntityCriteria = new servicegroupmember_stats();
                    sgmemberEntityCriteria.servicegroupname = lbIpBindEntity.servicegroupname;
                    sgmemberEntityCriteria.ip = lbIpBindEntity.ipv46;
                    // port.Value assumes the binding always carries a port; a null port throws
                    // InvalidOperationException here.
                    sgmemberEntityCriteria.port = lbIpBindEntity.port.Value;
                    object lbStatsParserResult = Api.TryGetFromAPI(() => { return Api.GetServicegroupmemberStats(sgmemberEntityCriteria); });
                    servicegroupmember_stats lbStatsEntityResult = lbStatsParserResult as servicegroupmember_stats;
                    if (lbStatsEntityResult != null)
                    {
                        // Same bytes-to-bits scaling as the load balancer stats: a rate of 250
                        // becomes 2,000.
                        lb.BytesIn = lbStatsEntityResult.requestbytesrate * 8;
                        lb.BytesOut = lbStatsEntityResult.responsebytesrate * 8;
                        lb.RequestsRate = lbStatsEntityResult.requestsrate;
                        lb.ServerConnections = lbStatsEntityResult.cursrvrconnections;
                        lb.ResponseRate = lbStatsEntityResult.responsesrate;
                        lb.ClientConnections = lbStatsEntityResult.curclntconnections;
                    }

                    result[serviceGroupName].Add(lb);
                }
            }

            return result;
        }

        /// <summary>
        /// Services bound directly to the load balancer, each enriched from the shared service
        /// stats table by matching name; services without stats keep only their binding fields.
        /// </summary>
        private List<LBService> GetLBServiceListByLB(string loadBalancerName, service_stats[] lbServiceStatsEntityResult)
        {
            List<LBService> loadBalancerServiceList = new List<LBService>();

            object lbIpBindParserResult = Api.TryGetFromAPI(() => { return Api.GetLbvserverServiceBinding(loadBalancerName); });
            lbvserver_service_binding[] lbIpBindEntityResult = lbIpBindParserResult as lbvserver_service_binding[];
            if (lbIpBindEntityResult != null)
            {
                foreach (lbvserver_service_binding lbIpBindEntity in lbIpBindEntityResult)
                {
                    LBService lbService = new LBService()
                    {
                        NetScalerName = NetScalerName,
                        RecordName = lbIpBindEntity.servicename,
                        LBName = loadBalancerName,
                        State = lbIpBindEntity.curstate,
                        ServiceType = lbIpBindEntity.servicetype,
                        ManagementIP = ManagementIP
                    };

                    // Linear search per service; with a null stats table every service is added
                    // without traffic fields.
                    service_stats lbServiceStatsEntity = lbServiceStatsEntityResult != null ? lbServiceStatsEntityResult.FirstOrDefault(s => s.name.CompareTo(lbIpBindEntity.servicename) == 0) : null;
                    if (lbServiceStatsEntity != null)
                    {
                        lbService.BytesIn = lbServiceStatsEntity.requestbytesrate * 8;
                        lbService.BytesOut = lbServiceStatsEntity.responsebytesrate * 8;
                        lbService.RequestsRate = lbServiceStatsEntity.requestsrate;
                        lbService.ServerConnections = lbServiceStatsEntity.cursrvrconnections;
                        lbService.ResponseRate = lbServiceStatsEntity.responsesrate;
                        lbService.ClientConnections = lbServiceStatsEntity.curclntconnections;
                    }

                    loadBalancerServiceList.Add(lbService);
                }
            }

            return loadBalancerServiceList;
        }

        /// <summary>
        /// One HDXSession per ICA connection, keyed by user name; the list is empty when the call
        /// fails or returns another type.
        /// </summary>
        private List<HDXSession> GetHdxSessionsData()
        {
            List<HDXSession> hdxSessionList = new List<HDXSession>();

            object hdxSessionParserResult = Api.TryGetFromAPI(Api.GetVpnicaconnection);
            vpnicaconnection[] hdxSessionEntityResult = hdxSessionParserResult as vpnicaconnection[];
            if (hdxSessionEntityResult != null)
            {
                foreach (vpnicaconnection hdxSessionEntity in hdxSessionEntityResult)
                {
                    HDXSession hdxSession = new HDXSession()
                    {
                        ManagementIP = ManagementIP,
                        NetScalerName = NetScalerName,
                        RecordName = hdxSessionEntity.username,
                        Domain = hdxSessionEntity.domain,
                        SourceIP = hdxSessionEntity.srcip,
                        DestinationIP = hdxSessionEntity.destip,
                        Port = hdxSessionEntity.destport,
                        ClientPort = hdxSessionEntity.srcport
                    };

                    hdxSessionList.Add(hdxSession);
                }
            }

            return hdxSessionList;
        }

        /// <summary>
        /// Inventory gateway list from vpnvserver stats: name, state, address and port only.
        /// </summary>
        private List<Gateway> GetGatewayData()
        {
            List<Gateway> gatewayList = new List<Gateway>();

            object lbParserResult = Api.TryGetFromAPI(Api.GetVpnvserverStats);
            vpnvserver_stats[] lbEntityResult = lbParserResult as vpnvserver_stats[];
            if (lbEntityResult != null)
            {
                foreach (vpnvserver_stats lbEntity in lbEntityResult)
                {
                    Gateway gateway = new Gateway()
                    {
                        NetScalerName = NetScalerName,
                        RecordName = lbEntity.name,
                        State = lbEntity.state,
                        IPAddress = lbEntity.primaryipaddress,
                        Port = lbEntity.primaryport,
                        ManagementIP = ManagementIP
                    };

                    gatewayList.Add(gateway);
                }
            }

            return gatewayList;
        }


        /// <summary>
        /// Gateway stats with bit rates, plus the current AAA user count taken from the vpnvserver
        /// configuration entry of the same name.
        /// </summary>
        private List<Gateway> GetGatewayStatsData()
        {
            List<Gateway> gatewayList = new List<Gateway>();

            object lbStatsParserResult = Api.TryGetFromAPI(Api.GetVpnvserverStats);
            vpnvserver_stats[] lbStatsEntityResult = lbStatsParserResult as vpnvserver_stats[];
            if (lbStatsEntityResult != null)
            {
                object lbParserResult = Api.TryGetFromAPI(() => { return Api.GetVpnvserver(); });
                vpnvserver[] lbEntityResult = lbParserResult as vpnvserver[];

                foreach (vpnvserver_stats lbStatsEntity in lbStatsEntityResult)
                {
                    Gateway gateway = new Gateway()
                    {
                        NetScalerName = NetScalerName,
                        RecordName = lbStatsEntity.name,
                        State = lbStatsEntity.state,
                        IPAddress = lbStatsEntity.primaryipaddress,
                        Port = lbStatsEntity.primaryport,
                        RequestsRate = lbStatsEntity.requestsrate,
                        ResponsesRate = lbStatsEntity.responsesrate,
                        BytesOut = lbStatsEntity.requestbytesrate * 8,
                        BytesIn = lbStatsEntity.responsebytesrate * 8,
                        ManagementIP = ManagementIP
                    };

                    // A failed configuration call leaves CurrentUsers unset on every gateway,
                    // which AggregationStatsData then counts as 0 users.
                    if (lbEntityResult != null)
                    {
                        vpnvserver lbEntity = lbEntityResult.FirstOrDefault(l => l.name.CompareTo(lbStatsEntity.name) == 0);
                        if (lbEntity != null)
                        {
                            gateway.CurrentUsers = lbEntity.curaaausers;
                        }
                    }

                    gatewayList.Add(gateway);
                }
            }

            return gatewayList;
        }

        /// <summary>
        /// Advanced gateway details. The four policy and action tables are fetched once up front;
        /// each gateway then makes its own binding calls for LDAP, certificate, session policy and
        /// STA data, so the call count grows with the number of gateways.
        /// </summary>
        private List<Gateway> GetGatewayAdvancedData()
        {
            List<Gateway> gatewayList = new List<Gateway>();

            object lbStatsParserResult = Api.TryGetFromAPI(Api.GetVpnvserverStats);
            vpnvserver_stats[] lbStatsEntityResult = lbStatsParserResult as vpnvserver_stats[];
            if (lbStatsEntityResult != null)
            {
                object lbLdapPolicyParserResult = Api.TryGetFromAPI(() => { return Api.GetAuthenticationLdapPolicy(); });
                authenticationldappolicy[] authenticationLdapPolicyEntityResult = lbLdapPolicyParserResult as authenticationldappolicy[];

                object lbLdapActionParserResult = Api.TryGetFromAPI(() => { return Api.GetAuthenticationLdapAction(); });
                authenticationldapaction[] authenticationLdapActionEntityResult = lbLdapActionParserResult as authenticationldapaction[];

                object vpnSessionPolicyParserResult = Api.TryGetFromAPI(() => { return Api.GetVpnSessionPolicy(); });
                vpnsessionpolicy[] vpnSessionPolicyEntityResult = vpnSessionPolicyParserResult as vpnsessionpolicy[];

                object vpnSessionActionParserResult = Api.TryGetFromAPI(() => { return Api.GetVpnSessionAction(); });
                vpnsessionaction[] vpnSessionActionEntityResult = vpnSessionActionParserResult as vpnsessionaction[];

                foreach (vpnvserver_stats lbStatsEntity in lbStatsEntityResult)
                {
                    Gateway advancedGatewayInfo = new Gateway()
                    {
                        NetScalerName = NetScalerName,
                        RecordName = lbStatsEntity.name,
                        ManagementIP = ManagementIP
                    };

                    // Follows binding to policy to action; null when any link is missing.
                    authenticationldapaction authenticationLdapActionEntity = GetLdapActionEntity(lbStatsEntity.name, authenticationLdapPolicyEntityResult, authenticationLdapActionEntityResult);
                    if (authenticationLdapActionEntity != null)
                    {
                        advancedGatewayInfo.LDAPServer = authenticationLdapActionEntity.serverip;
                        // Port is stored as text and stays null when the action has no port.
                        advancedGatewayInfo.LDAPServerPort = authenticationLdapActionEntity.serverport.HasValue ? authenticationLdapActionEntity.serverport.Value.ToString() : null;
                        advancedGatewayInfo.LDAPAdministratorBind = authenticationLdapActionEntity.ldapbinddn;
                    }

                    object sslVserverBindParserResult = Api.TryGetFromAPI(() => { return Api.GetSslvserverSslcertkeyBinding(lbStatsEntity.name); });
                    sslvserver_sslcertkey_binding[] sslVserverBindEntityResult = sslVserverBindParserResult as sslvserver_sslcertkey_binding[];
                    // Only the first bound certificate is examined, and a gateway with several
                    // certificates reports just that one.
                    if (sslVserverBindEntityResult != null && sslVserverBindEntityResult.Length > 0)
                    {
                        advancedGatewayInfo.CertificateName = sslVserverBindEntityResult.First().certkeyname;

                        object certKeyParserResult = Api.TryGetFromAPI(() => { return Api.GetSslcertkey(advancedGatewayInfo.CertificateName); });
                        sslcertkey certKeyEntity = certKeyParserResult as sslcertkey;
                        if (certKeyEntity != null)
                        {
                            // Text that does not match the certificate pattern leaves the
                            // expiration date unset, while the day count below is still read.
                            if (DateHelper(certKeyEntity.clientcertnotafter, "MMM d HH:mm:ss yyyy Z", out DateTime expirationDate))
                            {
                                advancedGatewayInfo.CertificateExpirationDate = expirationDate;
                            }
                            if (certKeyEntity.daystoexpiration.HasValue)
                            {
                                // Zero or negative counts are not stored, so expired certificates
                                // drop out of the minimum computed in
                                // GetDaysUntilNextCertificateExpiration.
                                if (certKeyEntity.daystoexpiration.Value > 0)
                                {
                                    advancedGatewayInfo.DaysUntilcertificateexpiration = certKeyEntity.daystoexpiration.Value;
                                }
                            }
                        }
                    }

                    object vpnSessionPolicyBindingParserResult = Api.TryGetFromAPI(() => { return Api.GetVpnvserverVpnsessionpolicyBinding(lbStatsEntity.name); });
                    vpnvserver_vpnsessionpolicy_binding[] vpnSessionPolicyBindingEntityResult = vpnSessionPolicyBindingParserResult as vpnvserver_vpnsessionpolicy_binding[];
                    if (vpnSessionPolicyBindingEntityResult != null)
                    {
                        // An empty binding array gives an empty policy name, which then matches no
                        // policy unless one has an empty name.
                        advancedGatewayInfo.PolicyName = GetVpnPolicyNameWithMinPriority(vpnSessionPolicyBindingEntityResult);

                        // The session action supplies the StoreFront address, SSO domain and ICA
                        // proxy setting.
                        vpnsessionaction vpnSessionActionEntity = GetVpnActionEntity(advancedGatewayInfo.PolicyName, vpnSessionPolicyEntityResult, vpnSessionActionEntityResult);
                        if (vpnSessionActionEntity != null)
                        {
                            advancedGatewayInfo.StoreFrontAddress = vpnSessionActionEntity.wihome;
                            advancedGatewayInfo.SSODomain = vpnSessionActionEntity.ntdomain;
                            advancedGatewayInfo.ICAProxy = vpnSessionActionEntity.icaproxy;
                        }
                    }

                    // One more API call per gateway.
                    advancedGatewayInfo.STAs = GetStaListByGateway(lbStatsEntity.name);

                    gatewayList.Add(advancedGatewayInfo);
                }
            }

            return gatewayList;
        }

        /// <summary>
        /// Finds the session policy by name and returns the action it names. Returns null when the
        /// policy table is null or has no match; the action table is searched without a null check.
        /// </summary>
        private vpnsessionaction GetVpnActionEntity(string policyName, vpnsessionpolicy[] vpnSessionPolicyEntityResult, vpnsessionaction[] vpnSessionActionEntityResult)
        {
            if (vpnSessionPolicyEntityResult != null)
            {
                vpnsessionpolicy vpnSessionPolicyEntity = vpnSessionPolicyEntityResult.FirstOrDefault(vpn => vpn.name.CompareTo(policyName) == 0);
                if (vpnSessionPolicyEntity != null)
                {
                    return vpnSessionActionEntityResult.FirstOrDefault(vpn => vpn.name.CompareTo(vpnSessionPolicyEntity.action) == 0);
                }
            }

            return null;
        }

        /// <summary>
        /// Uses only the first LDAP policy bound to the virtual server, then resolves that policy's
        /// reqaction to an LDAP action; null on any missing link.
        /// </summary>
        private authenticationldapaction GetLdapActionEntity(string virtualServerName, authenticationldappolicy[] authenticationLdapPolicyEntityResult, authenticationldapaction[] authenticationLdapActionEntityResult)
        {
            object result = Api.TryGetFromAPI(() => { return Api.GetVpnvserverAuthenticationLdapPolicyBinding(virtualServerName); });
            vpnvserver_authenticationldappolicy_binding[] vpnvserver_authenticationldappolicy_bindingEntityResult = result as vpnvserver_authenticationldappolicy_binding[];
            if (vpnvserver_authenticationldappolicy_bindingEntityResult != null)
            {
                if (vpnvserver_authenticationldappolicy_bindingEntityResult.Length != 0)
                {
                    string ldapPolicyName = vpnvserver_authenticationldappolicy_bindingEntityResult.First().policy;

                    if (authenticationLdapPolicyEntityResult != null)
                    {
                        authenticationldappolicy authenticationldappolicyEntity = authenticationLdapPolicyEntityResult.FirstOrDefault(ldap => ldap.name.CompareTo(ldapPolicyName) == 0);
                        if (authenticationldappolicyEntity != null)
                        {
                            return authenticationLdapActionEntityResult.FirstOrDefault(ldap => ldap.name.CompareTo(authenticationldappolicyEntity.reqaction) == 0);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the bound policy with the lowest priority value. Priorities [100, none, 50, 80]
        /// select the entry at index 2. A missing priority never wins, and if the first entry has
        /// no priority it is kept, because nothing can replace a null minimum.
        /// </summary>
        private string GetVpnPolicyNameWithMinPriority(vpnvserver_vpnsessionpolicy_binding[] vpnSessionPolicyBindingEntityResult)
        {
            if (vpnSessionPolicyBindingEntityResult.Length == 0)
            {
                return string.Empty;
            }
            string selectedPolicyName = vpnSessionPolicyBindingEntityResult[0].policy;
            uint? minPriority = vpnSessionPolicyBindingEntityResult[0].priority;

            for (int i = 1; i < vpnSessionPolicyBindingEntityResult.Length; i++)
            {
                uint? previousPriority = minPriority;
                uint? currentPriority = vpnSessionPolicyBindingEntityResult[i].priority;

                // Lifted comparison on uint? is false when either side is null, so the explicit
                // null checks do not change the result.
                if (previousPriority > currentPriority && previousPriority != null && currentPriority != null)
                {
                    minPriority = currentPriority;
                    selectedPolicyName = vpnSessionPolicyBindingEntityResult[i].policy;
                }
            }

            return selectedPolicyName;
        }

        /// <summary>
        /// One STA record per STA server bound to the gateway; the list is empty when the binding
        /// call fails.
        /// </summary>
        private List<STA> GetStaListByGateway(string gatewayName)
        {
            List<STA> staList = new List<STA>();
            
            object staParserResult = Api.TryGetFromAPI(() => { return Api.GetVpnvserverStaserverBinding(gatewayName); });
            vpnvserver_staserver_binding[] staEntityResult = staParserResult as vpnvserver_staserver_binding[];
            if (staEntityResult != null)
            {
                foreach (vpnvserver_staserver_binding staEntity in staEntityResult)
                {
                    STA sta = new STA()
                    {
                        NetScalerName = NetScalerName,
                        GatewayName = gatewayName,
                        RecordName = staEntity.staserver,
                        AuthId = staEntity.staauthid,
                        ManagementIP = ManagementIP
                    };

                    // The state is inferred from whether an auth ID is present, not from
                    // contacting the STA server: an empty or missing ID means DOWN.
                    if (string.IsNullOrEmpty(sta.AuthId))
                    {
                        sta.State = STAState.DOWN;
                    }
                    else
                    {
                        sta.State = STAState.UP;
                    }

                    staList.Add(sta);
                }
            }

            return staList;
        }

        /// <summary>
        /// One NIC per interface stats entry, excluding ids that begin with "LO" or "LA"
        /// (culture-sensitive, case-sensitive StartsWith). Byte rates are scaled by 8.
        /// </summary>
        private List<NIC> GetNicsData()
        {
            List<NIC> nicsList = new List<NIC>();

            object nicsParserResult = Api.TryGetFromAPI(Api.GetInterfaceStats);
            Interface_stats[] nicsEntityResult = nicsParserResult as Interface_stats[];
            if (nicsEntityResult != null)
            {
                foreach (Interface_stats nicEntity in nicsEntityResult)
                {
                    if (!nicEntity.id.StartsWith("LO"))
                    {
                        if (!nicEntity.id.StartsWith("LA"))
                        {
                            NIC nic = new NIC()
                            {
                                NetScalerName = NetScalerName,
                                RecordName = nicEntity.id,
                                BytesOut = nicEntity.txbytesrate * 8,
                                BytesIn = nicEntity.rxbytesrate * 8,
                                ManagementIP = ManagementIP
                            };
                            nicsList.Add(nic);
                        }
                    }
                }
            }

            return nicsList;
        }

        #endregion
    }
}
