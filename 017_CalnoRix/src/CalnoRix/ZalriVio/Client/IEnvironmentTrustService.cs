/*
 * Reads and updates an organization's trust relationships. Each call takes a request and a
 * completion callback, and returns the OperationRequest it issued.
 */
using System;
using ZalriVio.WCFConnector.Engines;

namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.ZalriVio.Monitor;
    using UserManagement;
    using UserManagement.DataContracts;
    using Environment = CalnoRix.ZalriVio.Monitor.Environment;
    using EnvironmentType = global::ZalriVio.ConfigurationModels.Models.UserManagement.EnvironmentType;

    public interface IEnvironmentTrustService
    {
        OperationRequest GetOrganizationTrustInfo(GetTrustingInfoRequest request, OperationResponseCallBack callback);
        OperationRequest UpdateTrustRelationship(UpdateTrustRequest request, OperationResponseCallBack callback);
    }
}
