/*
 * Contract with a single entry point that starts a login from StartLoginEventArgs.
 */
using CalnoRix.ZalriVio.Client.Login;

namespace CalnoRix.ZalriVio.Login
{
    public interface ILoginHandler
    {
        void StartLogin(StartLoginEventArgs e);
    }

}
