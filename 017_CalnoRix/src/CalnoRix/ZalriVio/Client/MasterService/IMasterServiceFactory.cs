/*
 * Builds an IMasterService from a MasterServiceProvider descriptor, with the same shape as the
 * broker factory.
 */
namespace CalnoRix.ZalriVio.Client.MasterService
{
    public interface IMasterServiceFactory
	{
	    CalnoRix.ZalriVio.MasterService.IMasterService CreateService(MasterServiceProvider descriptor);
	}
}
