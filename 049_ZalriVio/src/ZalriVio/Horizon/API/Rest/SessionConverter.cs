/*
 * Builds a Session from a SessionInfo. A session counts as RDS when it has an RDS server id, and
 * that id then also serves as its MachineId. Client and security-gateway data are copied only when
 * present, and epoch-millisecond times become nullable UTC DateTimes. The Windows session id and
 * machine GUID come from decoding InternalSessionId with InternalSessionDataAccessor. A null input
 * is logged and returns null.
 */
using System;
using log4net;
using ZalriVio.Horizon.API;
using HorizonRestProvider.HorizonObjectsData;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Converts a SessionInfo to a Session object
    /// </summary>
    public class SessionConverter : IConverter<Session, SessionInfo>
    {
        private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.SessionConverter");

        public Session Convert(SessionInfo sessionInfo)
        {
            if (sessionInfo == null)
            {
                m_log.Warn("SessionInfo is null, cannot convert to Session object.");
                return null;
            }

            // The accessor decodes and parses inside its constructor, so an undecodable id is
            // logged there and leaves both values empty rather than throwing.
            var sessionAccessor = new InternalSessionDataAccessor(sessionInfo.InternalSessionId);
                

            Session session = new Session();

            session.IsRDS = !string.IsNullOrEmpty(sessionInfo.RdsServerId);
            
            session.Id = sessionInfo.Id;
            // For example, RdsServerId "r1" with MachineId "m1" gives MachineId "r1", while an
            // empty RdsServerId gives "m1".
            session.MachineId = session.IsRDS ? sessionInfo.RdsServerId : sessionInfo.MachineId;
            session.AgentVersion = sessionInfo.AgentVersion;
            
            if (sessionInfo.ClientData != null)
            {
                session.ClientVersion = sessionInfo.ClientData.Version;
                session.ClientIP = sessionInfo.ClientData.Address;
                session.ClientName = sessionInfo.ClientData.Name;
            }
            session.Type = sessionInfo.SessionType;
            session.Protocol = sessionInfo.SessionProtocol;
            session.State = sessionInfo.SessionState;
            // A null start or disconnect time stays null instead of becoming the Unix epoch.
            session.StartTime = sessionInfo.StartTime != null ? DateTimeOffset.FromUnixTimeMilliseconds((long)sessionInfo.StartTime).UtcDateTime : (DateTime?)null;
            session.DisconnectTime = sessionInfo.DisconnectedTime != null ? DateTimeOffset.FromUnixTimeMilliseconds((long)sessionInfo.DisconnectedTime).UtcDateTime : (DateTime?)null;
            session.LastSessionDurationMilliseconds = sessionInfo.LastSessionDurationMs;
            // IdleDuration is carried over as a nullable long, so null stays null.
            session.IdleDurationTime = sessionInfo.IdleDuration != null ? (long?)sessionInfo.IdleDuration : null;
            session.UnauthenticatedAccessUser = sessionInfo.Unauthenticated;
            if (sessionInfo.SecurityGatewayData != null)
            {
                session.SecurityGatewayName = sessionInfo.SecurityGatewayData.DomainName;
                session.SecurityGatewayIPAddress = sessionInfo.SecurityGatewayData.Address;
            }
            
            session.WindowsSessionId = sessionAccessor.WindowsSessionId;
            session.MachineGuid = sessionAccessor.MachineGuid;

            session.FarmId = sessionInfo.FarmId;
            session.PoolId = sessionInfo.DesktopPoolId;
            session.RdsServerId = sessionInfo.RdsServerId;

            session.UserId = sessionInfo.UserId;
            session.ApplicationsInUseIds = sessionInfo.ApplicationNames;
            // Three application names give "3", while a null list gives "0" and leaves
            // ApplicationsInUseIds null.
            session.ApplicationsInUseCount = sessionInfo.ApplicationNames?.Count.ToString() ?? "0";
            
            return session;
        }
    }
}
