/*
 * Accepts a computer snapshot from an agent. The request is mapped to the snapshot model, stored
 * through the configuration queries manager under the caller's id, and an Empty response is
 * returned. Any exception is converted by RpcExceptionsFactory.
 */
using ZalriVio.Communication.Grpc.v1;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using paClient.GrpcBackendService.Authentication;
using CalnoRix.ZalriVio.Communication.Outbound.Exceptions;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc.Converters;
using System;
using System.Threading.Tasks;

namespace paClient.GrpcBackendService.Services
{
    internal partial class AgentOperationsService : AgentOperationsServiceBase
    {
        public override async Task<Empty> SendComputerSnapshot(SendComputerSnapshotRequest request,
            ServerCallContext context)
        {
            try
            {
                var snapshot = request.Map();
                // This uses GetBackendCallerId, not the internal id that the connection calls use.
                await _configurationQueriesManager.UpdateComputerSnapshot(
                    ServerCallContextExtensions.GetBackendCallerId(context), snapshot);
                return new Empty();
            }
            catch (Exception e)
            {
                throw RpcExceptionsFactory.Create(e);
            }
        }
    }
}
