/*
 * Collects the Horizon pods into a map keyed by pod id, and offers single-shot control actions on
 * farms, pools, application pools, connection servers, RDS servers, machines and sessions. The pod
 * path runs GetHorizonViewPodsIds, then GetPodInfo, then for each pod BuildHVPod(pod), which
 * fetches the pod's first endpoint and calls the assembling overload, which reads health for
 * non-local pods. That path shares _services, _cancelTokenSource and LocalPodId, which is written
 * while pods are built and read by the health step. Each control method opens its own runner from
 * _address and the stored credentials, converts a string id, issues one update or action, and
 * disposes the runner. Collection errors are logged and swallowed, giving null or a shorter map;
 * control errors are logged and rethrown.
 */
using ZalriVio.Horizon.API;
using HorizonCommon.HorizonObjects;
using HorizonViewAccessor.ViewApiService;
using log4net;
using CalnoRix.Common.General;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace HorizonViewAccessor
{
    public partial class HorizonViewCollectorProvider
    {
        #region Public methods

        /// <summary>
        /// Returns true unconditionally; nothing is checked to produce the result.
        /// </summary>
        public static bool HasDLLS()
        {
            return true;
        }
        #endregion

        #region Private methods for Attributes

        /// <summary>
        /// Builds pods keyed by pod id, filling SiteName when the pod's site id appears in the map
        /// from GetSites. A failed pod-list call gives an empty dictionary. A pod whose build fails
        /// is left out, and a cancellation request returns the pods added so far. For example, with
        /// three pods where the second one's endpoint lookup throws, the result has two entries.
        /// </summary>
        private Dictionary<string, HorizonPod> GetHorizonViewPodsIds()
        {
            var pods = new Dictionary<string, HorizonPod>();
            var podInfo = GetPodInfo();

            // GetPodInfo logs its own failure and returns null, so the caller gets an empty map
            // instead of an exception.
            if (podInfo == null)
                return pods;

            // Sites are fetched once, before the loop, and reused for the site-name lookup of
            // every pod.
            var sites = GetSites();

            foreach (var pod in podInfo)
            {
                // Checked before each pod, so cancellation stops further endpoint and health calls
                // but keeps the pods already built.
                if (_cancelTokenSource.IsCancellationRequested)
                {
                    return pods;
                }

                var horizonEnumBase = BuildHVPod(pod);
                if (horizonEnumBase != null)
                {
                    // A site id with no entry leaves SiteName unset rather than failing the pod.
                    if (sites.TryGetValue(horizonEnumBase.SiteId, out var siteName))
                    {
                        horizonEnumBase.SiteName = siteName;
                    }
                    // Add throws on a repeated pod id, and that exception is not caught in this
                    // method.
                    pods.Add(horizonEnumBase.Id, horizonEnumBase);
                }
            }
            return pods;
        }

        /// <summary>
        /// Fetches the pod list through InvokeAPI with the shared cancellation token. The return
        /// inside try still runs finally, so each call writes one execution record with its elapsed
        /// time. exceptionStr stays empty on success; on failure it holds the recursive exception
        /// text and null is returned.
        /// </summary>
        private PodInfo[] GetPodInfo()
        {
            var stopwatch = new Stopwatch();
            string exceptionStr = "";
            try
            {
                stopwatch.Start();

                // The lambda does not use its attempt argument.
                return InvokeAPI(attempt => _services.Pod.Pod_List(), "Pod_List", _cancelTokenSource.Token);
            }
            catch (Exception ex)
            {
                exceptionStr = CalnoRix.General.sxDebug.GetRecursiveException(ex);
                Log.Error("Failed to get pods list", ex);
                SaveToLog(ex, false);
            }
            finally
            {
                stopwatch.Stop();
                LogExecution("", "api_invoke", "Pod_List", "entityModel", "list", stopwatch.ElapsedMilliseconds, exceptionStr, null);
            }
            return null;
        }

        /// <summary>
        /// Fetches details for the pod's first endpoint, records LocalPodId when the pod is local,
        /// then hands off to the overload that assembles the HorizonPod. Any exception is logged
        /// and yields null, which the caller skips. This includes one from indexing an empty
        /// endpoints array and one from the assembling overload itself.
        /// </summary>
        private HorizonPod BuildHVPod(PodInfo pod)
        {
            var stopwatch = new Stopwatch();
            string exceptionStr = "";

            try
            {
                stopwatch.Start();

                // Only the first endpoint is used; any others are ignored.
                var endpointId = pod.endpoints[0];
                // The key passed to InvokeAPI embeds the endpoint id, and a null endpointId
                // interpolates as an empty string there.
                var podEndpointInfo = InvokeAPI(attempt => _services.PodEndpoint.PodEndpoint_Get(endpointId), $"PodEndpoint_Get{endpointId?.id}", _cancelTokenSource.Token);

                // LocalPodId is shared state: it is written here as pods are iterated and read by
                // the health step of the overload below.
                if (pod.localPod)
                {
                    LocalPodId = pod.id;
                }

                // Stopped before the hand-off, so the logged time covers only the endpoint lookup;
                // the overload times and logs its health call separately.
                stopwatch.Stop();
                return BuildHVPod(pod, podEndpointInfo, _services.PodHealth, pod.localPod);
            }
            catch (Exception ex)
            {
                // Stop is repeated here because an exception skips the Stop inside try; stopping
                // an already stopped Stopwatch has no effect.
                stopwatch.Stop();
                exceptionStr = CalnoRix.General.sxDebug.GetRecursiveException(ex);
                Log.Error("Failed during BuildHVPod.", ex);
                SaveToLog(ex, false);
            }
            finally
            {
                // Runs on success and failure alike; pod?.id?.id keeps this logging call from
                // throwing on a null pod or id.
                LogExecution(pod?.id?.id, "api_invoke", "PodEndpoint_Get", "entityModel", "seek", stopwatch.ElapsedMilliseconds, exceptionStr, null);
            }

            return null;
        }

        /// <summary>
        /// Copies identity fields from the pod and its endpoint. When podEndpointInfo or its parts
        /// are null, the endpoint fields become null and EndpointInterCState becomes false. For a
        /// non-local pod it then reads pod health and copies the state and round-trip time. For a
        /// local pod no health call is made and those fields keep their defaults.
        /// </summary>
        private HorizonPod BuildHVPod(PodInfo podInfo, PodEndpointInfo podEndpointInfo, PodHealth podHealth, bool isLocalPod)
        {
            // podInfo.id and podInfo.site are dereferenced directly; a null there throws, and the
            // calling overload catches it and returns null for the pod.
            var horizonPod = new HorizonPod()
            {
                Id = podInfo.id.id,
                SiteId = podInfo.site.id,
                DisplayName = podInfo.displayName,
                EndpointId = podEndpointInfo?.id?.id,
                Name = podEndpointInfo?.name,
                EndpointURL = podEndpointInfo?.serverAddress,
                EndpointInterCState = podEndpointInfo?.enabled ?? false,
            };

            if (!isLocalPod)
            {
                var stopwatch = new Stopwatch();
                string exceptionStr = "";

                try
                {
                    stopwatch.Start();

                    // Called directly on podHealth rather than through InvokeAPI; a null result,
                    // data or endpointHealth leaves State and roundTripTime unset.
                    var endpointsHealth = podHealth.PodHealth_Get(podInfo.id)?.data?.endpointHealth;

                    if (endpointsHealth != null)
                    {
                        foreach (var epHealth in endpointsHealth)
                        {
                            //Local endpoint will always be true, just ignore it
                            if (podInfo.id != LocalPodId)
                            {
                                // Only one endpoint-health entry is copied; the break ends the
                                // loop right after the first assignment.
                                horizonPod.State = epHealth.state;
                                horizonPod.roundTripTime = epHealth.roundTripTime;
                                break;
                            }
                        }
                    }

                    stopwatch.Stop();
                }
                catch (Exception ex)
                {
                    // A health failure is logged but neither passed to SaveToLog nor rethrown, so
                    // the pod is still returned with its endpoint data.
                    stopwatch.Stop();
                    exceptionStr = CalnoRix.General.sxDebug.GetRecursiveException(ex);
                    Log.Error("Failed during retrieve EndpointHealth data.", ex);
                }
                finally
                {
                    // Records the health call under the pod id whether it succeeded or not.
                    LogExecution(podInfo?.id?.id, "api_invoke", "PodHealth_Get", "entityModel", "seek", stopwatch.ElapsedMilliseconds, exceptionStr, null);
                }
            }
            return horizonPod;
        }
        #endregion


        /// <summary>
        /// Sets the address that every control method below passes to HorizonApiRunnerFactory. Each
        /// call builds a new runner, so the change applies from the next call.
        /// </summary>
        public void ChangeUrl(string newUrl)
        {
            _address = newUrl;
        }


        public string GetCurrentUrl()
        {
            return _address;
        }


        #region Control methods

        /// <summary>
        /// The farm, pool and application-pool wrappers only fix the flag; the private helpers
        /// choose the id converter and the property path written.
        /// </summary>
        public void EnableFarm(string farmId)
        {
            EnableDisableFarm(farmId, true);
        }


        public void DisableFarm(string farmId)
        {
            EnableDisableFarm(farmId, false);
        }


        public void EnableFarmProvisioning(string farmId)
        {
            EnableDisableFarmProvisioning(farmId, true);
        }


        public void DisableFarmProvisioning(string farmId)
        {
            EnableDisableFarmProvisioning(farmId, false);
        }


        public void EnableHorizonApplicationPool(string applicationPoolId)
        {
            EnableDisableApplicationPool(applicationPoolId, true);
        }


        public void DisableHorizonApplicationPool(string applicationPoolId)
        {
            EnableDisableApplicationPool(applicationPoolId, false);
        }


        /// <summary>
        /// Pool ids are handled as desktop ids: EnableDisablePool converts them with ToDesktopId
        /// and calls Desktop_Update.
        /// </summary>
        public void EnablePool(string desktopId)
        {
            EnableDisablePool(desktopId, true);
        }


        public void DisablePool(string desktopId)
        {
            EnableDisablePool(desktopId, false);
        }


        public void EnablePoolProvisioning(string desktopId)
        {
            EnableDisablePoolProvisioning(desktopId, true);
        }


        public void DisablePoolProvisioning(string desktopId)
        {
            EnableDisablePoolProvisioning(desktopId, false);
        }


        /// <summary>
        /// Opens a runner for this one call, converts the string id, and sends a single update that
        /// sets general.enabled to the flag. The using block disposes the runner even when the
        /// update throws. Failures are logged with domain and user name, and throw; rethrows them
        /// with the original stack trace kept.
        /// </summary>
        private void EnableDisableConnectionServer(string connectionServerId, bool state)
        {
            var stateType = state ? "enable" : "disable";
            try
            {
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    var connectionServerIdJson = _horizonConverter.ToConnectionServerId(connectionServerId);
                    var updates = _horizonConverter.ToUpdates("general.enabled", state);
                    service.ConnectionServer.ConnectionServer_Update(connectionServerIdJson, updates);
                }

                // Written only after the using block ends, so an exception raised while disposing
                // the runner also goes to the catch.
                Log.Debug($"Set connection server with id '{connectionServerId}' to {stateType} state was successful.");
            }
            catch (Exception e)
            {
                Log.Error($"Failed to {stateType} connection server with id '{connectionServerId}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }


        public void EnableConnectionServer(string connectionServerId)
        {
            EnableDisableConnectionServer(connectionServerId, true);
        }


        public void DisableConnectionServer(string connectionServerId)
        {
            EnableDisableConnectionServer(connectionServerId, false);
        }


        /// <summary>
        /// Same flow as the connection-server toggle, but the id is converted with ToRdsServerId
        /// and the path written is settings.enabled.
        /// </summary>
        private void EnableDisableRdsServer(string rdsServerId, bool state)
        {
            var stateType = state ? "enable" : "disable";
            try
            {
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    var rdsServerIdJson = _horizonConverter.ToRdsServerId(rdsServerId);
                    var updates = _horizonConverter.ToUpdates("settings.enabled", state);
                    service.RDSServer.RDSServer_Update(rdsServerIdJson, updates);
                }

                Log.Debug($"Set RDS server with id '{rdsServerId}' to {stateType} state was successful.");
            }
            catch (Exception e)
            {
                Log.Error($"Failed to {stateType} RDS server with id '{rdsServerId}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }


        public void EnableRdsServer(string rdsServerId)
        {
            EnableDisableRdsServer(rdsServerId, true);
        }


        public void DisableRdsServer(string rdsServerId)
        {
            EnableDisableRdsServer(rdsServerId, false);
        }


        /// <summary>
        /// Entering and leaving maintenance mode, recovery and the session actions share one shape.
        /// Each opens a new runner, converts one id, makes one call and disposes the runner.
        /// Success writes a debug log, and failure writes an error log and rethrows.
        /// </summary>
        public void EnterMaintenanceMode(string machineId)
        {
            try
            {
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    var machine = _horizonConverter.ToMachineId(machineId);
                    service.Machine.Machine_EnterMaintenanceMode(machine);
                }

                Log.Debug($"Set maintenance mode for '{machineId}' was successful.");
            }
            catch (Exception e)
            {
                Log.Error($"Failed to enter to maintenance mode for '{machineId}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }


        public void ExitMaintenanceMode(string machineId)
        {
            try
            {
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    var machineIdJson = _horizonConverter.ToMachineId(machineId);
                    service.Machine.Machine_ExitMaintenanceMode(machineIdJson);
                }

                Log.Debug($"Exit from maintenance mode for '{machineId}' was successful.");
            }
            catch (Exception e)
            {
                Log.Error($"Failed to exit from maintenance mode for '{machineId}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }


        public void RestartMachine(string machineId)
        {
            try
            {
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    // Unlike enter, exit and recover, restart converts the id with
                    // ToMachineIdArray instead of ToMachineId.
                    var machineIdArray = _horizonConverter.ToMachineIdArray(machineId);
                    service.Machine.Machine_RestartMachines(machineIdArray);
                }

                Log.Debug($"Restart machine '{machineId}' was successful.");
            }
            catch (Exception e)
            {
                Log.Error($"Failed to restart machine '{machineId}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }


        public void RecoverMachine(string machineId)
        {
            try
            {
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    var machineIdJson = _horizonConverter.ToMachineId(machineId);
                    service.Machine.Machine_Recover(machineIdJson);
                }

                Log.Debug($"Recover machine for '{machineId}' was successful.");
            }
            catch (Exception e)
            {
                Log.Error($"Failed to recover machine '{machineId}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }


        public void DisconnectSession(string sessionId)
        {
            try
            {
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    var machineIdJson = _horizonConverter.ToSessionId(sessionId);
                    service.Session.Session_Disconnect(machineIdJson);
                }

                Log.Debug($"Disconnect from session '{sessionId}' was successful.");
            }
            catch (Exception e)
            {
                Log.Error($"Failed to disconnect from session '{sessionId}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }


        public void LogOffSession(string sessionId)
        {
            try
            {
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    var machineIdJson = _horizonConverter.ToSessionId(sessionId);
                    // Log-off and disconnect differ only in the final session call; the id
                    // conversion through ToSessionId is the same.
                    service.Session.Session_Logoff(machineIdJson);
                }

                Log.Debug($"Log off from session '{sessionId}' was successful.");
            }
            catch (Exception e)
            {
                Log.Error($"Failed to log off from session '{sessionId}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }


        public void LogOffSessionForcibly(string sessionId)
        {
            try
            {
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    var machineIdJson = _horizonConverter.ToSessionId(sessionId);
                    // Same flow as LogOffSession; only the call changes, to Session_LogoffForced.
                    service.Session.Session_LogoffForced(machineIdJson);
                }
                Log.Debug($"Log off forcibly from session '{sessionId}' was successful.");
            }
            catch (Exception e)
            {
                Log.Error($"Failed to log off forcibly from session '{sessionId}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }


        /// <summary>
        /// Writes desktopSettings.enabled on the desktop identified by poolID. The intended value
        /// is logged before connecting, and there is no success message, so a debug line not
        /// followed by an error means the update returned.
        /// </summary>
        private void EnableDisablePool(string poolID, bool state)
        {
            try
            {
                Log.Debug($"Setting for '{poolID}', 'Enable pool' to '{state}'");
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    var desktopIdJson = _horizonConverter.ToDesktopId(poolID);
                    var updates = _horizonConverter.ToUpdates("desktopSettings.enabled", state);
                    service.Desktop.Desktop_Update(desktopIdJson, updates);
                }
            }
            catch (Exception e)
            {
                Log.Error($"Fail to set value '{state}' to 'Enable pool' for '{poolID}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }


        private void EnableDisablePoolProvisioning(string poolID, bool state)
        {
            try
            {
                Log.Debug($"Setting for '{poolID}', 'Provisioning' to '{state}'");
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    var desktopIdJson = _horizonConverter.ToDesktopId(poolID);
                    // Only this nested provisioning flag is written; the pool's
                    // desktopSettings.enabled is left as it is.
                    var updates = _horizonConverter.ToUpdates("automatedDesktopData.virtualCenterProvisioningSettings.enableProvisioning", state);

                    service.Desktop.Desktop_Update(desktopIdJson, updates);
                }
            }
            catch (Exception e)
            {
                Log.Error($"Fail to set value '{state}' to 'Provisioning' for '{poolID}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }


        /// <summary>
        /// Writes data.enabled through Farm_Update. Error handling matches the pool helpers: log
        /// with domain and user name, then rethrow.
        /// </summary>
        private void EnableDisableFarm(string farmID, bool state)
        {
            try
            {
                Log.Debug($"Setting for '{farmID}', 'Enable farm' to '{state}'");
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    var farmIdJson = _horizonConverter.ToFarmId(farmID);
                    var updates = _horizonConverter.ToUpdates("data.enabled", state);
                    service.Farm.Farm_Update(farmIdJson, updates);
                }
            }
            catch (Exception e)
            {
                Log.Error($"Fail to set value '{state}' to 'Enable farm' for '{farmID}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }


        private void EnableDisableFarmProvisioning(string farmID, bool state)
        {
            try
            {
                Log.Debug($"Setting for '{farmID}', 'Provisioning' to '{state}'");
                using (var horizonApiRunner = HorizonApiRunnerFactory.GetInstance(_address, _domain, _userName, _password))
                {
                    var service = horizonApiRunner.Connect();
                    var farmIdJson = _horizonConverter.ToFarmId(farmID);
                    // Mirrors the pool provisioning update, using the automatedFarmData path and a
                    // farm id from ToFarmId.
                    var updates = _horizonConverter.ToUpdates("automatedFarmData.virtualCenterProvisioningSettings.enableProvisioning", state);

                    service.Farm.Farm_Update(farmIdJson, updates);
                }
            }
            catch (Exception e)
            {
                Log.Error($"Fail to set value '{state}' to 'Provisioning' for '{farmID}' with domain: '{_domain}', username: '{_userName}' due to: {e}");
                throw;
            }
        }
        #endregion
    }
}
