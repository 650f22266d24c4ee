/*
 * Hands out a new in-memory VirtualConfigurationServiceClient on each request, so callers read the
 * shared AppDomain storage without needing an address or token.
 */
using System;
using ZalriVio.Configuration.Client;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.CoreAdapter;

namespace FolderTreeSync
{
    internal class ServiceClientFactory2 : IServiceClientFactory<IConfigurationServiceClient>, IDisposable
    {
        /// <summary>
        /// Both properties throw NotSupportedException when read.
        /// </summary>
        public string Jwt => throw new NotSupportedException();

        public Uri Address => throw new NotSupportedException();

        public IConfigurationServiceClient GetServiceClient()
        {
            return new VirtualConfigurationServiceClient();
        }

        public void DisposeServiceClient()
        {
        }

        public void Dispose()
        {
        }
    }
}
