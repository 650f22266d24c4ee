/*
 * Builds an IMasterServiceClient from a MasterServiceProvider descriptor.
 */
using Calnorix.ZalriVio.Master.Client;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    public interface IMasterBrokerServiceFactory
	{
        IMasterServiceClient CreateService(MasterServiceProvider descriptor);
	}
}
