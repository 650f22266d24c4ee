using Calnorix.ZalriVio.Master.Client;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    /// <summary>
    /// One master service the organization may use: its address, the transport and kind of
    /// service found there, and its priority among the others.
    /// </summary>
    public class MasterServiceProvider
    {
        public string Address { get; set; }

        public ServiceTypeEnum ServiceTypeEnum { get; set; }

        public MasterServiceType ServiceType { get; set; }

        public int Priority { get; set; }
    }
}
