using System;
using System.Collections.Generic;
using System.Reflection;
using ZalriVio.Horizon.API;
using HorizonRestProvider.HorizonObjectsData;
using log4net;

namespace HorizonRestProvider
{
    public class RDSServersManager
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public Result<List<RDSComputer>> GetRDSServers(RestHorizonClient restHorizonClient)
        {
            var returnList = new List<RDSComputer>();
            try
            {
                foreach (var server in restHorizonClient.RestHorizonData.RDSServers.ObjectsList)
                {
                    if (server != null && !string.IsNullOrEmpty(server.Id))
                    {
                        var rdsComputer = Convert(server);
                        var farmInfo = restHorizonClient.RestHorizonData.Farms.ObjectsList.Find(farm =>
                            farm.Id.Equals(server.FarmId, StringComparison.CurrentCultureIgnoreCase));
                        if (farmInfo != null)
                        {
                            rdsComputer.FarmName = farmInfo.Name;
                        }

                        returnList.Add(rdsComputer);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format($"Failed to get RDS Servers -{ex}"));
                return new Result<List<RDSComputer>> { IsSuccess = false, ErrorMessage = ex.Message };
            }

            return new Result<List<RDSComputer>> { IsSuccess = true, Data = returnList };
        }

        public RDSComputer Convert(RDSServer rdsServer)
        {
            RDSComputer rdsComputer = new RDSComputer();
            rdsComputer.Id = rdsServer.Id;
            rdsComputer.Name = rdsServer.Name;
            rdsComputer.FarmId = rdsServer.FarmId;
            rdsComputer.UserSessions = rdsServer.SessionCount;
            rdsComputer.State = rdsServer.State;
            rdsComputer.ServerLoadPreference = rdsServer.LoadPreference;
            rdsComputer.ServerLoadIndex = rdsServer.LoadIndex;
            rdsComputer.GuestName = rdsServer.DnsName;
            rdsComputer.RdsServerEnabled = rdsServer.Enabled;
            rdsComputer.MaxSessionsConfigured = rdsServer.MaxSessionsCountConfigured.ToString();
            rdsComputer.IsRdsServer = true;
            rdsComputer.RdsServerHealth = rdsServer.State;
            return rdsComputer;
        }
    }
}
