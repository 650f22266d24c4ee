using System;
using CalnoRix.Services;
using paClient.Core.Identities;
using CalnoRix.Configuration.Services;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    /// <summary>
    /// Identities client factory
    /// </summary>

    public class IdentitiesClientFactory : IServiceClientFactory<IAccountIdentitiesManager>, IDisposable
    {
        private readonly ZalriVioSession _session;

        public IdentitiesClientFactory(ZalriVioSession session)
        {
            this._session = session;
        }


        public string Jwt => _session.Jwt;

        /// <summary>
        /// No address exists for this factory; reading it always throws.
        /// </summary>
        public Uri Address => throw new NotSupportedException();
        /// <summary>
        /// Dispose an acoounts client
        /// </summary>
        public void Dispose()
        {
            ServiceDirector.GetService<IAccountIdentitiesManager>().Dispose();
        }

        /// <summary>
        /// Disposes the service client, if it was created
        /// </summary>
        public void DisposeServiceClient()
        {
            Dispose();
        }

        /// <summary>
        /// Gets the identities manager, initializing its client for the current organization.
        /// </summary>
        /// <returns></returns>
        public IAccountIdentitiesManager GetServiceClient()
        {
            var result = ServiceDirector.GetService<IAccountIdentitiesManager>();
            var identitiesClient = result.InitIdentitiesClient(_session.OrganizationContext.Organization.OrganizationId.ToString());


            return result;
        }
    }
}
