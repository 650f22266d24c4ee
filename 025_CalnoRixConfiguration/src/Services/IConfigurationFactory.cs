/*
 * Creates a configuration service from a provider descriptor.
 */
namespace CalnoRix.Configuration.Services
{
	public interface IConfigurationFactory
	{
		Communicaton.IConfigurationService CreateService(ServiceProviderDescriptor descriptor);
	}
}
