/*
 * Collects EC2 data for one region and turns it into one unit per instance, with hourly cost
 * figures, and also starts, stops, reboots and screenshots instances. GetData calls DescribeAll,
 * which fetches instances first. It then runs the address, volume, status and alarm calls in
 * parallel. Reserved instance, image and snapshot calls run at most once per 300 seconds, and
 * cached responses are used in between. The merged map is keyed by instance id, and GetData fills
 * and prices a cached unit for each instance while adding totals to the folder. Unit, image and
 * response caches outlive each call, so results depend on earlier collections. Prices come from
 * the catalog set in ChangeSettings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using System.Reflection;
using System.Threading.Tasks;
using Amazon;
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Amazon.SecurityToken;
using Amazon.SecurityToken.Model;
using AwsCollector.Catalogs;
using AwsCollector.DataUnits;
using log4net;
using Image = Amazon.EC2.Model.Image;
using Instance = Amazon.EC2.Model.Instance;
using MetricAlarm = Amazon.CloudWatch.Model.MetricAlarm;
using Snapshot = Amazon.EC2.Model.Snapshot;
using CalnoRix.ZalriVio.ValvaRex.Contracts;

namespace AwsCollector
{
    /// <summary>
    /// A stateful provider for one region and one set of credentials. The unit map it returns is
    /// the same object on every GetData call, and it is updated in place.
    /// </summary>
    public class AwsCollectorProvider : IAwsProvider<AwsUnit, FolderUnit>
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // The code reads empty lists where the SDK found none, as the SDK did before version 4.
        static AwsCollectorProvider() { AWSConfigs.InitializeCollections = true; }

        #region Fields
        /// <summary>
        /// Replaced by ChangeSettings when the keys change. DescribeAll and the instance actions
        /// read it at each call, so they pick up the new client at once.
        /// </summary>
        private AmazonEC2Client _client;
        private AmazonCloudWatchClient _cloudWatchClient;
        private CURegion _region;
        private Dictionary<string, EC2Responses> _latestResponses;
        /// <summary>
        /// Units keyed by instance id, kept across GetData calls so each unit is refilled rather
        /// than rebuilt. GetData drops ids returned by the CloudWatch collector's SyncInstances,
        /// and ids whose entry has no instance description.
        /// </summary>
        private Dictionary<string, AwsUnit> _awsUnitsMap;
        /// <summary>
        /// Image ids already requested. DescribeAll removes a run's ids again when that run got no
        /// image response.
        /// </summary>
        private HashSet<string> _imagesIds;
        /// <summary>
        /// Images by id, growing across calls. The first image seen for an id is kept, so later
        /// responses for the same id do not replace it.
        /// </summary>
        private Dictionary<string, Image> _imagesMap;
        private CloudWatchCollector _cloudWatchCollector;
        /// <summary>
        /// The last successful responses. DescribeAll reuses them when the 300-second refresh is
        /// skipped or its call fails.
        /// </summary>
        private DescribeSnapshotsResponse _lastSnapshot;
        private DescribeImagesResponse _lastImages;
        private DescribeReservedInstancesResponse _lastRI;
        /// <summary>
        /// Time of the last reserved instance, image and snapshot refresh. It starts at
        /// DateTime.MinValue, so the first DescribeAll always refreshes.
        /// </summary>
        private DateTime _LastDescribeSanpshop;

        /// <summary>
        /// Stays null until ChangeSettings receives catalogs. While it is null, catalog, storage
        /// and snapshot prices are not looked up, and the cpu and memory figures stay 0.
        /// </summary>
        private ICatalog _CATALOG_PROVIDER;

        /// <summary>
        /// Read once through STS in the constructor and written into each folder by GetData.
        /// ChangeSettings does not refresh it.
        /// </summary>
        private string _accountID;
        private string _accessKeyId;
        private string _secretKey;

        private const int SEC_PER_HOUR = 60 * 60;
        private const int DAYS_PER_YEAR = 365;
        private const int HOURS_PER_YEAR = 24 * DAYS_PER_YEAR;
        private const int HOURS_PER_DAY = 24;
        /// <summary>
        /// Hours of the current month, taken at each use. A 30-day month gives 720 hours.
        /// </summary>
        private int HOURS_PER_MONTH => 24 * DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
        /// <summary>
        /// Charged for every address after the first on an instance, and for each address with no
        /// instance. For example, three addresses on one instance give (3 - 1) * 0.005 = 0.01 per
        /// hour.
        /// </summary>
        private const double ELASTIC_IP_HOURLY_PRICE = 0.005; // elastic ip is 0.005$ per hour. https://aws.amazon.com/ec2/pricing/

        // volume types:
        private const string GP2 = "gp2";
        /// <summary>
        /// EC2 volume type codes, which GetType turns into the catalog's storage names.
        /// </summary>
        private const string IO1 = "io1";
        private const string ST1 = "st1";
        private const string SC1 = "sc1";
        private const string STANDARD = "standard";

        private const int DESCRIBE_REFRESH_SECONDS = 300;

        private object _syncRoot = new object();
        private bool _isCollecting;

        private const string AWS_URL_EC2 = "https://ec2.{0}";
        private const string AWS_URL_CLOUDWATCH = "https://monitoring.{0}";
        private const string AWS_URL_STS = "https://sts.{0}";
        #endregion

        #region C'Tor
        /// <summary>
        /// Builds both clients with the same credentials and proxy, starts a CloudWatchCollector
        /// with the two intervals in seconds (the default 0 gives TimeSpan.Zero), and then asks STS
        /// for the account id. The STS call is last, so a bad key or an unreachable endpoint fails
        /// the constructor after the clients exist. That error is not an AmazonEC2Exception, so the
        /// general catch rethrows it. An AmazonEC2Exception goes to HandleException, which also
        /// throws.
        /// </summary>
        public AwsCollectorProvider(string accessKeyId, string secretKey, string regionDisplay, string serviceUrl, Proxy proxy, int detailedIntervalInt = 0, int nonDetailedIntervalInt = 0)
        {
            try
            {
                _logger.Debug("Starting Provider Ctor");

                _accessKeyId = accessKeyId;
                _secretKey = secretKey;

                _region = new CURegion { DisplayName = regionDisplay, ServiceUrl = serviceUrl };

                var cred = new BasicAWSCredentials(accessKeyId, secretKey);
                var config1 = (AmazonEC2Config)CreateConfigWithURL(string.Format(AWS_URL_EC2, _region.ServiceUrl), proxy, new AmazonEC2Config());
                var config2 = (AmazonCloudWatchConfig)CreateConfigWithURL(string.Format(AWS_URL_CLOUDWATCH, _region.ServiceUrl), proxy, new AmazonCloudWatchConfig());
                _client = new AmazonEC2Client(cred, config1);
                _cloudWatchClient = new AmazonCloudWatchClient(cred, config2);
                _cloudWatchCollector = new CloudWatchCollector(TimeSpan.FromSeconds(detailedIntervalInt), TimeSpan.FromSeconds(nonDetailedIntervalInt), _cloudWatchClient);
                _logger.Debug("successfully created clients");
                _latestResponses = new Dictionary<string, EC2Responses>();
                _awsUnitsMap = new Dictionary<string, AwsUnit>();
                _imagesIds = new HashSet<string>();
                _imagesMap = new Dictionary<string, Image>();

                var config3 = (AmazonSecurityTokenServiceConfig)CreateConfigWithURL(string.Format(AWS_URL_STS, _region.ServiceUrl), proxy, new AmazonSecurityTokenServiceConfig());
                _accountID = GetAccount(cred, config3);
            }
            catch (AmazonEC2Exception ex)
            {
                string errMessage = HandleException(ex);
            }
            catch (Exception ex)
            {
                throw; 
            }
        }
        #endregion
        public bool Critical { get; set; }


        public string GetRegion()
        {
            return _region.DisplayName;
        }

        /// <summary>
        /// Starts the CloudWatch collector. The null check covers a provider whose collector was
        /// never assigned.
        /// </summary>
        public void Start()
        {
            if (_cloudWatchCollector == null) return;
            _cloudWatchCollector.StartCollecting();
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Rebuilds the EC2 and CloudWatch clients only when the access key or secret differs from
        /// the stored pair. A change of proxy alone keeps the old clients. The service URL is taken
        /// from the stored region, and the collector is pointed at the new CloudWatch client. A
        /// null catalogs argument keeps the current catalog.
        /// </summary>
        public void ChangeSettings(string accessKeyId, string secretKey, Proxy proxy, CUExternalCatalogs catalogs)
        {

            if (_accessKeyId != accessKeyId || _secretKey != secretKey)
            {
                var cred = new BasicAWSCredentials(accessKeyId, secretKey);
                var config1 = (AmazonEC2Config)CreateConfigWithURL(string.Format(AWS_URL_EC2, _region.ServiceUrl), proxy, new AmazonEC2Config());
                var config2 = (AmazonCloudWatchConfig)CreateConfigWithURL(string.Format(AWS_URL_CLOUDWATCH, _region.ServiceUrl), proxy, new AmazonCloudWatchConfig());
                _client = new AmazonEC2Client(cred, config1);
                _cloudWatchClient = new AmazonCloudWatchClient(cred, config2);
                _cloudWatchCollector.ChangeClient(_cloudWatchClient);
                _accessKeyId = accessKeyId;
                _secretKey = secretKey;
            }

            if (catalogs != null)
                _CATALOG_PROVIDER = new AWSCatalog().CreateCatalogWorker(catalogs);
        }

        /// <summary>
        /// Tests a set of credentials against the given serviceUrl without touching this provider's
        /// state. The EC2 client is built but not called, so the only remote call is STS
        /// GetCallerIdentity. On success the account id is returned and appended to resultMsg. On
        /// failure the method returns false, and resultMsg holds a fixed message or the exception's
        /// message.
        /// </summary>
        public bool CheckConnection(string accessKey, string secretKey, out string resultMsg, out string accountId, Proxy proxy, string serviceUrl)
        {
            resultMsg = string.Empty;
            accountId = string.Empty;
            _logger.Debug("Testing Connection");
            try
            {
                BasicAWSCredentials cred = new BasicAWSCredentials(accessKey, secretKey);

                var config1 = (AmazonEC2Config)CreateConfigWithURL(string.Format(AWS_URL_EC2, serviceUrl), proxy, new AmazonEC2Config());
                AmazonEC2Client client = new AmazonEC2Client(cred, config1);
                _logger.Debug("described regions");

                var config3 = (AmazonSecurityTokenServiceConfig)CreateConfigWithURL(string.Format(AWS_URL_STS, serviceUrl), proxy, new AmazonSecurityTokenServiceConfig());
                accountId = GetAccount(cred, config3);
                resultMsg = "Connection OK " + accountId;
                _logger.Debug("Account id:" + accountId);
                return true;
            }
            catch (AmazonEC2Exception ex)
            {
                // Only these two error codes get a fixed message. Any other EC2 error code leaves
                // resultMsg empty.
                if (ex.ErrorCode.Equals("AuthFailure"))
                    resultMsg = "The provided credentials could not be validated";
                else if (ex.ErrorCode.Equals("UnauthorizedOperation"))
                    resultMsg = "Insuffecient permissions for this connection";
                string errMessage = string.Format("Error at TestConnection:\r\n {0} \r\n {1}", ex.Message, ex.InnerException?.Message);
                string errMessage2 = string.Format("Error Code: {0}, StatusCode: {1}", ex.ErrorCode, ex.StatusCode);

                _logger.Debug("exception: " + errMessage2);
                return false;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}\r\n{1}", ex.Message, ex.InnerException?.Message ?? string.Empty));
                resultMsg = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Logs the configured proxy address, which is null when no proxy is set, then returns the
        /// account of the identity the credentials belong to.
        /// </summary>
        public static string GetAccount(BasicAWSCredentials creds, AmazonSecurityTokenServiceConfig config)
        {
            _logger.Debug(config.GetWebProxy()?.Address);
            return new AmazonSecurityTokenServiceClient(creds, config).GetCallerIdentity(new GetCallerIdentityRequest()).Account;
        }

        public enum AuthenticationScheme { IntegratedWindowsAuthentication = 0, NTLM = 1, Negotiate = 2, Basic = 3 }

        /// <summary>
        /// Clears nothing on the folder. Every cost field is only added to, so the totals include
        /// whatever the folder held on entry. DescribeAll also adds the detached storage, snapshot
        /// and address costs before the instance loop runs.
        /// </summary>
        public Dictionary<string, AwsUnit> GetData(FolderUnit folder)
        {
            Dictionary<InstanceType, List<ReservedInstancePricing>> instancePricing = new Dictionary<InstanceType, List<ReservedInstancePricing>>();
            folder.AccountName = _accountID;
            var latestValues = DescribeAll(folder, out instancePricing);
            // Must run before the loop. FillRiAndPricing decrements reserved instance counts and
            // removes used-up entries, so a later scan would miss reservations that running
            // instances consumed.
            ReservedInstanceExpiration(folder, instancePricing);
            _logger.Debug("Number of instances:" + latestValues.Count);
            // Units for ids returned by the collector's SyncInstances are dropped, so they leave
            // the returned map.
            foreach (string id in _cloudWatchCollector.SyncInstances(latestValues))
            {
                if (_awsUnitsMap.ContainsKey(id))
                    _awsUnitsMap.Remove(id);
            }


            //sort the instances root on their launch time, the next foreach will give them order.
            var instList = latestValues.ToList();
            // Entries with no instance description sort first, and two of them compare equal, so
            // the comparison stays consistent when several such entries are present.
            instList.Sort((left, right) => Nullable.Compare(left.Value?.InstaceResponse?.LaunchTime, right.Value?.InstaceResponse?.LaunchTime));

            // The sort makes GetEc2Price hand out reserved instances to the earliest launched
            // instances first, because the entries are shared and consumed across this loop.
            foreach (var entry in instList)
            {//order is not guaranteed.
                // Entries can exist only because an address, volume or status referred to an
                // instance id. Such entries carry no instance description and are skipped, and a
                // unit built for that id on an earlier run is not returned.
                if (entry.Value == null || entry.Value.InstaceResponse == null)
                {
                    _awsUnitsMap.Remove(entry.Key);
                    continue;
                }
                var instanceResponse = entry.Value.InstaceResponse;
                if (instanceResponse.InstanceId == null)
                    continue;
                var addressResponse = entry.Value.AddressResponse;
                var volumeResponse = entry.Value.VolumeResponse;
                var reservationResponse = entry.Value.ReserverationResponse;
                var eventResponse = entry.Value.EventResponse;

                string id = instanceResponse.InstanceId;
                AwsUnit tmpUnit;
                // A reused unit keeps any field that the fill methods do not reset, such as Owner
                // when a later run has no reservation.
                if (_awsUnitsMap.ContainsKey(id))
                {
                    tmpUnit = _awsUnitsMap[id];
                }
                else
                {
                    tmpUnit = new AwsUnit();
                    _awsUnitsMap.Add(id, tmpUnit);
                }

                // Alarm counts come from FillCollectedAlarmInformation, and the image platform
                // from PairAmazonMachinesToInstanceResponses.
                tmpUnit.alarmAlarm = entry.Value.alarmAlarm;
                tmpUnit.alarmOk = entry.Value.alarmOK;
                tmpUnit.alarmData = entry.Value.alarmData;
                tmpUnit.ImagePlatform = entry.Value.ImagePlatform;

                FillPairToUnit(tmpUnit, instanceResponse, addressResponse, volumeResponse, reservationResponse, eventResponse, entry.Value);
                // Storage and snapshot costs are added for every instance, including stopped ones.
                // EC2 cost is added to the folder only in FillRiAndPricing, which does so for
                // running instances only.
                folder.StorageCost += tmpUnit.StorageCost;
                folder.SnapshotCost += tmpUnit.SnapshotCost;
                folder.ElasticIPCost += tmpUnit.ElasticIPCost;

                _cloudWatchCollector.SetProperties(tmpUnit);
                // The image name overrides the instance's own platform when the instance reports
                // none, or when it reports Windows but the image classifies as another non-zero
                // platform. For example, an instance reporting "Windows" whose image name starts
                // "windows_server" and contains "sql" and "standard" becomes WindowsSqlStd. This
                // has to happen before FillRiAndPricing, which looks up the catalog price by
                // platform.
                if (tmpUnit.Platform == null || (tmpUnit.Platform == "Windows" && tmpUnit.ImagePlatform != AwsPlatforms.Windows && tmpUnit.ImagePlatform != 0))
                    tmpUnit.Platform = tmpUnit.ImagePlatform.ToFriendlyString();
                FillRiAndPricing(folder, tmpUnit, instanceResponse, instancePricing);

                // RICost is the upfront price spread per hour, so a reserved instance's hourly
                // total is usage price + recurring charges + amortized upfront + storage, snapshot
                // and address costs.
                double totalInstCost = tmpUnit.EC2Cost + tmpUnit.StorageCost + tmpUnit.SnapshotCost +
                                       tmpUnit.ElasticIPCost + tmpUnit.RICost;
                tmpUnit.TotalCostPerHour = totalInstCost;
                folder.TotalCostPerHour += totalInstCost;
                folder.RIUpFrontCOST += tmpUnit.RICost;
            }

            // Counts left after every running instance took its share are reservations with no
            // instance to cover. Entries that reached 0 were already removed in GetEc2Price.
            foreach (var item in instancePricing)
            {
                foreach (var entry in item.Value)
                {
                    if (entry.UsedInstances > 0)
                    {
                        // Each idle reservation is charged its upfront price over 8760 hours. For
                        // example, 2 idle with an upfront price of 876 give 2 * 876 / 8760 = 0.2
                        // per hour.
                        folder.NumOfUnUtilized += entry.UsedInstances;
                        //SO estimated cost will assume the entrie experation time
                        folder.CostOfUnUtilized += entry.UsedInstances * entry.UpfrontPrice / (365 * 24);
                    }
                }
            }

            _logger.Debug("Finished current collection");
            return _awsUnitsMap;
        }

        /// <summary>
        /// The collection is synchronous; the task carries GetData's result.
        /// </summary>
        public Task<Dictionary<string, AwsUnit>> GetDataAsync(FolderUnit folder)
        {
            // GetData runs on the calling thread before the task is made, so its exceptions are
            // thrown directly rather than stored in the task.
            return Task.FromResult(GetData(folder));
        }

        /// <summary>
        /// Finds the reservation with the fewest whole days left and writes it to the folder. Days
        /// come from TimeSpan.Days, which truncates toward zero, so 1.9 days count as 1 and half a
        /// day past the end counts as 0. The start value of 3650 means a reservation with 3650 or
        /// more days left is never chosen. On a tie the first one found is kept. An empty map
        /// leaves the folder unchanged.
        /// </summary>
        private void ReservedInstanceExpiration(FolderUnit folder, Dictionary<InstanceType, List<ReservedInstancePricing>> riMap)
        {
            int minDays = 3650;
            DateTime minDaysDateTime = DateTime.MinValue;
            foreach (var list in riMap)
            {
                foreach (var ri in list.Value)
                {
                    var daysToExpire = ri.ExperiationTime.ToUniversalTime() - DateTime.UtcNow;
                    if (daysToExpire.Days < minDays)
                    {
                        minDays = daysToExpire.Days;
                        minDaysDateTime = ri.ExperiationTime;
                    }
                }
            }
            if (minDaysDateTime == DateTime.MinValue) return;
            folder.NextRiExpiration = minDaysDateTime;
            folder.DaysToExpiration = minDays;
        }

        /// <summary>
        /// The catalog price is looked up by region, platform, instance type and tenancy. It is
        /// stored even for stopped instances, and GetEc2Price falls back to it. The expiry fields
        /// are reset first, so a unit whose reservation ended does not keep the old dates.
        /// </summary>
        private void FillRiAndPricing(FolderUnit folder, AwsUnit result, Instance instance, Dictionary<InstanceType, List<ReservedInstancePricing>> riMap)
        {
            string platform = result.Platform;

            if (_CATALOG_PROVIDER != null)
                result.CatalogPrice = _CATALOG_PROVIDER.GetCatalogPrice(_region.DisplayName, platform, result.InstanceType, result.Tenancy);
            result.NumberOfDaysToExperation = 0;
            result.ExperationDate = result.StartDate = DateTime.MinValue;
            //if host is stopeed we dont calculate the price, and we dont assing RI because the RI should handle it
            if (instance.State.Name != InstanceStateName.Running)
            {
                result.EC2Cost = result.RICost = 0;
                return;
            }

            // The expiry fields are set only when a reservation was applied and still has at least
            // one whole day left.
            result.EC2Cost = GetEc2Price(result, riMap, out var riPayUpfron, out DateTime riStartTime, out double riUpFront);
            if (riPayUpfron != DateTime.MinValue)
            {
                var expTime = (riPayUpfron.ToUniversalTime() - DateTime.UtcNow).Days;
                if (expTime > 0)
                {
                    result.NumberOfDaysToExperation = expTime;
                    result.ExperationDate = riPayUpfron;
                    result.StartDate = riStartTime;
                }
            }
            result.RICost = riUpFront;
            // Only running instances add to the folder's EC2 cost. A stopped instance returned
            // above before this line.
            folder.EC2Cost += result.EC2Cost;
        }

        /// <summary>
        /// Takes the first entry of the unit's instance type that still has a count and whose zone
        /// is empty or equals the unit's zone. An empty zone comes from a regional reservation and
        /// matches any zone. The count is decremented and the entry is removed at 0. The method
        /// returns right after the removal, so the foreach does not continue over the changed list.
        /// The result is the hourly usage price plus recurring charges, and the upfront price is
        /// spread over 8760 hours. For example, an upfront price of 1752 gives 0.2 per hour. With
        /// no matching entry the catalog price is used.
        /// </summary>
        private double GetEc2Price(AwsUnit unit, Dictionary<InstanceType, List<ReservedInstancePricing>> ris, out DateTime riPaymentDateTime, out DateTime riStartTime, out double riUpFrontPerHour)
        {
            riPaymentDateTime = DateTime.MinValue;
            riStartTime = DateTime.MinValue;
            riUpFrontPerHour = 0;
            List<ReservedInstancePricing> valid;
            if (ris.TryGetValue(unit.InstanceType, out valid))
            {
                foreach (var entry in valid)
                {
                    if (entry.UsedInstances > 0 && (string.IsNullOrEmpty(entry.AvailabiltyZone) || unit.AvailabilityZone == entry.AvailabiltyZone))
                    {
                        entry.UsedInstances = entry.UsedInstances - 1;
                        if (entry.UsedInstances == 0)
                            valid.Remove(entry);

                        riPaymentDateTime = entry.ExperiationTime;
                        riStartTime = entry.StartTime;
                        riUpFrontPerHour = entry.UpfrontPrice / (365 * 24);
                        return entry.UsagePrice + entry.RecurringCharges;
                    }
                }
            }

            return unit.CatalogPrice;
        }

        /// <summary>
        /// All ids go in one request, and only the first is logged. EC2 errors pass to
        /// HandleException, which throws.
        /// </summary>
        public void StartInstance(List<string> startingInstanceIds)
        {
            try
            {
                _logger.Debug("Starting instance:" + startingInstanceIds.FirstOrDefault());
                var startInstancesRequest = new StartInstancesRequest { InstanceIds = startingInstanceIds };
                StartInstancesResponse resp = _client.StartInstances(startInstancesRequest);

            }
            catch (AmazonEC2Exception ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                throw; 
            }
        }

        /// <summary>
        /// Same pattern as StartInstance. All ids go in one stop request, and EC2 errors are
        /// rethrown by HandleException.
        /// </summary>
        public void StopInstance(List<string> stopInstanceIds)
        {
            try
            {
                _logger.Debug("Stoping instance:" + stopInstanceIds.FirstOrDefault());
                var stopInstancesRequest = new StopInstancesRequest { InstanceIds = stopInstanceIds };
                StopInstancesResponse response = _client.StopInstances(stopInstancesRequest);

            }
            catch (AmazonEC2Exception ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                throw; 
            }
        }

        /// <summary>
        /// One reboot request for all ids. EC2 errors end in an exception from HandleException.
        /// </summary>
        public void RebootInstance(List<string> rebootInstanceIds)
        {
            try
            {
                _logger.Debug("Rebooting instance:" + rebootInstanceIds.FirstOrDefault());
                var rebootInstancesRequest = new RebootInstancesRequest { InstanceIds = rebootInstanceIds };
                _client.RebootInstances(rebootInstancesRequest);

            }
            catch (AmazonEC2Exception ex)
            {
                string errMessage = HandleException(ex);
            }
            catch (Exception ex)
            {
                throw; 
            }

        }

        /// <summary>
        /// Returns the console screenshot as the base64-encoded image data that the EC2 API sends
        /// back.
        /// </summary>
        public string GetScreenShot(string instanceId)
        {
            try
            {
                var consoleScreenshotReq = new GetConsoleScreenshotRequest { InstanceId = instanceId };
                GetConsoleScreenshotResponse consoleScreenshotResp = _client.GetConsoleScreenshot(consoleScreenshotReq);
                return consoleScreenshotResp.ImageData;
            }
            catch (AmazonEC2Exception ex)
            {
                return HandleException(ex);
            }
            catch (Exception ex)
            {
                throw; 
            }
        }

        /// <summary>
        /// Logs the error and then always throws, so it never returns normally.
        /// UnauthorizedOperation is wrapped in a plain Exception with a readable message and the
        /// original kept as the inner exception. Every other error code is thrown again.
        /// </summary>
        public string HandleException(AmazonEC2Exception ex)
        {
            _logger.Error("AWS Exception", ex);
            if (ex.ErrorCode == "UnauthorizedOperation")
                throw new Exception("You are not authorized to perform this operation. Please review your AWS security policies to ensure your user has sufficient permissions.", ex);
            else
            {
                throw ex;
            }
        }


        #region Proxy Support

        /// <summary>
        /// Sets a region endpoint and then applies the proxy. ServiceURL stays unset here, and the
        /// system proxy branch in createConfig builds a Uri from ServiceURL.
        /// </summary>
        public static ClientConfig CreateConfigWithRegion(RegionEndpoint region, Proxy proxy, ClientConfig config)
        {
            config.RegionEndpoint = region;
            return createConfig(proxy, config);
        }
        public static ClientConfig CreateConfigWithURL(string URL, Proxy proxy, ClientConfig config)
        {
            // A service URL given with its scheme (such as a stand-in's http://127.0.0.1:port) is the endpoint itself.
            config.ServiceURL = System.Text.RegularExpressions.Regex.Replace(URL, @"^https://[\w-]+\.(?=https?://)", "");
            return createConfig(proxy, config);
        }
        public static ClientConfig createConfig(Proxy proxy, ClientConfig config)
        {
            if (proxy != null)
            {
                try
                {
                    WebProxy webproxy = null;
                    if (proxy.Type == Proxy.ProxyType.Manual)
                    {
                        Trace.WriteLine(string.Format("Proxy: {0}:{1}", proxy.IpAddress, proxy.Port));
                        Uri proxyUri = new Uri(string.Format("http://{0}:{1}/", proxy.IpAddress, proxy.Port));

                        webproxy = new WebProxy
                        {
                            Address = proxyUri,
                            Credentials = proxy.Credentials,
                        };
                    }
                    else if (proxy.Type == Proxy.ProxyType.SystemProxySettings)
                    {
                        // Needs ServiceURL to be set, so it works after CreateConfigWithURL has
                        // assigned it.
                        var clientConfigurationServiceUrl = new Uri(config.ServiceURL);
                        webproxy = new WebProxy(WebRequest.GetSystemWebProxy().GetProxy(clientConfigurationServiceUrl));
                        if (webproxy.Address == clientConfigurationServiceUrl)
                            return config;
                    }
                    if (webproxy != null)
                        config.SetWebProxy(webproxy);
                }
                catch (Exception ex)
                {
                    _logger.Error("Could Not create webprolxy, exception:" + ex.Message);

                }
            }

            return config;
        }
        #endregion Proxy Support

        /// <summary>
        /// FillInstanceValues must run before FillVolumes, because FillVolumes compares each
        /// attachment's device to the RootDeviceName that FillInstanceValues sets. The two status
        /// strings from DescribeAll are copied last, and they overwrite the previous values even
        /// when empty.
        /// </summary>
        private void FillPairToUnit(AwsUnit result, Instance instance, List<Address> addresses, Dictionary<string, VolumePricing> volumes, Reservation reservation, InstanceStatusEvent instanceStatusEvent, EC2Responses responsePairs)
        {
            FillInstanceValues(result, instance);
            FillElasticIps(result, addresses);
            FillReservationValues(result, reservation);
            FillVolumes(result, volumes);
            FillInstanceStatus(result, instanceStatusEvent);
            result.SystemStatus = responsePairs.SystemStatus;
            result.InstanceStatus = responsePairs.InstanceStatus;
        }

        /// <summary>
        /// Maps a display name to the SDK endpoint. Any name not listed gives null.
        /// </summary>
        private static RegionEndpoint GetRegion(string displayName)
        {
            switch (displayName)
            {
                case "APNortheast1": return RegionEndpoint.APNortheast1;
                case "APNortheast2": return RegionEndpoint.APNortheast2;
                case "APSouth1": return RegionEndpoint.APSouth1;
                case "APSoutheast1": return RegionEndpoint.APSoutheast1;
                case "APSoutheast2": return RegionEndpoint.APSoutheast2;
                case "CNNorth1": return RegionEndpoint.CNNorth1;
                case "EUCentral1": return RegionEndpoint.EUCentral1;
                case "EUWest1": return RegionEndpoint.EUWest1;
                case "SAEast1": return RegionEndpoint.SAEast1;
                case "USEast1": return RegionEndpoint.USEast1;
                case "USGovCloudWest1": return RegionEndpoint.USGovCloudWest1;
                case "USWest1": return RegionEndpoint.USWest1;
                case "USWest2": return RegionEndpoint.USWest2;
            }
            return null;
        }



        #region DataFollow

        /// <summary>
        /// Resets the three totals, then prices each volume once per entry in its attachment list
        /// and adds the snapshot price each time as well. For example, a 100 GiB gp2 volume at a
        /// catalog price of 0.10 per month in a 30-day month adds 100 * 0.10 / 720 ≈ 0.0139 per
        /// hour. RootDeviceSize comes from the attachment whose device equals the root device name,
        /// and stays 0 when none matches.
        /// </summary>
        private void FillVolumes(AwsUnit result, Dictionary<string, VolumePricing> volumesResponse)
        {
            result.StorageCost = 0;
            result.SnapshotCost = 0;
            result.RootDeviceSize = 0;
            foreach (var pair in volumesResponse)
            {
                var item = pair.Value;
                Volume volume = item?.volume;
                if (volume == null || volume.Attachments == null) continue;
                foreach (var volumeAttachment in volume.Attachments)
                {
                    result.StorageCost += getVolumePrice(volume);
                    result.SnapshotCost += getSnapshotPrice(pair.Value?.snapshot);
                    if (volumeAttachment.Device.Equals(result.RootDeviceName))
                        result.RootDeviceSize = volume.Size.GetValueOrDefault();
                }
            }
        }

        private double getVolumePrice(Volume volume)
        {
            var ret = 0d;
            // The catalog price is per GiB per month, so it is multiplied by the size and divided
            // by the current month's hours. A missing volume, a missing size or no catalog gives
            // 0.
            return volume != null && _CATALOG_PROVIDER != null ?
                _CATALOG_PROVIDER.GetStoragePrice(_region.DisplayName, GetType(volume.VolumeType)) * volume.Size.GetValueOrDefault() / HOURS_PER_MONTH //calc per hour, original catalog price is for month
                : ret;
        }

        /// <summary>
        /// Turns the EC2 type code into the catalog's storage name. A type not listed here gives an
        /// empty string, which is passed to the catalog as it is.
        /// </summary>
        private string GetType(VolumeType type)
        {
            var entry = type.Value;
            switch (entry)
            {
                case GP2:
                    return "General Purpose";
                case IO1:
                    return "Provisioned IOPS";
                case ST1:
                    return "Throughput Optimized HDD";
                case SC1:
                    return "Cold HDD";
                case STANDARD:
                    return "Magnetic";
            }
            return "";
        }

        /// <summary>
        /// Uses the snapshot's VolumeSize, the size of its source volume in GiB, at the catalog
        /// price per month. For example, 50 GiB at 0.05 in a 31-day month gives 2.5 / 744 ≈ 0.00336
        /// per hour. No catalog or no snapshot gives 0.
        /// </summary>
        private double getSnapshotPrice(Snapshot snapshot)
        {
            var ret = 0d;
            if (_CATALOG_PROVIDER == null) return ret;
            var result = _CATALOG_PROVIDER.GetSnapshotPrice(_region.DisplayName);
            return snapshot != null ? result * snapshot.VolumeSize.GetValueOrDefault() / HOURS_PER_MONTH/*calc per hour*/ : ret;
        }

        /// <summary>
        /// Clears the event fields first, so an event that has passed does not linger on a reused
        /// unit. A missing NotBefore becomes DateTime.MinValue.
        /// </summary>
        private void FillInstanceStatus(AwsUnit result, InstanceStatusEvent instanceStatusEvent)
        {
            result.ScheduledEventCode = result.ScheduledEventDescription = null;
            result.ScheduledEventsDate = default(DateTime);
            if (instanceStatusEvent == null) return;
            result.ScheduledEventCode = instanceStatusEvent.Code;
            result.ScheduledEventDescription = instanceStatusEvent.Description;
            result.ScheduledEventsDate = instanceStatusEvent.NotBefore.GetValueOrDefault();
        }

        /// <summary>
        /// A null reservation leaves Owner and Reservation as a reused unit last had them.
        /// </summary>
        private void FillReservationValues(AwsUnit result, Reservation reservation)
        {
            if (reservation == null) return;
            result.Owner = reservation.OwnerId;
            result.Reservation = reservation.ReservationId;
        }

        /// <summary>
        /// Public IPs are joined one per line, and the trailing line break is dropped. The cost
        /// counts every address in the list, including any with a null PublicIp, and the first
        /// address is free.
        /// </summary>
        private void FillElasticIps(AwsUnit result, List<Address> addresses)
        {
            StringBuilder sb = new StringBuilder();
            result.ElasticIPCost = 0;
            if (addresses != null)
            {
                foreach (Address address in addresses)
                {
                    if (address.PublicIp != null)
                        sb.Append(address.PublicIp + "\r\n");
                }
                if (addresses.Count() > 1)
                    result.ElasticIPCost = (addresses.Count() - 1) * ELASTIC_IP_HOURLY_PRICE;
            }
            result.ElasticIp = FormatPowersehellEform(sb.ToString());
        }

        /// <summary>
        /// The name is the "Name" tag's value, or "No name &lt;id&gt;" when that tag is absent. The
        /// other tags become "key = value" lines. When the tag list itself is null, the name stays
        /// empty and result.Tags keeps its previous value.
        /// </summary>
        private void FillInstanceValues(AwsUnit result, Instance instance)
        {
            string name = string.Empty;
            StringBuilder sb = new StringBuilder();
            var instanceTags = instance.Tags;
            if (instanceTags != null)
            {
                var nameTag = instance.Tags.Find(t => t.Key == "Name");
                name = nameTag?.Value ?? string.Format("No name <{0}>", instance.InstanceId);

                foreach (var tag in instance.Tags)
                {
                    if (tag.Key != "Name")
                        sb.Append(string.Format("{0} = {1}\r\n", tag.Key, tag.Value));
                }
                result.Tags = FormatPowersehellEform(sb.ToString());
            }
            result.Name = name;
            result.Region = _region.DisplayName;
            result.InstanceId = instance.InstanceId;
            result.InstanceType = instance.InstanceType;
            // A null lifecycle, which is what on-demand instances report, becomes "normal". Other
            // values, such as "spot", are copied as they are.
            result.LifeCycle = instance.InstanceLifecycle ?? "normal";
            result.PublicDNS = instance.PublicDnsName;
            result.PublicIp = instance.PublicIpAddress;
            result.PrivateDNS = instance.PrivateDnsName;
            result.KeyName = instance.KeyName;
            result.LaunchTime = instance.LaunchTime.GetValueOrDefault();
            result.VPC_ID = instance.VpcId;
            result.SubnetId = instance.SubnetId;
            result.EBSOptimized = instance.EbsOptimized.GetValueOrDefault();
            result.RootDeviceName = instance.RootDeviceName;
            result.AMI_ID = instance.ImageId;
            result.Platform = instance.Platform;
            result.KernelID = instance.KernelId;
            result.RAM_Disk_ID = instance.RamdiskId;
            result.AMI_LaunchIndex = instance.AmiLaunchIndex.GetValueOrDefault();


            int cpu = 0;
            double mem = 0;
            if (_CATALOG_PROVIDER != null)
                _CATALOG_PROVIDER.GetTypeMapping(instance.InstanceType, out cpu, out mem);
            // AWSCatalog.CPU_ERROR marks a type the catalog could not map, and that value is not
            // copied. With no catalog configured, cpu and mem stay 0 and are copied as 0.
            // Both are cleared first, so an instance resized to an unmapped type does not keep
            // the figures of its previous type.
            result.Cpu = 0;
            result.Memory = 0;
            if (cpu != AWSCatalog.CPU_ERROR)
            {
                result.Cpu = cpu;
            }
            if (mem != AWSCatalog.CPU_ERROR)
            {
                result.Memory = mem;
            }



            // Strips the "Code: " prefix from the reason message. For example, code
            // "Client.UserInitiatedShutdown" and message "Client.UserInitiatedShutdown: User
            // initiated shutdown" give "User initiated shutdown". With no message the result is
            // empty.
            string stateReasonMessage = string.Empty;
            if (instance.StateReason != null && !string.IsNullOrEmpty(instance.StateReason.Message))
            {
                stateReasonMessage = instance.StateReason.Message;
                if (!string.IsNullOrEmpty(instance.StateReason.Code))
                {
                    string toremove = string.Format("{0}: ", instance.StateReason.Code);
                    stateReasonMessage = stateReasonMessage.Replace(toremove, "");
                }
            }
            result.StateTransitionReason = stateReasonMessage;

            var securityGroupIds = new StringBuilder();
            var securityGroupNames = new StringBuilder();

            // Group ids and group names are written one per line in the same order, so line n of
            // each refers to the same group.
            foreach (var sg in instance.SecurityGroups)
            {
                securityGroupIds.Append(sg.GroupId + "\r\n");
                securityGroupNames.Append(sg.GroupName + "\r\n");
            }
            result.SecurityGroupsName = FormatPowersehellEform(securityGroupNames.ToString());
            result.SecurityGroupsID = FormatPowersehellEform(securityGroupIds.ToString());

            var eniId = new StringBuilder();
            var eniStatus = new StringBuilder();
            var eniDescription = new StringBuilder();
            var eniAttachment = new StringBuilder();
            var eniMac = new StringBuilder();
            var enidestcheck = new StringBuilder();
            var prvtip = new StringBuilder();

            // The interface lists have one line per interface in the same order. PrivateIP has one
            // line per address across all interfaces, so its lines line up with the interfaces
            // only when each interface has a single address.
            foreach (var eni in instance.NetworkInterfaces)
            {
                eniId.Append(eni.NetworkInterfaceId + "\r\n");
                eniStatus.Append(eni.Status + "\r\n");
                eniDescription.Append(eni.Description + "\r\n");
                eniAttachment.Append(eni.Attachment.Status + "\r\n");
                eniMac.Append(eni.MacAddress + "\r\n");
                bool SourceDestCheck = eni.SourceDestCheck.GetValueOrDefault();
                enidestcheck.Append(SourceDestCheck.ToString() + "\r\n");


                foreach (var item in eni.PrivateIpAddresses)
                {

                    prvtip.Append(item.PrivateIpAddress.ToString() + "\r\n");

                }

            }
            result.NetworkInterfaces = FormatPowersehellEform(eniId.ToString());
            result.NetworkInterfacesAttachment = FormatPowersehellEform(eniAttachment.ToString());
            result.NetworkInterfacesMac = FormatPowersehellEform(eniMac.ToString());
            result.NetworkInterfacesStatus = FormatPowersehellEform(eniStatus.ToString());
            result.SourceDestCheck = FormatPowersehellEform(enidestcheck.ToString());
            result.NetworkInterfacesDescription = FormatPowersehellEform(eniDescription.ToString());
            result.PrivateIP = FormatPowersehellEform(prvtip.ToString());

            // Monitoring, root device type, virtualization and placement are written only when
            // present. Otherwise a reused unit keeps its earlier values.
            if (instance.Monitoring != null)
                result.MonitoringEnabled = instance.Monitoring.State;
            if (instance.RootDeviceType != null)
                result.RootDeviceType = instance.RootDeviceType.Value;

            result.IAM_Role = instance.IamInstanceProfile?.Arn;

            if (instance.VirtualizationType != null)
                result.Virtualization = instance.VirtualizationType.Value;

            if (instance.Placement != null)
            {
                result.AvailabilityZone = instance.Placement.AvailabilityZone;
                result.Tenancy = instance.Placement.Tenancy;
                result.PlacementGroup = instance.Placement.GroupName;
            }

            // With no state the unit keeps its previous State.
            if (instance.State == null) return;
            result.State = instance.State.Name;
        }

        /// <summary>
        /// Cuts the string at its last CRLF, which removes the trailing separator of a joined list.
        /// For example, "a\r\nb\r\n" becomes "a\r\nb". A string with no CRLF comes back unchanged.
        /// </summary>
        private string FormatPowersehellEform(string str)
        {

            var result = str;
            int i = result.LastIndexOf("\r\n");
            if (i != -1)
                result = result.Substring(0, i);
            return result;
        }
        #endregion

        #region Description
        /// <summary>
        /// Builds the per-instance map from the instance description, then merges the other
        /// responses into it and adds the detached costs to the folder. Every call except
        /// DescribeInstances is wrapped in AttemptAndGetDefault, so a failure there yields null,
        /// and that part is skipped or served from the cache. reservationsPricing stays empty when
        /// no reserved instance response has ever been received.
        /// </summary>
        private Dictionary<string, EC2Responses> DescribeAll(FolderUnit folder, out Dictionary<InstanceType, List<ReservedInstancePricing>> reservationsPricing)
        {
            var result = new Dictionary<string, EC2Responses>();
            reservationsPricing = new Dictionary<InstanceType, List<ReservedInstancePricing>>();
            object addressesResult = null;
            object volumesResult = null;
            object statusResult = null;
            object alarmResult = null;
            object reservedInstancesResult = null;
            object snapshotResult = null;
            object imagesResult = null;
            List<Task> tasks;

            DescribeInstancesResponse instanceResponse;

            try
            {
                // A failed instance call ends the whole collection, because GetData has nothing to
                // build units from without it.
                instanceResponse = _client.DescribeInstances();
            }
            catch (Exception ex)
            {
                throw new InstancesNotRetrivedException(ex.Message, ex);
            }



            // With no reservations the empty map is returned before any other call, so no detached
            // storage, snapshot or address costs are added.
            if (instanceResponse.Reservations.Count() == 0) return result; //avoid "run through"
            PairServerNamesToResponse(result, instanceResponse);
            var imagesIds = new List<string>();
            foreach (var pair in result)
            {
                var id = pair.Value?.InstaceResponse?.ImageId;
                if (string.IsNullOrEmpty(id))
                    continue;
                // _imagesIds lives for the provider's lifetime, so each image id is requested only
                // once. Later collections resolve the platform from _imagesMap. If that single
                // request fails, the image is requested again at the next refresh.
                if (_imagesIds.Contains(id)) continue;
                _imagesIds.Add(id);
                imagesIds.Add(id);
            }
            // Only ids not requested before go into the image request. The first pass above adds
            // them to _imagesIds.
            DescribeImagesRequest reqImages = new DescribeImagesRequest() { ImageIds = imagesIds };

            // "self" limits the request to snapshots this account owns.
            var reqSnapShot = new DescribeSnapshotsRequest() { OwnerIds = { "self" } };
            tasks = new List<Task>();
            // Each task writes its result into a captured local. These locals are read only after
            // WaitAll, so every write has finished by then.
            tasks.Add(Task.Factory.StartNew(() => addressesResult = AttemptAndGetDefault(() => _client.DescribeAddresses())));
            tasks.Add(Task.Factory.StartNew(() => volumesResult = AttemptAndGetDefault(() => _client.DescribeVolumes())));
            tasks.Add(Task.Factory.StartNew(() => statusResult = AttemptAndGetDefault(() => _client.DescribeInstanceStatus())));
            tasks.Add(Task.Factory.StartNew(() => alarmResult = AttemptAndGetDefault(() => _cloudWatchClient.DescribeAlarms())));
            // The timestamp is set before the calls run. A refresh that fails therefore waits
            // another 300 seconds, and the cached responses are used in between.
            if ((DateTime.UtcNow - _LastDescribeSanpshop).TotalSeconds > 300)
            {
                _LastDescribeSanpshop = DateTime.UtcNow;
                tasks.Add(Task.Factory.StartNew(() => reservedInstancesResult = AttemptAndGetDefault(() => _client.DescribeReservedInstances())));
                // The image call is skipped when every instance's image was requested before. The
                // platforms then come from _imagesMap through the cached response below.
                if (imagesIds.Count != 0)
                    tasks.Add(Task.Factory.StartNew(() => imagesResult = AttemptAndGetDefault(request => _client.DescribeImages(request), reqImages)));
                tasks.Add(Task.Factory.StartNew(() => snapshotResult = AttemptAndGetDefault(request => _client.DescribeSnapshots(request), reqSnapShot)));

            }


            Task.WaitAll(tasks.ToArray());
            if (imagesResult == null)
                _imagesIds.ExceptWith(imagesIds); // not requested or not answered in this run, so asked for at the next refresh
            var volumeResponseSnapshotByInstanceId = new Dictionary<string, VolumePricing>();

            var returnedAddresses = new List<Address>();
            var volumesIdsToInstanceIdMap = new Dictionary<string, string>();

            // Falls back to the last image response. Pairing reads the cumulative _imagesMap, so
            // images from any earlier call still set each instance's platform.
            DescribeImagesResponse imagesResponse = imagesResult == null ? _lastImages : (DescribeImagesResponse)imagesResult;
            if (imagesResponse != null)
            {
                _lastImages = imagesResponse;
                PairAmazonMachinesToInstanceResponses(result, imagesResponse);
            }

            // Volumes must be paired before snapshots, because this fills
            // volumesIdsToInstanceIdMap, which the snapshot pairing reads. A null result from a
            // failed pairing keeps the empty detached dictionary.
            if (volumesResult != null)
            {
                var volumes = (DescribeVolumesResponse)volumesResult;
                if (volumes != null)
                    volumeResponseSnapshotByInstanceId = PairInstanstncesToVolumes(result, volumes, volumesIdsToInstanceIdMap) ?? volumeResponseSnapshotByInstanceId;
            }

            var snapshot = snapshotResult == null ? _lastSnapshot : (DescribeSnapshotsResponse)snapshotResult;
            if (snapshot != null)
            {
                _lastSnapshot = snapshot;
                PairVolumesIdsWithDescribeSnapshot(result, snapshot, volumesIdsToInstanceIdMap, volumeResponseSnapshotByInstanceId);
            }

            // The pricing map is rebuilt from the response on every call, so the counts
            // GetEc2Price consumes start again at the reserved instance counts each time.
            var reservationResponse = reservedInstancesResult == null ? _lastRI : (DescribeReservedInstancesResponse)reservedInstancesResult;
            if (reservationResponse != null)
            {
                _lastRI = reservationResponse;
                reservationsPricing = PairRisToPricingMap(reservationResponse.ReservedInstances);
            }

            // The pairing returns the addresses with no instance. A failure inside it returns
            // null, which the check further down handles.
            if (addressesResult != null)
            {
                var ips = (DescribeAddressesResponse)addressesResult;
                if (ips != null)
                    returnedAddresses = PairUnallocetedAddressesWithInstances(result, ips);
            }

            if (statusResult != null)
            {
                var statuses = (DescribeInstanceStatusResponse)statusResult;
                if (statuses != null)
                {
                    FillStatusInformatoin(result, statuses);
                }
            }

            if (alarmResult != null)
            {
                var alarms = (DescribeAlarmsResponse)alarmResult;
                if (alarms != null)
                    FillCollectedAlarmInformation(result, alarms);
            }

            // Volumes with no instance add their storage price and their first snapshot's price to
            // the folder's detached totals.
            foreach (var unalocatedVolume in volumeResponseSnapshotByInstanceId)
            {
                folder.DetachedStorage += getVolumePrice(unalocatedVolume.Value?.volume);
                folder.DetachedSnapshots += getSnapshotPrice(unalocatedVolume.Value?.snapshot);
            }
            if (returnedAddresses != null)
            {
                foreach (var address in returnedAddresses)
                {
                    folder.DetachedElasticIp += ELASTIC_IP_HOURLY_PRICE;
                }
            }

            return result;
        }



        /// <summary>
        /// For each status, picks the event with the earliest NotBefore, and a missing NotBefore
        /// counts as DateTime.MinValue, the earliest possible. For example, events on the 5th and
        /// the 3rd give the 3rd. A status with an empty event list still sets both status strings
        /// but no event. A status whose event list is null ends the loop. Exceptions are caught, so
        /// the entries filled so far stay.
        /// </summary>
        private void FillStatusInformatoin(Dictionary<string, EC2Responses> latestResponses, DescribeInstanceStatusResponse describeInstanceStatusResponse)
        {
            try
            {
                foreach (var status in describeInstanceStatusResponse.InstanceStatuses)
                {
                    if (status.Events == null)
                        break;
                    var instanceEvent = status.Events.FirstOrDefault();
                    var id = status.InstanceId;
                    if (id != null)
                    {
                        foreach (var item in status.Events)
                        {
                            if (instanceEvent.NotBefore.GetValueOrDefault().CompareTo(item.NotBefore.GetValueOrDefault()) > 0)
                                instanceEvent = item;
                        }
                        SetInstanceInLatestResponseMap(latestResponses, id);
                        var Status = FillStatusAndSystemStatus(status);
                        latestResponses[id].SystemStatus = Status.Key;
                        latestResponses[id].InstanceStatus = Status.Value;
                        if (instanceEvent != null && instanceEvent.NotBefore != DateTime.MaxValue)
                            latestResponses[id].EventResponse = instanceEvent;
                        //for now it just pick the event with the earliest date
                    }

                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Returns the system status as the key and the instance status as the value, for example
        /// "ok" and "impaired". Any part that is missing gives an empty string.
        /// </summary>
        private KeyValuePair<string, string> FillStatusAndSystemStatus(InstanceStatus cloudWatchdata)
        {
            var first = string.Empty;
            var second = string.Empty;
            try
            {
                if (cloudWatchdata != null)
                {
                    if (cloudWatchdata.SystemStatus != null && cloudWatchdata.SystemStatus.Status != null)
                        first = cloudWatchdata.SystemStatus.Status.Value;
                    if (cloudWatchdata.Status != null)
                    {
                        if (cloudWatchdata.Status.Status != null)
                            second = cloudWatchdata.Status.Status.Value;
                    }
                }
            }
            catch (Exception ex) { }
            return new KeyValuePair<string, string>(first, second);

        }

        /// <summary>
        /// Creates the entry with an empty volume dictionary, so volume pairing can index it at
        /// once. Entries made here from an address, volume or status carry no instance description
        /// until PairServerNamesToResponse fills one.
        /// </summary>
        private void SetInstanceInLatestResponseMap(Dictionary<string, EC2Responses> latestResponses, string InstanceId)
        {
            if (latestResponses.ContainsKey(InstanceId)) return;
            latestResponses.Add(InstanceId, new EC2Responses()
            {
                VolumeResponse = new Dictionary<string, VolumePricing>()
            });
        }

        #region Data Pairing
        /// <summary>
        /// Flattens the reservations into the map and attaches each instance's reservation, which
        /// FillReservationValues later reads for the owner and reservation id.
        /// </summary>
        private void PairServerNamesToResponse(Dictionary<string, EC2Responses> latestResponses, DescribeInstancesResponse describeInstancesResponse)
        {

            try
            {

                foreach (var reservation in describeInstancesResponse.Reservations)
                {
                    foreach (var item in reservation.Instances)
                    {
                        string id = item.InstanceId;
                        if (item != null)
                        {
                            SetInstanceInLatestResponseMap(latestResponses, id);
                            latestResponses[id].InstaceResponse = item;
                            latestResponses[id].ReserverationResponse = reservation;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }


        }

        /// <summary>
        /// Adds new images to _imagesMap, keeping the first image seen for each id. It then sets
        /// ImagePlatform for every entry whose image id is known from this call or any earlier one.
        /// </summary>
        private void PairAmazonMachinesToInstanceResponses(Dictionary<string, EC2Responses> latestResponses, DescribeImagesResponse describeImagesResponse)
        {
            if (describeImagesResponse.Images == null) return;
            foreach (var image in describeImagesResponse.Images)
            {
                if (!_imagesMap.ContainsKey(image.ImageId))
                    _imagesMap.Add(image.ImageId, image);
            }

            foreach (var pair in latestResponses)
            {
                var id = pair.Value?.InstaceResponse?.ImageId;
                Image img;
                if (!string.IsNullOrEmpty(id) &&
                    _imagesMap.TryGetValue(id, out img))
                {
                    pair.Value.ImagePlatform = DeterminePlatformFromName(img);
                }

            }
        }


        /// <summary>
        /// Checks the lowercased image name by prefix. A name starting "ubuntu" or "emr" counts as
        /// Linux. Inside "windows_server" names that contain "sql", the edition is checked in the
        /// order enterprise, web, standard, so a name containing both "web" and "standard" gives
        /// WindowsSqlWeb. A "windows_server" name with sql but none of these gives plain Windows.
        /// When no prefix matches, an image whose Platform is "Windows" is Windows, and every other
        /// image is Linux.
        /// </summary>
        public AwsPlatforms DeterminePlatformFromName(Image img)
        {
            var os = AwsPlatforms.Linux;
            var imgName = img.Name.ToLower();

            if (imgName.StartsWith("ubuntu") || imgName.StartsWith("emr")) return AwsPlatforms.Linux;
            if (imgName.StartsWith("suse")) return AwsPlatforms.SUSE;
            if (imgName.StartsWith("rhel")) return AwsPlatforms.RHEL;
            if (imgName.StartsWith("windows_server"))
            {
                if (imgName.Contains("sql"))
                {
                    if (imgName.Contains("enterprise")) return AwsPlatforms.WindowsSqlEnterprise;
                    if (imgName.Contains("web")) return AwsPlatforms.WindowsSqlWeb;
                    if (imgName.Contains("standard")) return AwsPlatforms.WindowsSqlStd;
                }
                return AwsPlatforms.Windows;
            }

            return !string.IsNullOrEmpty(img.Platform) && img.Platform == "Windows" ? AwsPlatforms.Windows : os;
        }


        /// <summary>
        /// Attaches to each volume the first snapshot in response order, first to the attached
        /// volume's entry and otherwise to the detached entry. Snapshots of volumes found in
        /// neither map are ignored.
        /// </summary>
        private void PairVolumesIdsWithDescribeSnapshot(Dictionary<string, EC2Responses> latestResponses, DescribeSnapshotsResponse describeSnapshotsResponse, Dictionary<string, string> volumesIdsToInstanceIdMap, Dictionary<string, VolumePricing> unallocatedSnapshot)
        {
            foreach (var snapshot in describeSnapshotsResponse.Snapshots)
            {
                var volumeId = snapshot.VolumeId;
                //is there is assingment betwwen volume and instance
                string instanceId;
                if (volumesIdsToInstanceIdMap.TryGetValue(volumeId, out instanceId) &&
                    latestResponses.ContainsKey(instanceId) &&
                    latestResponses[instanceId].VolumeResponse.ContainsKey(volumeId))
                {
                    if (latestResponses[instanceId].VolumeResponse[volumeId].snapshot == null)
                        latestResponses[instanceId].VolumeResponse[volumeId].snapshot = snapshot;
                }
                else
                {
                    VolumePricing tmp;
                    if (unallocatedSnapshot.TryGetValue(volumeId, out tmp))
                    {
                        if (tmp.snapshot == null)
                            tmp.snapshot = snapshot;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only active reservations. A zonal reservation keeps its zone, and a regional one
        /// gets "" so that it matches any zone in GetEc2Price. Duration is converted from seconds
        /// to hours, so 31536000 seconds gives 8760. The recurring charge amounts are summed into
        /// one value.
        /// </summary>
        private Dictionary<InstanceType, List<ReservedInstancePricing>> PairRisToPricingMap(List<ReservedInstances> reservationInstances)
        {
            var ret = new Dictionary<InstanceType, List<ReservedInstancePricing>>();
            if (reservationInstances != null)
            {
                foreach (var ri in reservationInstances)
                {
                    if (ri.State != ReservedInstanceState.Active) continue;
                    string zone = "";
                    if (ri.Scope == Scope.AvailabilityZone)
                        zone = ri.AvailabilityZone;
                        var entryNew = new ReservedInstancePricing
                        {
                            UsedInstances = ri.InstanceCount.GetValueOrDefault(),
                            UsagePrice = ri.UsagePrice.GetValueOrDefault(),
                            ExperiationTime = ri.End.GetValueOrDefault(),
                            StartTime = ri.Start.GetValueOrDefault(),
                            UpfrontPrice = ri.FixedPrice.GetValueOrDefault(),
                            Duration = ri.Duration.GetValueOrDefault() / (long)3600,
                            AvailabiltyZone = zone

                    };
                        // Each recurring charge is added to the same total, which GetEc2Price adds
                        // to the usage price.
                        foreach (var recue in ri.RecurringCharges)
                        {
                            entryNew.RecurringCharges += recue.Amount.GetValueOrDefault();
                        }

                        // Reservations are grouped by instance type, in response order, which is
                        // the order GetEc2Price tries them.
                        var newInstanceType = ri.InstanceType;
                        List<ReservedInstancePricing> existing;
                        if (ret.TryGetValue(newInstanceType, out existing))
                            existing.Add(entryNew);
                        else
                            ret.Add(newInstanceType, new List<ReservedInstancePricing>(){entryNew});


                }
            }

            return ret;
        }

        /// <summary>
        /// Runs the call and returns its response as an object, or null on any exception.
        /// DescribeAll casts the object back to the expected response type.
        /// </summary>
        object AttemptAndGetDefault<TResult>(Func<TResult> codeToExecute)
        {
            try
            {
                return codeToExecute();
            }
            catch (Exception) { return null; }
            
        }
        object AttemptAndGetDefault<TResult,TParam1>(Func<TParam1,TResult> codeToExecute, TParam1 param1)
        {
            try
            {
                return codeToExecute(param1);
            }
            catch (Exception) { return null; }

        }

        /// <summary>
        /// An address with an instance id is added to that instance's entry, and an entry is
        /// created when none exists. Addresses with no instance are returned for the detached cost.
        /// Any exception returns null.
        /// </summary>
        private List<Address> PairUnallocetedAddressesWithInstances(Dictionary<string, EC2Responses> latestResponses, DescribeAddressesResponse addressResponse)
        {
            try
            {
                var returnUnAllocatedAddress = new List<Address>();
                foreach (var address in addressResponse.Addresses)
                {
                    var id = address.InstanceId;
                    if (!string.IsNullOrEmpty(id)) //then its allocated to instance, in other case not
                    {
                        SetInstanceInLatestResponseMap(latestResponses, id);
                        if (latestResponses[id].AddressResponse == null)
                            latestResponses[id].AddressResponse = new List<Address>();
                        latestResponses[id].AddressResponse.Add(address);
                    }
                    else
                        returnUnAllocatedAddress.Add(address);

                }
                return returnUnAllocatedAddress;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Volumes with no attachments, and attachments with no instance id, go into the returned
        /// detached dictionary. An attached volume is added to its instance's entry and recorded in
        /// volumesIdsToInstanceIdMap for snapshot pairing. Any exception returns null.
        /// </summary>
        private Dictionary<string, VolumePricing> PairInstanstncesToVolumes(Dictionary<string, EC2Responses> latestResponses, DescribeVolumesResponse volumesResponse, Dictionary<string, string> volumesIdsToInstanceIdMap)
        {
            try
            {
                var unallocatedAddresses = new Dictionary<string, VolumePricing>();
                foreach (var volume in volumesResponse.Volumes)
                {

                    if (volume.Attachments.Count == 0)
                        unallocatedAddresses.Add(volume.VolumeId, new VolumePricing(volume));
                    else
                    {
                        foreach (var volumeAttachment in volume.Attachments)
                        {
                            string id = volumeAttachment.InstanceId;
                            if (!string.IsNullOrEmpty(id))
                            {
                                SetInstanceInLatestResponseMap(latestResponses, id);


                                latestResponses[id].VolumeResponse.Add(volume.VolumeId, new VolumePricing(volume));
                                volumesIdsToInstanceIdMap.Add(volume.VolumeId, id);
                            }
                            else //if we dont have an instanceidassinged
                                unallocatedAddresses.Add(volume.VolumeId, new VolumePricing(volume));

                        }
                    }
                }
                return unallocatedAddresses;
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Counts alarms by state for each instance named in a dimension whose name contains
        /// "instanceid". State values such as "OK", "ALARM" and "INSUFFICIENT_DATA" are matched by
        /// substring, checked in the order ok, data, alarm. An alarm with several instance
        /// dimensions counts once for each instance. Alarms for instances not in the map are
        /// ignored, and no entry is created for them.
        /// </summary>
        private void FillCollectedAlarmInformation(Dictionary<string, EC2Responses> latestResponses, DescribeAlarmsResponse alarmResponse)
        {
            try
            {

                foreach (var alarm in alarmResponse.MetricAlarms)
                {
                    var dimentions = alarm.Dimensions;
                    if (dimentions != null)
                    {
                        foreach (var dim in dimentions)
                        {
                            EC2Responses ec2resp;
                            if ((dim.Name.ToLowerInvariant().Contains("instanceid"))
                                && latestResponses.TryGetValue(dim.Value, out ec2resp))
                            {
                                var value = alarm.StateValue.Value;
                                if (value.ToLower().Contains("ok"))
                                    ec2resp.alarmOK++;
                                else if (value.ToLower().Contains("data"))
                                    ec2resp.alarmData++;
                                else if (value.ToLower().Contains("alarm"))
                                    ec2resp.alarmAlarm++;
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {

            }
        }
        #endregion
        #endregion

    }

}
