/*
 * Generates an AuthenticationKeyModel for a given configuration instance descriptor.
 */
using CalnoRix.Configuration;
using ZalriVio.ConfigurationModels.Models.AgentSettings;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IAuthenticationKeyProvider
    {
        AuthenticationKeyModel GenerateAuthenticationKey(ConfigurationInstanceDescriptor configurationInstanceDescriptor);
    }
}
