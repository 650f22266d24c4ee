/*
 * Binds the generic DataService to Computer results built from Machine records, supplying a
 * ComputerConverter; all query behaviour comes from the base class.
 */
using ZalriVio.Horizon.API.Interfaces;
using HorizonRestProvider.HorizonObjectsData;

namespace ZalriVio.Horizon.API.Rest
{
	public class ComputerService : DataService<Computer, Machine>, IComputerService
	{
		public ComputerService(IClientProvider clientProvider, IUrlProvider urlProvider) : base(clientProvider,
			urlProvider, new ComputerConverter())
		{
		}
	}
}
