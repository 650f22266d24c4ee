namespace ZalriVio.UM.ShadowAccounts.Client
{
    /// <summary>
    /// The user management service's shadow accounts. Its calls take contracts that no file defines yet, so none is declared here.
    /// </summary>
    public interface IUmShadowAccountsClient
    {
    }
}
