/*
 * Supplies a virtual hook for the common configuration instance that gets the common configuration
 * service client factory from Director for a session. Subclasses can override it to provide
 * another factory.
 */
using ZalriVio.Configuration.Common.Client;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using static CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector;
using CalnoRix.Security.Sessions;

namespace CalnoRix.ZalriVio.Client
{
    public class CommonConfigurationInstanceDescriptor : ZalriVioInstanceDescriptor
    {
        protected virtual IServiceClientFactory<ICommonConfigurationServiceClient> GetCommonConfigurationAsyncServiceProviders(ZalriVioSession session)
        {
            return Director.GetCommonConfigurationServiceClientFactory(session);
        }
    }
}
