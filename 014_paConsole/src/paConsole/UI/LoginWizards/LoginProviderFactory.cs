/*
 * Assembles the login provider graph by wrapping a new LoginDataProvider and a
 * JwtLoginResponseProvider in a CachedLoginDataProvider, with fresh instances on each call.
 */
namespace paConsole.UI.LoginWizards
{
    public class LoginProviderFactory
    {
        public static ILoginDataProvider CreateLoginProvider()
        {
            return new CachedLoginDataProvider(new LoginDataProvider(new WebLoginProgress(), new ProcessManager(), new LoginClient(),
                new WebLoginWebSocketProvider()), new JwtLoginResponseProvider());
        }
    }
}
