/*
 * Answers monitor requests about a named computer. It finds the computer among the engine's
 * connected computers, gets its agent connection by the record's ID and connection type, and
 * queries the agent over that connection's channel. The version query returns null when no
 * computer or connection is found. The status query returns "Unknown" in those cases, when the
 * agent version is not valid, or after reporting a failure.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.ModuleActions;
using CalnoRix.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public interface IMonitorManagementService
    {
        Task<Version> getMonitorAgentVersion(MonitorRequest request);
        Task<string> getMonitorStatus(MonitorRequest request);
        MonitorRequestResponse CheckIfTheRequestIsPossible(RequestToMonitor request);
        void ForwardRequestToMonitor(RequestToMonitor request);
        string GetMonitorServiceStatus(RequestToMonitor request);
    }

    public partial class MonitorManagementService: IMonitorManagementService, IDisposable
    {
        public async Task<Version> getMonitorAgentVersion(MonitorRequest request)
        {
            ISystem system = ServiceDirector.GetService<ISystem>();
            IInformationSourceEngine engine = system.GetProvider<IInformationSourceEngine>();
            IAgentConnectionProvider agentConnectionProvider = system.GetProvider<IAgentConnectionProvider>();
            // Matches Name by exact string equality and takes the first match. The ID is parsed
            // with new Guid, which throws on a badly formatted string, and this method does not
            // catch that exception.
            var computerRecord = engine.GetConnectedComputers().FirstOrDefault(computer => computer.Name == request.ComputerName);

            if (computerRecord != null && agentConnectionProvider.TryGetConnection(new Guid(computerRecord.ID), computerRecord.ConnectionType, out var connection) && connection != null)
            {
                var response = await connection.Channel.GetAgentInfoAsync();

                // Null also when the agent info response itself is null.
                return response?.Version;
            }

            return null;
        }
        public async Task<string> getMonitorStatus(MonitorRequest request)
        {
            ISystem system = ServiceDirector.GetService<ISystem>();
            IInformationSourceEngine engine = system.GetProvider<IInformationSourceEngine>();
            IAgentConnectionProvider agentConnectionProvider = system.GetProvider<IAgentConnectionProvider>();

            try
            {
                var computerRecord = engine.GetConnectedComputers().FirstOrDefault(computer => computer.Name == request.ComputerName);

                if (computerRecord != null && agentConnectionProvider.TryGetConnection(new Guid(computerRecord.ID), computerRecord.ConnectionType, out var connection) && connection != null)
                {
                    var versionInfo = await connection.Channel.GetAgentInfoAsync();
                    // The service status is only requested when IsAgentVersionValid accepts the
                    // returned agent info.
                    var isMonitorServiceVersionValid = IsAgentVersionValid(versionInfo);

                    if (!isMonitorServiceVersionValid)
                    {
                        return "Unknown";
                    }

                    // Asks the agent for the status of a fixed service name and returns its answer
                    // unchanged.
                    return await connection.Channel.GetServiceStatus(new Communication.Data.GetServiceStatusRequest()
                    {
                        ServiceName = "dorveTia"
                    });
                }
            }
            catch (Exception ex)
            {
                // A failure is reported with the request's ID, type and computer name plus the
                // local node, then falls through to the "Unknown" result.
                _logger.SendReport(request.RequestId, request.MonitorRequestType, request.ComputerName, _context.LocalNode, "RequestFailed",
                    string.Format("Failed handle '{0}' request", request.MonitorRequestType), ex.ToString());
            }

            return "Unknown";
        }
    }
}
