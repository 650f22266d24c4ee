/*
 * WCF contract for EUC connections of several kinds: Horizon connections and pods, ObviNex
 * connections and Citrix connections. The Horizon connection calls are synchronous, while the
 * ObviNex, Citrix and Horizon pod add, update and remove calls return Tasks, and each of those
 * adds returns a response object. It extends IPowershellService for IsAlive.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex;
using ZalriVio.PowerShell.Common.Contract.EucConnection.CitrixVAD;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection.HorizonPod;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IEucConnectionService : IPowershellService
    {
        [OperationContract]
        void AddHorizonEucConnection(AddEucConnectionRequest request);

        [OperationContract]
        void UpdateHorizonEucConnection(UpdateEucConnectionRequest request);

        /// <summary>
        /// Returns the Horizon-side list in one synchronous call, with no filter arguments.
        /// </summary>
        [OperationContract]
        IEnumerable<EucConnection> GetEucConnections();

        [OperationContract]
        void RemoveEucConnections(string id);

        [OperationContract]
        Task<AddObviNexConnectionResponse> AddObviNexConnection(AddObviNexConnectionRequest request);

        [OperationContract]
        Task UpdateObviNexConnection(UpdateObviNexConnectionRequest request);

        /// <summary>
        /// The only ObviNex operation here that returns synchronously.
        /// </summary>
        [OperationContract]
        GetObviNexConnectionsResponse GetObviNexConnections();

        [OperationContract]
        Task RemoveObviNexConnection(string connectionId);

        /// <summary>
        /// Citrix connections are read one at a time by connection id, whereas ObviNex connections
        /// are listed all together through GetObviNexConnections.
        /// </summary>
        [OperationContract]
        CitrixConnection GetCitrixConnection(string connectionId);

        [OperationContract]
        Task<AddCitrixConnectionResponse> AddCitrixConnection(AddCitrixConnectionRequest request);

        [OperationContract]
        Task UpdateCitrixConnection(UpdateCitrixConnectionRequest request);

        [OperationContract]
        Task RemoveCitrixConnection(string connectionId);

        /// <summary>
        /// Pods follow the same pattern as Citrix connections: add returns a response, update and
        /// remove return bare Tasks, and removal takes only the id string.
        /// </summary>
        [OperationContract]
        Task<AddHorizonPodResponse> AddHorizonPod(AddHorizonPodRequest request);

        [OperationContract]
        Task UpdateHorizonPod(UpdateHorizonPodRequest request);

        [OperationContract]
        Task RemoveHorizonPod(string id);
    }
}
