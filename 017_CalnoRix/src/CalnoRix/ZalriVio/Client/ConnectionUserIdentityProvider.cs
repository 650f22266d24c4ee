/*
 * Returns paUserInfo.Current; the method is virtual, so subclasses may supply another user.
 */
namespace CalnoRix.ZalriVio.Client
{
    public class ConnectionUserIdentityProvider : IConnectionUserIdentityProvider
    {
        public virtual paUserInfo GetUserInfo()
        {
            return paUserInfo.Current;
        }
    }
}
