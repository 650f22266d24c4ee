/*
 * Caches, fetches and upgrades configuration for a ConfigurationAdapter. It does this by calling
 * the service client c9d8d8cc25dacf02084b6a087c380f399 and by writing XML cache files under the
 * folder chosen by GetCacheFolder. Each service call follows the same path: prepare the request,
 * time it with ServiceCallCompletedEventArgs, report it through OnServiceCallComplete, pass the
 * response to ValidateResponse, then decompress it and parse its protected data with
 * c522156b93c0876ffa11c3526c59033a3. ValidateResponse turns every unsuccessful response into a
 * ServiceUnavailableException, and each caller then retries without limit, retries once,
 * suppresses, falls back or rethrows. Any response that reaches ValidateResponse first triggers
 * SuccessCommunicationCallback, which resets the reconnect count and, for shared storage, stamps
 * LastSecuredConnection for AddToCache to copy.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.Linq;
using System.Text;
using System.IO;

using log4net;

using CalnoRix.General;
using CalnoRix.Classes;

using CalnoRix.Configuration.Attributes;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Properties;
using CalnoRix.Configuration.Security;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.Events;
using Newtonsoft.Json;
using libSecureStream;

namespace CalnoRix.Configuration
{
   ///<summary>
   /// Provides implementation of <see cref="IConfigurationAdapter{T}"/>
   ///</summary>
   public partial class ConfigurationAdapter<T> : ConfigurationBaseObject, IConfigurationAdapter<T>, IPublicConfigurationPublisher<T> where T : class
   {
      /// <summary>
      /// Writes the current configuration to the on-disk cache. A snapshot copy is built from this
      /// instance and prepared for submission with the instance's data renderer, then serialized, so the
      /// live instance is not modified by the write.
      /// </summary>
      private void AddToCache()
      {
         // The snapshot gets StoreId and LastSecuredConnection set by hand after construction, so
         // both values in the cache reflect this instance at the moment of the write.
         ConfigurationBaseObject configurationObject = new ConfigurationBaseObject(this);
         configurationObject.StoreId = this.StoreId;
         configurationObject.LastSecuredConnection = this.LastSecuredConnection;

         // Preparation runs on the copy before writing, so the cached form is the submission-ready
         // form and this instance keeps its unprepared state.
         configurationObject.PrepareForSubmission(GetSecurityManager(InstanceDescriptor.Name));
         // The folder comes from GetCacheFolder, so a handled QueryStringEventArgs response
         // redirects both this write and the later temporary-file cleanup.
         var cacheFilePath = GetCacheFolder();
         if (!Directory.Exists(cacheFilePath))
         {
            // create missing directories.
            SecureStream.CreateDirectory(cacheFilePath);
         }

         // The file path is built from the snapshot's InstanceName; the same helper is used by
         // PurgeConfigurationCache, so a purge targets the file written here.
         var currentCacheFilePath = GetCacheFilePath(configurationObject.InstanceName, cacheFilePath);
         AddToCache(configurationObject, currentCacheFilePath);

         //clean the temporary only version cache file
         //here is the name strurcture for the cache file
         //$"{instancebase}\\{instanceName}.xml"

         string tmpFileName = $"{cacheFilePath}\\{Guid.Empty.ToString()}.xml"; //current insatnce name when only version is available
         // The file named after Guid.Empty is deleted only when the instance has a real name, so
         // an instance that still carries that name never deletes its own cache file.
         if (configurationObject.InstanceName != Guid.Empty.ToString())
         {
            if (File.Exists(tmpFileName))
               SecureStream.DeleteFile(tmpFileName);
         }

         // Cache state is refreshed only after the write and the cleanup have both finished.
         UpdateCacheState();
      }

      /// <summary>
      /// Chooses the cache format by file path. A path containing V4CacheSuffix is written by
      /// ConfigurationCacheFile; any other path is wrapped in a ConfigurationCache and serialized as XML
      /// through a SecureStream writer.
      /// </summary>
      private void AddToCache(ConfigurationBaseObject object2Update, string sCacheFilePath)
      {
         //V4 cache-
         if (sCacheFilePath.Contains(V4CacheSuffix))
         {
            // Errors from the V4 writer are logged and swallowed, so the caller continues as if
            // the cache had been written.
            try
            {
               A.ConfigurationCacheFile wsCacheFileWriter = new A.ConfigurationCacheFile();
               wsCacheFileWriter.Save(object2Update, sCacheFilePath);
            }
            catch (Exception ex)
            {
               // Logging includes the full exception description so the failure remains
               // diagnosable even though it is not rethrown.
               sxTrace.WriteEvent(TraceEventType.Error, "Configuration", 0, "An error occurred while saving configuration cache.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
            }
         }
         else
         {
            ConfigurationCache cache = null;
            try
            {
               // If the ConfigurationCache wrapper cannot be built, nothing is written and any
               // existing cache file at the path stays untouched.
               cache = new ConfigurationCache(object2Update);
            }
            catch (Exception ex)
            {
               sxTrace.WriteEvent(TraceEventType.Error, "Configuration", 0, "An error occurred while saving configuration cache.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
               // Returning here skips serialization; only exceptions from building the wrapper are
               // caught, while errors while writing the stream propagate to the caller.
               return;
            }

            // The serializer targets ConfigurationCache, so the XML root and shape follow that
            // type rather than T.
            var serializer = new XmlSerializer(typeof(ConfigurationCache));

            // The writer comes from SecureStream and the using block disposes it even if Serialize
            // throws.
            using (StreamWriter cacheStream = SecureStream.GetStreamWriter(sCacheFilePath))
            {
               serializer.Serialize(cacheStream, cache);
               cacheStream.Flush();
               cacheStream.Close();
            }
         }
      }      

      /// <summary>
      /// Does nothing when InstanceName is null or empty; otherwise it resolves the same file path
      /// AddToCache uses and hands it to Version4CachedConfiguration to purge.
      /// </summary>
      public void PurgeConfigurationCache()
      {         
         // Without a name there is no file path to build, so the purge is skipped instead of
         // targeting the folder's unnamed file.
         if (!string.IsNullOrEmpty(InstanceName))
         {
            string cacheFilePath = GetCacheFolder();
            var cacheFile = GetCacheFilePath(InstanceName, cacheFilePath);
            // A fresh purger is created on each call, so no purge state is kept on this adapter.
            Version4CachedConfiguration purger = new Version4CachedConfiguration();
            purger.PurgeConfigurationFile(cacheFile);
         }
      }

      /// <summary>
      /// Picks the cache folder in priority order: a handled c7625b5be2f1e9f652d7b458a94687942
      /// handler response, then APPDATA for the "CommonConfiguration" root, then the seventh
      /// command-line argument; each built folder ends with the root attribute's ProductId.
      /// </summary>
      private string GetCacheFolder()
      {
         // When the handler is set, it receives a fresh QueryStringEventArgs and can replace the
         // whole path by marking it handled.
         if (c7625b5be2f1e9f652d7b458a94687942 != null)
         {
            QueryStringEventArgs e = new QueryStringEventArgs();
            c7625b5be2f1e9f652d7b458a94687942(this, e);

            // A handled response is returned exactly as given, with no ProductId appended.
            if (e.Handled) return e.Response;
         }

         //use the instance attributes to detrmine the cache folder name
         ConfigurationRootAttribute rootAttr = GetRootAttribute();
         if (rootAttr != null)
         {
            if (!string.IsNullOrEmpty(rootAttr.Name))
            {
               // The match is an exact, case-sensitive Equals, so a root named
               // "commonconfiguration" falls through to the command-line path.
               if (rootAttr.Name.Equals("CommonConfiguration"))
               {
                  return Environment.GetEnvironmentVariable("APPDATA") + "\\" + rootAttr.ProductId;
               }
            }
         }

         // Uses index 6 of GetCommandLineArgs, which includes the executable path at index 0, so
         // the process needs at least seven arguments or the indexing throws.
         return Environment.GetCommandLineArgs()[6] + "\\" + rootAttr.ProductId;
      }

      /// <summary>
      /// Called from ValidateResponse for every response received, including failed ones, because
      /// reaching the service counts as successful communication.
      /// </summary>
      private void SuccessCommunicationCallback()
      {
         // LastSecuredConnection is stamped in local time and only for shared storage; AddToCache
         // copies this value into the cache snapshot.
         if (IsSharedStorage)
         {
            LastSecuredConnection = DateTime.Now;
         }

         // Resetting the reconnect count here means a later failure starts the
         // HandleServiceUnavailable sequence from the beginning.
         ResetReconnectTry(); // restore after successful communication
      }

      /// <summary>
      /// Publishes a request with at most one retry: the first ServiceUnavailableException goes to
      /// HandleServiceUnavailable and the call repeats with shouldRetry false, so a second failure
      /// is rethrown.
      /// </summary>
      private ConfigurationPublishResult DoSubmitConfiguration(ConfigurationPublishRequest request, bool shouldRetry)
      {
         DateTime date = DateTime.UtcNow;

         try
         {
            // The request is prepared before it is compressed, and the response is validated,
            // decompressed and parsed in the reverse order.
            request.PrepareForSubmission(c522156b93c0876ffa11c3526c59033a3);
            request.Compress();

            ServiceCallCompletedEventArgs eventArgs = new ServiceCallCompletedEventArgs();
            eventArgs.Start("Publish");
            ConfigurationPublishResult response = c9d8d8cc25dacf02084b6a087c380f399.Upgrade(request);
            eventArgs.Stop();
            OnServiceCallComplete(eventArgs);

            // Validation comes before Decompress so an error response is turned into an exception
            // before its payload is touched.
            ValidateResponse(response);
            response.Decompress();
            response.ParseProtectedData(c522156b93c0876ffa11c3526c59033a3);

            return response;
         }
         catch (ServiceUnavailableException ex)
         {
            // With shouldRetry false the exception passes straight to the caller without calling
            // HandleServiceUnavailable.
            if (!shouldRetry)
               throw ex;

            HandleServiceUnavailable(ex, date);
            // The retry passes false, which limits the whole call to two attempts.
            return DoSubmitConfiguration(request, false);
         }
      }

      /// <summary>
      /// Fetches the latest configuration with compression negotiated; on failure it can fall back
      /// to completeCopy. Unlike the other overload, it sets neither ClientVersion, Models nor
      /// IgnoreLDS.
      /// </summary>
      private ConfigurationLatestVersionResponse GetLatestVersion(ConfigurationVersionDescriptor request,
         ConfigurationBaseObject completeCopy)
      {
         DateTime date = DateTime.UtcNow;
         try
         {
            // Only MaxRevision and the compression flag are added to the copied descriptor.
            ConfigurationRequest wsRequest = new ConfigurationRequest(request);
            wsRequest.MaxRevision = MaxRevision;
            wsRequest.SupportsCompression = ce978f590e4388b416dc10923c43fc547;

            ServiceCallCompletedEventArgs eventArgs = new ServiceCallCompletedEventArgs();
            eventArgs.Start("GetLatestVersion");
            ConfigurationLatestVersionResponse response = c9d8d8cc25dacf02084b6a087c380f399.GetLatestVersion(wsRequest);

            eventArgs.Stop();

            cdd5e4fddc09f1d4348e2628cdcacd96f.Debug($"Latest version returned on {eventArgs.TotalElapsed.Milliseconds}");

            OnServiceCallComplete(eventArgs);

            ValidateResponse(response);
            response.Decompress();
            response.ParseProtectedData(c522156b93c0876ffa11c3526c59033a3);

            cdd5e4fddc09f1d4348e2628cdcacd96f.Debug($"Latest version parsed ");

            return response;
         }
         catch (ServiceUnavailableException ex)
         {
            // Retries recursively for as long as HandleServiceUnavailable returns false. Once it
            // returns true, the call either throws or falls back to the supplied completeCopy as
            // the response, depending on the flag below.
            if (!HandleServiceUnavailable(ex, date))
                return GetLatestVersion(request, completeCopy);

            // When the flag c... is false the caller gets a new ServiceUnavailableException
            // wrapping the original instead of the fallback.
            if (!cac236ecca922ad3356d639f3ff924b09)
               throw new ServiceUnavailableException("An error occurred while getting a complete copy of the organization configuration.", ex);

            // The fallback response carries only the caller's completeCopy as its
            // ConfigurationObject, with no other fields set.
            return new ConfigurationLatestVersionResponse() { ConfigurationObject = completeCopy };
         }
      }

      /// <summary>
      /// Fetches the latest version for specific models with no retry: HandleServiceUnavailable
      /// runs once and the same exception is rethrown.
      /// </summary>
      private ConfigurationLatestVersionResponse GetLatestVersion(ConfigurationVersionDescriptor request,
         ModelVersion[] latestVersions)
      {
         DateTime date = DateTime.UtcNow;
         try
         {
            ConfigurationRequest wsRequest = new ConfigurationRequest(request);
            wsRequest.ClientVersion = c915cf77b05f84b08306eb9236cbe7a14;
            wsRequest.Models = latestVersions;
            // IgnoreLDS is always true for this overload, unlike GetPendingUpdates and
            // GetPendingUpdatesStatus where it is a parameter defaulting to false.
            wsRequest.IgnoreLDS = true;
            wsRequest.SupportsCompression = ce978f590e4388b416dc10923c43fc547;
            wsRequest.MaxRevision = MaxRevision;

            ServiceCallCompletedEventArgs eventArgs = new ServiceCallCompletedEventArgs();
            eventArgs.Start("GetLatestVersion");
            ConfigurationLatestVersionResponse response = c9d8d8cc25dacf02084b6a087c380f399.GetLatestVersion(wsRequest);

            eventArgs.Stop();

            cdd5e4fddc09f1d4348e2628cdcacd96f.Debug($"Latest version returned on {eventArgs.TotalElapsed.Milliseconds}");

            OnServiceCallComplete(eventArgs);

            ValidateResponse(response);
            response.Decompress();
            response.ParseProtectedData(c522156b93c0876ffa11c3526c59033a3);

            cdd5e4fddc09f1d4348e2628cdcacd96f.Debug($"Latest version parsed ");

            return response;
         }
         catch (ServiceUnavailableException ex)
         {
            // HandleServiceUnavailable still runs so its reconnect handling happens before the
            // caller sees the exception.
            HandleServiceUnavailable(ex, date);
            throw ex;
         }
      }

      /// <summary>
      /// Builds a ConfigurationRequest from the descriptor and options, queries status, then raises
      /// HasFollowUpOperation when the aggregate model status asks for a sync method.
      /// </summary>
      private PendingUpdatesStatus GetPendingUpdatesStatus(ConfigurationVersionDescriptor request,
         bool doFallback, ModelVersion[] latestVersions = null, bool ignoreLDS = false,
         bool doNotAllowUpgrade = false)
      {
         var wsRequest = new ConfigurationRequest(request);
         wsRequest.ClientVersion = c915cf77b05f84b08306eb9236cbe7a14;
         wsRequest.Models = latestVersions;
         wsRequest.IgnoreLDS = ignoreLDS;
         wsRequest.MaxRevision = MaxRevision;
         wsRequest.ForbidUpgrade = doNotAllowUpgrade;

         PendingUpdatesStatus ret = GetPendingUpdatesStatus(wsRequest, doFallback);
         // Example: a server reply with HasFollowUpOperation false but ModelsStatus.All.Method set
         // to a value other than None comes back with HasFollowUpOperation true; the
         // FollowUpMethod itself is not changed.
         if (!ret.HasFollowUpOperation)
         {
            if (ret.ModelsStatus?.All != null)
            {
               if (ret.ModelsStatus.All.Method != SyncMethod.None)
               {
                  ret.HasFollowUpOperation = true;
               }
            }
         }
         return ret;
      }

      /// <summary>
      /// Queries pending-update status, retrying recursively on every failure unless a suppressed
      /// web error returns an empty status. It always checks the server store id in the finally
      /// block.
      /// </summary>
      private PendingUpdatesStatus GetPendingUpdatesStatus(ConfigurationRequest request,
         bool doFallback)
      {
         DateTime date = DateTime.UtcNow;
         PendingUpdatesStatus ret = null;
         try
         {
            // IsStoreChanged is evaluated before the service call, so it reflects the request as
            // sent; the result is attached only after validation succeeds.
            bool isStoreChanged = IsStoreChanged(request);
            ServiceCallCompletedEventArgs eventArgs = new ServiceCallCompletedEventArgs();
            eventArgs.Start("GetPendingUpdatesStatus");

            Verbose("GetPendingUpdatesStatus service client type: " + c9d8d8cc25dacf02084b6a087c380f399.GetType().ToString());

            ret = c9d8d8cc25dacf02084b6a087c380f399.GetPendingUpdatesStatus(request);


            Verbose(string.Format("Response: {0}|{1}|{2}|{3}",
               ret.Revision, ret.IsSuccess, ret.Message, ret.FollowUpMethod));

            Verbose("Ret: service client type: " + c9d8d8cc25dacf02084b6a087c380f399.GetType().ToString());

            eventArgs.Stop();
            OnServiceCallComplete(eventArgs);
            ValidateResponse(ret);
            // StoreChanged is set on the returned object, so callers see it on both direct and
            // recursively retried results.
            ret.StoreChanged = isStoreChanged;

            // When the flag c9c9bb7f5b04b66e5a994615fdac73530 is set, an OfflineSync follow-up is
            // replaced by LatestVersion; other follow-up methods pass unchanged.
            if (c9c9bb7f5b04b66e5a994615fdac73530)
            {
               if (ret.HasFollowUpOperation)
               {
                  if (ret.FollowUpMethod == SyncMethod.OfflineSync)
                  {
                     ret.FollowUpMethod = SyncMethod.LatestVersion;
                  }
               }
            }

            return ret;
         }
         catch (ServiceUnavailableException ex)
         {
            // Suppression needs all of these: doFallback true, a WebException reason, a client
            // implementing ISuppressStatusFailures, and StatusRetries above zero.
            if (doFallback && IsSupressableException(ex))
            {
               ISuppressStatusFailures retries = c9d8d8cc25dacf02084b6a087c380f399 as ISuppressStatusFailures;
               if (retries != null)
               {
                  // Example: with StatusRetries at 2, two web failures return an empty status and
                  // the third goes to HandleServiceUnavailable and the retry.
                  if (retries.StatusRetries > 0)
                  {
                     cdd5e4fddc09f1d4348e2628cdcacd96f.Info("Suppressing web exception error.");
                     // The counter lives on the service client, so the suppression budget is
                     // shared by every call that uses that client.
                     retries.StatusRetries--;
                     return new PendingUpdatesStatus() { FollowUpMethod = SyncMethod.None, HasFollowUpOperation = false };
                  }
               }
            }

            HandleServiceUnavailable(ex, date);

            // The retry is recursive with no explicit limit; it ends only when a call succeeds or
            // HandleServiceUnavailable throws.
            return GetPendingUpdatesStatus(request, doFallback);
         }
         catch (Exception ex)
         {
            //try to switch web client in order to re-connect.
            HandleServiceUnavailable(new ServiceUnavailableException("Configuration error", ex, ServiceUnavailableReason.Unknown), date);

            // Any non-service exception, including a NullReferenceException from a missing
            // response, is wrapped with reason Unknown and retried the same way.
            return GetPendingUpdatesStatus(request, doFallback);
         }
         finally
         {
            // The check uses ret from this attempt, not the value returned by a suppression or a
            // retry; ret is still null when the service call itself threw, so the check is then
            // skipped.
            CheckServerStoreIdChange(ret, request);
         }
      }

      /// <summary>
      /// Compares the server store id with the request's, ignoring case. A mismatch forces a
      /// LatestVersion follow-up and raises OnServerStoreIdChange unless a different follow-up is
      /// already pending.
      /// </summary>
      private void CheckServerStoreIdChange(PendingUpdatesStatus status,
         ConfigurationVersionDescriptor request)
      {
         // A status with no store id cannot be compared, so it is left untouched.
         if (status == null || status.IsEmptyStoreId())
         {
            return;
         }

         // Example: request "ABC", server "abc" is a match; request "ABC", server "XYZ" with no
         // follow-up becomes HasFollowUpOperation true with method LatestVersion.
         if (!status.HasFollowUpOperation)
         {
            if (0 != string.Compare(status.StoreId, request.StoreId, true))
            {
               status.HasFollowUpOperation = true;
               status.FollowUpMethod = SyncMethod.LatestVersion;
               OnServerStoreIdChange();
            }
            return;
         }
         if (status.HasFollowUpOperation)
         {
            if (0 != string.Compare(status.StoreId, request.StoreId, true))
            {
               SyncMethod followup = status.FollowUpMethod;
               // Only Sync and OfflineSync are overridden on a store change; any other pending
               // follow-up method is kept and no event is raised.
               if (followup == SyncMethod.Sync ||
                    followup == SyncMethod.OfflineSync)
               {
                  status.FollowUpMethod = SyncMethod.LatestVersion;
                  OnServerStoreIdChange();
               }
            }
         }

      }
      /// <summary>
      /// Only the WebException reason qualifies for status-failure suppression.
      /// </summary>
      private bool IsSupressableException(ServiceUnavailableException ex)
      {
         return ex.Reason == ServiceUnavailableReason.WebException;
      }

      /// <summary>
      /// Downloads pending updates, retrying recursively after every ServiceUnavailableException
      /// with the same arguments until a call succeeds or HandleServiceUnavailable throws.
      /// </summary>
      private ConfigurationUpdate GetPendingUpdates(
         ConfigurationVersionDescriptor request, ModelVersion[] latestVersions = null,
         bool ignoreLDS = false)
      {
         DateTime date = DateTime.UtcNow;
         try
         {
            ConfigurationRequest wsRequest = new ConfigurationRequest(request);
            wsRequest.ClientVersion = c915cf77b05f84b08306eb9236cbe7a14;
            wsRequest.Models = latestVersions;
            wsRequest.IgnoreLDS = ignoreLDS;
            wsRequest.SupportsCompression = ce978f590e4388b416dc10923c43fc547;
            wsRequest.MaxRevision = MaxRevision;

            ServiceCallCompletedEventArgs eventArgs = new ServiceCallCompletedEventArgs();
            eventArgs.Start("GetPendingUpdates");
            ConfigurationUpdate response = c9d8d8cc25dacf02084b6a087c380f399.GetPendingUpdates(wsRequest);

            eventArgs.Stop();
            OnServiceCallComplete(eventArgs);

            ValidateResponse(response);
            response.Decompress();
            response.ParseProtectedData(c522156b93c0876ffa11c3526c59033a3);

            return response;
         }
         catch (ServiceUnavailableException ex)
         {
            HandleServiceUnavailable(ex, date);

            return GetPendingUpdates(
               request, latestVersions, ignoreLDS);
         }
      }

      /// <summary>
      /// Submits a check-in request. A timeout is rethrown at once; any other service-unavailable
      /// reason goes to HandleServiceUnavailable and the call is retried recursively.
      /// </summary>
      private ConfigurationCheckInResponse ApplyChanges(ConfigurationCheckInRequest request)
      {
         DateTime date = DateTime.UtcNow;
         try
         {
            request.PrepareForSubmission(c522156b93c0876ffa11c3526c59033a3);
            request.SupportsCompression = ce978f590e4388b416dc10923c43fc547;

            // Compression is applied only when the client supports it, updates exist, the data is
            // not already compressed and there are more than 100 element updates.
            if (request.SupportsCompression)
            {
               if (request.ElementUpdates != null)
               {
                  if (!request.IsDataCompressed)
                  {
                     // Example: 100 element updates are sent uncompressed, while 101 are
                     // compressed.
                     if (request.ElementUpdates.Count > 100)
                     {
                        request.Compress();
                     }
                  }
               }
            }

            request.MaxRevision = MaxRevision;

            ServiceCallCompletedEventArgs eventArgs = new ServiceCallCompletedEventArgs();
            eventArgs.Start("ApplyChanges");
            ConfigurationCheckInResponse response = c9d8d8cc25dacf02084b6a087c380f399.ApplyChanges(request);

            eventArgs.Stop();
            OnServiceCallComplete(eventArgs);

            ValidateResponse(response);
            response.Decompress();
            response.ParseProtectedData(c522156b93c0876ffa11c3526c59033a3);

            return response;
         }
         catch (ServiceUnavailableException ex)
         {
            // A TimeOut skips HandleServiceUnavailable and the retry, so the same check-in is not
            // sent again.
            if (ex.Reason == ServiceUnavailableReason.TimeOut)
            {
               throw ex;
            }
            HandleServiceUnavailable(ex, date);
            return ApplyChanges(request);
         }
      }

      /// <summary>
      /// Polls asynchronous progress once. Unlike the other calls, the response is neither
      /// decompressed nor parsed, and a failure is retried at most once.
      /// </summary>
      private QueryAsyncProgressResponse QueryAsyncProgress(ConfigurationRequest request,
         bool shouldRetry)
      {
         DateTime date = DateTime.UtcNow;
         try
         {
            QueryAsyncProgressResponse response = c9d8d8cc25dacf02084b6a087c380f399.QueryAsyncProgress(request);
            ValidateResponse(response);
            return response;
         }
         catch (ServiceUnavailableException ex)
         {
            if (!shouldRetry)
               throw ex;

            HandleServiceUnavailable(ex, date);
            // The retry passes false, so a second failure is rethrown to the caller.
            return QueryAsyncProgress(request, false);
         }
      }
      /// <summary>
      /// The delegate receives the created instance, the server revision and MaxRevision, and must
      /// return the MigrationData that DoUpgradeConfigurationVersion serializes.
      /// </summary>
      public Func<T, int, long, MigrationData> FillMigrationDataFunc { get => cb8a8e7f98e9d58453995e2f13474da96; set => cb8a8e7f98e9d58453995e2f13474da96 = value; }
      /// <summary>
      /// Upgrades the server configuration, fetches the result and compares revisions. On any
      /// failure it switches to offline mode and returns the last copy it has, which may be null.
      /// </summary>
      private ConfigurationBaseObject DoUpgradeConfigurationVersion(ConfigurationVersionDescriptor request,
                  ConfigurationBaseObject completeCopy, bool isPublish)
      {
         ConfigurationUpgradeRequest changeRequest = new ConfigurationUpgradeRequest();
         changeRequest.UpdateVersionDescriptor(completeCopy);
         changeRequest.MaxRevision = MaxRevision;
         ConfigurationBaseObject currentCopy = null;

         try
         {
            // Migration data is built only when MaxRevision is above 1; otherwise currentCopy
            // stays null until the post-upgrade fetch.
            if (MaxRevision > 1)
            {
               // This fetch can return the caller's completeCopy as a fallback, so migration data
               // may then be built from the local copy.
               currentCopy = GetLatestVersion(request, completeCopy).ConfigurationObject;
               // Map is cleared before deserialization so the serializer fills it only with
               // elements of this copy.
               Map.Clear();
               var elemSerializer = new ModelSerializer(currentCopy.Revision) { map = Map };
               var instance =
                  elemSerializer.CreateInstance(typeof(T),
                     currentCopy.RootElement, new CreateElementArguments(currentCopy.VersionNumber) { Name = RootElementName });

               T i = instance as T;
               // The JWT and async service URL are added after the delegate returns, overwriting
               // any values it set.
               MigrationData migrationData = FillMigrationDataFunc(i, currentCopy.Revision, MaxRevision);
               migrationData.JwtToken = this.InstanceDescriptor.ConfigurationServiceClientFactory.Jwt;
               migrationData.ConfigCoreServiceUrl = this.InstanceDescriptor.ConfigurationServiceAsyncURL;

               changeRequest.ImportData = JsonConvert.SerializeObject(migrationData);
            }

            DateTime date = DateTime.UtcNow;
            changeRequest.PrepareForSubmission(c522156b93c0876ffa11c3526c59033a3);
            // For a publish the fetched copy is attached after PrepareForSubmission, so that copy
            // is not prepared by this call.
            if (isPublish)
            {
               changeRequest.ConfigurationObject = currentCopy;
               changeRequest.DataCode = 90;
            }

            Verbose("Filling required data by user");

            // Compression and credential filling happen last, after all payload fields are set.
            changeRequest.Compress();
            // Any exception up to this point is logged as a security-service error, switches to
            // offline mode and returns without calling the service.
            this.InstanceDescriptor.FillUserCredentials(changeRequest);
         }
         catch (Exception ex)
         {
            //raise to terminal, will be handled in top level method.
            SwitchToOfflineMode(false);
            cdd5e4fddc09f1d4348e2628cdcacd96f.Error(
               "An error occurred while utilizing security services. To restore the configuation connection, a re-login is required.", ex);
            return currentCopy;
         }

         ConfigurationUpgradeResponse response = null;
         try
         {
            Verbose("Calling upgrade configuration");

            ServiceCallCompletedEventArgs eventArgs = new ServiceCallCompletedEventArgs();
            eventArgs.Start("UpgradeConfigurationVersion");
            response = c9d8d8cc25dacf02084b6a087c380f399.UpgrateConfigurationVersion(changeRequest);

            eventArgs.Stop();

            OnServiceCallComplete(eventArgs);

            ValidateResponse(response);
         }
         catch (Exception ex)
         {
            //raise to terminal, will be handled in top level method.
            SwitchToOfflineMode(false);
            cdd5e4fddc09f1d4348e2628cdcacd96f.Error("An error occurred while while upgrading the configuration store.",
               ex);
            // A failed upgrade call or a rejected response returns the pre-upgrade copy, which is
            // null when MaxRevision is 1 or less.
            return currentCopy;
         }

         Verbose("Configuration was upgraded.");

         // Progress is polled with one retry allowed before the new version is fetched.
         QueryAsyncProgress(changeRequest, true);

         currentCopy = GetLatestVersion(request, completeCopy).ConfigurationObject;
         // An unchanged server revision counts as a failed upgrade: the
         // cfffdab96cffaa4fa92dd36525425d2d0 handler is raised and offline mode is entered.
         if (currentCopy.Revision == Revision)
         {
            cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Failed to upgrade configuration version! Server revision remained the same after the update. " +
                              $"Server Revision - '{currentCopy.Revision}', Console/Monitor Revision '{Revision}', Console/Monitor Max Revision - '{MaxRevision}'.");

            cfffdab96cffaa4fa92dd36525425d2d0?.Invoke(this, EventArgs.Empty);
            SwitchToOfflineMode(false);
            return currentCopy;
         }
         // The local revision is updated before the change event fires, so handlers already see
         // the new revision.
         UpdateLocalRevision(currentCopy.Revision);
         // The event carries the request's revision as the old value and the fetched server
         // revision as the new one.
         c1ec1fbd8013567d6d64efba0099c3d49?.Invoke(this, new RevisionChangeEventArgs(request.Revision, currentCopy.Revision));
         return currentCopy;
      }

      /// <summary>
      /// Turns an unsuccessful response into a ServiceUnavailableException with a reason: error
      /// code 1 gives DBNotAvailable and code 2 gives ClientNotUpToDate, both only when
      /// ExternalError is false; everything else gives Unknown.
      /// </summary>
      private void ValidateResponse(IResponseObject response)
      {
         // This runs before IsSuccess is checked, so error responses also reset the reconnect
         // count.
         SuccessCommunicationCallback();

         if (response.IsSuccess)
            return;

         ConfigurationResponseErrorException ex = new ConfigurationResponseErrorException(response);
         if (response.ErrorCode == 1)
         {
            if (!response.ExternalError)
            {
               throw new ServiceUnavailableException("Configuration service is unavailable.", ex,
                  ServiceUnavailableReason.DBNotAvailable);
            }
         }

         if (response.ErrorCode == 2)
         {
            if (!response.ExternalError)
            {
               throw new ServiceUnavailableException("Configuration server holds an upgraded version of the configuration.", ex,
                  ServiceUnavailableReason.ClientNotUpToDate);
            }
         }

         // The original response is kept as the inner ConfigurationResponseErrorException for
         // every thrown reason.
         throw new ServiceUnavailableException("Configuration service is unavailable.", ex,
            ServiceUnavailableReason.Unknown);
      }

      /// <summary>
      /// Returns a timing report, not credentials: milliseconds to build the cached object, to
      /// prepare it for submission and to parse its protected data again.
      /// </summary>
      private string DoGetPublicPrintableCredentials(T account)
      {
         // InstanceDescriptor is only null-checked here; the call requires a prior connect.
         if (InstanceDescriptor == null)
            throw new Exception("Use connect first.");

         StringBuilder builder = new StringBuilder();
         Stopwatch watch = new Stopwatch();

         watch.Start();
         var cfgObject = ToCachedConfigurationObject(account);
         watch.Stop();
         builder.AppendLine(string.Format("Create instance lasted {0} ms", watch.Elapsed.TotalMilliseconds));

         watch.Reset();
         watch.Start();
         cfgObject.PrepareForSubmission(c522156b93c0876ffa11c3526c59033a3);
         watch.Stop();
         builder.AppendLine(string.Format("Prepare for submission {0} ms", watch.Elapsed.TotalMilliseconds));

         watch.Reset();
         watch.Start();
         // Parsing runs on the same object just prepared, so the report times a full
         // protect-and-parse round trip.
         cfgObject.ParseProtectedData(c522156b93c0876ffa11c3526c59033a3);
         watch.Stop();
         builder.AppendLine(string.Format("Parse protected data {0} ms", watch.Elapsed.TotalMilliseconds));

         return builder.ToString();
      }

      /// <summary>
      /// Loads this instance's cache and, when it holds a configuration, adopts that
      /// configuration's version descriptor.
      /// </summary>
      private void CheckCacheState()
      {
         CachedObject cachedObject = LoadCache(InstanceDescriptor.Name);
         if (cachedObject.ConfigurationObject != null)
         {
            // The root element is reinitialized before its version descriptor is read.
            cachedObject.ConfigurationObject.RootElement.Reinitialize();
            UpdateVersionDescriptor(cachedObject.ConfigurationObject);
         }
      }

      /// <summary>
      /// Serializes the live instance as T to a separate file next to the configuration cache,
      /// swallowing every error, then reloads cache state.
      /// </summary>
      private void WriteObjectToCache()
      {
         try
         {
            var cacheFilePath = GetCacheFolder();
            if (!Directory.Exists(cacheFilePath))
            {
               // create missing directories.
               SecureStream.CreateDirectory(cacheFilePath);
            }

            // The ".Object.xml" suffix keeps this file apart from the configuration cache file for
            // the same instance name.
            var fileName = $"{cacheFilePath}\\{InstanceName}.Object.xml";

            var serializer = new XmlSerializer(typeof(T));

            using (StreamWriter cacheStream = SecureStream.GetStreamWriter(fileName))
            {
               serializer.Serialize(cacheStream, _instance);
               cacheStream.Flush();
               cacheStream.Close();
            }
         }
         catch (Exception)
         {
         }
         // CheckCacheState runs even when the write failed, because the empty catch lets execution
         // continue.
         CheckCacheState();
      }
   }
}
