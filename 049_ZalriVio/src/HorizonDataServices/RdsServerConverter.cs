/*
 * Maps an RDS server record from the REST layer onto an RDSComputer and renames fields on the way,
 * for example session count to UserSessions and DNS name to GuestName. A null record is logged as
 * a warning and yields null.
 */
using log4net;
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Rest;
using HorizonRestProvider.HorizonObjectsData;

namespace HorizonDataServices
{
    internal class RdsServerConverter : IConverter<RDSComputer,RDSServer>
    {
        private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.RDSServerService");

        public RDSComputer Convert (RDSServer rdsServer)
        {
            if (rdsServer == null)
            {
                m_log.Warn("RDSServer is null, cannot convert to RDSComputer object.");
                return null;
            }

            // The server Id fills both Id and MachineGuid, and the configured session maximum is
            // stored as text through ToString. IsRdsServer is set to true on every result.
            return new RDSComputer
            {
                Id = rdsServer.Id,
                Name = rdsServer.Name,
                FarmId = rdsServer.FarmId,
                UserSessions = rdsServer.SessionCount,
                State = rdsServer.State,
                ServerLoadPreference = rdsServer.LoadPreference,
                ServerLoadIndex = rdsServer.LoadIndex,
                GuestName = rdsServer.DnsName,
                RdsServerEnabled = rdsServer.Enabled,
                MaxSessionsConfigured = rdsServer.MaxSessionsCountConfigured.ToString(),
                IsRdsServer = true,
                OperatingSystem = rdsServer.OperatingSystem,
                AgentVersion = rdsServer.AgentVersion,
                MachineGuid = rdsServer.Id
            };
        }
    }
}
