/*
 * Declares a disposable collector: Init takes the connection details, TestConnection checks them,
 * and Start and Stop bracket collection. Samples arrive through DataSampled and failures through
 * UpdateError and CollectionError. The remaining members change the URL or act by id on pools,
 * machines, sessions, servers and farms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using HorizonCommon.HorizonObjects;

namespace HorizonCommon
{
    public interface IHorizonDataCollector : IDisposable
    {
        event ErrorEventHandler UpdateError;
        event ErrorEventHandler CollectionError;
        event Action<HorizonSampleEventArgs> DataSampled;

        DataCollectionHorizonFaultsState _dcfaultState { get; }

        /// <summary>
        /// Receives the connection server, the credentials with the password as a SecureString, and
        /// the UAG settings in one call.
        /// </summary>
        void Init(string connectionServer, string domain, string username, SecureString password, ZalriVio.Horizon.API.Models.UagSettings uagSettings, bool ignoreSslErrors);

        /// <summary>
        /// Returns success as a bool, while pods, connection servers, error text and a Guid come
        /// back through out parameters, which C# requires to be assigned on every normal return,
        /// including false.
        /// </summary>
        bool TestConnection(out List<HorizonPodData> podList, out List<string> connectionServersList, out string error, out Guid connectionGuid);

        void Start();
        void Stop();
        HashSet<string> GetConnectionServers();

        void ChangeUrl(string newUrl);

        void EnablePool(string desktopId);
        void DisablePool(string desktopId);

        void EnablePoolProvisioning(string desktopId);
        void DisablePoolProvisioning(string desktopId);

        void EnterMaintenanceMode(string machineId);
        void ExitMaintenanceMode(string machineId);
        void RestartMachine(string machineId);
        void RecoverMachine(string machineId);
        void DisconnectSession(string sessionId);
        void LogOffSession(string sessionId);
        void LogOffSessionForcibly(string sessionId);
        void EnableConnectionServer(string connectionServerId);
        void DisableConnectionServer(string connectionServerId);

        void EnableRdsServer(string rdsServerId);
        void DisableRdsServer(string rdsServerId);
        void EnableFarm(string farmId);
        void DisableFarm(string farmId);
        void EnableFarmProvisioning(string farmId);
        void DisableFarmProvisioning(string farmId);
        void EnableHorizonApplicationPool(string applicationPoolId);
        void DisableHorizonApplicationPool(string applicationPoolId);
        bool IsSupported();
        string GetCurrentUrl();
        void Initialize();
    }
}
