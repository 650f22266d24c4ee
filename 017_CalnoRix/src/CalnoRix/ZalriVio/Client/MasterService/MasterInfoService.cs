/*
 * WCF service wrapper that passes GetMasterInfo to an injected IMasterInfo. It is configured as a
 * single instance with multiple concurrency and no synchronization context, so calls can run in
 * parallel on that one instance and on the wrapped implementation.
 */
using System;
using System.Linq;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication;
using CalnoRix.ZalriVio.Communication.Services;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    [ServiceBehavior(UseSynchronizationContext = false,
        InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MasterInfoService : IMasterInfo
    {
        IMasterInfo _masterInfo;

        public MasterInfoService(IMasterInfo masterInfo)
        {
            _masterInfo = masterInfo;
        }

        public MasterInfo GetMasterInfo()
        {
            return _masterInfo.GetMasterInfo();
        }
    }
}
