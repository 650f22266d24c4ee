using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    /// <summary>
    /// The service other processes start and stop the master service interaction through; like
    /// MasterInfoService it passes each call to the wrapped implementation.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false,
        InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MasterServiceStarter : IMasterServiceStarter
    {
        private readonly IMasterServiceStarter _starter;

        public MasterServiceStarter(IMasterServiceStarter starter)
        {
            _starter = starter;
        }

        public void Start()
        {
            _starter.Start();
        }

        public void Stop()
        {
            _starter.Stop();
        }
    }
}
