/*
 * Supplies the user info used when connecting to agents.
 */
namespace CalnoRix.ZalriVio.Client
{
    public interface IConnectionUserIdentityProvider
    {
        #region Methods

        paUserInfo GetUserInfo();

        #endregion
    }
}
