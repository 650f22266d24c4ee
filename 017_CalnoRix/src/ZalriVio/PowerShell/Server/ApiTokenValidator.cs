using paClient.Core.Identities;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// Checks an API token with the account identities service: the user the token belongs to,
    /// or null for a token the service does not know.
    /// </summary>
    public class ApiTokenValidator : IApiTokenValidator
    {
        private readonly IAccountIdentitiesManager _identitiesManager;

        public ApiTokenValidator(IAccountIdentitiesManager identitiesManager)
        {
            _identitiesManager = identitiesManager;
        }

        public paClient.Core.Identities.User IsTokenValid(string token)
        {
            return _identitiesManager.VerifyApiToken(token).GetAwaiter().GetResult();
        }
    }
}
