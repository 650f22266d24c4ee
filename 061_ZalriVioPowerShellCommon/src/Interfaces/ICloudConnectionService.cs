/*
 * WCF contract for cloud connections and their breakdown rules; it also inherits IsAlive from
 * IPowershellService.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface ICloudConnectionService : IPowershellService
    {
        [OperationContract]
        void AddCloudConnection(AddCloudConnectionRequest request);

        [OperationContract]
        IEnumerable<CloudConnection> GetCloudConnections();

        /// <summary>
        /// Removal is keyed by a subscription string, while the breakdown rule calls below are
        /// keyed by a connection id, so the two keys differ.
        /// </summary>
        [OperationContract]
        void RemoveCloudConnection(string subscription);

        [OperationContract]
        void UpdateCloudConnection(UpdateCloudConnectionRequest request);

        /// <summary>
        /// Reads the rules for one connection; UpdateCloudConnectionBreakdownRules writes them back
        /// through a request object.
        /// </summary>
        [OperationContract]
        CloudConnectionBreakdownRules GetCloudConnectionBreakdownRules(string connectionId);

        [OperationContract]
        void UpdateCloudConnectionBreakdownRules(UpdateCloudConnectionBreakdownRulesRequest request);
    }
}
