/*
 * Receives the security repository control and is told when configuration has loaded.
 */
using paConsole.UI.TreeViews;


namespace paConsole.UI.SecurityPolicy
{
    public interface ISecurityView
    {
        void SetSecurityRepository(ucSecurityRepository securityRepository);
        void OnConfigurationLoaded();
    }
}
